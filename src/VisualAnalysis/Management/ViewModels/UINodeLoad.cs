/*
 * Property-grid view model for a nodal load that uses the same pending-copy pattern: setters store
 * a modified copy of the wrapped load only when the new value differs from it. The Force, Moment,
 * Settlement and Rotation properties all read and write the single Magnitude value, each under its
 * own unit, and Visible shows only the one that matches the load's kind. User-load edits are held
 * by a UIUserLoadHelper, whose template is folded into a copy of the load when Template is read.
 * EnumConverter narrows the Type choices depending on whether the project is a plane structure and
 * whether the load is a user load.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

using IXRARIX.Data;
using IXRARIX.Data.Load;
using IXRARIX.Data.Load.ASCE7;
using IXRARIX.VisualAnalysis.Data.Loads;

using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using UserLoad = IXRARIX.Data.Load.ASCE7.UserLoad;

namespace IXRARIX.VisualAnalysis.Management.ViewModels
{
    [DisplayName("Node Load")]
    public class UINodeLoad : UIObject
    {
        /// <summary>
        /// The load being displayed; edits never change it, and it is only replaced through
        /// WrappedLoad.
        /// </summary>
        private NodeLoad mOriginal = null;
        /// <summary>
        /// Pending edited copy of the load, or null when nothing is pending.
        /// </summary>
        private NodeLoad mTemplate = null;
        private UIUserLoadHelper mUILoadHelper = null;

        /// <summary>
        /// Full set of twelve load types, keyed by the label shown in the grid.
        /// </summary>
        private static readonly Dictionary<string, Enum> mTypeMap =
            new Dictionary<string, Enum>()
        {
            { "Force X",       NodeLoadType.ForceX       },
            { "Force Y",       NodeLoadType.ForceY       },
            { "Force Z",       NodeLoadType.ForceZ       },
            { "Moment X",      NodeLoadType.MomentX      },
            { "Moment Y",      NodeLoadType.MomentY      },
            { "Moment Z",      NodeLoadType.MomentZ      },
            { "Settlement X",  NodeLoadType.SettlementX  },
            { "Settlement Y",  NodeLoadType.SettlementY  },
            { "Settlement Z",  NodeLoadType.SettlementZ  },
            { "Rotation X",    NodeLoadType.RotationX    },
            { "Rotation Y",    NodeLoadType.RotationY    },
            { "Rotation Z",    NodeLoadType.RotationZ    },
        };

        /// <summary>
        /// Plane-structure subset: X and Y translations with Z moment and rotation only.
        /// </summary>
        private static readonly Dictionary<string, Enum> mTypeMapPlaneStructure =
            new Dictionary<string, Enum>()
        {
            { "Force X",       NodeLoadType.ForceX       },
            { "Force Y",       NodeLoadType.ForceY       },
            { "Moment Z",      NodeLoadType.MomentZ      },
            { "Settlement X",  NodeLoadType.SettlementX  },
            { "Settlement Y",  NodeLoadType.SettlementY  },
            { "Rotation Z",    NodeLoadType.RotationZ    },
        };

        /// <summary>
        /// User loads are offered force directions only.
        /// </summary>
        private static readonly Dictionary<string, Enum> mTypeMapForUserLoad =
            new Dictionary<string, Enum>()
        {
            { "Force X",       NodeLoadType.ForceX       },
            { "Force Y",       NodeLoadType.ForceY       },
            { "Force Z",       NodeLoadType.ForceZ       }
        };

        private static readonly Dictionary<string, Enum> mTypeMapForUserLoadPlaneStructure =
            new Dictionary<string, Enum>()
        {
            { "Force X",       NodeLoadType.ForceX       },
            { "Force Y",       NodeLoadType.ForceY       }
        };


        public UINodeLoad(NodeLoad load)
        {
            Debugging.AssertObject(load, "load sent to UINodeLoad");

            mOriginal = load;
            mTemplate = null;

            UILoadHelper = new UIUserLoadHelper(mOriginal, true, true);
        }

        #region Nodal Load

        [Category("Nodal Load")]
        public NodeLoadType Type
        {
            get { return mOriginal.Type; }
            set
            {
                // Resetting first means choosing the current type leaves no pending change and
                // discards any other pending edit.
                mTemplate = null;
                if (mOriginal.Type != value)
                {
                    mTemplate = new NodeLoad(mOriginal);
                    mTemplate.Type = value;
                }
            }
        }

        #endregion

        #region Magnitude

        [Category("Magnitude")]
        [Description("Applied force, sign flips the direction.")]
        [Units(ETUnit.FORCE_UNIT, ETUnitRange.NOT_ZERO_VALUE)]
        public double Force
        {
            get { return mOriginal.Magnitude; }
            set { SetMagnitude(value); }
        }

        [Category("Magnitude")]
        [Description("Applied moment, sign flips the direction.")]
        [Units(ETUnit.MOMENT_UNIT, ETUnitRange.NOT_ZERO_VALUE)]
        public double Moment
        {
            get { return mOriginal.Magnitude; }
            set { SetMagnitude(value); }
        }

        [Category("Magnitude")]
        [Description("Applied translation, sign flips the direction.")]
        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.NOT_ZERO_VALUE)]
        public double Settlement
        {
            get { return mOriginal.Magnitude; }
            set { SetMagnitude(value); }
        }

        [Category("Magnitude")]
        [Description("Applied rotation, sign flips the direction.")]
        [Units(ETUnit.ANGLE_UNIT, ETUnitRange.NOT_ZERO_VALUE)]
        public double Rotation
        {
            get { return mOriginal.Magnitude; }
            set { SetMagnitude(value); }
        }

        /// <summary>
        /// Example: with Magnitude 5, setting 7 leaves a copy with 7; setting 5 afterwards clears
        /// the template, because the reset happens before the comparison.
        /// </summary>
        private void SetMagnitude(double value)
        {
            mTemplate = null;
            if (!DoubleUtility.Equals(mOriginal.Magnitude, value))
            {
                mTemplate = new NodeLoad(mOriginal);
                mTemplate.Magnitude = value;
            }
        }

        #endregion

        #region Placement

        [Category("Placement")]
        [DisplayName("On Node")]
        public string Node
        {
            get { return mOriginal.NodeName; }
        }

        #endregion

        #region Template and Wrapper

        [Browsable(false)]
        public NodeLoad WrappedLoad
        {
            get { return mOriginal; }
            set
            {
                Debugging.AssertObject(value, "null passed to NodeLoad.WrappedLoad.Set");
                mOriginal = value;
                mTemplate = null;
                // The helper's pending state is cleared against the new load, so edits made to the
                // previous load are not carried over.
                UILoadHelper.ClearTemplate(mOriginal);
            }
        }

        public UIUserLoadHelper UILoadHelper
        {
            get { return mUILoadHelper; }
            private set { mUILoadHelper = value; }
        }

        [Browsable(false)]
        public NodeLoad Template
        {
            get
            {
                // A direct edit to Type or a magnitude takes precedence; the helper's template is
                // only folded in when no such edit exists, and the result is then cached in
                // mTemplate.
                if (mTemplate == null && UILoadHelper.Template != null)
                {
                    mTemplate = new NodeLoad(mOriginal);
                    mTemplate.AssignUserLoad(UILoadHelper.Template);
                }
                return mTemplate;
            }
        }

        public void ClearTemplate()
        {
            mTemplate = null;
            UILoadHelper.ClearTemplate(mOriginal);
        }

        /// <summary>
        /// Changes the <see cref="LoadCase"/> of this UI <see cref="NodeLoad"/> if it is a user load.
        /// </summary>
        public void UpdateLoadCase(LoadCase parentCase)
        {
            // Only user loads that have a helper are affected; other loads keep their parent
            // unchanged.
            if (mOriginal.IsUserLoad && UILoadHelper != null)
            {
                mOriginal.Parent = parentCase;
                // After the parent is moved, the load's user-load assignment is replaced with
                // UserLoad.None and zero values, and pending edits are discarded because they no
                // longer match the load.
                UserLoadHelper helper = new UserLoadHelper(UserLoad.None, 0.0, 0.0, false);
                mOriginal.AssignUserLoad(helper);
                ClearTemplate();
            }
        }
        #endregion

        public override IReadOnlyDictionary<string, Enum> EnumConverter(string propertyName)
        {
            if (propertyName == "Type")
            {
                if (VA.Controller.Project.Criteria.IsPlaneStructure)
                {
                    // Example: a user load on a plane structure is offered only Force X and Force
                    // Y.
                    if (mOriginal.IsUserLoad == false)
                        return mTypeMapPlaneStructure;
                    else
                        return mTypeMapForUserLoadPlaneStructure;
                }
                else
                {
                    if (mOriginal.IsUserLoad == false)
                        return mTypeMap;
                    else
                        return mTypeMapForUserLoad;
                }
            }

            return base.EnumConverter(propertyName);
        }

        /// <summary>
        /// For user loads the Force value is read-only, since it comes from the user-load
        /// assignment rather than from direct entry.
        /// </summary>
        public override bool IsPropertyReadOnly(string propertyName)
        {
            // Should not be able to edit the force value
            if (mOriginal.IsUserLoad && propertyName == "Force")
                return true;

            return base.IsPropertyReadOnly(propertyName);
        }

        public override bool Visible(string propertyName, string categoryName)
        {
            switch (propertyName)
            {
                // Each magnitude property is shown only for its matching kind of load, so the four
                // never appear together.
                case "Force": return mOriginal.IsForce;
                case "Moment": return mOriginal.IsMoment;
                case "Settlement": return mOriginal.IsSettlement;
                case "Rotation": return mOriginal.IsRotation;

                default: return base.Visible(propertyName, categoryName);
            }
        }
    }
}
