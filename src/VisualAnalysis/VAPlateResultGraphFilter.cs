/*
 * Holds one shared set of plate result graph options: a result type, a result plane, and the start
 * and end points of a result line, with each point wrapped for editing under its own categories.
 * SetLocation copies a line's endpoints into the two wrapped points. EnumConverter supplies label
 * maps for the two enum options, and CategoryOrder lists the category names used by the attributes
 * and by the nested location wrapper.
 */
using IXRARIX.Core.Interfaces;
using VA = IXRARIX.VisualAnalysis.Management.VA;
using static IXRARIX.VisualAnalysis.Management.VA;
using IXRARIX.Data;
using System.Collections.Generic;
using System.ComponentModel;
using System;
using IXRARIX.VisualAnalysis.Management.ViewModels;
using IXRARIX.Core.Geometry;
using System.Windows;

namespace IXRARIX.VisualAnalysis
{
    /// <summary>
    /// This class is a user viewable singleton filter that will contain all of the properties in which the user
    /// may choose to filter the Plate result graphics based on.
    /// </summary>
    public partial class VAPlateResultGraphFilter : UIObject
    {
        /// <summary>
        /// Backing field for Filter; it stays null until the first access creates the instance,
        /// which is then reused.
        /// </summary>
        private static VAPlateResultGraphFilter mInstance;

        /// <summary>
        /// Get the reference to the instance of this class
        /// </summary>
        [Browsable(false)]
        public static VAPlateResultGraphFilter Filter
        {
            get
            {
                return mInstance ?? (mInstance = new VAPlateResultGraphFilter());
            }
        }
        private VAPlateResultGraphFilter()
        {
            // Includes "Plot Options", used by the attributes below, and the four names that
            // UIResultLineLocation.Category substitutes.
            mCategoryOrder = new List<string>() { "Plot Options", "Start Location", "End Location", "Move Start", "Move End" };

            // Both points start at the origin until SetLocation is called.
            StartResultLineLocation = new UIResultLineLocation(new ResultLocation(), true);
            EndResultLineLocation = new UIResultLineLocation(new ResultLocation(), false);
        }

        public void SetLocation(ILine3D l)
        {
            // A null line leaves both points unchanged.
            if (l == null) return;

            // New ResultLocation copies are wrapped, so later edits to either point do not write
            // back into the line's own points.
            StartResultLineLocation.Wrapped = new ResultLocation(l.StartPoint);
            EndResultLineLocation.Wrapped = new ResultLocation(l.EndPoint);
        }

        public partial class UIResultLineLocation : UILocation
        {
            private readonly bool mIsStart;

            /// <summary>
            /// Renames the base's shared location and move categories per endpoint. For example, on
            /// the start wrapper a property whose base category equals MoveCategory reports "Move
            /// Start", and on the end wrapper it reports "Move End". Other categories pass through
            /// unchanged.
            /// </summary>
            public override string Category(string propertyName)
            {
                var category = base.Category(propertyName);
                if (string.Equals(category, LocationCategory))
                {
                    return mIsStart ? "Start Location" : "End Location";
                }

                if (string.Equals(category, MoveCategory))
                {
                    return mIsStart ? "Move Start" : "Move End";
                }

                return category;
            }
        }

        /// <summary>
        /// A plain mutable point with settable coordinates; Clone returns an independent copy with
        /// the same X, Y and Z.
        /// </summary>
        public class ResultLocation : IMutablePoint3D
        {
            private double mX, mY, mZ;

            public ResultLocation()
            {
                X = Y = Z = 0;
            }

            public ResultLocation(IPoint3D pt)
            {
                X = pt.X;
                Y = pt.Y;
                Z = pt.Z;
            }

            public double X
            {
                get => mX;
                set => mX = value;
            }

            public double Y
            {
                get => mY;
                set => mY = value;
            }

            public double Z
            {
                get => mZ;
                set => mZ = value;
            }

            public IMutablePoint3D Clone()
            {
                return new ResultLocation(this);
            }
        }

        #region PlateResultType Handling

        private VAResultFilter.PlateResultType mPlottedResultType;

        [Category("Plot Options")]
        [Description("See 'Plate Elements' in help file for a picture of these result types and their sign-conventions!")]
        [DisplayName("Result Type")]
        public VAResultFilter.PlateResultType PlotResultType
        {
            get => mPlottedResultType;
            set => mPlottedResultType = value;
        }

        /// <summary>
        /// Built once, on the first read through EnumConverter, and shared by all readers since the
        /// field is static.
        /// </summary>
        private static readonly Lazy<IReadOnlyDictionary<string, Enum>> mPlateDisplayForceMap = MakeLazyMap<VAResultFilter.PlateResultType>(
            VAFilterUtility.PlateResultTypes, VAFilterUtility.ShortDisplayName);

        #endregion

        #region PlateResultPlane Handling

        private VAResultFilter.PlateResultPlaneType mPlateResultPlaneType;

        [DisplayName("Result Plane")]
        [Description("Top is the +z local face, Bottom is the -z local face. Out-of-plane bending does not affect mid-plane results.")]
        [Category("Plot Options")]
        public VAResultFilter.PlateResultPlaneType ResultPlane
        {
            get => mPlateResultPlaneType;
            set => mPlateResultPlaneType = value;
        }

        private static readonly Lazy<IReadOnlyDictionary<string, Enum>> mPlatePlaneLocationMap =
            MakeLazyMap<VAResultFilter.PlateResultPlaneType>(VAFilterUtility.PlatePlaneLocations, VAFilterUtility.DisplayName);

        #endregion

        #region StartLocation Handling

        private UIResultLineLocation mStartLocation;

        public UIResultLineLocation StartResultLineLocation
        {
            get => mStartLocation;
            set => mStartLocation = value;
        }

        #endregion

        #region EndLocation Handling

        private UIResultLineLocation mEndLocation;

        public UIResultLineLocation EndResultLineLocation
        {
            get => mEndLocation;
            set => mEndLocation = value;
        }

        #endregion

        /// <summary>
        /// PlotResultType and ResultPlane get their lazily built maps; any other property name
        /// falls back to the base class answer.
        /// </summary>
        public override IReadOnlyDictionary<string, Enum> EnumConverter(string propertyName)
        {
            switch (propertyName)
            {
                case nameof(PlotResultType):
                    return mPlateDisplayForceMap.Value;
                case nameof(ResultPlane):
                    return mPlatePlaneLocationMap.Value;
                default:
                    return base.EnumConverter(propertyName);
            }
        }

        private readonly List<string> mCategoryOrder;

        /// <summary>
        /// Hidden from browsing so the order list itself does not show up as an editable property.
        /// </summary>
        [Browsable(false)]
        public List<string> CategoryOrder => mCategoryOrder;
    }
}
