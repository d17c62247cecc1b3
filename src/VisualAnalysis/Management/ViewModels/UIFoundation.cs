/*
 * Wraps a Foundation for a property grid. Values for display come straight from the wrapped
 * object, and edits go into a separate copy that leaves the wrapped object unchanged. A pending
 * edit therefore stays invisible in the grid until the caller reads Template, applies it and calls
 * ClearTemplates. Each setter rebuilds the template from the original, so only the latest
 * differing edit is kept.
 */
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data;
using IXRARIX.Data.Load.ASCE7;
using IXRARIX.VisualAnalysis.Data.Loads;
using IXRARIX.VisualAnalysis.Data.Structure;
using System;
using System.ComponentModel;
using UserLoad = IXRARIX.VisualAnalysis.Data.Loads.UserLoad;


namespace IXRARIX.VisualAnalysis.Management.ViewModels {
    [DisplayName("Foundation")]
    public class UIFoundation : UIObject {
        /// <summary>
        /// The foundation shown; never reassigned, so every getter reflects it rather than a
        /// pending edit.
        /// </summary>
        readonly Foundation mOriginal;
        /// <summary>
        /// Pending edited copy, or null when nothing is waiting to be applied.
        /// </summary>
        Foundation mTemplate;
        public UIFoundation(Foundation f) {
            Debugging.AssertObject(f, "foundation sent to UIFoundation");
            mOriginal = f;
            mTemplate = null;
        }
        #region INTERFACE
        [Description(@"Enter a descriptive name for the foundation.  Good names make it easier to keep track of results.")]
        [Category("General")]
        public string Name {
            get {
                return mOriginal.Name; 
            }
            set {
                // Cleared first, so entering the current name again leaves nothing pending instead
                // of a copy from an earlier edit.
                mTemplate = null;
                if (value != Name) {
                    mTemplate = new Foundation(mOriginal);
                    mTemplate.Name = value;
                }
            }
        }
        [Description(@"Specify the thickness used for the foundation.")]
        [Category("General")]
        [DisplayName("Thickness")]
        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
        public double Thickness {
            get {
                return mOriginal.Thickness; 
            }
            set {
                mTemplate = null;
                // DoubleUtility.Equals is used instead of != so that a value differing only by
                // floating-point noise makes no template.
                if (!DoubleUtility.Equals(value, Thickness)) {
                    mTemplate = new Foundation(mOriginal);
                    mTemplate.Thickness = value;
                }
            }
        }
        [Description(@"Shows the net area of the selected area.")]
        [Category("Information")]
        [DisplayName("Net Area")]
        [Units(ETUnit.AREA_LARGE_UNIT, ETUnitRange.POSITIVE_VALUE)]
        public double NetArea {
            get { 
                return mOriginal.NetArea; 
            }
        }
        [Description(@"Shows the centroid of the selected area.")]
        [Category("Information")]
        [DisplayName("Centroid")]
        [Units(ETUnit.LENGTH_LARGE_UNIT, ETUnitRange.ANY_VALUE)]
        public string Centroid {
            get { 
                IPoint3D centroid = mOriginal.Centroid;
                // Each coordinate is formatted through the large-length unit, and only the Z part
                // carries the unit suffix, so the text reads as one point with a single unit at
                // the end.
                return string.Format("({0}, {1}, {2})", Unit.show(ETUnit.LENGTH_LARGE_UNIT, centroid.X, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.NO_UNIT),
                    Unit.show(ETUnit.LENGTH_LARGE_UNIT, centroid.Y, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.NO_UNIT), Unit.show(ETUnit.LENGTH_LARGE_UNIT, centroid.Z, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT));
            }
        }
        [Description(@"Shows the direction of the area's normal vector.")]
        [Category("Information")]
        [DisplayName("Normal Direction")]
        public string NormalDirection {
            get { 
                IVector3D norm = mOriginal.NormalDirection;
                // Components are formatted through the small-length unit, and none shows a unit
                // suffix.
                return string.Format("<{0}, {1}, {2}>", Unit.show(ETUnit.LENGTH_SMALL_UNIT, norm.X, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.NO_UNIT),
                    Unit.show(ETUnit.LENGTH_SMALL_UNIT, norm.Y, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.NO_UNIT), Unit.show(ETUnit.LENGTH_SMALL_UNIT, norm.Z, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.NO_UNIT));
            }
        }
        [Browsable(false)]
        public Foundation WrappedFoundation {
            get {
                return mOriginal;
            }
        }
        [Browsable(false)]
        public Foundation Template {
            get {
                return mTemplate;
            }
        }

        /// <summary>
        /// Call after the template has been applied or dropped, so the next read of Template
        /// returns null.
        /// </summary>
        public void ClearTemplates() {
            mTemplate = null;
        }

        #endregion
    }
}
