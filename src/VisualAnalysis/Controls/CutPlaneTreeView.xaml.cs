using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;

using IXRARIX.Core.Interfaces;
using IXRARIX.VisualAnalysis.Data;
using IXRARIX.VisualAnalysis.Data.Structure;
using IXRARIX.VisualAnalysis.Dialogs;
using IXRARIX.VisualAnalysis.Graphics;
using IXRARIX.VisualAnalysis.Management;

namespace IXRARIX.VisualAnalysis.Controls
{
    /// <summary>
    /// Interaction logic for CutPlaneTreeView.xaml
    /// </summary>
    public partial class CutPlaneTreeView : UserControl, INotifyPropertyChanged
    {
        private ICutPlaneGraphics mMessageBroadcaster;

        /// <summary>
        /// These categories are static, so every instance of this control shares the same category
        /// objects and the same tree contents.
        /// </summary>
        private static UICutPlaneCategory[] mAutoGroup;
        private static UICutPlaneCategory mCustomGroup;

        private bool mDirtyTree;
        private bool mDirtyAutoPlanes;

        bool mSpaceKeyEntered;  // set while a key press in the tree is being handled, so changes are ignored meanwhile


        static CutPlaneTreeView()
        {
            // The array index must equal (int)Cartesian for X, Y and Z, because ResetTree looks up
            // each group by casting the enum value.
            mAutoGroup = new UICutPlaneCategory[]{ 
                new UICutPlaneCategory("Automatic X Planes", false, Cartesian.X, true),
                new UICutPlaneCategory("Automatic Y Planes", false, Cartesian.Y, true),
                new UICutPlaneCategory("Automatic Z Planes", false, Cartesian.Z, true)
            };

            mCustomGroup = new UICutPlaneCategory("My Cut Volumes", true, Cartesian.X, true);
        }
        public CutPlaneTreeView()
        {
            this.InitializeComponent();
            // The control is its own data context, so the ShowAll and CanShowAll bindings in the
            // XAML resolve to this control's properties.
            this.DataContext = this;

            // force the tree to reset itself when it is suddenly visible
            this.mDirtyTree = true;

            // on initial startup, generate the auto CutPlanes to load them early
            this.mDirtyAutoPlanes = true;

            // A reset requested while the control was hidden is carried out here, once the control
            // has loaded.
            this.Loaded += this.CutPlaneTreeView_Loaded;
        }

        private void CutPlaneTreeView_Loaded(object sender, RoutedEventArgs e)
        {
            // force the tree to reset itself when it is suddenly visible
            if (this.mDirtyTree)
            {
                ResetTree(this.mDirtyAutoPlanes);
            }
        }

        public void SetMessageBroadCaster(ICutPlaneGraphics mb)
        {
            this.mMessageBroadcaster = mb;
        }

        /// <summary>
        /// Override OnKeyUp handler because pressing "space" key would cause a tree status change BEFORE checked state
        /// changes.  Side affect of this is the the user can hold down the "space" key and look at the cut planes, basically
        /// "previews" the effect
        /// </summary>
        /// <param name="e">KeyEventArgs</param>

        protected override void OnKeyUp(KeyEventArgs e)
        {
            // Only Space or Return on a tree item bound to a UICutPlaneItem is handled here. Every
            // other key goes to the base handler.
            if (e.Key == Key.Space || e.Key == Key.Return)
            {
                if (e.OriginalSource is System.Windows.Controls.TreeViewItem treeitem)
                {
                    if (treeitem.DataContext is UICutPlaneItem items)
                    {
                        // While this flag is set, OnChange ignores the changes raised by the
                        // filter updates below. The flag is cleared only after those updates
                        // return.
                        this.mSpaceKeyEntered = true;
                        UICutPlaneItem item = (e.OriginalSource as System.Windows.Controls.TreeViewItem).DataContext as UICutPlaneItem;

                        // Change state based on keystroke
                        if (e.Key == Key.Return)
                        { 
                            // Checked is set to true on RETURN key
                            item.IsChecked = true;
                        }
                        else
                        {
                            // Toggle "item.IsChecked" on "space" key
                            item.IsChecked = !item.IsChecked;
                        }

                        // Notify all bindings that source (checked state) has been changed
                        item.NotifyPropertyChanged("IsChecked");

                        // update the item
                        if (item.IsChecked)
                        {
                            // The active filter is updated to match the new checked state, so the
                            // view follows the keystroke.
                            GraphicsViewport.ActiveGraphicFilter.AddCutPlane(item.CutPlane);
                        }
                        else
                        {
                            GraphicsViewport.ActiveGraphicFilter.RemoveCutPlane(item.CutPlane);
                        }

                        // Marking the event handled keeps the base handler from processing the
                        // same keystroke again.
                        e.Handled = true;
                        this.mSpaceKeyEntered = false;
                    }
                    else
                    {
                        base.OnKeyUp(e);
                    }
                }
                else
                {
                    base.OnKeyUp(e);
                }
            }
            else
            {
                base.OnKeyUp(e);
            }
        }

        public void OnChange(Change change)
        {
            // A change raised by our own key handling must not rebuild the tree in the middle of
            // that handling.
            if (this.mSpaceKeyEntered)
            {
                return;
            }

            // happens when Run FEA sets zero selected data
            if (GraphicsViewport.ActiveGraphicFilter == null)
            {
                return;
            }

            if (VA.Controller.IsProjectOpen)
            {
                switch (change.Type)
                {
                    case ChangeType.Selection:
                    case ChangeType.Grid:
                        // A selection or grid change does not affect the cut volumes, so the tree
                        // is left as it is.
                        break;

                    case ChangeType.Project:
                        ResetTree(true);
                        break;

                    case ChangeType.Data:
                        // Only added or removed data, or a modified Node or Vertex, forces the
                        // auto planes to be regenerated. Other modifications leave the tree
                        // unchanged.
                        if (change.Added.Any() || change.Removed.Any() || change.Modified.Any(x => x is Node || x is Data.Structure.Vertex))
                        {
                            ResetTree(true);
                        }
                        break;

                    case ChangeType.Window:
                    case ChangeType.Units:
                        // The planes are rebuilt without regenerating the auto planes. The two
                        // notifications below refresh the bindings, because both property values
                        // depend on the active filter.
                        this.ResetTree(false);

                        this.OnPropertyChanged("ShowAll");
                        this.OnPropertyChanged("CanShowAll");
                        break;
                }
            }
        }

        /// <summary>
        /// The dirty flags are set first, so a call that returns early is deferred to the next
        /// Loaded. Once set, mDirtyAutoPlanes stays set until a complete rebuild, so a later call
        /// with false cannot drop a pending regeneration.
        /// </summary>
        private void ResetTree(bool needGenerationOfAutoPlanes)
        {
            // will reset the next time this tree view is visible
            mDirtyTree = true;
            if (needGenerationOfAutoPlanes)
            {
                mDirtyAutoPlanes = true;
            }

            // only update when visible
            if (IsVisible == false)
            {
                return;
            }

            // IsVisible can be true when the graphic filter is null
            VAFilter active_filter = GraphicsViewport.ActiveGraphicFilter;
            if(active_filter == null)
            {
                return;
            }


            // busy cursor
            Cursor old = Mouse.OverrideCursor;
            // The previous cursor is restored on every return path that follows.
            Mouse.OverrideCursor = Cursors.Wait;

            // reset the cut planes
            if (mDirtyAutoPlanes)
            {
                // The auto planes are regenerated before AutoCutPlanes is read below, so the tree
                // lists the new set.
                CutPlaneManager.Manager.GenerateAutoCutPlanes();
            }

            ICutPlaneFilter cut_volumes = active_filter.CutPlaneFilter;
            if (cut_volumes == null)
            {
                Mouse.OverrideCursor = old;
                return;
            }

            // add the groups
            if (mTreeView.Items.Count == 0)
            {
                // The groups are added only once, with the custom group first and then X, Y and Z.
                // Later resets refill the same objects in place.
                mTreeView.Items.Add(mCustomGroup);
                mTreeView.Items.Add(mAutoGroup[0]);
                mTreeView.Items.Add(mAutoGroup[1]);
                mTreeView.Items.Add(mAutoGroup[2]);
            }

            // reset the auto generated items
            foreach (Cartesian cart in Enum.GetValues(typeof(Cartesian)))
            {
                // This cast assumes Cartesian has the values 0 to 2. A fourth enum value would
                // index past the end of mAutoGroup.
                int i = (int)cart;
                mAutoGroup[i].Reset();

                // get the current cut planes
                List<Tuple<ICutPlane, bool>> list = new List<Tuple<ICutPlane, bool>>();

                IEnumerable<ICutPlane> cut_planes = CutPlaneManager.Manager.AutoCutPlanes(cart);
                foreach (ICutPlane cp in cut_planes)
                {
                    // The checkbox starts in the state that the active filter currently reports
                    // for this plane.
                    bool is_included = cut_volumes.IsIncluded(cp);
                    list.Add(new Tuple<ICutPlane, bool>(cp, is_included));
                }

                mAutoGroup[i].Add(list);
            }

            // the user could have edited the cut planes, so regenerate the tree
            ResetCustomTree(cut_volumes);

            // restore their expanded states
            mCustomGroup.RestoreExpandedState(null);
            // The expanded states are restored only after every group has been repopulated.
            mAutoGroup[0].RestoreExpandedState(null);
            mAutoGroup[1].RestoreExpandedState(null);
            mAutoGroup[2].RestoreExpandedState(null);

            // reset
            mDirtyAutoPlanes = false;
            mDirtyTree = false;
            Mouse.OverrideCursor = old;
        }
        private void ResetCustomTree(ICutPlaneFilter cps)
        {
            mCustomGroup.Reset();

            List<Tuple<ICutPlane, bool>> list = new List<Tuple<ICutPlane, bool>>();
            // Each custom plane is paired with its inclusion state in the given filter, the same
            // way as the auto planes.
            foreach (ICutPlane cp in CutPlaneManager.Manager.CustomCutPlanes)
            {
                bool is_included = cps.IsIncluded(cp);
                list.Add(new Tuple<ICutPlane, bool>(cp, is_included));
            }

            mCustomGroup.Add(list);
        }

        private void OnInclude(object sender, RoutedEventArgs e)
        {
            CheckBox cb = sender as CheckBox;
            if (cb != null)
            {
                UICutPlaneItem item = (sender as FrameworkElement).DataContext as UICutPlaneItem;
                if (item != null)
                {
                    // The checkbox has already toggled when Click fires, so its new value decides
                    // whether the plane is added or removed. A null value counts as unchecked.
                    if (cb.IsChecked.GetValueOrDefault())
                    {
                        GraphicsViewport.ActiveGraphicFilter.AddCutPlane(item.CutPlane);
                    }
                    else
                    {
                        GraphicsViewport.ActiveGraphicFilter.RemoveCutPlane(item.CutPlane);
                    }
                }
            }
        }


        public bool ShowAll
        {
            get
            {
                // With no active filter this returns false, rather than throwing.
                return GraphicsViewport.ActiveGraphicFilter?.CutPlaneFilter.IgnoreAll ?? false;
            }
            set
            {
                GraphicsViewport.ActiveGraphicFilter.IgnoreCutPlanes(value);
            }
        }

        /// <summary>
        /// Gets if we can apply "Show All" or "Show None"
        /// </summary>
        public bool CanShowAll
        {
            get
            {
                // nothing to do if the filter is null or it has no cut planes
                VAFilter vaf = GraphicsViewport.ActiveGraphicFilter;
                if(vaf == null)
                {
                    return false;
                }

                // This is false when there is no active filter or when the filter holds no cut
                // planes.
                return vaf.CutPlaneFilter.CutPlanes.Any();
            }
        }

        // create a new cut plane
        private void OnCreateCut(object sender, RoutedEventArgs e)
        {
            CutPlaneDialog d = new CutPlaneDialog(Application.Current.MainWindow, this.mMessageBroadcaster);
            // A cancelled or closed dialog returns false or null, and then nothing is added to the
            // filter.
            if (d.ShowDialog().GetValueOrDefault())
            {
                GraphicsViewport.ActiveGraphicFilter.AddCutPlane(d.Cut);
            }
        }

        // edit this cut plane
        private void OnEditCut(object sender, RoutedEventArgs e)
        {
            UICutPlaneItem uici = (sender as FrameworkElement).DataContext as UICutPlaneItem;
            if (uici != null)
            {
                EditCutPlane(uici.CutPlane);
            }
        }

        // delete this cut plane
        private void OnRemoveCut(object sender, RoutedEventArgs e)
        {
            UICutPlaneItem uici = (sender as FrameworkElement).DataContext as UICutPlaneItem;
            if (uici == null)
            {
                return;
            }

            string v = CutPlaneManager.Manager.RemoveCustomCutPlane(uici.CutPlane);
            // A null or empty result from the manager means the removal succeeded. Only then is
            // the plane dropped from the active filter.
            if (string.IsNullOrEmpty(v))
            {
                // remove from the active filter
                GraphicsViewport.ActiveGraphicFilter.RemoveCutPlane(uici.CutPlane);
            }
        }
        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propName));
            }
        }
        #endregion INotifyPropertyChanged

        /// <summary>
        /// Edit the cut volume on double click over the treeview item
        /// </summary>
        private void mTreeView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            TreeView tv = sender as TreeView;
            if (tv != null)
            {
                // A double click on a category, or with nothing selected, does nothing.
                UICutPlaneItem item = tv.SelectedItem as UICutPlaneItem;
                if (item != null)
                {
                    EditCutPlane(item.CutPlane);
                }
            }
        }

        private void EditCutPlane(ICutPlane icut)
        {
            // can not edit auto CutPlanes
            CutPlane cp = icut as CutPlane;
            if (cp != null && cp.IsAutoGenerated == false)
            {
                CutPlaneDialog dlg = new CutPlaneDialog(Application.Current.MainWindow, cp, mMessageBroadcaster);
                bool? done = dlg.ShowDialog();
                if (done == true)
                {

                    ICutPlaneFilter cpf = GraphicsViewport.ActiveGraphicFilter.CutPlaneFilter;
                    FilterChange fc = new FilterChange("CutPlaneFilter", typeof(CutPlaneFilter));

                    // Listeners are told the CutPlaneFilter changed only when the dialog is
                    // accepted.
                    mMessageBroadcaster.BroadcastChangeMessage(fc);
                }
            }
        }
    }
}
