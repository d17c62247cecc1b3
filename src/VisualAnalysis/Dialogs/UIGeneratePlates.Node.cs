/*
 * Backs a property-grid panel that places a node either at a user-typed location or at an existing
 * model node. The position is always stored as a Cartesian point. The R, Theta and Phi properties
 * convert to and from that point through the project-wide coordinate system. Visible decides which
 * inputs appear from the origin type, that coordinate system and whether the structure is planar.
 * EnumConverter and StringDropDownOptions feed the grid its combo-box labels.
 */
using IXRARIX.Data;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.VisualAnalysis.Data;
using IXRARIX.VisualAnalysis.Management;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

#nullable disable
namespace IXRARIX.VisualAnalysis.Dialogs
{
  public class NodeProperty : UIObject
  {
    /// <summary>
    /// Used as the grid category name for every property of this object.
    /// </summary>
    private string mName;
    /// <summary>
    /// Index into nodeList of the chosen entry; OriginNodeList treats any out-of-range value as no
    /// selection.
    /// </summary>
    private int mNode;
    private UIGeneratePlatesClass.ETOriginType mType;
    /// <summary>
    /// Display strings offered by the OriginNodeList combo box, built once in the constructor and
    /// not refreshed afterwards.
    /// </summary>
    private List<string> nodeList;
    /// <summary>
    /// Holds the point in Cartesian form, whichever coordinate system is shown; X, Y and Z write it
    /// directly.
    /// </summary>
    private Point3D origin;
    /// <summary>
    /// Maps grid labels to coordinate systems for the System property; returned through
    /// EnumConverter.
    /// </summary>
    private static Dictionary<string, System.Enum> mActionMap = new Dictionary<string, System.Enum>()
    {
      {
        "Cartesian",
        DefaultCoordinateSystem.Cartesian
      },
      {
        "Polar X",
        DefaultCoordinateSystem.PolarX
      },
      {
        "Polar Y",
        DefaultCoordinateSystem.PolarY
      },
      {
        "Polar Z",
        DefaultCoordinateSystem.PolarZ
      },
      {
        "Spherical",
        DefaultCoordinateSystem.Spherical
      }
    };
    /// <summary>
    /// The starting origin is the given x, y, z and the starting mode is a user location, so the
    /// node list only matters once the user switches to MODEL_NODE.
    /// </summary>
    public NodeProperty(string name, double x, double y, double z)
    {
      nodeList = new List<string>();
      mName = name;
      origin = new Point3D(x, y, z);
      mType = UIGeneratePlatesClass.ETOriginType.USER_LOCATION;
      IEnumerable<BaseData> selectedNodes = VA.Controller.Project.SelectedNodes();
      // With more than one model node, each node gets one entry of its name plus its formatted
      // coordinates, without unit suffixes.
      if (VA.Controller.Project.Model.Nodes.Count<IXRARIX.VisualAnalysis.Data.Structure.Node>() > 1)
      {
        foreach (IXRARIX.VisualAnalysis.Data.Structure.Node node in VA.Controller.Project.Model.Nodes)
        {
          string str = node.Name + " (" + IXRARIX.Core.Units.Unit.show(ETUnit.LENGTH_LARGE_UNIT, node.X, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.NO_UNIT) + ", " + IXRARIX.Core.Units.Unit.show(ETUnit.LENGTH_LARGE_UNIT, node.Y, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.NO_UNIT);
          // Plane structures list two coordinates, all others list three.
          if (VA.Controller.Project.Criteria.IsPlaneStructure)
            str += ")";
          else
            str = str + ", " + IXRARIX.Core.Units.Unit.show(ETUnit.LENGTH_LARGE_UNIT, node.Z, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.NO_UNIT) + ")";
          nodeList.Add(str);
        }
      }
      else
        nodeList.Add(selectedNodes.Count<BaseData>().ToString() + " Selected Node(s)");
      // Selects the first entry, which exists in both branches above.
      mNode = 0;
    }

    [DisplayName("Node At:")]
    [Description("What should be used for the nodes location?")]
    public UIGeneratePlatesClass.ETOriginType OriginType
    {
      get => mType;
      set => mType = value;
    }

    [DisplayName("Node")]
    [Description("Exsting structure node for location")]
    [StringComboBox]
    public string OriginNodeList
    {
      get
      {
        // Returns an empty string instead of throwing when the index is outside the list.
        return mNode >= 0 && mNode < nodeList.Count<string>() ? nodeList[mNode] : "";
      }
      set
      {
        // Values not in the list are ignored, so the selection keeps its previous entry.
        if (!nodeList.Contains(value))
          return;
        mNode = nodeList.IndexOf(value);
      }
    }

    [DisplayName("System")]
    [Description("Choose the coordinate system to use for your data.")]
    public DefaultCoordinateSystem System
    {
      // Reads and writes the project criteria, so changing it here affects the whole project, not
      // just this panel.
      get => VA.Controller.Project.Criteria.CoordinateSystem;
      set
      {
        if (this.System == value)
          return;
        // Edits a copy of the criteria and passes it to the controller rather than changing the
        // live criteria in place; setting the current value does nothing.
        VACriteria project = new VACriteria(VA.Controller.Project.Criteria);
        project.CoordinateSystem = value;
        VA.Controller.ModifyCriteria(project);
      }
    }

    [DisplayName("X")]
    [Units(ETUnit.LENGTH_LARGE_UNIT, ETUnitRange.ANY_VALUE)]
    [Description("The X coordinate of the node.")]
    public double X
    {
      get => origin.X;
      set => origin.X = value;
    }

    [DisplayName("Y")]
    [Description("The Y coordinate of the node.")]
    [Units(ETUnit.LENGTH_LARGE_UNIT, ETUnitRange.ANY_VALUE)]
    public double Y
    {
      get => origin.Y;
      set => origin.Y = value;
    }

    [DisplayName("Z")]
    [Description("The Z coordinate of the node.")]
    [Units(ETUnit.LENGTH_LARGE_UNIT, ETUnitRange.ANY_VALUE)]
    public double Z
    {
      get => origin.Z;
      set => origin.Z = value;
    }

    /// <summary>
    /// The axis the polar systems revolve around; Cartesian and Spherical fall back to X.
    /// </summary>
    private Cartesian CylindricalAxis
    {
      get
      {
        switch (this.System)
        {
          case DefaultCoordinateSystem.Cartesian:
            return Cartesian.X;
          case DefaultCoordinateSystem.PolarX:
            return Cartesian.X;
          case DefaultCoordinateSystem.PolarY:
            return Cartesian.Y;
          case DefaultCoordinateSystem.PolarZ:
            return Cartesian.Z;
          default:
            return Cartesian.X;
        }
      }
    }

    [DisplayName("R")]
    [Description("The radial coordinate of the node.")]
    [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.ANY_VALUE)]
    public double R
    {
      get
      {
        // Spherical uses the distance from the origin; every other system uses the radius about
        // CylindricalAxis.
        return this.System != DefaultCoordinateSystem.Spherical ? origin.CylindricalRadius(this.CylindricalAxis) : origin.SphericalRho();
      }
      set
      {
        // Skips the rebuild when the value is unchanged, which also avoids rounding drift from
        // converting back and forth.
        if (DoubleUtility.Equals(value, this.R))
          return;
        // Rebuilds the point from the new radius while keeping the current angles; in polar
        // systems the coordinate along the axis (X, Y or Z) is carried over unchanged.
        IPoint3D point3D = this.System == DefaultCoordinateSystem.Spherical ? CoordinateExtensions.SetSpherical(value, this.Theta, this.Phi) : CoordinateExtensions.SetCylindrical(this.CylindricalAxis, value, this.Theta, this.CylindricalAxis == Cartesian.X ? this.X : (this.CylindricalAxis == Cartesian.Y ? this.Y : this.Z));
        origin.X = point3D.X;
        origin.Y = point3D.Y;
        origin.Z = point3D.Z;
      }
    }

    [Description("The theta coordinate of the node.")]
    [Units(ETUnit.ANGLE_UNIT, ETUnitRange.ANY_VALUE)]
    [DisplayName("Theta")]
    public double Theta
    {
      get
      {
        // Same split as R: spherical theta for Spherical, otherwise the angle about
        // CylindricalAxis.
        return this.System != DefaultCoordinateSystem.Spherical ? origin.CylindricalTheta(this.CylindricalAxis) : origin.SphericalTheta();
      }
      set
      {
        if (DoubleUtility.Equals(value, this.Theta))
          return;
        // Keeps R and, in polar systems, the axial coordinate while replacing the angle.
        IPoint3D point3D = this.System == DefaultCoordinateSystem.Spherical ? CoordinateExtensions.SetSpherical(this.R, value, this.Phi) : CoordinateExtensions.SetCylindrical(this.CylindricalAxis, this.R, value, this.CylindricalAxis == Cartesian.X ? this.X : (this.CylindricalAxis == Cartesian.Y ? this.Y : this.Z));
        origin.X = point3D.X;
        origin.Y = point3D.Y;
        origin.Z = point3D.Z;
      }
    }

    [DisplayName("Phi")]
    [Description("The spherical phi coordinate of the node.")]
    [Units(ETUnit.ANGLE_UNIT, ETUnitRange.ANY_VALUE)]
    public double Phi
    {
      // Phi only has meaning in the Spherical system and reads as 0 in every other system.
      get => this.System != DefaultCoordinateSystem.Spherical ? 0.0 : origin.SphericalPhi();
      set
      {
        // Writes outside the Spherical system are dropped, so a stray Phi edit cannot move a polar
        // or Cartesian point.
        if (DoubleUtility.Equals(value, this.Phi) || this.System != DefaultCoordinateSystem.Spherical)
          return;
        IPoint3D point3D = CoordinateExtensions.SetSpherical(this.R, this.Theta, value);
        origin.X = point3D.X;
        origin.Y = point3D.Y;
        origin.Z = point3D.Z;
      }
    }

    public override IReadOnlyDictionary<string, System.Enum> EnumConverter(string propertyName)
    {
      // Supplies the label maps for the two enum properties and defers every other name to the
      // base class.
      return propertyName == "OriginType" ? UIGeneratePlatesClass.mOriginTypeMap : (propertyName == "System" ? NodeProperty.mActionMap : base.EnumConverter(propertyName));
    }

    public override IReadOnlyList<string> StringDropDownOptions(string propertyName)
    {
      return !(propertyName == "OriginNodeList") ? base.StringDropDownOptions(propertyName) : nodeList;
    }

    public override bool Visible(string propertyName, string categoryName)
    {
      // Each coordinate input is shown only in user-location mode and only for the systems that
      // use it.
      switch (propertyName)
      {
        case "OriginNodeList":
          return VA.Controller.Project.Model.Nodes.Count<IXRARIX.VisualAnalysis.Data.Structure.Node>() > 0 && this.mType == UIGeneratePlatesClass.ETOriginType.MODEL_NODE;
        case "OriginType":
          return VA.Controller.Project.Model.Nodes.Count<IXRARIX.VisualAnalysis.Data.Structure.Node>() > 0;
        case "R":
          // R and Z are hidden on plane structures, while Theta stays visible.
          return this.System != DefaultCoordinateSystem.Cartesian && !VA.Controller.Project.Criteria.IsPlaneStructure && this.mType == UIGeneratePlatesClass.ETOriginType.USER_LOCATION;
        case "Phi":
          return this.System == DefaultCoordinateSystem.Spherical && this.mType == UIGeneratePlatesClass.ETOriginType.USER_LOCATION;
        case "Theta":
          return this.System != DefaultCoordinateSystem.Cartesian && this.mType == UIGeneratePlatesClass.ETOriginType.USER_LOCATION;
        case "X":
          // X shows in Cartesian and in PolarX, where it is the axial coordinate; Y and Z follow
          // the same pattern.
          return (this.System == DefaultCoordinateSystem.Cartesian || this.System == DefaultCoordinateSystem.PolarX) && this.mType == UIGeneratePlatesClass.ETOriginType.USER_LOCATION;
        case "Y":
          return (this.System == DefaultCoordinateSystem.Cartesian || this.System == DefaultCoordinateSystem.PolarY) && this.mType == UIGeneratePlatesClass.ETOriginType.USER_LOCATION;
        case "Z":
          return (this.System == DefaultCoordinateSystem.Cartesian || this.System == DefaultCoordinateSystem.PolarZ) && !VA.Controller.Project.Criteria.IsPlaneStructure && this.mType == UIGeneratePlatesClass.ETOriginType.USER_LOCATION;
      }
      return base.Visible(propertyName, categoryName);
    }

    public override bool IsPropertyReadOnly(string propertyName) => base.IsPropertyReadOnly(propertyName);

    /// <summary>
    /// Every property is grouped under the name passed to the constructor.
    /// </summary>
    public override string Category(string propertyName) => mName;

    public override string DisplayName(string propertyName) => base.DisplayName(propertyName);
  }
}
