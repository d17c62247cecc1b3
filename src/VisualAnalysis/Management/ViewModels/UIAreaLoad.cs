/*
 * Presents one AreaLoad as an editable property-grid object without ever changing the wrapped
 * load. A setter that sees a new value copies the original, changes that one value on the copy,
 * and keeps the copy as the pending template, which callers read through Template. Because each
 * copy starts from the original, only the latest edit is pending at any time. All getters read the
 * original, so a pending edit is never shown by this object's own properties. The nested
 * UIUniform, UILinear and UIWind editors expose the magnitude fields for each load kind and write
 * straight into the parent's template field. Magnitude picks among them by the current Type, and
 * wind options exist only when the parent service case has a wind load source.
 */
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.Data;
using IXRARIX.VisualAnalysis.Data;
using IXRARIX.VisualAnalysis.Data.Loads;
using IXRARIX.VisualAnalysis.Data.Structure;
using IXRARIX.Data.Load;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using IXRARIX.Core.Utility;
using Reflection = IXRARIX.Core.Utility.Reflection;

namespace IXRARIX.VisualAnalysis.Management.ViewModels
{
    /// <summary>
    /// The template field stays null until a setter records a real change, or until Template is
    /// read while the user-load helper holds a template of its own.
    /// </summary>
    [DisplayName("Area Load")]
    public class UIAreaLoad : UIObject
    {
        // cache the original
        private AreaLoad mOriginal;

        // Create a template that we can quickly return - note that the original always
        // get's updated so checking if it's not null is enough to determine the state.
        private AreaLoad mTemplate;

        // UI for the magnitude of each load type
        private readonly UIUniform mUniform;
        private readonly UILinear mLinear;
        /// <summary>
        /// Created only for a wind parent and null otherwise; Magnitude can hand it out only when
        /// Type reports the wind label, which needs that same condition.
        /// </summary>
        private readonly UIWind mWind;

        /// <summary>
        /// Fixed at construction; it controls the wind label in Type, the Type drop-down list and
        /// whether mWind exists.
        /// </summary>
        private bool mParentIsWindLoadCase;

        // Parent service case object
        private ServiceCase mParentServiceCase;

        #region Constructors
        /// <summary>
        /// orig must not be null, since its Parent is read at once; a parent that is not a
        /// ServiceCase counts as a non-wind case.
        /// </summary>
        public UIAreaLoad(AreaLoad orig)
        {
            mOriginal = orig;
            mTemplate = null;

            mParentServiceCase = orig.Parent as ServiceCase;
            if (mParentServiceCase != null)
                mParentIsWindLoadCase = LoadUtilities.IsWind(mParentServiceCase.LoadSource);
            else
                mParentIsWindLoadCase = false;

            mUniform = new UIUniform(this);
            mLinear = new UILinear(this);

            if (mParentIsWindLoadCase)
                mWind = new UIWind(this);

            UILoadHelper = new UIUserLoadHelper(mOriginal, false, false);
        }

        #endregion

        #region Properties
        #region Editables
        [Reflection.StringComboBox]
        [DisplayName("Type")]
        [Description("Select the type of load to apply")]
        [Category("Area Load")]
        public String Type
        {
            get
            {
                // The label comes from the runtime class of the magnitude data; wind data under a
                // non-wind parent, or any other class, gives null.
                if (mOriginal.MagnitudeData is AreaLoad.Uniform)
                    return "Uniform";
                else if (mOriginal.MagnitudeData is AreaLoad.Linear)
                    return "Linear";
                else if (mOriginal.MagnitudeData is AreaLoad.Wind && mParentIsWindLoadCase)
                    return "ASCE 7-22 Wind";
                return null;
            }
            set
            {
                // Clearing first means that picking the current value again throws away an earlier
                // pending edit instead of keeping it.
                mTemplate = null;
                if (value != Type)
                {
                    // A new label swaps in that kind's default magnitude on a copy, and the linear
                    // default is built from the element's normal. An unknown label, or the wind
                    // label under a non-wind parent, still leaves an unchanged copy as the
                    // template.
                    mTemplate = new AreaLoad(mOriginal);
                    if (value == "Uniform")
                        mTemplate.MagnitudeData = AreaLoad.Uniform.Default;
                    else if (value == "Linear")
                        mTemplate.MagnitudeData = AreaLoad.Linear.Default(mOriginal.Element.NormalDirection);
                    else if (value == "ASCE 7-22 Wind" && mParentIsWindLoadCase)
                        mTemplate.MagnitudeData = AreaLoad.Wind.Default;
                    // A category refresh is requested only when the chosen label differs from the
                    // original's.
                    InvalidateCategories();
                }
            }
        }

        [Reflection.StringComboBox]
        [DisplayName("Apply To")]
        [Category("Area Load")]
        [Description("Select what the load will be applied to")]
        public String ApplyTo
        {
            get
            {
                if(mOriginal.LoadPlates)
                {
                    return "Plates";
                }
                return "Members";
            }
            set
            {
                mTemplate = null;
                if(value != ApplyTo)
                {
                    mTemplate = new AreaLoad(mOriginal);
                    // Any value other than "Plates" sets LoadPlates to false, so an unrecognised
                    // label acts like "Members".
                    mTemplate.LoadPlates = value == "Plates" ? true : false;
                }
            }
        }

        [DisplayName("Direction")]
        [Reflection.StringComboBox]
        [Category("Area Load")]
        [Description("What direction is the area load in?")]
        public String Direction
        {
            get
            {
                // The label depends on the area's normal through Print; the setter turns it back
                // with AreaLoadDirectionHelpers.Parse, so a drop-down label has to parse to the
                // direction it came from.
                return Print(mOriginal.Direction);
            }
            set
            {
                mTemplate = null;
                if (value != Direction)
                {
                    mTemplate = new AreaLoad(mOriginal);
                    this.mTemplate.Direction = AreaLoadDirectionHelpers.Parse(value);
                }
            }
        }

        public UIObject Magnitude
        {
            get
            {
                // Reads Type up to three times and returns null whenever Type is null.
                if (Type == "Uniform")
                    return mUniform;
                else if (Type == "Linear")
                    return mLinear;
                else if(Type == "ASCE 7-22 Wind")
                    return mWind;
                return null;
            }
        }

        private UIUserLoadHelper mUserLoadHelper;
        public UIUserLoadHelper UILoadHelper
        {
            get
            {
                return mUserLoadHelper;
            }
            private set
            {
                mUserLoadHelper = value;
            }
        }
        #endregion

        #endregion

        #region Visibilty

        public override bool Visible(string propertyName, string categoryName)
        {
            return base.Visible(propertyName, categoryName);
        }

        public override bool IsPropertyReadOnly(string propertyName)
        {
            return base.IsPropertyReadOnly(propertyName);
        }

        /// <summary>
        /// Supplies the choice lists for the three combo-box properties; anything else goes to the
        /// base class.
        /// </summary>
        public override IReadOnlyList<string> StringDropDownOptions(string propertyName)
        {
            switch (propertyName)
            {
                case "Type":
                    if (mParentIsWindLoadCase)
                        return new List<String> { "Uniform", "Linear", "ASCE 7-22 Wind" };
                    else
                        return new List<String> { "Uniform", "Linear" };
                case "ApplyTo":
                    return new List<String> { "Members", "Plates" };
                case "Direction":
                    // The suggested directions become labels. If the current direction is not
                    // among them it is added at the end, so the current value always shows in the
                    // list; for example, suggestions printing as A and B with a current C give A,
                    // B, C.
                    var dirs = mOriginal.SmartDirections.Select(d => Print(d)).ToList();
                    if (!dirs.Contains(Direction))
                        dirs.Add(Direction);
                    return dirs;
            }
            return base.StringDropDownOptions(propertyName);
        }

        /// <summary>
        /// The area's normal is passed to the printer, so the label can vary with the area's
        /// orientation.
        /// </summary>
        private string Print(AreaLoadDirection direction)
        {
            return AreaLoadDirectionHelpers.Print(direction, mOriginal.Area.NormalDirection);
        }
        #endregion

        #region Static Properties

        [Category("Area Load")]
        [DisplayName("Loaded Area")]
        [Description("Which area will be loaded?")]
        public string AreaLoaded
        {
            get
            {
                // There is no setter, so the grid shows the loaded area's name without letting it
                // be changed.
                return this.mOriginal.Area.Name;
            }
        }

        #endregion

        #region Specific Properties

        [Browsable(false)]
        public AreaLoad WrappedLoad
        {
            get
            {
                // return the original
                return mOriginal;
            }
        }

        /// <summary>
        /// Gives the pending edit. When no setter has made one but the user-load helper holds a
        /// template, it builds a copy of the original with that user load assigned and caches it.
        /// Null means nothing is pending.
        /// </summary>
        [Browsable(false)]
        public AreaLoad Template
        {
            get
            {
                // build the template from the user load when needed
                if (mTemplate == null && this.UILoadHelper.Template != null)
                {
                    mTemplate = new AreaLoad(mOriginal);
                    mTemplate.AssignUserLoad(this.UILoadHelper.Template);
                }

                return mTemplate;
            }
        }
                
        #endregion

        #region Methods

        /// <summary>
        /// Both levels have to be cleared: while the local template is null, Template rebuilds it
        /// from the helper's template.
        /// </summary>
        public void ClearTemplate()
        {
            mTemplate = null;
            this.UILoadHelper.ClearTemplate(mOriginal);
        }

        #endregion

        #region Subclasses
        /// <summary>
        /// Reads fall back to Uniform.Default when the parent's data is not uniform, so the getters
        /// never meet null data.
        /// </summary>
        public class UIUniform : UIObject
        {
            private UIAreaLoad mParent;
            private AreaLoad.Uniform mOriginal
            {
                get
                {
                    var orig = mParent.mOriginal.MagnitudeData as AreaLoad.Uniform;
                    if (orig != null)
                        return orig;
                    return AreaLoad.Uniform.Default;
                }
            }

            public UIUniform(UIAreaLoad parent)
            {
                mParent = parent;
            }

            [Description("What is the uniform load pressure?")]
            [Reflection.Units(ETUnit.PRESSURE_UNIT)]
            [Category("Magnitude")]
            [DisplayName("Uniform Pressure")]
            public double uPress
            {
                get
                {
                    return mOriginal.Field;
                }
                set
                {
                    mParent.mTemplate = null;
                    // DoubleUtility.Equals decides what counts as a change; the new data is
                    // derived from the original's uniform data or the default, so pending edits to
                    // other fields are not carried over.
                    if (!DoubleUtility.Equals(value, uPress))
                    {
                        mParent.mTemplate = new AreaLoad(mParent.mOriginal);
                        var data = mOriginal.WithFieldMagnitude(value);
                        mParent.mTemplate.MagnitudeData = data;
                    }
                }
            }

            [Description("What uniform pressure is to be applied to the corridors?")]
            [DisplayName("Corridor Pressure")]
            [Reflection.Units(ETUnit.PRESSURE_UNIT)]
            [Category("Magnitude")]
            public double cPress
            {
                get
                {
                    return mOriginal.Corridor;
                }
                set
                {
                    mParent.mTemplate = null;
                    // The same comparison and copy-from-original rule applies to the corridor
                    // pressure.
                    if (!DoubleUtility.Equals(value, cPress))
                    {
                        mParent.mTemplate = new AreaLoad(mParent.mOriginal);
                        var data = mOriginal.WithCorridorMagnitude(value);
                        mParent.mTemplate.MagnitudeData = data;
                    }
                }
            }

            public override bool Visible(string propertyName, string categoryName)
            {
                // Corridor pressure is shown only when the area has a positive corridor area; zero
                // or less hides it.
                if (propertyName == "cPress")
                    return mParent.mOriginal.Area.CorridorArea > 0;
                return base.Visible(propertyName, categoryName);
            }

            public override bool IsPropertyReadOnly(string propertyName)
            {
                if(propertyName == "uPress")
                {
                    // The field pressure becomes read-only when the original is a user load.
                    return mParent.mOriginal.IsUserLoad;
                }

                return base.IsPropertyReadOnly(propertyName);
            }
        }

        /// <summary>
        /// Reads fall back to a linear default built from the element's normal when the parent's
        /// data is not linear, so the getters always have data to work on.
        /// </summary>
        public class UILinear : UIObject
        {
            private UIAreaLoad mParent;
            private AreaLoad.Linear mOriginal
            {
                get
                {
                    var orig = mParent.mOriginal.MagnitudeData as AreaLoad.Linear;
                    if (orig != null)
                        return orig;
                    return AreaLoad.Linear.Default(mParent.mOriginal.Element.NormalDirection);
                }
            }

            public UILinear(UIAreaLoad parent)
            {
                mParent = parent;
            }

            [DisplayName("Linear Axis")]
            [Description("Select the axis that load will vary in.")]
            [Category("Magnitude")]
            [Reflection.StringComboBox]
            public string LinearAxis
            {
                get
                {
                    // An axis other than X, Y or Z shows as null.
                    switch (mOriginal.LinearAxis)
                    {
                        case Cartesian.X:
                            return "Global X";
                        case Cartesian.Y:
                            return "Global Y";
                        case Cartesian.Z:
                            return "Global Z";
                        default:
                            return null;
                    }
                }
                set
                {
                    // An unrecognised label reaches the return below only after the template has
                    // already been cleared, so it drops a pending edit without making a new one.
                    mParent.mTemplate = null;
                    if (value != LinearAxis)
                    {
                        Cartesian c = Cartesian.X;
                        if (value == "Global X")
                            c = Cartesian.X;
                        else if (value == "Global Y")
                            c = Cartesian.Y;
                        else if (value == "Global Z")
                            c = Cartesian.Z;
                        else
                            return;

                        mParent.mTemplate = new AreaLoad(mParent.mOriginal);
                        double s = mOriginal.Start;
                        double e = mOriginal.End;

                        // With the load limited to between its ends, start and end are reset to
                        // the area's bounds along the new axis; otherwise the old coordinates
                        // carry over to the new axis.
                        if(mOriginal.BetweenEnds)
                        {
                            AreaLoad.Linear.GetDirectionBounds(mParent.WrappedLoad.Area, c, out s, out e);
                        }

                        var data = mOriginal.WithLinearAxisAndLimits(c, s, e);
                        mParent.mTemplate.MagnitudeData = data;
                    }
                }
            }

            public override IReadOnlyList<string> StringDropDownOptions(string propertyName)
            {
                if(propertyName == "LinearAxis")
                {
                    // Offers only the axes PossibleLinearAxes allows for the area's normal, each
                    // as "Global " plus the enum name, such as "Global Y". These match the labels
                    // the getter produces and the setter accepts.
                    return AreaLoad.Linear.PossibleLinearAxes(mParent.mOriginal.Area.NormalDirection).Select(p=>"Global " + p.ToString()).ToList();
                }

                return base.StringDropDownOptions(propertyName);
            }

            [DisplayName("Start Coordinate")]
            [Description("What is the coordinate of the start of the line that defines the linear load?\r\nNote that this value is measured from the global axis and does not have to lie\r\non the area itself.  The area pressures will be calculated using the equation \r\ndefined here and the coordinates of the area relative to the global axis.")]
            [Category("Magnitude")]
            [Reflection.Units(ETUnit.LENGTH_LARGE_UNIT)]
            public double Start
            {
                get
                {
                    return mOriginal.Start;
                }
                set
                {
                    mParent.mTemplate = null;
                    // Coordinates and pressures below follow the same pattern: a tolerance check
                    // through DoubleUtility.Equals, then one field changed on a fresh copy of the
                    // original's data.
                    if (!DoubleUtility.Equals(value, Start))
                    {
                        mParent.mTemplate = new AreaLoad(mParent.mOriginal);
                        var data = mOriginal.WithStart(value);
                        mParent.mTemplate.MagnitudeData = data;
                    }
                }
            }

            [Reflection.Units(ETUnit.PRESSURE_UNIT)]
            [DisplayName("Start Pressure")]
            [Description("What is the pressure at the start of the line that defines the linear load?\r\nNote that this value is at the start point measured from the global axis and \r\nthat point does not have to lie on the area itself.  The area pressures will be \r\ncalculated using the equation defined by this pressure.")]
            [Category("Magnitude")]
            public double StartPressure
            {
                get
                {
                    return mOriginal.StartPressure;
                }
                set
                {
                    mParent.mTemplate = null;
                    if (!DoubleUtility.Equals(value, StartPressure))
                    {
                        mParent.mTemplate = new AreaLoad(mParent.mOriginal);
                        var data = mOriginal.WithStartPressure(value);
                        mParent.mTemplate.MagnitudeData = data;
                    }
                }
            }

            [DisplayName("End Coordinate")]
            [Description("What is the coordinate of the end of the line that defines the linear load?\r\nNote that this value is measured from the global axis and does not have to lie\r\non the area itself.  The area pressures will be calculated using the equation \r\ndefined here and the coordinates of the area relative to the global axis.")]
            [Reflection.Units(ETUnit.LENGTH_LARGE_UNIT)]
            [Category("Magnitude")]
            public double End
            {
                get
                {
                    return mOriginal.End;
                }
                set
                {
                    mParent.mTemplate = null;
                    if (!DoubleUtility.Equals(value, End))
                    {
                        mParent.mTemplate = new AreaLoad(mParent.mOriginal);
                        var data = mOriginal.WithEnd(value);
                        mParent.mTemplate.MagnitudeData = data;
                    }
                }
            }

            [Category("Magnitude")]
            [Reflection.Units(ETUnit.PRESSURE_UNIT)]
            [DisplayName("End Pressure")]
            [Description("What is the pressure at the end of the line that defines the linear load?\r\nNote that this value is at the end point measured from the global axis and \r\nthat point does not have to lie on the area itself.  The area pressures will be \r\ncalculated using the equation defined by this pressure.")]
            public double EndPressure
            {
                get
                {
                    return mOriginal.EndPressure;
                }
                set
                {
                    mParent.mTemplate = null;
                    if (!DoubleUtility.Equals(value, EndPressure))
                    {
                        mParent.mTemplate = new AreaLoad(mParent.mOriginal);
                        var data = mOriginal.WithEndPressure(value);
                        mParent.mTemplate.MagnitudeData = data;
                    }
                }
            }

            [Reflection.BooleanText("Yes","No")]
            [Category("Magnitude")]
            [Description("Does this load only occur just between the start and end coordinates?\r\nIf you select yes, you must make sure that start and end values are chosen \r\nsuch that part of the area will be loaded.")]
            [DisplayName("Between Ends Only")]
            public bool BetweenEnds
            {
                get
                {
                    return mOriginal.BetweenEnds;
                }
                set
                {
                    mParent.mTemplate = null;
                    // Turning it on snaps start and end to the area's bounds along the current
                    // axis, so the loaded band first covers the whole area; turning it off keeps
                    // the current coordinates.
                    if(!value.Equals(BetweenEnds))
                    {
                        mParent.mTemplate = new AreaLoad(mParent.mOriginal);
                        double s = mOriginal.Start;
                        double e = mOriginal.End;
                        if (value)
                        {
                            AreaLoad.Linear.GetDirectionBounds(mParent.WrappedLoad.Area, mOriginal.LinearAxis, out s, out e);
                        }
                        var data = mOriginal.WithBetweenEnds(value, s, e);
                        mParent.mTemplate.MagnitudeData = data;
                    }
                }
            }
        }

        /// <summary>
        /// Its mOriginal is null when the parent's data is not wind data. The editor depends on
        /// Magnitude handing it out only when Type reports the wind label, which needs wind data.
        /// </summary>
        public class UIWind : UIObject
        {
            private UIAreaLoad mParent;
            private AreaLoad.Wind mOriginal
            {
                get
                {
                    var orig = mParent.mOriginal.MagnitudeData as AreaLoad.Wind;
                    if (orig != null)
                        return orig;
                    return null;
                }
            }

            private AreaLoad.Wind mTemplate
            {
                get
                {
                    var temp = mParent.Template.MagnitudeData as AreaLoad.Wind;
                    if (temp != null)
                        return temp;
                    return null;
                }
            }

            public UIWind(UIAreaLoad parent)
            {
                mParent = parent;
            }

            [Description("Is the area normal pointing towrards the outside of the structure?\r\nThis option establishes the sign on the wind pressure.")]
            [Category("Wind Load (This Load Only)")]
            [DisplayName("Outward Area Normal")]
            [Reflection.BooleanText("Yes","No")]
            public bool OutwardNormal
            {
                get
                {
                    return mOriginal.OutwardAreaNormal;
                }
                set
                {
                    mParent.mTemplate = null;
                    // The With overload taking a bool sets the outward-normal flag on the copy.
                    if (OutwardNormal != value)
                    {
                        mParent.mTemplate = new AreaLoad(mParent.mOriginal);
                        mParent.mTemplate.MagnitudeData = mOriginal.With(value);
                    }
                }
            }

            [Category("Wind Load (This Load Only)")]
            [Description("The type of surface this load is applied to.\r\nThis entry is used to determine the proper wind pressure.\r\nThis choice is used for all wind loads in this service case.")]
            [DisplayName("Wind Surface")]
            public WindLoadParameters.WindAreaType AreaType
            {
                get
                {
                    return mOriginal.AreaType;
                }
                set
                {
                    // Unlike the other setters, this one never clears the template first, so
                    // choosing the current surface leaves any pending edit in place.
                    if (value != AreaType)
                    {
                        mParent.mTemplate = new AreaLoad(mParent.mOriginal);
                        mParent.mTemplate.MagnitudeData = mOriginal.With(value);
                    }
                }
            }

            [DisplayName("Calculated Pressure")]
            [Description("The wind pressure that will be used on this entire area.\r\nNote that if this area crosses more than one pressure zone\r\n(roofs) the largest pressure will be used.")]
            [Category("Wind Load (This Load Only)")]
            [Reflection.Units(ETUnit.PRESSURE_UNIT, ETUnitRange.ANY_VALUE)]
            public double CalculatedPressure
            {
                get
                {
                    // Worked out from the original load, not a pending edit, using the open
                    // project's criteria.
                    return mOriginal.Magnitude(mParent.mOriginal, Criteria);
                }
            }

            private static VACriteria Criteria
            {
                get
                {
                    // With no project open, a new default VACriteria is built on every read.
                    if (VA.Controller.IsProjectOpen)
                        return VA.Controller.Project.Criteria;
                    else
                        return new VACriteria();
                }
            }

            [DisplayName("Area Normal Direction")]
            [Category("Wind Load (This Load Only)")]
            [Description("The direction of the outward normal for the area\r\nthat this load is applied to.")]
            public String AreaNormalDirection
            {
                get
                {
                    return mParent.WrappedLoad.Area.NormalDirection.PrintVector(-1);
                }
            }

            /// <summary>
            /// Supplies AreaMap as the label-to-value table for AreaType, and null for every other
            /// property without asking the base class.
            /// </summary>
            public override IReadOnlyDictionary<string, Enum> EnumConverter(string propertyName)
            {
                if (propertyName == "AreaType")
                    return WindLoadParameters.AreaMap;
                return null;
            }
        }
        #endregion
    }
}
