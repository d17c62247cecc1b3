using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;

using IXRARIX.Core.Units;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data;

namespace IXRARIX.VisualAnalysis.Dialogs
{
  /// <summary>
  /// The unit style and the number of decimals values are shown with. The caller broadcasts the
  /// units change after the dialog closes.
  /// </summary>
  public static class UnitsDialog
  {
    /// <summary>
    /// The unit settings of the program.
    /// </summary>
    public class UIUnits : UIObject
    {
      [Category("Units")]
      [DisplayName("Unit Style")]
      [Description("The system of units values are shown and entered in.")]
      [StringComboBox]
      public string UnitStyle { get; set; } = Unit.UnitStyle;

      [Category("Units")]
      [DisplayName("Decimal Places")]
      [Description("How many decimals values are shown with.")]
      [IntValueRange(0)]
      public int DecimalPlaces { get; set; } = Unit.DisplayDecimalPlaces;

      public override IReadOnlyList<string> StringDropDownOptions(string propertyName)
        => propertyName == nameof(UnitStyle) ? Unit.UnitStyleNames.ToList() : base.StringDropDownOptions(propertyName);
    }

    private class Dialog : InspectorDialog
    {
      public Dialog(UIUnits data)
        : base(Application.Current?.MainWindow, "Units", data)
      {
        mData = data;
      }

      private readonly UIUnits mData;

      protected override bool Apply()
      {
        if (!Unit.UnitStyleNames.Contains(mData.UnitStyle))
        {
          ShowWarning("Choose one of the unit styles.");
          return false;
        }
        if (mData.DecimalPlaces < 0)
        {
          ShowWarning("The decimal places cannot be negative.");
          return false;
        }
        Unit.UnitStyle = mData.UnitStyle;
        Unit.DisplayDecimalPlaces = mData.DecimalPlaces;
        return true;
      }
    }

    /// <summary>
    /// Shows the units dialog; OK sets the program's unit style and precision.
    /// </summary>
    public static void ShowUnitsDialog()
    {
      new Dialog(new UIUnits()).ShowDialog();
    }
  }
}
