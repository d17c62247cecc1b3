using System;
using System.Windows;

using IXRARIX.UI.Graphics;
using IXRARIX.VisualAnalysis.Data.Design;
using IXRARIX.VisualAnalysis.Data.Structure;

namespace IXRARIX.VisualAnalysis.Dialogs
{
  /// <summary>
  /// Finds the design members, plates, groups and meshes of the design view by name.
  /// </summary>
  public class DesignFindDialog : FindDialog
  {
    public DesignFindDialog(Window owner, Action<BaseVisual3D> zoomToAndSelect)
      : base(owner, zoomToAndSelect, "Find in Design")
    {
    }

    protected override bool Accepts(BaseVisual3D visual)
      => visual.DataObject is DesignMember || visual.DataObject is DesignPlate || visual.DataObject is DesignGroup
        || visual.DataObject is DesignMesh || visual.DataObject is StructureObject;
  }
}
