/*
 * Builds the template member used for new members: its name prefix, whether names follow
 * orientation, whether local x axes are aligned, and its section and material. The constructor
 * wraps the given Member in a UIMemberTemplate and hands it to the inspector through Inspect.
 * Edits made in the inspector, or through the material and shape dialogs that Inspect opens, leave
 * a pending member that differs from the wrapped original. Inspect.OnObjectsModified commits that
 * pending member with UIMemberTemplate.Update. After the dialog closes, the caller reads the two
 * flags back through the public properties.
 */
namespace IXRARIX.VisualAnalysis.Dialogs
{
  using System;
  using System.ComponentModel;
  using System.Linq;
  using System.Windows;
  using System.Windows.Controls;
  using System.Windows.Documents;

  using IXRARIX.Data.Materials;
  using IXRARIX.UI.Inspector;
  using IXRARIX.UI.Controls;
  using IXRARIX.UI.Dialogs.Materials;
  using IXRARIX.UI.Dialogs.Shapes;
  using IXRARIX.Data.Shapes.Database;
  using IXRARIX.VisualAnalysis.Data;
  using IXRARIX.VisualAnalysis.Data.Structure;
  using IXRARIX.Core.Utility.Reflection;
  using IXRARIX.Data.Shapes;
  using VA = IXRARIX.VisualAnalysis.Management.VA; using static IXRARIX.VisualAnalysis.Management.VA;
  using IXRARIX.VisualAnalysis.Management.ViewModels;
  using IXRARIX.Data.Shapes.Parametric;

  /// <summary>
  /// Interaction logic for TemplateMemberDialog.xaml
  /// </summary>
  public partial class TemplateMemberDialog : Window
  {
    #region Constructors

    public TemplateMemberDialog(Window owner, Member member, Boolean nameByOrientation, Boolean alignLocalX)
    {
      Owner = owner;

      // The dialog itself is the binding source for its XAML.
      DataContext = this;

      InitializeComponent();

      // mInspector is declared in XAML and exists only after InitializeComponent, so the inspector
      // must be assigned after that call.
      mInspector.Inspector = new Inspect(member, nameByOrientation, alignLocalX);
    }

    #endregion Constructors

    #region Event Handlers

    /// <summary>
    /// On a window opened with ShowDialog, setting DialogResult closes it and makes ShowDialog
    /// return true.
    /// </summary>
    private void OKButton_Click(Object sender, RoutedEventArgs e)
    {
      DialogResult = true;
    }

    #endregion Event Handlers

    #region Public Properties

    /// <summary>
    /// Reads the flag from the wrapped template, so it reflects any change made in the inspector
    /// rather than the constructor argument.
    /// </summary>
    public Boolean NameByOrientation
    {
      get { return Member.NameByOrientation; }
    }

    public Boolean AlignLocalX
    {
      get { return Member.AlignLocalX; }
    }

    #endregion Public Properties

    #region Private Properties

    /// <summary>
    /// The cast holds because the constructor always assigns an Inspect to mInspector.Inspector.
    /// </summary>
    private UIMemberTemplate Member
    {
      get { return ((Inspect)mInspector.Inspector).Single; }
    }

    #endregion Private Properties

    private class Inspect : SingleInspector<UIMemberTemplate>
    {
      public Inspect(Member member, Boolean nameByOrientation, Boolean alignLocalX) : base(new UIMemberTemplate(member, nameByOrientation, alignLocalX)) { }

      /// <summary>
      /// Runs after each edit. If the template asks for a blob or shape-builder section, that
      /// dialog opens before the commit. Update then copies any pending member into the original.
      /// </summary>
      public override void OnObjectsModified()
      {
        if (Single.NeedBlobDialog)
        {
          // The name check passes only when no member section in the project already uses the
          // name. A null result sets nothing.
          ProjectBlob pb = BlobDialog.ShowDialog(null, delegate(String name) { return VA.Controller.Project.Model.MemberSections.All(sec => sec.SectionName != name); });
          if (pb != null) Single.SetSection(pb);
        }
        else if (Single.NeedShapeBuilder)
        {
          DB_Base section;
          // The section is applied only when the call returns null and also yields a section. Any
          // other outcome leaves the template unchanged.
          if (ShapeBuilder.RunShapebuilder(out section) == null && section != null) Single.SetSection(section);
        }

        // Update runs even when neither dialog supplied a section, so edits made directly in the
        // inspector are still committed.
        Single.Update();

        base.OnObjectsModified();
      }

      /// <summary>
      /// Opens the editor that matches the property name. Each branch applies a non-null result and
      /// then calls OnObjectsModified so Update commits it. Unknown names do nothing.
      /// </summary>
      public override void ShowDialog(String propertyName)
      {
        if (propertyName == "Material")
        {
          Material m = MaterialDialog.Show(Single.GetMaterial());
          if (m != null)
          {
            Single.SetMaterial(m);
            OnObjectsModified();
          }
        }
        else if (propertyName == "ParametricShape")
        {
          BaseParametricShape numparam = ParametricDialog.ShowShapeDialog(Single.WrappedMember.Section.ParametricClone());
          if (numparam != null)
          {
            Single.SetSection(numparam);
            OnObjectsModified();
          }
        }
        else if (propertyName == "BlobShape")
        {
          MemberSection theSection = Single.WrappedMember.Section;

          // Here the current section may keep its own name. For example, editing section B1 and
          // keeping the name B1 passes, while choosing another section's existing name fails.
          ProjectBlob newPB = BlobDialog.ShowDialog(theSection.BlobClone(), delegate(String name) { return VA.Controller.Project.Model.MemberSections.All(sec => sec == theSection || sec.SectionName != name); });
          if (newPB != null)
          {
            Single.SetSection(newPB);
            OnObjectsModified();
          }
        }
        else if (propertyName == "DatabaseShape")
        {
          DB_Base newShape = ShapeDialog.Show(Single.WrappedMember.Section.DatabaseClone());
          if (newShape != null)
          {
            Single.SetSection(newShape);
            OnObjectsModified();
          }
        }
      }
    }

    private class UIMemberTemplate : UIMember
    {
      public UIMemberTemplate(Member m, Boolean nameByOrientation, Boolean alignLocalX) : base(m)
      {
        NameByOrientation = nameByOrientation;
        AlignLocalX = alignLocalX;
      }

      public void Update()
      {
        // Template takes precedence over SectionTemplate. With neither set, m is null and the
        // original is left as it was.
        Member m = Template ?? (SectionTemplate != null ? WithSection(SectionTemplate) : null);

        if (m != null)
        {
          mOriginal.Copy(m);
          // Name is assigned explicitly after Copy, so the original ends up with the template's
          // name.
          mOriginal.Name = m.Name;
        }

        // Clears the pending members so a later Update cannot apply them again.
        ClearTemplates();
      }

      public void SetSection(ISection s)
      {
        // Replaces any pending template with one built from the committed original.
        mTemplate = WithSection(s);
      }

      /// <summary>
      /// Same as the ISection overload, but builds the MemberSection from a parametric shape.
      /// </summary>
      public void SetSection(BaseParametricShape s) => mTemplate = new Member(mOriginal) { Section = new MemberSection(s) };

      private Member WithSection(ISection s)
      {
        return new Member(mOriginal)
        {
          Section = new MemberSection(s)
        };
      }

      /// <summary>
      /// Hides the Taper and Information categories, node references, length and weight. Name shows
      /// only while names are not taken from orientation.
      /// </summary>
      public override bool Visible(string propertyName, string categoryName)
      {
        if (categoryName == "Taper")
          return false;

        if (categoryName == "Information")
          return false;

        switch (propertyName)
        {
          case "Name":
            return !NameByOrientation;
          case "Node1":
            return false;
          case "Node2":
            return false;
          case "Length":
            return false;
          case "Weight":
            return false;
        }

        return base.Visible(propertyName, categoryName);
      }

      #region Public Properties

      public override string DisplayName(string propertyName)
      {
        switch (propertyName)
        {
          case "Name":
            // In a template, Name holds the prefix given to each new member.
            return "Name Prefix";
        }

        return base.DisplayName(propertyName);
      }

      /// <summary>
      /// Should member be named with a prefix orientation (e.g. BmX001)
      /// or should an arbitrary prefix be allowed (e.g. M001)?
      /// </summary>
      [DisplayName("Name by Orientation")]
      [BooleanText("Yes", "No")]
      [System.ComponentModel.Description("Should members have a name prefix that reflects thier orientation (e.g. BmX001 or Col012),\r\nor should they have a prefix you specify (e.g. M001 or FloorBeam1)?\r\nThis setting applies to all imported members.")]
      [Category("All Members")]
      public Boolean NameByOrientation
      {
        get { return mNameByOrientation; } 
        set { mNameByOrientation = value; }
      }
      private Boolean mNameByOrientation;

      /// <summary>
      /// Should all member's local x axes be similarly aligned
      /// (direction only, not elevation) across a family of members?
      /// This is useful when importing custom CAD objects
      /// that extend in the local z direction in a given plane, but not
      /// in a consistent way (e.g. starts and ends can be
      /// flipped arbitrarily, etc.)
      /// </summary>
      [BooleanText("Yes", "No")]
      [Category("All Members")]
      [System.ComponentModel.Description("Should members have their start/end points adjusted so parallel members have similar\r\nlocal x axis definitions (e.g. all columns are defined from bottom to top)?\r\nThis setting applies to all imported members.")]
      [DisplayName("Align Local X")]
      public Boolean AlignLocalX
      {
        get { return mAlignLocalX; }
        set { mAlignLocalX = value; }
      }
      private Boolean mAlignLocalX;

      #endregion Public Properties
    }
  }
}
