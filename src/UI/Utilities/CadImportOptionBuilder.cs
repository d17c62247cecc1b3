/*
 * Holds editable settings for importing a CAD drawing and builds an immutable CadImportOptions
 * from them with ToImmutable. Display attributes on each property control how it is shown.
 * StringDropDownOptions supplies the list of units, and ShowDialog is the only way the material is
 * replaced. The file's bounds are shown rescaled to whichever file units are currently selected.
 */
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data;
using IXRARIX.Data.Materials;
using IXRARIX.UI.Dialogs.Materials;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace IXRARIX.UI.Utilities
{
    public class CadImportOptionBuilder : UIObject
    {
        /// <summary>
        /// Bounds corners are captured once in the constructor; the Min/Max display properties
        /// rescale them on every read so they follow the current CadFileUnits.
        /// </summary>
        private readonly IPoint3D mMinCadPoint;
        private readonly IPoint3D mMaxCadPoint;

        public CadImportOptionBuilder(IBox3D dxfBounds, string initialMaterialPath)
        {
            mMinCadPoint = dxfBounds.MinimumPoint;
            mMaxCadPoint = dxfBounds.MaximumPoint;
            // A material path that is not found falls back to Steel.Default, so mMaterial starts
            // non-null for DefaultMaterial and ToImmutable.
            mMaterial = MaterialDatabase.DB.FindMaterial(initialMaterialPath) ?? Steel.Default;
            CadFileUnits = Unit.showUnit(ETUnit.LENGTH_LARGE_UNIT);
            CadMultiplier = 1;
            ArcDivisions = 10;
            CenterAtOrigin = true;
        }

        /// <summary>
        /// Divides CadMultiplier by the unit factor between the large length unit and the chosen
        /// file units, folding unit conversion and user scaling into one multiplier; e.g. a factor
        /// of 12 with CadMultiplier 2 gives 2 / 12 ≈ 0.167.
        /// </summary>
        public CadImportOptions ToImmutable()
        {
            return new CadImportOptions(
                multiplier: CadMultiplier / Unit.unitFactor(ETUnit.LENGTH_LARGE_UNIT, CadFileUnits),
                arcDivisions: ArcDivisions, 
                centerAtOrigin: CenterAtOrigin, 
                defaultMaterial: mMaterial);
        }

        [Category("General"), DisplayName("Cad File Units"), StringComboBox, Description("Assumed units of the Cad file.")]
        public string CadFileUnits { get; set; }

        [Units(ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
        [Category("General"), DisplayName("Coordinate Multiplier"), Description("Multiplier used for the Cad file coordinates. This will effectively scale the parts being imported.")]
        public double CadMultiplier { get; set; }

        [Category("General"), DisplayName("Arc/Circle Segment Divisions"), Description("The number of line segments used to approximate arc and circle shapes. Use a lower number for better performance.")]
        [IntValueRange(2, false)]
        public int ArcDivisions { get; set; }

        [Category("General"), DisplayName("Center at Origin"), Description("Should the center of the cad file bounds be located at the model origin?"), BooleanText("Yes", "No")]
        public bool CenterAtOrigin { get; set; }

        /// <summary>
        /// Uses the same unit factor as ToImmutable but ignores CadMultiplier, so it shows the
        /// unscaled file extent in the chosen units.
        /// </summary>
        [Category("Cad File Bounds"), DisplayName("Min Point"), Description("The minimum point in the Cad file.")]
        public string MinCadPoint =>
            mMinCadPoint.WithMultiply(1 / Unit.unitFactor(ETUnit.LENGTH_LARGE_UNIT, CadFileUnits)).Print();

        [Category("Cad File Bounds"), DisplayName("Max Point"), Description("The maximum point in the Cad file.")]
        public string MaxCadPoint =>
            mMaxCadPoint.WithMultiply(1 / Unit.unitFactor(ETUnit.LENGTH_LARGE_UNIT, CadFileUnits)).Print();

        /// <summary>
        /// Changed only by ShowDialog; the read-only DefaultMaterial exposes its ShortName.
        /// </summary>
        private Material mMaterial;

        [Category("Template Properties"), DialogControl, DisplayName("Material"), Description("The material to use for the imported shapes.")]
        public string DefaultMaterial => mMaterial.ShortName;

        public override IReadOnlyList<string> StringDropDownOptions(string propertyName)
        {
            if (propertyName == nameof(CadFileUnits))
                return Unit.unitOptionNames(ETUnit.LENGTH_LARGE_UNIT).ToArray();

            return base.StringDropDownOptions(propertyName);
        }

        public override void ShowDialog(string propertyName)
        {
            if (propertyName == nameof(DefaultMaterial))
            {
                // A null result leaves the current material in place.
                var material = MaterialDialog.Show(mMaterial);
                if (material != null)
                    mMaterial = material;
            }

            base.ShowDialog(propertyName);
        }
    }
}
