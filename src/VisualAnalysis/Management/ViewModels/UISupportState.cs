/*
 * This view model lets the property grid edit a node's SupportCondition without changing it
 * directly. Getters read the wrapped condition. Each setter first clears the pending template. If
 * the new value differs and the support is not read-only, it copies the wrapped condition into a
 * new template and applies that one change to the copy. Callers read Template to get the proposed
 * condition, and they keep using Wrapped as the current one. Setting Wrapped discards any pending
 * template. One IsSupportReadOnly flag makes every property read-only and adds a suffix to the
 * category text.
 */
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data;
using IXRARIX.VisualAnalysis.Data.Structure;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using IXRARIX.Core.Utility;
using static IXRARIX.VisualAnalysis.Data.Structure.SupportCondition;

namespace IXRARIX.VisualAnalysis.Management.ViewModels
{
    /// <summary>
    /// This attribute sets the name shown for the whole object in the grid.
    /// </summary>
    [DisplayName("Support")]
    public class UISupportState: UIObject
    {
        //#########################################################################################
        #region Initialization

        public UISupportState(SupportCondition v)
        {
            // A new wrapper starts with no pending edit.
            mWrapped = v;
            mTemplate = null;
        }

        #endregion

        //#########################################################################################
        #region Interface

        [Category("Support")]
        [DisplayName("Type")]
        [Description("Provides some typical support conditions.  Set other conditions by setting \r\nthe options below.  This type of support is for perfectly rigid or frictionless \r\nhinges or sliders.  Elastic supports are handled with spring elements.")]
        public SupportState State
        {
            get { return mWrapped.State; }
            set
            {
                // The template is cleared before the comparison. An unchanged value or a blocked
                // write therefore leaves Template null, which tells the caller there is nothing to
                // apply.
                mTemplate = null;
                if (value != State && CanWrite)
                {
                    // The copy is taken from mWrapped, not from an earlier template. Only the
                    // latest edit is pending, and any earlier unapplied change is dropped.
                    mTemplate = new SupportCondition(mWrapped);
                    mTemplate.State = value;
                }
            }
        }

        [Category("Support")]
        [DisplayName("DX")]
        [Description("Prevent the node from displacing in the global X direction.")]
        [BooleanText("Fixed", "Free")]
        public bool FixDX
        {
            // Reads always come from mWrapped, so the grid keeps showing the old value until the
            // caller commits the template and rewraps.
            get { return mWrapped.FixDX; }
            set
            {
                mTemplate = null;
                // Nothing is written when the value is unchanged or the support is read-only. For
                // example, setting FixDX to true when it is already true leaves Template null.
                if (value != FixDX && CanWrite)
                {
                    mTemplate = new SupportCondition(mWrapped);
                    mTemplate.FixDX = value;
                }
            }
        }

        [Category("Support")]
        [DisplayName("DY")]
        [Description("Prevent the node from displacing in the global Y direction.")]
        [BooleanText("Fixed", "Free")]
        public bool FixDY
        {
            get { return mWrapped.FixDY; }
            set
            {
                mTemplate = null;
                if (value != FixDY && CanWrite)
                {
                    mTemplate = new SupportCondition(mWrapped);
                    mTemplate.FixDY = value;
                }
            }
        }

        /// <summary>
        /// Visible hides FixDZ on plane structures.
        /// </summary>
        [Category("Support")]
        [DisplayName("DZ")]
        [Description("Prevent the node from displacing in the global Z direction.")]
        [BooleanText("Fixed", "Free")]
        public bool FixDZ
        {
            get { return mWrapped.FixDZ; }
            set
            {
                mTemplate = null;
                if (value != FixDZ && CanWrite)
                {
                    mTemplate = new SupportCondition(mWrapped);
                    mTemplate.FixDZ = value;
                }
            }
        }

        [Category("Support")]
        [DisplayName("RX")]
        [Description("Prevent the node from rotating about the global X axis.")]
        [BooleanText("Fixed", "Free")]
        public bool FixRX
        {
            get { return mWrapped.FixRX; }
            set
            {
                mTemplate = null;
                if (value != FixRX && CanWrite)
                {
                    mTemplate = new SupportCondition(mWrapped);
                    mTemplate.FixRX = value;
                }
            }
        }

        [Category("Support")]
        [DisplayName("RY")]
        [Description("Prevent the node from rotating about the global Y axis.")]
        [BooleanText("Fixed", "Free")]
        public bool FixRY
        {
            get { return mWrapped.FixRY; }
            set
            {
                mTemplate = null;
                if (value != FixRY && CanWrite)
                {
                    mTemplate = new SupportCondition(mWrapped);
                    mTemplate.FixRY = value;
                }
            }
        }

        /// <summary>
        /// FixRZ is not in the plane-structure list in Visible, so it stays shown together with
        /// FixDX and FixDY.
        /// </summary>
        [Category("Support")]
        [DisplayName("RZ")]
        [Description("Prevent the node from rotating about the global Z axis.")]
        [BooleanText("Fixed", "Free")]
        public bool FixRZ
        {
            get { return mWrapped.FixRZ; }
            set
            {
                mTemplate = null;
                if (value != FixRZ && CanWrite)
                {
                    mTemplate = new SupportCondition(mWrapped);
                    mTemplate.FixRZ = value;
                }
            }
        }

        /// <summary>
        /// Hidden from the grid. Assigning a new condition also drops the template, so an edit
        /// built from the old condition cannot be applied to the new one.
        /// </summary>
        [Browsable(false)]
        public SupportCondition Wrapped
        {
            get { return mWrapped; }
            set
            {
                Debugging.AssertObject(value, "Value sent to UISupportState.Wrapped");
                mWrapped = value;
                mTemplate = null;
            }
        }

        /// <summary>
        /// Template can also be set from outside, for example to null after a caller has applied
        /// it.
        /// </summary>
        [Browsable(false)]
        public SupportCondition Template
        {
            get { return mTemplate; }
            set { mTemplate = value; }
        }

        #endregion

        //#########################################################################################
        #region Private

        bool CanWrite
        {
            // The same flag drives IsPropertyReadOnly and Category, so writes are refused under
            // exactly the conditions in which the grid shows the fields as read-only.
            get { return !mWrapped.IsSupportReadOnly; }
        }

        /// <summary>
        /// Only State uses a custom label map. Every other property gets null here, and the base
        /// implementation is not consulted.
        /// </summary>
        public override IReadOnlyDictionary<string, Enum> EnumConverter(string propertyName)
        {
            if (propertyName == "State")
                return mStateMap;
            return null;
        }

        /// <summary>
        /// On a plane structure the State picker and the DZ, RX and RY restraints are hidden, and
        /// only FixDX, FixDY and FixRZ stay editable. The names are matched as text.
        /// </summary>
        public override bool Visible(string propertyName, string categoryName)
        {
            if (propertyName == "State" || 
                propertyName == "FixDZ" || 
                propertyName == "FixRX" || 
                propertyName == "FixRY")
            {
                return !VA.Controller.Project.Criteria.IsPlaneStructure;
            }
            return base.Visible(propertyName, categoryName);
        }

        /// <summary>
        /// The answer does not depend on propertyName, so all properties lock or unlock together.
        /// </summary>
        public override bool IsPropertyReadOnly(string propertyName)
        {
            return mWrapped.IsSupportReadOnly;
        }

        /// <summary>
        /// For example, a base category of "Support" becomes "Support (Area Side Controlled)" while
        /// the support is read-only.
        /// </summary>
        public override string Category(string propertyName)
        {
            var category = base.Category(propertyName);
            if (mWrapped.IsSupportReadOnly)
                category += " (Area Side Controlled)";
            return category;
        }

        /// <summary>
        /// This maps the grid's display text to SupportState values. Keys such as "Fixed Rotation"
        /// let the enum names differ from what the user sees.
        /// </summary>
        static readonly Dictionary<string, Enum> mStateMap = new Dictionary<string, Enum>
        {
            { "Free",           SupportState.Free },
            { "Pinned",         SupportState.Pinned },
            { "Fixed",          SupportState.Fixed },
            { "Fixed Rotation", SupportState.FixedRotation },
            { "Other",          SupportState.Other }
        };

        /// <summary>
        /// mWrapped is the current condition and is never changed by the property setters.
        /// </summary>
        private SupportCondition mWrapped;
        /// <summary>
        /// mTemplate is a modified copy waiting to be applied. It is null when no edit is pending.
        /// </summary>
        private SupportCondition mTemplate;

        #endregion
    }

}
