using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;

using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data;
using IXRARIX.VisualAnalysis.Data.Structure;
using VA = IXRARIX.VisualAnalysis.Management.VA;

namespace IXRARIX.VisualAnalysis.Dialogs
{
  /// <summary>
  /// Renumbers the model: the prefix of each kind of object, the first number and whether only
  /// the selected objects are renamed. The caller hands Data to the controller's RenameModel
  /// when the dialog returns true.
  /// </summary>
  public class RenameDialog : InspectorDialog
  {
    /// <summary>
    /// The grid over a RenameData; the prefix rows shown are those of the kinds offered.
    /// </summary>
    public class UIRename : UIObject
    {
      public UIRename(RenameData data, IEnumerable<string> kinds)
      {
        Data = data;
        mKinds = kinds?.Where(k => !string.IsNullOrEmpty(k)).ToList() ?? new List<string>();
      }

      private readonly List<string> mKinds;

      [Browsable(false)]
      public RenameData Data { get; }

      [Category("Prefixes")] [DisplayName("Nodes")] public string NodePrefix { get => Data.NodePrefix; set => Data.NodePrefix = value; }
      [Category("Prefixes")] [DisplayName("Members")] public string MemberPrefix { get => Data.MemberPrefix; set => Data.MemberPrefix = value; }
      [Category("Prefixes")] [DisplayName("Plates")] public string PlatePrefix { get => Data.PlatePrefix; set => Data.PlatePrefix = value; }
      [Category("Prefixes")] [DisplayName("Springs")] public string SpringPrefix { get => Data.SpringPrefix; set => Data.SpringPrefix = value; }
      [Category("Prefixes")] [DisplayName("Cables")] public string CablePrefix { get => Data.CablePrefix; set => Data.CablePrefix = value; }
      [Category("Prefixes")] [DisplayName("Vertices")] public string VertexPrefix { get => Data.VertexPrefix; set => Data.VertexPrefix = value; }
      [Category("Prefixes")] [DisplayName("Areas")] public string AreaPrefix { get => Data.AreaPrefix; set => Data.AreaPrefix = value; }

      [Category("Numbering")]
      [DisplayName("Start Number")]
      [Description("The number of the first object of each kind; the others follow in order.")]
      [IntValueRange(0)]
      public int StartNumber { get => Data.StartNumber; set => Data.StartNumber = value; }

      [Category("Numbering")]
      [DisplayName("Selected Objects Only?")]
      [Description("Yes: only the selected objects are renamed; the others keep their names.")]
      [BooleanText("Yes", "No")]
      public bool SelectedOnly { get => Data.SelectedOnly; set => Data.SelectedOnly = value; }

      /// <summary>
      /// A prefix row is shown when its kind (by its display name, e.g. "Nodes") is offered;
      /// with no kinds offered every row is shown.
      /// </summary>
      public override bool Visible(string propertyName, string categoryName)
      {
        if (categoryName == "Prefixes" && mKinds.Count > 0)
        {
          string kind = DisplayName(propertyName);
          return mKinds.Any(k => kind.StartsWith(k.TrimEnd('s'), StringComparison.OrdinalIgnoreCase));
        }
        return base.Visible(propertyName, categoryName);
      }
    }

    /// <param name="owner">The parent window.</param>
    /// <param name="options">The kinds of object that can be renamed, as the model names them.</param>
    public RenameDialog(Window owner, IEnumerable<string> options)
      : this(owner, new UIRename(new RenameData(VA.Controller.Project.Model), options))
    {
    }

    private RenameDialog(Window owner, UIRename data)
      : base(owner, "Rename", data)
    {
      mData = data;
    }

    private readonly UIRename mData;

    /// <summary>
    /// The renaming to hand to the controller.
    /// </summary>
    public RenameData Data => mData.Data;

    protected override bool Apply()
    {
      if (mData.StartNumber < 0)
      {
        ShowWarning("The start number cannot be negative.");
        return false;
      }
      return true;
    }
  }
}
