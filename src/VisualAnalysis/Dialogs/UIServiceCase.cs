/*
 * Lets a ServiceCase be edited in an inspector without changing it: each setter drops any pending
 * template and, if the value differs from the original, builds a copy of the original carrying
 * that one change. Only one field change is held at a time, so a later edit replaces the earlier
 * copy, and setting the original value again leaves nothing pending. When the case has wind load
 * parameters, wrapper objects for those parameters and the project wind criteria are created, and
 * the Template getter can also build a copy holding the wind wrapper's template. WrappedCase can
 * swap in a new case without rebuilding this object, and the UIObject overrides decide visibility,
 * enum display names and read-only state.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using IXRARIX.VisualAnalysis.Data.Loads;
using IXRARIX.VisualAnalysis.Management;
using IXRARIX.VisualAnalysis.Management.ViewModels;
using IXRARIX.VisualAnalysis.Data;
using IXRARIX.Data.Load;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Interfaces;

namespace IXRARIX.VisualAnalysis.Dialogs
{
    /// <summary>
    /// UIServiceCase allows editing of a ServiceCase inside a Inspector control
    /// </summary>
    /// 
    /// <remarks>
    /// This sort of control is for limiting the changes one can make to wind load
    /// parameters from this dialog to service each and all of the load combinations
    /// that use this service case.
    /// </remarks>
    public class UIServiceCase : UIObject
    {
        /// <summary>
        /// Case shown by every getter; the setters read from it but write only to mTemplate.
        /// </summary>
        private ServiceCase mOriginal;
        /// <summary>
        /// Pending edited copy, or null when nothing has changed.
        /// </summary>
        private ServiceCase mTemplate;

        /// <summary>
        /// The two wind wrappers are created and cleared together, and both are null when the case
        /// has no wind parameters.
        /// </summary>
        private UIWindLoadParameters mUIWindLoadParameters;
        private UIWindLoadCriteria mUIWindCriteria;

        public UIServiceCase(ServiceCase sc)
        {
            mOriginal = sc;

            if (sc.WindLoadParameters != null)
            {
                mUIWindLoadParameters = new UIWindLoadParameters(mOriginal.WindLoadParameters);
                // Wind criteria come from the project's global criteria, not from the case.
                mUIWindCriteria = new UIWindLoadCriteria(VA.Controller.Project.Criteria.WindCriteria);
            }
        }

        /// <summary>
        /// The ServiceCase wrapped within this remote control
        /// </summary>
        /// 
        /// <remarks>
        /// If this is modified, then the user wants to change the bacing data
        /// </remarks>
        [Browsable(false)]
        public ServiceCase WrappedCase
        {
            get { return mOriginal; }
            set
            {
                Debugging.AssertObject(value, "value sent to UIServiceCase.WrappedCase");
                mOriginal = value;
                
                // Nothing happens when neither the old wrappers nor the new case have wind data;
                // otherwise there are three transitions, each handled below.
                if (mUIWindLoadParameters != null || mOriginal.WindLoadParameters != null)
                {
                    // Gaining wind parameters creates both wrappers and refreshes categories,
                    // because the wind category appears.
                    if (mUIWindLoadParameters == null)
                    {
                        mUIWindLoadParameters = new UIWindLoadParameters(mOriginal.WindLoadParameters);
                        mUIWindCriteria = new UIWindLoadCriteria(VA.Controller.Project.Criteria.WindCriteria);
                        InvalidateCategories();
                    }
                    else if (mOriginal.WindLoadParameters == null)
                    {
                        // Losing wind parameters drops both wrappers and refreshes categories.
                        mUIWindLoadParameters = null;
                        mUIWindCriteria = null;
                        InvalidateCategories();    
                    }
                    else
                    {
                        // Keeping wind parameters only retargets the existing wrapper, so no
                        // category refresh is needed.
                        mUIWindLoadParameters.Orginal = mOriginal.WindLoadParameters;
                    }
                }
            }
        }

        /// <summary>
        /// The TemplateCase wrapped within this remote control
        /// </summary>
        /// 
        /// <remarks>
        /// This will only be the desired outcome if the ServiceCase is
        /// to have its values changed.  If this property returns a valid
        /// case (not null), then that case should replace the ServiceCase
        /// that is wrapped above.
        /// </remarks>
        [Browsable(false)]
        public ServiceCase Template
        {
            get
            {
                // A template built by a field setter is returned as is; if there is none, a copy
                // carrying the wind wrapper's template is built once and cached until a setter or
                // ClearTemplates resets it.
                if (mTemplate == null)
                {
                    if (mUIWindLoadParameters != null && mUIWindLoadParameters.Template != null)
                    {
                        mTemplate = new ServiceCase(mOriginal);
                        mTemplate.WindLoadParameters = mUIWindLoadParameters.Template;
                    }
                }

                return mTemplate;
            }
        }

        /// <summary>
        /// Clear existing templates
        /// </summary>
        /// 
        /// <remarks>
        /// This allows the dialog to reset changes without
        /// having to recreate this entire Inspector
        /// </remarks>
        public void ClearTemplates()
        {
            // Both levels are cleared, so the Template getter cannot rebuild a copy from a stale
            // wind template.
            mTemplate = null;
            if (mUIWindLoadParameters != null)
            {
                mUIWindLoadParameters.Template = null;
            }
        }

        [Category("Service Case"), DisplayName("Name"), Description("Case Name")]
        public string Name
        {
            get { return mOriginal.Name; }
            set 
            {
                // Clearing first means that re-entering the original value cancels the edit: with
                // original name "A", setting "B" creates a template, and then setting "A" leaves
                // it null.
                mTemplate = null;
                string name = value.TrimStart(' ');

                // The comparison is against the original's name, not any pending template.
                if (name.Length > 0 && name != Name)
                {
                    mTemplate = new ServiceCase(mOriginal);
                    mTemplate.Name = name;
                }
            }
        }

        [Category("Service Case"), DisplayName("Load Source"), Description("The source of loading that will be used for this case.")]
        public LoadSource Source
        {
            get { return mOriginal.LoadSource; }
            set 
            {
                mTemplate = null;

                // Source, IncludeInAnalysis, IncludeInBuildingCode, PatternID and SelfWeight
                // follow the same rule: clear, compare with the original, and copy only on a
                // difference.
                if (value != Source)
                {
                    mTemplate = new ServiceCase(mOriginal);
                    mTemplate.LoadSource = value; 
                }
                
            }
        }

        [DisplayName("Include in Analysis"), Category("Options"), Description("Should this service case be included in the analysis?")]
        public bool IncludeInAnalysis
        {
            get { return mOriginal.IncludeInAnalysis; }
            set 
            {
                mTemplate = null;

                if (value != IncludeInAnalysis)
                {
                    mTemplate = new ServiceCase(mOriginal);
                    mTemplate.IncludeInAnalysis = value;
                }
            }
        }

        [DisplayName("Include in Building Code Comb."), Category("Options"), Description("Should this service case be used in building code combinations?")]
        public bool IncludeInBuildingCode
        {
            get { return mOriginal.IncludeInBuildingCodes; }
            set
            {
                mTemplate = null;

                if (value != IncludeInBuildingCode)
                {
                    mTemplate = new ServiceCase(mOriginal);
                    mTemplate.IncludeInBuildingCodes = value;
                }
            }
        }
        
        [DisplayName("Pattern ID"), Category("Options"), Description("The unique ID for this load pattern.  Generated load combinations keep these IDs separated; yielding additional combinations."), IntValueRange(100, 0)]
        public int PatternID
        {
            get { return mOriginal.LoadPattern; }
            set 
            {
                mTemplate = null;
                if (PatternID != value)
                {
                    mTemplate = new ServiceCase(mOriginal);
                    mTemplate.LoadPattern = value;
                }
            }
        }

        [Category("Self Weight"), DisplayName("Type"), Description("The type of self weight to be used in this service case")]
        public ServiceCase.SelfWeight SelfWeight
        {
            get { return mOriginal.SelfWeightType; }
            set 
            { 
                mTemplate = null;
                if (SelfWeight != value)
                {
                    mTemplate = new ServiceCase(mOriginal);
                    mTemplate.SelfWeightType = value;
                }
            }
        }

        [Category("Self Weight"), DisplayName("X Direction"), Description("The amount of gravity to be applied in the global X direction to get self weight.\r\nFor example, enter -1 if you want full gravity loads in a negative X direction."),
		 Units(IXRARIX.Core.Units.ETUnit.UNITLESS_UNIT, IXRARIX.Core.Units.ETUnitRange.ANY_VALUE)]
        public double XWeight
        {
            get { return mOriginal.SelfWeightFactor(Cartesian.X, Cartesian.X); }
            set
            {
                mTemplate = null;

                // Compared with DoubleUtility.Equals instead of ==, and a value it treats as equal
                // to the current factor leaves no template; the getter and setter call different
                // SelfWeightFactor overloads.
                if (!DoubleUtility.Equals(XWeight, value))
                {
                    mTemplate = new ServiceCase(mOriginal);
                    mTemplate.SelfWeightFactor(value, Cartesian.X);
                }
            }
        }

        [Category("Self Weight"), DisplayName("Y Direction"), Description("The amount of gravity to be applied in the global Y direction to get self weight.\r\nFor example, enter -1 if you want full gravity loads in a negative Y direction."),
		 Units(IXRARIX.Core.Units.ETUnit.UNITLESS_UNIT, IXRARIX.Core.Units.ETUnitRange.ANY_VALUE)]
        public double YWeight
        {
            get {return mOriginal.SelfWeightFactor(Cartesian.Y, Cartesian.Y); }
            set
            {
                mTemplate = null;
                if (!DoubleUtility.Equals(YWeight, value))
                {
                    mTemplate = new ServiceCase(mOriginal);
                    mTemplate.SelfWeightFactor(value, Cartesian.Y);
                }
            }
        }

        [Category("Self Weight"), DisplayName("Z Direction"), Description("The amount of gravity to be applied in the global Z direction to get self weight.\r\nFor example, enter -1 if you want full gravity loads in a negative Z direction."),
		 Units(IXRARIX.Core.Units.ETUnit.UNITLESS_UNIT, IXRARIX.Core.Units.ETUnitRange.ANY_VALUE)]
        public double ZWeight
        {
            get { return mOriginal.SelfWeightFactor(Cartesian.Z, Cartesian.Z); }
            set
            {
                mTemplate = null;
                if (!DoubleUtility.Equals(ZWeight, value))
                {
                    mTemplate = new ServiceCase(mOriginal);
                    mTemplate.SelfWeightFactor(value, Cartesian.Z);
                }
            }
        }

       

        /// <summary>
        /// Null when the case has no wind load parameters.
        /// </summary>
        public UIWindLoadParameters WindLoadParams
        {
            get { return mUIWindLoadParameters; }
        }

        public UIWindLoadCriteria WindLoadCriteria
        {
            get { return mUIWindCriteria; }
        }

        /// <summary>
        /// Hides the wind category and self weight factors that do not apply to this service case.
        /// </summary>
        public override bool Visible(string propertyName, string categoryName)
        {
            // The whole wind category is decided by the original's load source before any property
            // name is checked.
            if (categoryName == "Wind Load Information")
            {
                return LoadUtilities.IsWind(mOriginal.LoadSource);
            }

            switch (propertyName)
            {
                case "XWeight":
                case "YWeight":
                    // X and Y factors are shown only for custom self weight; Z is also hidden for
                    // plane structures, and every other property is visible without consulting the
                    // base class.
                    return mOriginal.SelfWeightType == ServiceCase.SelfWeight.CustomFactors;
       
                case "ZWeight":
                    return !VA.Controller.Project.Criteria.IsPlaneStructure && mOriginal.SelfWeightType == ServiceCase.SelfWeight.CustomFactors;
            }

            return true;
        }

        /// <summary>
        /// Static map shared by all instances, giving display names for the three self-weight
        /// options.
        /// </summary>
        private static Dictionary<string, Enum> mGravitydMap = new Dictionary<string, Enum>()
        {
         {"Custom Factors", ServiceCase.SelfWeight.CustomFactors},
         {"No Self Weight", ServiceCase.SelfWeight.Exclude},
         {"Use Vertical Axis", ServiceCase.SelfWeight.VerticalDirection},
        };

        /// <summary>
        /// Built on first request and then shared by all instances.
        /// </summary>
        private static Dictionary<string, Enum> mLoadSourceMap = null;

        public override IReadOnlyDictionary<string, Enum> EnumConverter(string propertyName)
        {
            if (propertyName == "SelfWeight")
            {
                return mGravitydMap;
            }
            else if (propertyName == "Source")
            {
                if (mLoadSourceMap == null)
                {
                    mLoadSourceMap = new Dictionary<string, Enum>();
                    // Adds each LoadSource value from Dead_Loads through A60_Dynamics inclusive by
                    // incrementing the enum, so values outside that range get no display name.
                    for (LoadSource i = LoadSource.Dead_Loads; i <= LoadSource.A60_Dynamics; ++i)
                    {
                        mLoadSourceMap.Add(LoadUtilities.LoadSourceNameLong(i), i);
                    }
                }

                return mLoadSourceMap;
            }

            return base.EnumConverter(propertyName);
        }

        public override bool IsPropertyReadOnly(string propertyName)
        {
            if (propertyName == "Source" || propertyName == "Name")
            {
                // Name and Source can be edited only for user-defined cases; PatternID is also
                // locked for directional cases.
                return !mOriginal.IsUserDefined;
            }
            else if (propertyName == "PatternID")
            {
                return !mOriginal.IsUserDefined || mOriginal.IsDirectional;
            }


            return base.IsPropertyReadOnly(propertyName);
        }


    }
}
