/*
 * Exposes a ResultSuperpositionCase to an inspector, writing each edit straight into the wrapped
 * case and raising PropertyChanged. It also overrides UIObject hooks: the seismic overstrength
 * option is shown only for some design categories, and Type is displayed through a fixed map of
 * display names to enum values.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using IXRARIX.Data.Load;
using IXRARIX.VisualAnalysis.Data.Loads;
using IXRARIX.Data;

namespace IXRARIX.VisualAnalysis.Dialogs
{
    public class UIResultSuperpositionCase : UIObject
    {
        /// <summary>
        /// Case edited in place; Case returns this same object.
        /// </summary>
        private ResultSuperpositionCase mResultSuperpositionCase;

        public UIResultSuperpositionCase(ResultSuperpositionCase sc)
        {
            mResultSuperpositionCase = sc;
        }

        [Browsable(false)]
        public ResultSuperpositionCase Case
        {
            get { return mResultSuperpositionCase; }
        }

        [Category("Case Options"), DisplayName("Name"), Description("Case Name")]
        public string Name
        {
            get { return mResultSuperpositionCase.Name; }
            set 
            {
                // Leading spaces are trimmed, so "  Case 1" becomes "Case 1"; a blank or all-space
                // value keeps the old name, but the event is still raised so the inspector
                // redisplays the kept name.
                string name = value.TrimStart(' ');
                if (name.Length > 0)
                {
                    mResultSuperpositionCase.Name = name;
                }

                OnPropertyChanged("Name");
            }
        }

        [Category("Case Options"), DisplayName("Include in Analysis"), Description("Should this superposition case be included in the analysis?")]
        public bool IncludeInAnalysis
        {
            get { return mResultSuperpositionCase.IncludeInAnalysis; }
            set
            {
                mResultSuperpositionCase.IncludeInAnalysis = value;
                OnPropertyChanged("IncludeInAnalysis");
            }
        }
        
        [Category("Design"), DisplayName("Design Category"), Description("What design category does this superposition case fall into?")]
        public CombinationType Type
        {
            get { return mResultSuperpositionCase.DesignType; }
            set
            {
                // Assigning the current category does nothing and raises no event; a real change
                // can also change whether IsSeismicOverstrength is visible.
                if (value != mResultSuperpositionCase.DesignType)
                {
                    mResultSuperpositionCase.DesignType = value;
                    OnPropertyChanged("Type");
                }
            }
        }

        [Category("Design"), DisplayName("Seismic Overstrength"), Description("Should this superposition case be treated as a seismic overstrength case?")]

        public bool IsSeismicOverstrength
        {
            get
            {
                return mResultSuperpositionCase.IsSeismicOverstrength;
            }
            set
            {
                mResultSuperpositionCase.IsSeismicOverstrength = value;
                OnPropertyChanged("IsSeismicOverstrength");
            }
        }


        public override bool Visible(string propertyName, string categoryName)
        {
            if (propertyName == "IsSeismicOverstrength")
            {
                // Visible for Allowable, AllowableAndDeflections and Strength; hidden for NoDesign
                // and Deflections.
                return (mResultSuperpositionCase.DesignType == CombinationType.Allowable ||
                    mResultSuperpositionCase.DesignType == CombinationType.AllowableAndDeflections ||
                    mResultSuperpositionCase.DesignType == CombinationType.Strength);
            }

            return base.Visible(propertyName, categoryName);
        }


        /// <summary>
        /// Static map shared by all instances, built once from LoadUtilities display names for the
        /// five combination types.
        /// </summary>
        private static Dictionary<string, Enum> mCombinationMap = new Dictionary<string, Enum>()
        {
         {LoadUtilities.CombinationTypeName(CombinationType.Strength), CombinationType.Strength},
         {LoadUtilities.CombinationTypeName(CombinationType.Allowable), CombinationType.Allowable},
         {LoadUtilities.CombinationTypeName(CombinationType.NoDesign), CombinationType.NoDesign},
         {LoadUtilities.CombinationTypeName(CombinationType.Deflections), CombinationType.Deflections},  
         {LoadUtilities.CombinationTypeName(CombinationType.AllowableAndDeflections), CombinationType.AllowableAndDeflections},
        };

        /// <summary>
        /// Only Type uses the combination map; every other property gets the base class's
        /// converter.
        /// </summary>
        public override IReadOnlyDictionary<string, Enum> EnumConverter(string propertyName)
        {
            if (propertyName == "Type")
            {
                return mCombinationMap;
            }

            return base.EnumConverter(propertyName);

        }
    }
}
