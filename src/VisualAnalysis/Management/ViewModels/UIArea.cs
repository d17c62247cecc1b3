/*
 * Wraps one Area for a property grid, showing its fields as properties and staging each edit on a
 * separate Area rather than writing to the wrapped one. Each setter first drops any staged edit,
 * then, if the value differs from the wrapped area's, builds a new Area from it and applies just
 * that one change. Mesh edits are held in a UIMeshSettings instead and are merged into the staged
 * Area only when Template is read. Callers read Template (null when nothing differs) and call
 * ClearTemplates to discard pending edits. The override hooks supply enum labels, combo-box
 * choices, visibility and category expansion for the grid.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using IXRARIX.Core;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Mesher;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data;
using IXRARIX.VisualAnalysis.Data.Structure;

namespace IXRARIX.VisualAnalysis.Management.ViewModels
{
  [DisplayName("Area")]
  public class UIArea : UIObject
  {
    /// <summary>
    /// Wrapped area; every getter and every comparison in a setter reads from it.
    /// </summary>
    private readonly Area mOriginal = null;
    /// <summary>
    /// Staged edit, or null when nothing is pending; only the most recent setter's change is kept.
    /// </summary>
    private Area mTemplate = null;

    /// <summary>
    /// Mesh editor seeded from the wrapped area's mesh; Template compares its settings against that
    /// mesh.
    /// </summary>
    private readonly UIMeshSettings mUIMesh = null;

    private List<string> mSpanDirection = new List<string>();
    /// <summary>
    /// Display labels for SpanType values, handed to the grid by EnumConverter when the property is
    /// "Type".
    /// </summary>
    private static Dictionary<string, Enum> mSpanTypeMap = new Dictionary<string, Enum>() { 
        {"Two Way", SpanType.TwoWay}, 
        {"One Way: Global", SpanType.OneWayGlobal}, 
        {"One Way: Vertex",SpanType.OneWayVertex}, 
        {"One Way: Side",SpanType.OneWaySide}
    };

    /// <summary>
    /// Display labels for SideDirection, returned by EnumConverter for "SideDir".
    /// </summary>
    private static Dictionary<string, Enum> mSideDirectionMap = new Dictionary<string, Enum>() { 
        {"Parallel", SideDirection.Parallel}, 
        {"Perpendicular", SideDirection.Perpendicular}
    };


    public UIArea(Area a)
    {
      Debugging.AssertObject(a, "area sent to UIArea");

      mOriginal = a;

      mUIMesh = new UIMeshSettings(mOriginal.Mesh);

      mTemplate = null;
    }


    [Description("Enter a descriptive name for the area.  Good names make it easier to keep track of results.")]
    [Category("General")]
    public string Name
    {
      get => mOriginal.Name;
      set
      {
        // Clearing first means writing back the current value leaves no template, and any earlier
        // staged edit is dropped too.
        mTemplate = null;

        if (value != Name)
        {
          mTemplate = new Area(mOriginal);
          mTemplate.Name = value;
        }
      }
    }

    [Description("Specifies how the loads are transferred to the in-plane supporting members.  \r\nOne way spans are typical for joist systems where closely spaced parallel \r\nmembers carry loads to girders.  Two way spans are typical when the distance \r\nbetween and beams and girders is similar causing load to be transfered both \r\nways.  When plates are to be loaded, this setting has no effect.")]
    [Category("Span Data")]
    [DisplayName("Span Type")]
    public SpanType Type
    {
      set
      {
        mTemplate = null;

        if (value != Type)
        {
          mTemplate = new Area(mOriginal);
          mTemplate.SpanType = value;
        }
      }
      get => mOriginal.SpanType;
    }

    [DisplayName("Global Direction")]
    [Description("Select a global direction for the span direction of this load.")]
    [Category("Span Data")]
    [StringComboBox()]
    public string Direction
    {
      set
      {
        mTemplate = null;

        // Text that CartesianHelpers.TryParse rejects leaves no template, so an unparseable entry
        // is ignored.
        if (Direction != value && CartesianHelpers.TryParse(value, out Cartesian dir))
        {
          mTemplate = new Area(mOriginal);
          mTemplate.GlobalSpanDirection = dir;
        }
      }
      get => mOriginal.GlobalSpanDirection.HasValue ? CartesianHelpers.ToString(mOriginal.GlobalSpanDirection.Value) : null;
    }


    [StringComboBox()]
    [Category("Span Data")]
    [Description("Specify the direction of the span of the member loaded system.  For one \r\nway systems, this would be the joist spacing.  You may pick a pair of the \r\nvertices which define the loaded area to indicate the span direction.")]
    [DisplayName("Span Dir. From")]
    public string SpanDirFrom
    {
      set
      {
        mTemplate = null;

        // The value must equal the text of one of the area's vertices, the same strings
        // StringDropDownOptions offers.
        if (SpanDirFrom != value && TryParse(value, out Vertex vert))
        {
          mTemplate = new Area(mOriginal);
          mTemplate.StartSpanVertex = vert;
        }
      }
      get => mOriginal.StartSpanVertex?.ToString();
    }

    [Category("Span Data")]
    [Description("Specify the direction of the span of the member loaded system.  For one \r\nway systems, this would be the joist spacing.  You may pick a pair of the \r\nvertices which define the loaded area to indicate the span direction.")]
    [StringComboBox()]
    [DisplayName("Span Dir. To")]
    public string SpanDirTo
    {
      set
      {
        mTemplate = null;

        if (SpanDirTo != value && TryParse(value, out Vertex vert))
        {
          mTemplate = new Area(mOriginal);
          mTemplate.EndSpanVertex = vert;
        }
      }
      get => mOriginal.EndSpanVertex?.ToString();
    }

    private bool TryParse(string value, out Vertex vert)
    {
      // Takes the first vertex whose text equals the value, so among vertices printing the same
      // text the earliest wins; no match gives null and false.
      vert = mOriginal.Vertices.FirstOrDefault(v => v.ToString() == value);

      return (vert != null);
    }



    [Category("Span Data")]
    [StringComboBox()]
    public string Side
    {
      set
      {
        mTemplate = null;
        if (Side != value)
        {
          mTemplate = new Area(mOriginal);
          mTemplate.SpanSide = ParseSide(value);
        }
      }
      get => PrintSide(mOriginal.SpanSide);
    }

    private string PrintSide(int side)
    {
      // A non-negative index prints the name of a model AreaSide on that edge, falling back to the
      // boundary side's printed line; a negative index prints "dummy".
      var result = (side >= 0) ? (FindSide(side)?.Name ?? mOriginal.OutsideBoundary.Side(side).PrintLine()) : "dummy";
      return result;
    }

    private AreaSide FindSide(int sideIndex)
    {
      var verts = Verts(sideIndex);
      // Endpoints match in either order, so an AreaSide stored as (B, A) still matches edge (A,
      // B).
      var areaSide = AreaSides().FirstOrDefault(s => ((s.V1 == verts.Item1 && s.V2 == verts.Item2) || (s.V1 == verts.Item2 && s.V2 == verts.Item1)));
      return areaSide;
    }

    private Tuple<Vertex, Vertex> Verts(int sideIndex)
    {
      // The last index wraps to vertex 0; with four vertices, side 3 joins vertices 3 and 0.
      var next = sideIndex + 1;
      if (next >= mOriginal.Vertices.Count)
        next = 0;
      var verts = Tuple.Create(mOriginal.Vertices[sideIndex], mOriginal.Vertices[next]);
      return verts;
    }

    private IEnumerable<AreaSide> AreaSides()
    {
      // Searches every AreaSide in the project model and keeps those that list this area.
      return VA.Controller.Project.Model.AreaSides.Where(s => s.Areas.Contains(mOriginal));
    }

    private int ParseSide(string side)
    {
      // Inverts PrintSide by printing each index and taking the first equal label; First throws if
      // no label matches, and duplicate labels resolve to the lowest index.
      return Sides().First(s => PrintSide(s) == side);
    }

    IEnumerable<int> Sides()
    {
      return Enumerable.Range(0, mOriginal.OutsideBoundary.SideCount);
    }



    [DisplayName("Side Direction")]
    [Category("Span Data")]
    public SideDirection SideDir
    {
      set
      {
        mTemplate = null;
        if (SideDir != value)
        {
          mTemplate = new Area(mOriginal);
          // The area stores the direction as a bool, so Parallel maps to true and Perpendicular to
          // false.
          mTemplate.IsParallelSide = (value == SideDirection.Parallel);
        }
      }
      get => (mOriginal.IsParallelSide) ? SideDirection.Parallel : SideDirection.Perpendicular;
    }


    [Category("Span Data")]
    [DisplayName("Span Vector")]
    public string SpanVector
    {
      // Read-only; null when the area has no one-way span direction.
      get => mOriginal.OneWaySpanDirection?.PrintVector(2);
    }




    [BooleanText("Yes", "No")]
    [DisplayName("Generate Plates")]
    [Category("Meshing")]
    [Description("Generates an intelligent plate mesh to cover the area.")]
    public bool AutoMeshPlates
    {
      get => mOriginal.AutoMeshPlates;
      set
      {
        mTemplate = null;
        if (AutoMeshPlates != value)
        {
          mTemplate = new Area(mOriginal);
          mTemplate.AutoMeshPlates = value;
        }
      }
    }

    public UIMeshSettings MeshSettings
    {
      get => mUIMesh;
    }

    [Category("Meshing")]
    [DialogControl()]
    public string Options
    {
      // Fixed label for the dialog control in the Meshing category.
      get => "Advanced Mesher Options...";
    }

    /// <summary>
    /// Same staging as the setters; newOptions must not be null, since Equals is called on it.
    /// </summary>
    public void SetMesherOptions(MesherOptions newOptions)
    {
      mTemplate = null;
      if (!newOptions.Equals(mOriginal.MesherOptions))
      {
        mTemplate = new Area(mOriginal);
        mTemplate.MesherOptions = newOptions;
      }
    }


    [Category("Options")]
    [BooleanText("Yes","No")]
    [DisplayName("Load Braces?")]
    [Description("Prevents members with framing type 'Bracing' from receiving any load.")]
    public bool LoadBraces
    {
      get => mOriginal.LoadBraces;
      set
      {
        mTemplate = null;
        if (LoadBraces != value)
        {
          mTemplate = new Area(mOriginal);
          mTemplate.LoadBraces = value;
        }
      }
    }







    [DisplayName("Net Area")]
    [Category("Information")]
    [Units(ETUnit.AREA_LARGE_UNIT, ETUnitRange.POSITIVE_VALUE)]
    [Description("Shows the net area of the selected area.")]
    public double NetArea
    {
      get => mOriginal.NetArea;
    }

    [Category("Information")]
    [DisplayName("# of Holes")]
    [Description("Shows the number of holes in the selected area.")]
    [IntValueRange(0, false)]
    public int HoleCount
    {
      get => mOriginal.HoleCount;
    }

    [DisplayName("Hole Area")]
    [Category("Information")]
    [Description("Shows the area of the holes in the selected area.")]
    [Units(ETUnit.AREA_LARGE_UNIT, ETUnitRange.POSITIVE_VALUE)]
    public double HoleArea
    {
      get => mOriginal.HoleArea;
    }

    [Description("Shows the centroid of the selected area.")]
    [DisplayName("Centroid")]
    [Units(ETUnit.LENGTH_LARGE_UNIT, ETUnitRange.ANY_VALUE)]
    [Category("Information")]
    public string Centroid
    {
      get
      {
        var centroid = mOriginal.Centroid;
        // Only the Z value is printed with its unit, so the unit appears once, after the last
        // coordinate.
        return $"({Unit.show(ETUnit.LENGTH_LARGE_UNIT, centroid.X, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.NO_UNIT)}, {Unit.show(ETUnit.LENGTH_LARGE_UNIT, centroid.Y, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.NO_UNIT)}, {Unit.show(ETUnit.LENGTH_LARGE_UNIT, centroid.Z, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT)})";
      }
    }

    [Description("Shows the direction of the area's normal vector.")]
    [DisplayName("Normal Direction")]
    [Category("Information")]
    public string NormalDirection
    {
      get
      {
        var normalVector = mOriginal.NormalDirection;
        // Components are printed unitless inside angle brackets to read as a vector, not a point.
        return $"<{Unit.show(ETUnit.UNITLESS_UNIT, normalVector.X, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.NO_UNIT)}, {Unit.show(ETUnit.UNITLESS_UNIT, normalVector.Y, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.NO_UNIT)}, {Unit.show(ETUnit.UNITLESS_UNIT, normalVector.Z, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.NO_UNIT)}>";
      }
    }

    [DialogControl()]
    [Description("Click to change which vertices define the area's boundary")]
    [Category("Boundary")]
    [DisplayName("Boundary Definition")]
    public string Boundary
    {
      // Fixed label for the dialog control that edits the boundary.
      get => "Click to Modify";
    }

    [Browsable(false)]
    public Area WrappedArea
    {
      get => mOriginal;
    }

    [Browsable(false)]
    public Area Template
    {
      get
      {
        // Mesh edits live in mUIMesh and are staged here only on demand, on top of any other
        // staged edit.
        if (!mOriginal.Mesh.Equals(mUIMesh.Settings))
        {
          // Creates a template when only the mesh changed; because setters reset mTemplate but
          // leave mUIMesh alone, mesh edits are reapplied here after any other edit.
          if (mTemplate is null)
            mTemplate = new Area(mOriginal);
          mTemplate.Mesh = mUIMesh.Settings;
        }
        return mTemplate;
      }
    }

    public void ClearTemplates()
    {
      // Resetting the mesh editor to the wrapped mesh is what makes Template return null
      // afterwards.
      mTemplate = null;
      mUIMesh.Settings = mOriginal.Mesh;
    }

    public override IReadOnlyDictionary<string, Enum> EnumConverter(string propertyName)
    {
      // Lookup is by property name; any other property gets null.
      if (string.Equals(propertyName, "Type"))
        return mSpanTypeMap;
      else if (string.Equals(propertyName, "SideDir"))
        return mSideDirectionMap;
      else  
        return null;
    }

    public enum SideDirection
    {
      Parallel, Perpendicular
    }

    public override IReadOnlyList<string> StringDropDownOptions(string propertyName)
    {
      if (string.Equals(propertyName, "Direction"))
      {
        // Choices are the area's allowed global directions as text.
        return mOriginal.PossibleGlobalDirections.Select(d => d.ToString()).ToList();
      }
      else if (string.Equals(propertyName, "SpanDirTo") || string.Equals(propertyName, "SpanDirFrom"))
      {
        return mOriginal.Vertices.Select(v => v.ToString()).ToList();
      }
      else if (string.Equals(propertyName, "Side"))
        return Sides().Select(s => PrintSide(s)).ToList();
      else
      return base.StringDropDownOptions(propertyName);

    }

    public override bool Visible(string propertyName, string categoryName)
    {
      // For plane structures the Span Data and Options categories are hidden whole, before any
      // per-property rule.
      if (string.Equals(categoryName, "Span Data") || string.Equals(categoryName, "Options"))
      {
        if (VA.Controller.Project.Criteria.IsPlaneStructure)
        {
          return false;
        }
      }
      // Span fields follow the wrapped area's SpanType, not a staged one, so they switch only once
      // a Type edit has been applied to the area.
      switch (propertyName)
      {
        case "Direction":
          return mOriginal.SpanType == SpanType.OneWayGlobal;
        case "SpanDirTo":
        case "SpanDirFrom":
          return mOriginal.SpanType == SpanType.OneWayVertex;
        case "Side":
        case "SideDir":
          return mOriginal.SpanType == SpanType.OneWaySide;
        case "SpanVector":
          return mOriginal.SpanType != SpanType.TwoWay;
        case "MeshSettings":
        case "Options":
          // Mesh settings and advanced options show only while the wrapped area auto-meshes
          // plates.
          return AutoMeshPlates;
        case "HoleArea":
          // Hole area is hidden when the area has no holes.
          return (HoleCount >= 1);
        default:
          return base.Visible(propertyName, categoryName);
      }
    }

    public override bool CategoryStartsExpanded(string categoryName)
    {
      switch (categoryName)
      {
        // Boundary starts collapsed; other categories keep the base behaviour.
        case "Boundary":
          return false;
        default:
          return base.CategoryStartsExpanded(categoryName);
      }
    }
  }
}
