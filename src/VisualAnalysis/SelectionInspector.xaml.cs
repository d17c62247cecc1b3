/*
 * Keeps a list of child inspectors built from factories that a subclass supplies, and shows one of
 * them at a time, with a combo box of their headings for switching. OnChange rebuilds the list on
 * a project or selection change, or when nothing is shown yet. For other changes it asks each
 * cached inspector to handle the change and drops any that refuse. Closing the project clears both
 * the list and the shown inspector, so the next change after reopening rebuilds.
 */
using IXRARIX.Data;
using IXRARIX.UI.Inspector;
using IXRARIX.VisualAnalysis.Data;
using IXRARIX.VisualAnalysis.Inspectors;
using VA = IXRARIX.VisualAnalysis.Management.VA;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IXRARIX.VisualAnalysis
{
    public abstract partial class SelectionInspector
    {
        List<VABaseInspector> mCachedInspectors = new List<VABaseInspector>();

        public SelectionInspector()
        {

            InitializeComponent();

            // The top inspector edits a UISelection tied to this instance, so its combo box reads
            // and writes mCurrentInspector.
            mSelectionInspector.Inspector = new SingleInspector(new UISelection(this));
        }

        public void OnChange(Change change)
        {
            if (VA.Controller.IsProjectOpen)
            {
                // A null current inspector means nothing was built since the project opened, or
                // every cached inspector was dropped, so a full rebuild is forced.
                if (FirstChangeWithProjectOpen || change.Type == ChangeType.Selection || change.Type == ChangeType.Project)
                {
                    //Rebuild inspector if a new project or selection is made
                    mCachedInspectors = CreateInspectors();
                    mCurrentInspector = mCachedInspectors.FirstOrDefault();
                }
                else
                    RebuildOrRefresh(change);

                // Refreshes the combo box so its options and selected heading match the current
                // list.
                mSelectionInspector.Inspector.Refresh();
            }
            else
            {
                mCurrentInspector = null;
                mCachedInspectors.Clear();
            }
        }

        //Called when the selection inspector needs to refresh its children.
        //Children that can no longer handle the change are removed.
        private void RebuildOrRefresh(Change change)
        {
            var needs_rebuild = false;
            // Walking backwards keeps the indices of entries not yet visited valid after RemoveAt.
            for (var i = mCachedInspectors.Count - 1; i >= 0; i--) //rebuild should go in reverse!
                if (!mCachedInspectors[i].HandleChange(change))
                {
                    needs_rebuild = true;
                    mCachedInspectors.RemoveAt(i);
                }

            // When anything was removed, the shown inspector resets to the first remaining one,
            // even if the removed one was not shown. It becomes null if none remain, which forces
            // a rebuild on the next change.
            if (needs_rebuild)
                mCurrentInspector = mCachedInspectors.FirstOrDefault();
        }

        public void Reset()
        {
            // Sends a Project change to every cached inspector. The return values are ignored
            // here, so nothing is removed.
            var change = new Change(ChangeType.Project);
            foreach (var i in mCachedInspectors)
                i.HandleChange(change);
        }

        private Inspector mCurrentInspector
        {
            get { return mInspector.Inspector; }
            // Setting a value also refreshes the newly shown inspector. Setting null leaves the
            // panel empty.
            set
            {
                mInspector.Inspector = value;
                if (mInspector.Inspector != null)
                    mInspector.Inspector.Refresh();
            }
        }

        bool FirstChangeWithProjectOpen => mCurrentInspector == null;
        protected abstract string DisplayName { get; }
        protected abstract string Category { get; }
        protected abstract string Description { get; }
        protected abstract IEnumerable<Func<VABaseInspector>> InspectorFactories { get; }

        /// <summary>
        /// Factories that return null are skipped, so the list can be shorter than
        /// InspectorFactories.
        /// </summary>
        List<VABaseInspector> CreateInspectors()
        {
            //call the factories and create active inspectors
            return InspectorFactories
                .Select(f => f())
                .Where(ins => ins != null).ToList();
        }

        //A simple uiobject to show the baseclasses display name, category and description
        private class UISelection : UIObject
        {
            SelectionInspector mParent;

            public UISelection(SelectionInspector parent)
            {
                mParent = parent;
            }

            [Core.Utility.Reflection.StringComboBox]
            public string SelectedInspector
            {
                get { return mParent.mCurrentInspector == null ? null : mParent.mCurrentInspector.Heading; }
                set
                {
                    // Picks the first inspector with the given heading. An unknown heading, or the
                    // heading of the inspector already shown, changes nothing.
                    var insp = mParent.mCachedInspectors.FirstOrDefault(ins => ins.Heading == value);
                    if (insp != null && insp != mParent.mCurrentInspector)
                        mParent.mCurrentInspector = insp;
                }
            }
            public override System.Collections.Generic.IReadOnlyList<string> StringDropDownOptions(string propertyName)
            {
                // The options follow the cached list order, so duplicate headings appear twice but
                // only the first can be selected.
                return mParent.mCachedInspectors.Select(insp => insp.Heading).ToList();
            }

            public override string DisplayName(string propertyName)
            {
                return mParent.DisplayName;
            }

            public override string Category(string propertyName)
            {
                return mParent.Category;
            }

            public override string Description(string propertyName)
            {
                return mParent.Description;
            }



        }
    }
}
