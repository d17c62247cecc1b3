using System;
using System.Windows;

using IXRARIX.UI.Graphics;
using IXRARIX.VisualAnalysis.Data.Loads;
using IXRARIX.VisualAnalysis.Data.Structure;

namespace IXRARIX.VisualAnalysis.Dialogs
{
  /// <summary>
  /// Finds model objects and loads of the model view by name.
  /// </summary>
  public class ModelFindDialog : FindDialog
  {
    public ModelFindDialog(Window owner, Action<BaseVisual3D> zoomToAndSelect)
      : base(owner, zoomToAndSelect, "Find in Model")
    {
    }

    protected override bool Accepts(BaseVisual3D visual) => visual.DataObject is StructureObject || visual.DataObject is Load;
  }
}
