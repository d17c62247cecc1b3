/*
 * Collects a subgrade modulus, whether the springs act in compression only, and which face of the
 * area meshes carries the soil. On Apply it builds a SoilSpringGenerator from them and passes it
 * to the controller's GenerateSoilSprings only when the generator's IsValid reports no error. The
 * settings start at a medium soil, compression only and the bottom face, and Apply reads them
 * through mData from the same object the base dialog was given.
 */
using System.ComponentModel;
using System.Windows;

using IXRARIX.Core.Units;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data;
using IXRARIX.VisualAnalysis.Data.Structure;
using VA = IXRARIX.VisualAnalysis.Management.VA;

namespace IXRARIX.VisualAnalysis.Dialogs
{
  /// <summary>
  /// Supports the selected plates and areas on soil: a SoilSpringGenerator of the modulus of
  /// subgrade reaction given here, handed to the controller's GenerateSoilSprings.
  /// </summary>
  public class SoilSpringGenDialog : InspectorDialog
  {
    /// <summary>
    /// The soil under the selected plates and areas.
    /// </summary>
    public class UISoilSprings : UIObject
    {
      /// <summary>100 pci, a medium soil, in kip/in^3.</summary>
      private const double mMediumSoil = 0.1;

      [Category("Soil")]
      [DisplayName("Subgrade Modulus")]
      [Description("The modulus of subgrade reaction of the soil (force per area per displacement), from the soil report or a textbook.")]
      [Units(ETUnit.DENSITY_UNIT, ETUnitRange.POSITIVE_VALUE)]
      public double SubgradeModulus { get; set; } = mMediumSoil;

      [Category("Soil")]
      [DisplayName("Compression Only?")]
      [Description("Yes: the soil only pushes, the springs act in compression only.")]
      [BooleanText("Yes", "No")]
      public bool CompressionOnly { get; set; } = true;

      [Category("Soil")]
      [DisplayName("Soil On Bottom Face?")]
      [Description("Whether the soil is under the bottom face of the areas' meshes (else the top face).")]
      [BooleanText("Yes", "No")]
      public bool BottomFace { get; set; } = true;
    }

    public SoilSpringGenDialog(Window owner)
      : this(owner, new UISoilSprings())
    {
    }

    private SoilSpringGenDialog(Window owner, UISoilSprings data)
      : base(owner, "Soil Spring Generator", data)
    {
      mData = data;
      // A note on where the springs go is added to the dialog's top panel mTop, wrapped at 340
      // wide.
      mTop.Children.Add(new System.Windows.Controls.TextBlock { Text = "Springs are generated at the nodes of the selected plates and in the meshes of the selected areas.", TextWrapping = TextWrapping.Wrap, MaxWidth = 340, Margin = new Thickness(0, 0, 0, 8) });
    }

    private readonly UISoilSprings mData;

    protected override bool Apply()
    {
      var generator = new SoilSpringGenerator(mData.SubgradeModulus, mData.CompressionOnly, mData.BottomFace);
      // IsValid returns null when the generator can be used and a message otherwise; the message
      // is shown, and Apply returns false without generating anything.
      string error = generator.IsValid();
      if (error != null)
      {
        ShowWarning(error);
        return false;
      }
      VA.Controller.GenerateSoilSprings(generator);
      return true;
    }
  }
}
