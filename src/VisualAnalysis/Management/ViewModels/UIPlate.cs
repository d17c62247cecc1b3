/*
 * Presents one Plate to a property grid, reading every displayed value from the wrapped plate
 * (mOriginal) and turning each edit into a separate new plate instead of altering the wrapped one.
 * Each property setter first clears mTemplate. Then, only when the new value differs from what the
 * getter returns, it builds a new Plate from mOriginal, applies that single change and stores it
 * in mTemplate, which Template exposes. Because every setter starts again from mOriginal, Template
 * carries at most the latest edit, and it is null after a set that changes nothing or names an
 * unknown node. Update swaps in another wrapped plate. The Visible, DisplayName and
 * CategoryStartsExpanded overrides decide which rows show, how Name is labelled and whether
 * Releases opens, using the wrapped plate and the template flag.
 */
using System;
using System.ComponentModel;
using System.Linq;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Engineering;
using IXRARIX.VisualAnalysis.Data;
using IXRARIX.VisualAnalysis.Management.ViewModels;
using IXRARIX.VisualAnalysis.Data.Structure;
using IXRARIX.Core.Utility.Reflection;
using Reflection = IXRARIX.Core.Utility.Reflection;
using IXRARIX.Core.Units;
using IXRARIX.Data;
using IXRARIX.Data.Materials;

namespace IXRARIX.VisualAnalysis.Management.ViewModels {
  /// <summary>
  /// The property setters never write to the wrapped plate; their edits land on new plates
  /// reachable through Template. The constructor's template branch is the one place here that
  /// changes the wrapped plate, by assigning its nodes.
  /// </summary>
  [DisplayName("Plate")]
  public class UIPlate : UIObject {
    //===TESTING / EDITING===============================
    #region Testing / Editing
    Plate mOriginal;
    /// <summary>
    /// Holds the plate built by the most recent changing edit. It is null until then, and every
    /// property setter resets it to null first, so a set that changes nothing also drops any
    /// earlier edit.
    /// </summary>
    Plate mTemplate;
    /// <summary>
    /// Fixed at construction. When true, Visible hides the four node rows and DisplayName relabels
    /// Name as a prefix.
    /// </summary>
    bool mIsTemplate;

    /// <summary>
    /// Wraps the given plate without making a new one; p and mOriginal are the same object, so
    /// anything done to mOriginal here is seen by the caller.
    /// </summary>
    public UIPlate(Plate p, bool isTemplate=false) {
      Debugging.AssertObject(p, "Plate sent to UIPlate");

      mOriginal = p;
      // Starts with no pending edit, so Template is null until a setter or SetMaterial produces
      // one.
      mTemplate = null;

      mIsTemplate = isTemplate;

      // In template mode, node slots 0, 1 and 2 of the caller's plate receive three newly built
      // Node objects; slot 3 is not touched here.
      if (isTemplate) {
        mOriginal.ReferencedNode(0, new Node(0, 0, 0, "xxx"));
        mOriginal.ReferencedNode(1, new Node(1, 0, 0, "yyy"));
        mOriginal.ReferencedNode(2, new Node(1, 1, 0, "zzz"));
      }
    }

    /// <summary>Updates this object to reflect a changed Plate.</summary>
    public void Update(Plate template) {
      // Only the wrapped plate is replaced; mTemplate and mIsTemplate are kept. A pending Template
      // therefore still holds an edit built from the previous plate until the next setter call
      // clears or replaces it.
      mOriginal = template;
    }
    #endregion // Testing / Editing
    
    //===GENERAL========================================
    #region General
    [Category("General")]
    [Description("Enter a descriptive name for the plate element.  Good names help you locate and sort results " +
      "and filter graphic views.")]
    public string Name {
      get {
        // Reads the wrapped plate, so after a rename the grid keeps showing the old name until
        // Update brings in another plate.
        return mOriginal.Name;
      }
      set {
        // Cleared before the comparison so that typing the current name again leaves Template null
        // instead of keeping an older edit.
        mTemplate = null;
        if (value != Name) {
          // The rename is applied to a new plate built from mOriginal; the wrapped plate keeps its
          // name.
          Plate plate = new Plate(mOriginal);
          plate.Name = value;

          mTemplate = plate;
        }
      }
    }

    [Category("General")]
    [Description("Defines the plate element's thickness.  Plate elements are based on thin-plate theory.  " + "" +
      "The overall\r\ndimensions of the plate (not any particular element) should be much larger than the thickness.")]
    [Reflection.Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
    public double Thickness {
      get { 
        // Shows the wrapped plate's thickness; a value entered in the grid appears here only after
        // Update swaps in a changed plate.
        return mOriginal.Thickness;
      }
      set {
        mTemplate = null;
        // Compared through DoubleUtility.Equals rather than ==. When the helper reports the values
        // as equal, no template is made and Template stays null.
        if (!DoubleUtility.Equals(value, Thickness)) {
          Plate plate = new Plate(mOriginal);
          // Only the thickness differs on the new plate; the other values this class reads come
          // from the same mOriginal.
          plate.Thickness = value;

          mTemplate = plate;
        }
      }
    }

    [Category("General")]
    [Description("Specifies that the plate carries only in-plane force or stress, with no out-of-plane bending.")]
    [DisplayName("Membrane Only")]
    [BooleanText("Yes", "No")]
    public bool MembraneOnly {
      get {
        // Reads the wrapped plate's flag directly; a pending edit to it is visible only through
        // Template.
        return mOriginal.MembraneOnly;
      }
      set {
        mTemplate = null;
        // Plain bool comparison: setting the current state is a no-op that only clears mTemplate.
        if (value != MembraneOnly) {
          Plate plate = new Plate(mOriginal);
          plate.MembraneOnly = value;

          mTemplate = plate;
        }
      }
    }
    #endregion // General

    //===MATERIAL=======================================
    #region Material
    [Category("Material")]
    [DialogControl]
    [DisplayName("Name")]
    [Description("Select a predefined material from the material database.  Common materials have " +
      "\r\ndefault properties.  Some materials allow you to specify strengths or other properties.")]
    public string Material {
      get {
        // Shows only the material's short name. The row has no setter, so a material change goes
        // through SetMaterial.
        return mOriginal.Material.ShortName;
      }
    }

    public Material GetMaterial() {
      // Returns the wrapped plate's material, not the material on any pending template.
      return mOriginal.Material;
    }

    /// <summary>
    /// Unlike the property setters, this neither clears mTemplate first nor compares with the
    /// current material. It always leaves a new template, even when mat is the material already in
    /// use.
    /// </summary>
    public void SetMaterial(Material mat) {
      Plate plate = new Plate(mOriginal);
      plate.Material = mat;

      mTemplate = plate;
    }

    [Category("Material")]
    [DisplayName("Strength")]
    [Description("Compressive strength of the concrete.")]
    [Reflection.Units(ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
    public double ConcreteStrength {
      get {
        // Any material that is not a Concrete gives 0 here. Visible separately hides this row
        // unless the material's IsConcrete reports true.
        if (mOriginal.Material is Concrete) {
          Concrete concrete = mOriginal.Material as Concrete;
          return concrete.Fc;
        }
        
        return 0;
      }
    }

    [Category("Material")]
    [DisplayName("Elasticity")]
    [Reflection.Units(ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
    [Description("Represents the elastic stiffness of the material.  This parameter is defined in different " +
      "ways for different materials.")]
    public double Elasticity {
      get {
        // The material constants in this group have no setters; they change only when another
        // material is chosen through SetMaterial.
        return mOriginal.Material.E;
      }
    }

    [Category("Material")]
    [DisplayName("Poisson")]
    [Description("A measure of the cross sectional shrinkage when you stretch a member in tension.  Technically, it " +
      "\r\nrepresents the fraction of longitudinal extensional strain exhibited in lateral compressive strain under " +
      "\r\nuniaxial tension.  It is the same in all directions for the isotropic material model used in VisualAnalysis.")]
    public double Poisson {
      get {
        // Read straight from the wrapped plate's material, so a pending SetMaterial is not
        // reflected until the wrapped plate is replaced.
        return mOriginal.Material.Nu;
      }
    }

    [Category("Material")]
    [DisplayName("Density")]
    [Description("Specifies the unit weight of the material.  This property is used in the calculation of structure " +
      "self-weight.")]
    [Reflection.Units(ETUnit.DENSITY_UNIT, ETUnitRange.POSITIVE_VALUE)]
    public double Density {
      get {
        // A weightless plate shows density 0 while its material's Gamma is left as it is. For
        // example, Weightless true with Gamma 0.0868 still displays 0.0.
        if (!Weightless) {
          return mOriginal.Material.Gamma;
        } else {
          return 0.0;
        }
      }
    }

    [Category("Material")]
    [DisplayName("Thermal")]
    [Description("Defines the approximately linear relationship between temperature change and material strain.")]
    [Reflection.Units(ETUnit.THERMAL_COEFFICIENT_UNIT, ETUnitRange.POSITIVE_VALUE)]
    public double Thermal {
      get {
        // Read-only like the other material constants; the value belongs to the material and is
        // shared with anything else that uses the same material object.
        return mOriginal.Material.Alpha;
      }
    }

    [Category("Material")]
    [DisplayName("Weightless?")]
    [Description("Select to exlude the weight of this element from the analysis.")]
    public bool Weightless {
      get {
        return mOriginal.Weightless;
      }
      set {
        mTemplate = null;
        // Toggling Weightless on the new plate also changes what Density displays once that plate
        // is wrapped, since Density checks this flag.
        if (Weightless != value) {
          Plate plate = new Plate(mOriginal);
          plate.Weightless = value;

          mTemplate = plate;
        }
      }
    }

    [Category("Material")]
    [DisplayName("Stiffness %")]
    [Description("The percentage of the plate's stiffness (bending and membrane) to use. This is a crude way to analyze with\r\n" +
      "cracked concerete or reduced stiffness in steel due to residual stress.")]
    [Units(ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
    public double StiffnessFactor {
      get {
        // Stored as a fraction and shown as a percent: a stored 0.75 reads as 75.
        return mOriginal.StiffnessFactor * 100;
      }
      set {
        mTemplate = null;
        // Both sides of the comparison are percents. A new value of 50 against a stored 0.75
        // (shown as 75) differs, and 50 / 100 = 0.5 is stored on the new plate.
        if (!DoubleUtility.Equals(StiffnessFactor, value)) {
          Plate plate = new Plate(mOriginal) { StiffnessFactor = value / 100 };
          mTemplate = plate;
        }
      }

    }
#endregion // Material

    //===CONNECTIONS====================================
    #region Connections
    [Category("Connections")]
    [DisplayName("Node 1")]
    [Description("Reconnects the plate to a different node.  Nodes and their connection order define the plate element's \r\n" +
      "local coordinate system.  Local coordinates are used to define plate loads and results.  Generally, it is \r\n" +
      "a good idea to define plates in a consistent order (e.g. counter-clockwise from the lower-left corner).")]
    public string Node1 {
      get {
        // Slot 0 of the plate's node references; returns null when that slot holds no node.
        Node main = mOriginal.ReferencedNode(0);
        if (main != null) {
          return main.Name;
        }

        return null;
      }
      set {
        mTemplate = null;
        // The change test works on names, so entering the name of the node already in slot 0 does
        // nothing.
        if (Node1 != value) {
          // Nodes are found by name in the open project's model. With no project open, or no node
          // of that name, nothing is built and Template stays null. If several nodes share a name,
          // FirstOrDefault picks the first.
          if (VA.Controller.IsProjectOpen) {
            Node node = VA.Controller.Project.Model.Nodes.FirstOrDefault(n => n.Name == value);
            if (node != null) {
              Plate plate = new Plate(mOriginal);
              // Only slot 0 is reassigned on the new plate; this setter leaves the other slots as
              // they came from mOriginal.
              plate.ReferencedNode(0, node);

              mTemplate = plate;
            }
          }
        }
      }
    }

    [Category("Connections")]
    [DisplayName("Node 2")]
    [Description("Reconnects the plate to a different node.  Nodes and their connection order define the plate element's \r\n" +
      "local coordinate system.  Local coordinates are used to define plate loads and results.  Generally, it is\r\n" +
      "a good idea to define plates in a consistent order (e.g. counter-clockwise from the lower-left corner).")]
    public string Node2 {
      get {
        // Same lookup as Node1, applied to slot 1.
        Node main = mOriginal.ReferencedNode(1);
        if (main != null) {
          return main.Name;
        }

        return null;
      }
      set {
        mTemplate = null;
        // Unknown names or a closed project leave Template null, as for Node1.
        if (Node2 != value) {
          if (VA.Controller.IsProjectOpen) {
            Node node = VA.Controller.Project.Model.Nodes.FirstOrDefault(n => n.Name == value);
            if (node != null) {
              Plate plate = new Plate(mOriginal);
              // Reassigns slot 1 only; node order defines the plate's local axes, so swapping
              // slots changes its orientation.
              plate.ReferencedNode(1, node);

              mTemplate = plate;
            }
          }
        }
      }
    }

    [Category("Connections")]
    [DisplayName("Node 3")]
    [Description("Reconnects the plate to a different node.  Nodes and their connection order define the plate element's \r\n" +
      "local coordinate system.  Local coordinates are used to define plate loads and results.  Generally, it is \r\n" +
      "a good idea to define plates in a consistent order (e.g. counter-clockwise from the lower-left corner).")]
    public string Node3 {
      get {
        // Slot 2, the last slot filled by the template-mode constructor.
        Node main = mOriginal.ReferencedNode(2);
        if (main != null) {
          return main.Name;
        }

        return null;
      }
      set {
        mTemplate = null;
        if (Node3 != value) {
          if (VA.Controller.IsProjectOpen) {
            Node node = VA.Controller.Project.Model.Nodes.FirstOrDefault(n => n.Name == value);
            if (node != null) {
              Plate plate = new Plate(mOriginal);
              // Reassigns slot 2 on the new plate built from mOriginal.
              plate.ReferencedNode(2, node);

              mTemplate = plate;
            }
          }
        }
      }
    }

    [Category("Connections")]
    [DisplayName("Node 4")]
    [Description("Reconnects the plate to a different node.  Nodes and their connection order define the plate element's \r\n" +
      "local coordinate system.  Local coordinates are used to define plate loads and results.  Generally, it is \r\n" +
      "a good idea to define plates in a consistent order (e.g. counter-clockwise from the lower-left corner).")]
    public string Node4 {
      get {
        // Slot 3. Visible hides this row for triangles and in template mode, and the getter
        // returns null whenever the slot holds no node.
        Node main = mOriginal.ReferencedNode(3);
        if (main != null) {
          return main.Name;
        }

        return null;
      }
      set {
        mTemplate = null;
        if (Node4 != value) {
          if (VA.Controller.IsProjectOpen) {
            Node node = VA.Controller.Project.Model.Nodes.FirstOrDefault(n => n.Name == value);
            if (node != null) {
              Plate plate = new Plate(mOriginal);
              // Assigns slot 3 on the new plate, which can give a node to a slot that was empty
              // before.
              plate.ReferencedNode(3, node);

              mTemplate = plate;
            }
          }
        }
      }
    }
    #endregion // Connections
    
    //===RELEASES1======================================
    #region First Node Release
    [Category("Releases")]
    [DisplayName("Fx 1")]
    [Description("Checking this allows the plate to slide in its local x direction at this node.  \r\n" +
      "The plate will carry no in-plane shear force across the joint.  When editing a \r\n" +
      "plate group, a grayed box indicates a 'leave unchanged' state.  If left \r\n" +
      "gray, each plate will retain its current release state for this direction.")]
    [BooleanText("Released", "Rigid")]
    public bool ReleaseFx1 {
      get { 
        // Node slot 0, in-plane translation DX. The setter releases the direction with true and
        // fixes it with false, on a new plate.
        return mOriginal.IsReleased(0, GlobalDOF.DX);
      }
      set {
        mTemplate = null;
        if (value != ReleaseFx1) {
          Plate plate = new Plate(mOriginal);
          plate.Release(0, GlobalDOF.DX, value);
          
          mTemplate = plate;
        }
      }
    }

    [Category("Releases")]
    [DisplayName("Fy 1")]
    [Description("Checking this allows the plate to slide in its local y direction at this node.  \r\n" +
      "The plate will carry no in-plane shear force across the joint.  When editing a \r\n" +
      "plate group, a grayed box indicates a 'leave unchanged' state.  If left \r\n" +
      "gray, each plate will retain its current release state for this direction.")]
    [BooleanText("Released", "Rigid")]
    public bool ReleaseFy1 {
      get { 
        // Node slot 0, translation DY; same pattern as ReleaseFx1.
        return mOriginal.IsReleased(0, GlobalDOF.DY);
      }
      set {
        mTemplate = null;
        if (value != ReleaseFy1) {
          Plate plate = new Plate(mOriginal);
          plate.Release(0, GlobalDOF.DY, value);

          mTemplate = plate;
        }
      }
    }

    [Category("Releases")]
    [DisplayName("Fz 1")]
    [Description("Checking this allows the plate to slide in its local z direction at this node.  \r\n" +
      "The plate will carry no flexural shear force across the joint.  When editing" + "" +
      "\r\na plate group, a grayed box indicates a 'leave unchanged' state.  If left \r\n" +
      "gray, each plate will retain its current release state for this direction.")]
    [BooleanText("Released", "Rigid")]
    public bool ReleaseFz1 {
      get { 
        // Node slot 0, out-of-plane translation DZ.
        return mOriginal.IsReleased(0, GlobalDOF.DZ);
      }
      set {
        mTemplate = null;
        if (value != ReleaseFz1) {
          Plate plate = new Plate(mOriginal);
          plate.Release(0, GlobalDOF.DZ, value);

          mTemplate = plate;
        }
      }
    }

    [Category("Releases")]
    [DisplayName("Mx 1")]
    [Description("Checking this allows the plate to freely rotate about its local y axis\r\n" +
      "at this node.  The plate will carry no Mx moment at this node forming a hinge.\r\n" +
      "When editing a plate group, a grayed box indicates a 'leave unchanged' state.  \r\n" +
      "If left gray, each plate will retain its current release state for this direction.")]
    [BooleanText("Released", "Rigid")]
    public bool ReleaseMx1 {
      get { 
        // Mx pairs with rotation RY and My with RX, matching the axis of rotation each description
        // names. Keep this pairing when editing these rows.
        return mOriginal.IsReleased(0, GlobalDOF.RY);
      }
      set {
        mTemplate = null;
        if (value != ReleaseMx1) {
          Plate plate = new Plate(mOriginal);
          plate.Release(0, GlobalDOF.RY, value);

          mTemplate = plate;
        }
      }
    }

    [Category("Releases")]
    [DisplayName("My 1")]
    [Description("Checking this allows the plate to freely rotate about its local x axis\r\n" +
      "at this node.  The plate will carry no My moment at this node forming a hinge.\r\n" +
      "When editing a plate group, a grayed box indicates a 'leave unchanged' state.  \r\n" +
      "If left gray, each plate will retain its current release state for this direction.")]
    [BooleanText("Released", "Rigid")]
    public bool ReleaseMy1 {
      get { 
        // Node slot 0, rotation RX, shown as My.
        return mOriginal.IsReleased(0, GlobalDOF.RX);
      }
      set {
        mTemplate = null;
        if (value != ReleaseMy1) {
          Plate plate = new Plate(mOriginal);
          plate.Release(0, GlobalDOF.RX, value);

          mTemplate = plate;
        }
      }
    }

    [Category("Releases")]
    [DisplayName("Mz 1")]
    [Description("Checking this allows plate to rotate about its local z (normal) axis at this\r\n" +
      "node. The plate will carry no 'drilling' moment across the joint forming a hinge.  \r\n" +
      "When editing a plate group, a grayed box indicates a 'leave unchanged' state.  \r\n" +
      "If left gray, each plate will retain its current release state for this direction.")]
    [BooleanText("Released", "Rigid")]
    public bool ReleaseMz1 {
      get { 
        // Node slot 0, drilling rotation RZ about the plate normal.
        return mOriginal.IsReleased(0, GlobalDOF.RZ);
      }
      set {
        mTemplate = null;
        if (value != ReleaseMz1) {
          Plate plate = new Plate(mOriginal);
          plate.Release(0, GlobalDOF.RZ, value);

          mTemplate = plate;
        }
      }
    }
    #endregion // First Node Release

    //===RELEASE2=======================================
    #region Second Node Release
    [Category("Releases")]
    [DisplayName("Fx 2")]
    [Description("Checking this allows the plate to slide in its local x direction at this node.  \r\n" +
      "The plate will carry no in-plane shear force across the joint.  When editing a \r\n" +
      "plate group, a grayed box indicates a 'leave unchanged' state.  If left \r\n" +
      "gray, each plate will retain its current release state for this direction.")]
    [BooleanText("Released", "Rigid")]
    public bool ReleaseFx2 {
      get {
        // The second node's releases use slot 1 with the same DOF pairing as the first node.
        return mOriginal.IsReleased(1, GlobalDOF.DX);
      }
      set {
        mTemplate = null;
        if (value != ReleaseFx2) {
          Plate plate = new Plate(mOriginal);
          plate.Release(1, GlobalDOF.DX, value);

          mTemplate = plate;
        }
      }
    }

    [Category("Releases")]
    [DisplayName("Fy 2")]
    [Description("Checking this allows the plate to slide in its local y direction at this node.  \r\n" +
      "The plate will carry no in-plane shear force across the joint.  When editing a \r\n" +
      "plate group, a grayed box indicates a 'leave unchanged' state.  If left \r\n" +
      "gray, each plate will retain its current release state for this direction.")]
    [BooleanText("Released", "Rigid")]
    public bool ReleaseFy2 {
      get {
        // Slot 1, DY.
        return mOriginal.IsReleased(1, GlobalDOF.DY);
      }
      set {
        mTemplate = null;
        if (value != ReleaseFy2) {
          Plate plate = new Plate(mOriginal);
          plate.Release(1, GlobalDOF.DY, value);

          mTemplate = plate;
        }
      }
    }

    [Category("Releases")]
    [DisplayName("Fz 2")]
    [Description("Checking this allows the plate to slide in its local z direction at this node.  \r\n" +
      "The plate will carry no flexural shear force across the joint.  When editing" + "" +
      "\r\na plate group, a grayed box indicates a 'leave unchanged' state.  If left \r\n" +
      "gray, each plate will retain its current release state for this direction.")]
    [BooleanText("Released", "Rigid")]
    public bool ReleaseFz2 {
      get {
        // Slot 1, DZ.
        return mOriginal.IsReleased(1, GlobalDOF.DZ);
      }
      set {
        mTemplate = null;
        if (value != ReleaseFz2) {
          Plate plate = new Plate(mOriginal);
          plate.Release(1, GlobalDOF.DZ, value);

          mTemplate = plate;
        }
      }
    }

    [Category("Releases")]
    [DisplayName("Mx 2")]
    [Description("Checking this allows the plate to freely rotate about its local y axis\r\n" +
      "at this node.  The plate will carry no Mx moment at this node forming a hinge.\r\n" +
      "When editing a plate group, a grayed box indicates a 'leave unchanged' state.  \r\n" +
      "If left gray, each plate will retain its current release state for this direction.")]
    [BooleanText("Released", "Rigid")]
    public bool ReleaseMx2 {
      get {
        // Slot 1, RY, shown as Mx.
        return mOriginal.IsReleased(1, GlobalDOF.RY);
      }
      set {
        mTemplate = null;
        if (value != ReleaseMx2) {
          Plate plate = new Plate(mOriginal);
          plate.Release(1, GlobalDOF.RY, value);

          mTemplate = plate;
        }
      }
    }

    [Category("Releases")]
    [DisplayName("My 2")]
    [Description("Checking this allows the plate to freely rotate about its local x axis\r\n" +
      "at this node.  The plate will carry no My moment at this node forming a hinge.\r\n" +
      "When editing a plate group, a grayed box indicates a 'leave unchanged' state.  \r\n" +
      "If left gray, each plate will retain its current release state for this direction.")]
    [BooleanText("Released", "Rigid")]
    public bool ReleaseMy2 {
      get {
        // Slot 1, RX, shown as My.
        return mOriginal.IsReleased(1, GlobalDOF.RX);
      }
      set {
        mTemplate = null;
        if (value != ReleaseMy2) {
          Plate plate = new Plate(mOriginal);
          plate.Release(1, GlobalDOF.RX, value);

          mTemplate = plate;
        }
      }
    }

    [Category("Releases")]
    [DisplayName("Mz 2")]
    [Description("Checking this allows plate to rotate about its local z (normal) axis at this\r\n" +
      "node. The plate will carry no 'drilling' moment across the joint forming a hinge.  \r\n" +
      "When editing a plate group, a grayed box indicates a 'leave unchanged' state.  \r\n" +
      "If left gray, each plate will retain its current release state for this direction.")]
    [BooleanText("Released", "Rigid")]
    public bool ReleaseMz2 {
      get {
        // Slot 1, RZ.
        return mOriginal.IsReleased(1, GlobalDOF.RZ);
      }
      set {
        mTemplate = null;
        if (value != ReleaseMz2) {
          Plate plate = new Plate(mOriginal);
          plate.Release(1, GlobalDOF.RZ, value);

          mTemplate = plate;
        }
      }
    }
    #endregion // Second Node Release

    //===RELEASES3======================================
    #region Third Node Release
    [Category("Releases")]
    [DisplayName("Fx 3")]
    [Description("Checking this allows the plate to slide in its local x direction at this node. \r\n" +
      "The plate will carry no in-plane shear force across the joint.  When editing a \r\n" +
      "plate group, a grayed box indicates a 'leave unchanged' state.  If left \r\n" +
      "gray, each plate will retain its current release state for this direction.")]
    [BooleanText("Released", "Rigid")]
    public bool ReleaseFx3 {
      get {
        // The third node's releases use slot 2.
        return mOriginal.IsReleased(2, GlobalDOF.DX);
      }
      set {
        mTemplate = null;
        if (value != ReleaseFx3) {
          Plate plate = new Plate(mOriginal);
          plate.Release(2, GlobalDOF.DX, value);

          mTemplate = plate;
        }
      }
    }

    [Category("Releases")]
    [DisplayName("Fy 3")]
    [Description("Checking this allows the plate to slide in its local y direction at this node.  \r\n" +
      "The plate will carry no in-plane shear force across the joint.  When editing a \r\n" +
      "plate group, a grayed box indicates a 'leave unchanged' state.  If left \r\n" +
      "gray, each plate will retain its current release state for this direction.")]
    [BooleanText("Released", "Rigid")]
    public bool ReleaseFy3 {
      get {
        // Slot 2, DY.
        return mOriginal.IsReleased(2, GlobalDOF.DY);
      }
      set {
        mTemplate = null;
        if (value != ReleaseFy3) {
          Plate plate = new Plate(mOriginal);
          plate.Release(2, GlobalDOF.DY, value);

          mTemplate = plate;
        }
      }
    }

    [Category("Releases")]
    [DisplayName("Fz 3")]
    [Description("Checking this allows the plate to slide in its local z direction at this node.  \r\n" +
      "The plate will carry no flexural shear force across the joint.  When editing" + "" +
      "\r\na plate group, a grayed box indicates a 'leave unchanged' state.  If left \r\n" +
      "gray, each plate will retain its current release state for this direction.")]
    [BooleanText("Released", "Rigid")]
    public bool ReleaseFz3 {
      get {
        // Slot 2, DZ.
        return mOriginal.IsReleased(2, GlobalDOF.DZ);
      }
      set {
        mTemplate = null;
        if (value != ReleaseFz3) {
          Plate plate = new Plate(mOriginal);
          plate.Release(2, GlobalDOF.DZ, value);

          mTemplate = plate;
        }
      }
    }

    [Category("Releases")]
    [DisplayName("Mx 3")]
    [Description("Checking this allows the plate to freely rotate about its local y axis\r\n" +
      "at this node.  The plate will carry no Mx moment at this node forming a hinge.\r\n" +
      "When editing a plate group, a grayed box indicates a 'leave unchanged' state.  \r\n" +
      "If left gray, each plate will retain its current release state for this direction.")]
    [BooleanText("Released", "Rigid")]
    public bool ReleaseMx3 {
      get {
        // Slot 2, RY, shown as Mx.
        return mOriginal.IsReleased(2, GlobalDOF.RY);
      }
      set {
        mTemplate = null;
        if (value != ReleaseMx3) {
          Plate plate = new Plate(mOriginal);
          plate.Release(2, GlobalDOF.RY, value);

          mTemplate = plate;
        }
      }
    }

    [Category("Releases")]
    [DisplayName("My 3")]
    [Description("Checking this allows the plate to freely rotate about its local x axis\r\n" +
      "at this node.  The plate will carry no My moment at this node forming a hinge.\r\n" +
      "When editing a plate group, a grayed box indicates a 'leave unchanged' state.  \r\n" +
      "If left gray, each plate will retain its current release state for this direction.")]
    [BooleanText("Released", "Rigid")]
    public bool ReleaseMy3 {
      get {
        // Slot 2, RX, shown as My.
        return mOriginal.IsReleased(2, GlobalDOF.RX);
      }
      set {
        mTemplate = null;
        if (value != ReleaseMy3) {
          Plate plate = new Plate(mOriginal);
          plate.Release(2, GlobalDOF.RX, value);

          mTemplate = plate;
        }
      }
    }

    [Category("Releases")]
    [DisplayName("Mz 3")]
    [Description("Checking this allows plate to rotate about its local z (normal) axis at this\r\n" +
      "node. The plate will carry no 'drilling' moment across the joint forming a hinge.  \r\n" +
      "When editing a plate group, a grayed box indicates a 'leave unchanged' state.  \r\n" +
      "If left gray, each plate will retain its current release state for this direction.")]
    [BooleanText("Released", "Rigid")]
    public bool ReleaseMz3 {
      get {
        // Slot 2, RZ.
        return mOriginal.IsReleased(2, GlobalDOF.RZ);
      }
      set {
        mTemplate = null;
        if (value != ReleaseMz3) {
          Plate plate = new Plate(mOriginal);
          plate.Release(2, GlobalDOF.RZ, value);

          mTemplate = plate;
        }
      }
    }
    #endregion // Third Node Release

    //===RELEASES4======================================
    #region Fourth Node Release
    [Category("Releases")]
    [DisplayName("Fx 4")]
    [Description("Checking this allows the plate to slide in its local x direction at this node. \r\n" +
      "The plate will carry no in-plane shear force across the joint.  When editing a \r\n" +
      "plate group, a grayed box indicates a 'leave unchanged' state.  If left \r\n" +
      "gray, each plate will retain its current release state for this direction.")]
    [BooleanText("Released", "Rigid")]
    public bool ReleaseFx4 {
      get {
        // The fourth node's releases use slot 3. Visible shows them only when NodeCount is 4.
        return mOriginal.IsReleased(3, GlobalDOF.DX);
      }
      set {
        mTemplate = null;
        if (value != ReleaseFx4) {
          Plate plate = new Plate(mOriginal);
          plate.Release(3, GlobalDOF.DX, value);

          mTemplate = plate;
        }
      }
    }

    [Category("Releases")]
    [DisplayName("Fy 4")]
    [Description("Checking this allows the plate to slide in its local y direction at this node.  \r\n" +
      "The plate will carry no in-plane shear force across the joint.  When editing a \r\n" +
      "plate group, a grayed box indicates a 'leave unchanged' state.  If left \r\n" +
      "gray, each plate will retain its current release state for this direction.")]
    [BooleanText("Released", "Rigid")]
    public bool ReleaseFy4 {
      get {
        // Slot 3, DY.
        return mOriginal.IsReleased(3, GlobalDOF.DY);
      }
      set {
        mTemplate = null;
        if (value != ReleaseFy4) {
          Plate plate = new Plate(mOriginal);
          plate.Release(3, GlobalDOF.DY, value);

          mTemplate = plate;
        }
      }
    }

    [Category("Releases")]
    [DisplayName("Fz 4")]
    [Description("Checking this allows the plate to slide in its local z direction at this node.  \r\n" +
      "The plate will carry no flexural shear force across the joint.  When editing" + "" +
      "\r\na plate group, a grayed box indicates a 'leave unchanged' state.  If left \r\n" +
      "gray, each plate will retain its current release state for this direction.")]
    [BooleanText("Released", "Rigid")]
    public bool ReleaseFz4 {
      get {
        // Slot 3, DZ.
        return mOriginal.IsReleased(3, GlobalDOF.DZ);
      }
      set {
        mTemplate = null;
        if (value != ReleaseFz4) {
          Plate plate = new Plate(mOriginal);
          plate.Release(3, GlobalDOF.DZ, value);

          mTemplate = plate;
        }
      }
    }

    [Category("Releases")]
    [DisplayName("Mx 4")]
    [Description("Checking this allows the plate to freely rotate about its local y axis\r\n" +
      "at this node.  The plate will carry no Mx moment at this node forming a hinge.\r\n" +
      "When editing a plate group, a grayed box indicates a 'leave unchanged' state.  \r\n" +
      "If left gray, each plate will retain its current release state for this direction.")]
    [BooleanText("Released", "Rigid")]
    public bool ReleaseMx4 {
      get {
        // Slot 3, RY, shown as Mx.
        return mOriginal.IsReleased(3, GlobalDOF.RY);
      }
      set {
        mTemplate = null;
        if (value != ReleaseMx4) {
          Plate plate = new Plate(mOriginal);
          plate.Release(3, GlobalDOF.RY, value);

          mTemplate = plate;
        }
      }
    }

    [Category("Releases")]
    [DisplayName("My 4")]
    [Description("Checking this allows the plate to freely rotate about its local x axis\r\n" +
      "at this node.  The plate will carry no My moment at this node forming a hinge.\r\n" +
      "When editing a plate group, a grayed box indicates a 'leave unchanged' state.  \r\n" +
      "If left gray, each plate will retain its current release state for this direction.")]
    [BooleanText("Released", "Rigid")]
    public bool ReleaseMy4 {
      get {
        // Slot 3, RX, shown as My.
        return mOriginal.IsReleased(3, GlobalDOF.RX);
      }
      set {
        mTemplate = null;
        if (value != ReleaseMy4) {
          Plate plate = new Plate(mOriginal);
          plate.Release(3, GlobalDOF.RX, value);

          mTemplate = plate;
        }
      }
    }

    [Category("Releases")]
    [DisplayName("Mz 4")]
    [Description("Checking this allows plate to rotate about its local z (normal) axis at this\r\n" +
      "node. The plate will carry no 'drilling' moment across the joint forming a hinge.  \r\n" +
      "When editing a plate group, a grayed box indicates a 'leave unchanged' state.  \r\n" +
      "If left gray, each plate will retain its current release state for this direction.")]
    [BooleanText("Released", "Rigid")]
    public bool ReleaseMz4 {
      get {
        // Slot 3, RZ.
        return mOriginal.IsReleased(3, GlobalDOF.RZ);
      }
      set {
        mTemplate = null;
        if (value != ReleaseMz4) {
          Plate plate = new Plate(mOriginal);
          plate.Release(3, GlobalDOF.RZ, value);

          mTemplate = plate;
        }
      }
    }
    #endregion // Fourth Node Release

    //===INFORMATION====================================
    #region Information
    [Category("Information")]
    [DisplayName("Area")]
    [Description("Shows the area of the selected plate(s).  This is for your information only; it is not editable.")]
    [Reflection.Units(ETUnit.AREA_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
    public double Area {
      get {
        // Taken from the wrapped plate, so node changes held in a pending template do not show
        // here.
        return mOriginal.Area;
      }
    }

    [Category("Information")]
    [DisplayName("Weight")]
    [Description("Displays the weight of the selected plate(s) based on their thicknesses, their areas, and the density of their materials.")]
    [Reflection.Units(ETUnit.FORCE_UNIT, ETUnitRange.POSITIVE_VALUE)]
    public double Weight {
      get {
        // Read from the plate's own Weight rather than computed here from Density, Thickness and
        // Area.
        return mOriginal.Weight;
      }
    }
    #endregion // Information

    /// <summary>
    /// Hidden from the grid; gives callers the same plate object that all the getters read.
    /// </summary>
    [Browsable(false)]
    public Plate WrappedPlate {
      get {
        return mOriginal;
      }
    }

    /// <summary>
    /// Hidden from the grid. It is null until a changing edit, then the new plate carrying only
    /// that latest edit.
    /// </summary>
    [Browsable(false)]
    public Plate Template {
      get {
        return mTemplate;
      }
    }

    /// <summary>
    /// Any property not named in either switch is shown. The first switch hides rows for the
    /// plate's shape or material, and the second applies template and node-count rules.
    /// </summary>
    public override bool Visible(string propertyName, string CategoryName) {

      bool shows = true;
      switch (propertyName) {

        case "Node4" :
          // A triangular plate has no fourth node row.
          shows = !mOriginal.IsATriangle;
          break;

        case "ConcreteStrength" :
          Material mat = mOriginal.Material;
          // Uses the material's IsConcrete rather than the type test in ConcreteStrength.
          shows = mat.IsConcrete();
          break;

      }
      // A row hidden by the first switch must stay hidden. Without this return, Node4 on a
      // triangle outside template mode would get true again from mIsTemplate == false.
      if (shows == false) {
        return shows;
      }

      switch (propertyName) {

        case "Node1" :
        case "Node2" : 
        case "Node3" :
        case "Node4" :

          // In template mode, none of the four connection rows are shown.
          shows = mIsTemplate == false;
          break;

        case "ReleaseFx4" : 
        case "ReleaseFy4" : 
        case "ReleaseFz4" :
        case "ReleaseMx4" : 
        case "ReleaseMy4" : 
        case "ReleaseMz4" :
          // These rows depend on NodeCount being exactly 4, while the Node4 row uses IsATriangle
          // in the first switch.
          shows = mOriginal.NodeCount == 4;
          break;

      }
      return shows;
    }

    public override string DisplayName(string propertyName) {
      switch (propertyName) {
        case "Name":
          // In template mode the Name row is labelled as a prefix. Every other row, and Name
          // outside template mode, falls through to the base label.
          if (mIsTemplate) {
            return "Name Prefix";
          }
          break;
      }

      return base.DisplayName(propertyName);
    }

    public override bool CategoryStartsExpanded(string categoryName) {
      switch (categoryName) {
        case "Releases":
          // The Releases group opens on display only when the plate already has a release; every
          // other category uses the base behaviour.
          return mOriginal.HasReleases;
      }

      return base.CategoryStartsExpanded(categoryName);
    }
  }
}
