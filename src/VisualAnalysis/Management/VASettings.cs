/*
 * Groups application preferences into three categories, Reports, General and Model, on a
 * UserPreferences store, and keeps them in step with the running program. On Save, unless defaults
 * were restored, it first copies live state into the preference objects: the unit system's decimal
 * places and, when a project is open, the next member and plate templates. The base class then
 * writes them. On Load the base class reads them first, and the stored precision is then pushed
 * back into the unit system. The preference fields declared here are static, so every instance
 * reads and writes the same objects.
 */
using System;
using IXRARIX.Core.Units;
using IXRARIX.Data.Preferences;
using IXRARIX.Data.Report;
using IXRARIX.VisualAnalysis.Data.Structure;

namespace IXRARIX.VisualAnalysis.Management
{
    public class VASettings : UserPreferences
    {
        // Set once the defaults are restored, so Save keeps them instead of the current state
        bool mRestored = false;

        /// <summary>
        /// Only registers shared preference objects under named categories and adds no values of
        /// its own; the margin and orientation entries belong to BaseTextReport and the model
        /// defaults to VAModel.
        /// </summary>
        public VASettings(String productName, String majorVersion) : base(productName, majorVersion, "Settings")
        {
            #region Apply Settings to Reports
            // Grab the preferences pertinent to the Reports
            var rep = AddCategory("Reports");
            rep.AddPreference(BaseTextReport.PrintLandscape);
            rep.AddPreference(BaseTextReport.LeftMargin);
            rep.AddPreference(BaseTextReport.RightMargin);
            rep.AddPreference(BaseTextReport.TopMargin);
            rep.AddPreference(BaseTextReport.BottomMargin);
            #endregion

            #region Apply Settings to General
            var general = AddCategory("General");
            general.AddPreference(LastOpenProjectPath);
            general.AddPreference(Precision);
            general.AddPreference(DesignDesiredOptions);
            general.AddPreference(ShowMemberShape);
            general.AddPreference(ShowMemberLocalAxes);
            general.AddPreference(ShowMemberEndReleases);
            general.AddPreference(ShowMemberIntermediate);
            general.AddPreference(ShowAreaSpanAxes);
            general.AddPreference(ShowAreaSides);
            general.AddPreference(ShowLoadValues);
            #endregion

            #region Apply Settings to Model
            var model = AddCategory("Model");
            model.AddPreference(VAModel.DefaultMemberDBShapeName);
            model.AddPreference(VAModel.DefaultMemberMaterial);
            model.AddPreference(VAModel.DefaultPlateThickness);
            model.AddPreference(VAModel.DefaultPlateMaterial);

            #endregion
        }

        public static readonly StringPreference LastOpenProjectPath = new StringPreference("Last Open Path", "");
        /// <summary>
        /// Built with 4 as the starting value and 1 to 7 as its bounds; Load copies it into
        /// Unit.DisplayDecimalPlaces and Save copies it back out.
        /// </summary>
        public static readonly IntPreference Precision = new IntPreference("Display Precision", 4, 1, 7);
        /// <summary>
        /// Built with 5 as the starting value and bounds of 1 to 1000.
        /// </summary>
        public static readonly IntPreference DesignDesiredOptions = new IntPreference("Design Search Results", 5, 1, 1000);

        public static readonly BoolPreference ShowMemberShape = new BoolPreference("Member Shape", false);
        public static readonly BoolPreference ShowMemberLocalAxes = new BoolPreference("Member Local Axes", false);
        public static readonly BoolPreference ShowMemberEndReleases = new BoolPreference("Member Releases", false);
        public static readonly BoolPreference ShowMemberIntermediate = new BoolPreference("Member Intermediate Connections", true);
        public static readonly BoolPreference ShowAreaSpanAxes = new BoolPreference("Area Span Axes", false);
        public static readonly BoolPreference ShowAreaSides = new BoolPreference("Area Sides", false);
        public static readonly BoolPreference ShowLoadValues = new BoolPreference("Load Values", true);

        /// <summary>
        /// Copies live state into the preferences before the base class writes them, so what gets
        /// saved is what the session ended with. A null member or plate template leaves that
        /// template's preferences at their earlier values. Once ResetDefaults has run, the copy is
        /// skipped for the rest of this instance's life.
        /// </summary>
        public override bool Save()
        {
            if (!mRestored)
            {
                // Write out existing state
                Precision.IntValue = IXRARIX.Core.Units.Unit.DisplayDecimalPlaces;
                // Only the display precision is copied when no project is open; the model defaults
                // keep their loaded values.
                if (VA.Controller.IsProjectOpen)
                {
                    Member newMemTemplate = VA.Controller.Project.Model.NextMemberTemplate;
                    if (newMemTemplate != null)
                    {
                        VAModel.DefaultMemberDBShapeName.SetValue(newMemTemplate.Section.SectionName);
                        VAModel.DefaultMemberMaterial.SetValue(newMemTemplate.Material.Path);
                    }
                    Plate newPlateTemplate = VA.Controller.Project.Model.NextPlateTemplate;
                    if(newPlateTemplate != null)
                    {
                        VAModel.DefaultPlateThickness.DoubleValue = newPlateTemplate.Thickness;
                        VAModel.DefaultPlateMaterial.SetValue(newPlateTemplate.Material.Path);
                    }
                }

            }
            return base.Save();
        }

        /// <summary>
        /// The base load has to run first, so that Precision holds the stored value before it is
        /// applied; the base result is returned unchanged.
        /// </summary>
        public override bool Load()
        {
            var retval = base.Load();
            IXRARIX.Core.Units.Unit.DisplayDecimalPlaces = Precision.IntValue;
            return retval;
        }

        /// <summary>
        /// The flag is set before resetting so that a later Save writes the restored defaults
        /// instead of overwriting them with live state; nothing clears it again.
        /// </summary>
        public override void ResetDefaults()
        {
            mRestored = true;
            base.ResetDefaults();
        }
    }
}
