/*
 * Wraps a structural node for editing in a property grid without changing the node itself. Each
 * setter compares the new value with the wrapped node and, only if it differs, stores a copy of
 * the node carrying the change, after first discarding any earlier pending copy. Support and
 * location edits go through two child view models that keep their own pending copies, and the
 * Template getter merges those into a single node. Replacing the wrapped node drops every pending
 * copy and repoints the children, and callers read Template to get the pending change and call
 * ClearTemplates once it has been handled.
 */
using System;
using System.ComponentModel;

using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data;
using IXRARIX.VisualAnalysis.Data.Structure;

namespace IXRARIX.VisualAnalysis.Management.ViewModels
{
    /// <summary>
    /// This class controls the properties used for a visual user interface
    /// for manipulating the selected node objects.  Users can change and manipulate
    /// the data by using the property grid.
    /// </summary>
    [DisplayName("Node")]
    public class UINode : UIObject
    {
        /// <summary>
        /// The node being displayed; edits never modify it, and it is only replaced through the
        /// WrappedNode setter.
        /// </summary>
        private Node mWrappedNode = null;
        /// <summary>
        /// Pending edited copy of the node, or null when nothing has changed; each setter resets
        /// it, so at most one node-level edit is held at a time.
        /// </summary>
        private Node mTemplate = null;
        private UISupportState mUISupport = null;
        private UILocation mUILocation = null;
        public UINode(Node n)
            : base()
        {
            Debugging.AssertObject(n, "n sent to uinode");

            mWrappedNode = n;
            mTemplate = null;

            // The children are given the node's Support object and the node itself; the
            // WrappedNode setter must repoint them whenever the node is replaced.
            mUISupport = new UISupportState(n.Support);
            mUILocation = new UILocation(n, "Node");
        }

        #region General

        [Category("General")]
        public string Name
        {
            get { return mWrappedNode.Name; }
            set
            {
                // Resetting first means typing the current name back leaves no pending change, and
                // it also discards a pending edit to any other property.
                mTemplate = null;
                if (value != Name)
                {
                    // The copy starts from the wrapped node, so the template keeps all other
                    // current values plus the new name.
                    mTemplate = new Node(mWrappedNode);
                    mTemplate.Name = value;
                }
            }
        }

        #endregion

        #region Location

        public UILocation Location
        {
            get { return mUILocation; }
        }

        #endregion

        #region Support

        public UISupportState SupportState
        {
            get { return mUISupport; }
        }

        #endregion

        #region Other

        [DisplayName("Mass")]
        [Category("Other")]
        [Units(ETUnit.MASS_UNIT, ETUnitRange.NOT_NEGATIVE_VALUE)]
        [Description("Applies an external lumped translation-mass to the structure at " +
                     "\r\nthis node.  This mass is in addition to the weight of the " +
                     "\r\nstructure itself.  It is used for dynamic modal analysis.")]
        public double TranslationalMass
        {
            get { return mWrappedNode.TranslationalMass; }
            set
            {
                mTemplate = null;
                // Compared through DoubleUtility rather than with !=, so a value that counts as
                // equal produces no template.
                if (!DoubleUtility.Equals(value, TranslationalMass))
                {
                    mTemplate = new Node(mWrappedNode);
                    mTemplate.TranslationalMass = value;
                }
            }
        }

        [DisplayName("Scissor Joint")]
        [Category("Other")]
        [Description("Declares that the node will behave as a scissor joint, i.e. " +
                     "\r\nall members will translate the same amount but parallel " +
                     "\r\nmember sets will rotate independently of each other.")]
        [BooleanText("Yes", "No")]
        public bool Pivot
        {
            get { return mWrappedNode.IsScissor; }
            set
            {
                mTemplate = null;
                if (value != Pivot)
                {
                    mTemplate = new Node(mWrappedNode);
                    mTemplate.IsScissor = value;

                    // Pivot is the only setter in this class that raises a change notification,
                    // and only when the value actually differs.
                    OnPropertyChanged("Pivot");
                }
            }
        }
        #endregion
        #region Template and Wrappers

        [Browsable(false)]
        public Node WrappedNode
        {
            get { return mWrappedNode; }
            set
            {
                Debugging.AssertObject(value, "Value sent to UINode.WrappedNode");

                mWrappedNode = value;

                // Pending copies were built from the previous node and would be stale, so they are
                // dropped before the children are pointed at the new node.
                ClearTemplates();

                mUISupport.Wrapped = mWrappedNode.Support;
                mUILocation.Wrapped = mWrappedNode;
            }
        }

        [Browsable(false)]
        public Node Template
        {
            get
            {
                // The node-level template wins; otherwise a support edit is applied on top of any
                // pending location edit, so both are kept.
                if (mTemplate == null)
                {
                    // For example, with both a location edit and a support edit pending, the
                    // result is a copy of the location template with the support template's DOFs;
                    // with only the support edit, it is a copy of the wrapped node with those
                    // DOFs.
                    if (mUISupport.Template != null)
                    {
                        Node locationTemplate = mUILocation.Template as Node;
                        mTemplate = new Node(locationTemplate ?? mWrappedNode);
                        mTemplate.Support.DOFs = mUISupport.Template.DOFs;
                    }
                    else if (mUILocation.Template != null)
                        mTemplate = mUILocation.Template as Node;
                }
                // The merged result is cached in mTemplate, so later support or location edits are
                // not merged in until ClearTemplates or a node setter resets it.
                return mTemplate;
            }
        }

        /// <summary>
        /// Discards pending edits at all three levels; call this after the template has been
        /// applied or abandoned.
        /// </summary>
        public void ClearTemplates()
        {
            mTemplate = null;
            mUISupport.Template = null;
            mUILocation.Template = null;
        }

        #endregion
    }
}
