/*
 * Edits a template plate through an inspector. The constructor renames the caller's UIPlate to "P"
 * before wrapping it, so the caller's object is changed. TemplatePlateInspector commits any
 * pending template after each edit and handles the Material editor itself. All other editor
 * requests go to the base inspector.
 */
namespace IXRARIX.VisualAnalysis.Dialogs
{
  using System;
  using System.Windows;
  using System.Windows.Controls;

  using IXRARIX.Data.Materials;
  using IXRARIX.UI.Inspector;
  using IXRARIX.UI.Dialogs.Materials;
  using IXRARIX.VisualAnalysis.Data;
  using IXRARIX.VisualAnalysis.Data.Structure;
  using IXRARIX.VisualAnalysis.Management.ViewModels;
  using IXRARIX.UI.Dialogs.Shapes;

  /// <summary>
  /// Interaction logic for TemplatePlateDialog.xaml
  /// </summary>
  public partial class TemplatePlateDialog : Window
  {
    private UIPlate mUIPlate;

    #region Constructors

    public TemplatePlateDialog(Window owner, UIPlate plate)
    {
      Owner = owner;
      
      // The caller's plate object is renamed here.
      plate.Name = "P";
      mUIPlate = plate;

      InitializeComponent();

      mInspector.Inspector = new TemplatePlateInspector(mUIPlate);
    }

    #endregion Constructors

    #region Public Properties

    public Plate Plate
    {
      get { return mUIPlate.WrappedPlate; }
    }

    #endregion Public Properties

    #region Event Handlers

    private void OKButton_Click(Object sender, RoutedEventArgs e)
    {
      DialogResult = true;
      this.Close();
    }

    #endregion Event Handlers

    private class TemplatePlateInspector : SingleInspector
    {
      private IXRARIX.VisualAnalysis.Management.ViewModels.UIPlate mUIPlate;

      public TemplatePlateInspector(UIPlate uiPlate) : base(uiPlate)
      {
        mUIPlate = uiPlate;
      }

      public override void OnObjectsModified()
      {
        // Commits only when a pending template exists. Otherwise the base handler runs alone.
        if(mUIPlate.Template != null)
          mUIPlate.Update(mUIPlate.Template); //update the changes to properties (e.g. Name)

        base.OnObjectsModified();
      }

      /// <summary>
      /// If the material dialog returns null, control falls through, so the base ShowDialog also
      /// receives "Material".
      /// </summary>
      public override void ShowDialog(String propertyName)
      {
        if (propertyName == "Material")
        {
          Material m = MaterialDialog.Show(mUIPlate.GetMaterial());
          if (m != null)
          {
            mUIPlate.SetMaterial(m);
            OnObjectsModified();
            return;
          }
        }

        base.ShowDialog(propertyName);
      }
    }
  }
}
