/*
 * Builds a template node from a name prefix and a support condition. The support is shown two
 * ways, as a named state in the combo and as six restraint checkboxes. Both views are kept in sync
 * through mNode.Support. Choosing a combo entry sets State and refreshes the boxes from the Fix
 * flags. Toggling a box reads all six boxes into the flags and selects the combo entry that
 * matches the pattern. The Free radio button disables the controls, and the other radio button
 * enables them again.
 */
namespace IXRARIX.VisualAnalysis.Dialogs
{
  using System;
  using System.Collections.Generic;
  using System.Windows;
  using System.Windows.Controls;
  using System.Windows.Media.Imaging;

  using IXRARIX.VisualAnalysis.Data.Structure;
  using IXRARIX.UI.Inspector;

  /// <summary>
  /// Interaction logic for TemplateNodeDialog.xaml
  /// </summary>
  public partial class TemplateNodeDialog : Window
  {
    /// <summary>
    /// The working node, edited in place and returned through Node.
    /// </summary>
    private Node mNode;

    /// <summary>
    /// A mapping of support state names to values
    /// for easy filling of the support combo.
    /// </summary>
    private static Dictionary<String, SupportCondition.SupportState> mStateMap = new Dictionary<string, SupportCondition.SupportState>()
    {
      {"Free", SupportCondition.SupportState.Free},
      {"Pinned", SupportCondition.SupportState.Pinned},
      {"Fixed", SupportCondition.SupportState.Fixed},
      {"Fixed Rotation", SupportCondition.SupportState.FixedRotation},
      {"Other", SupportCondition.SupportState.Other}
    };

    #region Constructors

    public TemplateNodeDialog(Window owner)
    {
      Owner = owner;

      mNode = new Node();

      mNode.Name = "N";
      // Starts with no restraints, to match the Free radio button that is checked below.
      mNode.Support.FixDX = false;
      mNode.Support.FixDY = false;
      mNode.Support.FixDZ = false;
      mNode.Support.FixRX = false;
      mNode.Support.FixRY = false;
      mNode.Support.FixRZ = false;

      InitializeComponent();

      mFreeRadio.IsChecked = true;
      // The handler is called directly to apply the Free state and disable the controls. The combo
      // is still empty at this point, so Free is selected again after the items are added.
      mFreeRadio_Click(null, null);

      foreach (String str in mStateMap.Keys)
      {
        mSupportCombo.Items.Add(str);
      }
      mSupportCombo.SelectedItem = "Free";

      mNamePrefix.Text = "N";

      InitializeCheckBoxes();
    }

    #endregion Constructors

    #region Public Properties

    public Node Node 
    {
      // The prefix is copied on each read. An empty text box keeps the previous name, which starts
      // as "N".
      get 
      {
        if (mNamePrefix.Text.Length > 0)
          mNode.Name = mNamePrefix.Text;
        return mNode; 
      } 
    }

    #endregion Public Properties

    #region Event Handlers

    /// <summary>
    /// Only enables the controls. State and flags stay as they were until the user picks or ticks
    /// something.
    /// </summary>
    private void mTypeRadio_Click(object sender, RoutedEventArgs e)
    {
      mSupportCombo.IsEnabled = true;
      mXDispCheck.IsEnabled = true;
      mYDispCheck.IsEnabled = true;
      mZDispCheck.IsEnabled = true;
      mXRotCheck.IsEnabled = true;
      mYRotCheck.IsEnabled = true;
      mZRotCheck.IsEnabled = true;
    }

    private void mFreeRadio_Click(object sender, RoutedEventArgs e)
    {
      // State is set before the boxes are refreshed from the node's Fix flags.
      mNode.Support.State = SupportCondition.SupportState.Free;

      mSupportCombo.SelectedItem = "Free";
      InitializeCheckBoxes();

      mSupportCombo.IsEnabled = false;
      mXDispCheck.IsEnabled = false;
      mYDispCheck.IsEnabled = false;
      mZDispCheck.IsEnabled = false;
      mXRotCheck.IsEnabled = false;
      mYRotCheck.IsEnabled = false;
      mZRotCheck.IsEnabled = false;
    }

    private void InitializeCheckBoxes()
    {
      mXDispCheck.IsChecked = mNode.Support.FixDX;
      mYDispCheck.IsChecked = mNode.Support.FixDY;
      mZDispCheck.IsChecked = mNode.Support.FixDZ;
      mXRotCheck.IsChecked = mNode.Support.FixRX;
      mYRotCheck.IsChecked = mNode.Support.FixRY;
      mZRotCheck.IsChecked = mNode.Support.FixRZ;
    }

    /// <summary>
    /// IsChecked.Value requires each box to be checked or unchecked, never indeterminate. State
    /// becomes Other even when the pattern matches a named entry. Only the combo shows the name.
    /// For example, DX, DY and DZ ticked with no rotations selects Pinned. DX and DY alone selects
    /// Other.
    /// </summary>
    private void ReadCheckBoxes()
    {
      mNode.Support.State = SupportCondition.SupportState.Other;

      mNode.Support.FixDX = mXDispCheck.IsChecked.Value;
      mNode.Support.FixDY = mYDispCheck.IsChecked.Value;
      mNode.Support.FixDZ = mZDispCheck.IsChecked.Value;
      mNode.Support.FixRX = mXRotCheck.IsChecked.Value;
      mNode.Support.FixRY = mYRotCheck.IsChecked.Value;
      mNode.Support.FixRZ = mZRotCheck.IsChecked.Value;

      if (mNode.Support.FixDX && mNode.Support.FixDY && mNode.Support.FixDZ &&
          mNode.Support.FixRX && mNode.Support.FixRY && mNode.Support.FixRZ)
        mSupportCombo.SelectedItem = "Fixed";
      else if (mNode.Support.FixDX && mNode.Support.FixDY && mNode.Support.FixDZ &&
          !mNode.Support.FixRX && !mNode.Support.FixRY && !mNode.Support.FixRZ)
        mSupportCombo.SelectedItem = "Pinned";
      else if (!mNode.Support.FixDX && !mNode.Support.FixDY && !mNode.Support.FixDZ &&
          mNode.Support.FixRX && mNode.Support.FixRY && mNode.Support.FixRZ)
        mSupportCombo.SelectedItem = "Fixed Rotation";
      else if (!mNode.Support.FixDX && !mNode.Support.FixDY && !mNode.Support.FixDZ &&
          !mNode.Support.FixRX && !mNode.Support.FixRY && !mNode.Support.FixRZ)
        mSupportCombo.SelectedItem = "Free";
      else
        mSupportCombo.SelectedItem = "Other";
    }

    private void OKButton_Click(Object sender, RoutedEventArgs e)
    {
      DialogResult = true;
      // Close follows DialogResult, so the window shuts whether or not it was shown modally.
      this.Close();
    }

    private void mXDispCheck_Checked(object sender, RoutedEventArgs e)
    {
      ReadCheckBoxes();
    }

    private void mYDispCheck_Checked(object sender, RoutedEventArgs e)
    {
      ReadCheckBoxes();
    }

    private void mZDispCheck_Checked(object sender, RoutedEventArgs e)
    {
      ReadCheckBoxes();
    }

    private void mXRotCheck_Checked(object sender, RoutedEventArgs e)
    {
      ReadCheckBoxes();
    }

    private void mYRotCheck_Checked(object sender, RoutedEventArgs e)
    {
      ReadCheckBoxes();
    }

    private void mZRotCheck_Checked(object sender, RoutedEventArgs e)
    {
      ReadCheckBoxes();
    }

    private void mSupportCombo_DropDownClosed(object sender, EventArgs e)
    {
      // This throws if nothing is selected or the text is not a key in mStateMap.
      mNode.Support.State = mStateMap[mSupportCombo.SelectedItem.ToString()];
      InitializeCheckBoxes();
    }

    #endregion Event Handlers
  }
}
