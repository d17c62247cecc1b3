using System;
using System.ComponentModel;

using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data;

using IXRARIX.VisualAnalysis.Data.Structure;

namespace IXRARIX.VisualAnalysis.Management.ViewModels
{
    /**
     ** @class UIDesignFoundation
     ** 
     ** @brief ViewModel class that exposes the parameters of a Foundation for display.
     ** 
     **/
    [DisplayName("Foundation Design")]
    public class UIDesignFoundation : UIObject
    {
        /// <summary>
        /// Every displayed value reads through this reference on each get, so the grid always shows
        /// the foundation's current state rather than a snapshot.
        /// </summary>
        private readonly Foundation mOriginal;
        /// <summary>
        /// Starts null and only returns to null here; nothing shown ever assigns it another value.
        /// </summary>
        private Foundation mTemplate;

        /**
         ** @ctor UIDesignFoundation
         ** 
         ** @brief Construct a UIDesignFoundation from a Foundation.
         ** 
         ** @param f This is the Foundation to use to construct the UIDesignFoundation.
         **
         **/
        public UIDesignFoundation(Foundation f)
        {
            // A null foundation would make every getter below throw when the property grid reads
            // it.
            Debugging.AssertObject(f, "foundation sent to UIDesignFoundation");

            mOriginal = f;
            mTemplate = null;
        }

        /**
         ** @prop Name
         ** 
         ** @brief This is a get-only property that returns the Foundation's Name.
         **
         **/
        [Category("General")]
        [Description("Enter a descriptive name for the foundation.  Good names make it easier to keep track of results.")]
        public string Name
        {
            get { return mOriginal.Name; }
        }

        /**
         ** @prop DesignFoundation
         ** 
         ** @brief If the getter is called, returns "Design..." as a string.
         **
         **/
        [Category("General")]
        [Description("Use VisualFoundation to design this foundation.")]
        [DisplayName("VisualFoundation")]
        [DialogControl]
        public string DesignFoundation
        {
            // Fixed button caption for the dialog control; the value never reflects foundation
            // data.
            get { return "Design..."; }
            // Empty setter keeps the property writable so the grid can host the dialog control,
            // while any edit is discarded.
            set { }
        }

        /**
         ** @prop Thickness
         ** 
         ** @brief Get-only property that returns the Foundation's thickness.
         **
         **/
        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
        [DisplayName("Thickness")]
        [Description("Specify the thickness used for the foundation.")]
        [Category("General")]
        public Double Thickness
        {
            get { return mOriginal.Thickness; }
        }

        /**
         ** @prop NetArea
         ** 
         ** @brief Get-only property that returns the Foundation's net area.
         **
         **/
        [Units(ETUnit.AREA_LARGE_UNIT, ETUnitRange.POSITIVE_VALUE)]
        [DisplayName("Net Area")]
        [Description("Shows the net area of the selected area.")]
        [Category("Information")]
        public Double NetArea
        {
            get { return mOriginal.NetArea; }
        }

        /**
         ** @prop Centroid
         ** 
         ** @brief Get-only property. Returns a string with the Foundation's Centroid.
         **
         **/
        [Description("Shows the centroid of the selected area.")]
        [Units(ETUnit.LENGTH_LARGE_UNIT, ETUnitRange.ANY_VALUE)]
        [Category("Information")]
        [DisplayName("Centroid")]
        public string Centroid
        {
            get
            {
                IPoint3D centroid = mOriginal.Centroid;

                // Only the Z component gets a unit suffix, so the whole tuple reads with one
                // trailing unit, e.g. "(1.5, 2, 0 m)", and the three parts share the same unit.
                return String.Format("({0}, {1}, {2})",
                    Unit.show(ETUnit.LENGTH_LARGE_UNIT, centroid.X, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.NO_UNIT),
                    Unit.show(ETUnit.LENGTH_LARGE_UNIT, centroid.Y, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.NO_UNIT),
                    Unit.show(ETUnit.LENGTH_LARGE_UNIT, centroid.Z, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT)
                );
            }
        }

        /**
         ** @prop NormalDirection
         ** 
         ** @brief A get-only property that returns the foundation's normal direction.
         **
         **/
        [DisplayName("Normal Direction")]
        [Description("Shows the direction of the area's normal vector.")]
        [Category("Information")]
        public string NormalDirection
        {
            get
            {
                IVector3D normal = mOriginal.NormalDirection;

                // The normal is a unitless direction with no suffix on any component, so the
                // parts show as plain numbers inside angle brackets.
                return String.Format("<{0}, {1}, {2}>",
                    Unit.show(ETUnit.UNITLESS_UNIT, normal.X, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.NO_UNIT),
                    Unit.show(ETUnit.UNITLESS_UNIT, normal.Y, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.NO_UNIT),
                    Unit.show(ETUnit.UNITLESS_UNIT, normal.Z, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.NO_UNIT)
                );
            }
        }

        /// <summary>
        /// Hidden from the property grid; it exposes the wrapped object for code, not for display.
        /// </summary>
        [Browsable(false)]
        public Foundation WrappedFoundation
        {
            get { return mOriginal; }
        }

        [Browsable(false)]
        public Foundation Template
        {
            get { return mTemplate; }
        }

        /// <summary>
        /// Resets the template to null; it does not touch the wrapped foundation.
        /// </summary>
        public void ClearTemplates()
        {
            mTemplate = null;
        }
    }
}
