using System;
using System.Windows;

using IXRARIX.UI.Graphics;
using IXRARIX.VisualAnalysis.Data.Results;
using IXRARIX.VisualAnalysis.Data.Structure;

namespace IXRARIX.VisualAnalysis.Dialogs
{
  /// <summary>
  /// Finds the model objects of the result view by name, in the result case it shows.
  /// </summary>
  public class ResultFindDialog : FindDialog
  {
    public ResultFindDialog(Window owner, Action<BaseVisual3D> zoomToAndSelect, ResultCase resultCase)
      : base(owner, zoomToAndSelect, resultCase != null ? "Find in Results: " + resultCase.FullName : "Find in Results")
    {
    }

    protected override bool Accepts(BaseVisual3D visual) => visual.DataObject is StructureObject;
  }
}
