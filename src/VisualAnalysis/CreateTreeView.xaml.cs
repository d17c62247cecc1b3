/*
 * Shows a tree of creatable item groups built by UICreator, and turns a double-click or a drag out
 * of the control into a call to the chosen item's Create method. The tree is rebuilt when the grid
 * loads, but only the first time or when the project's vertical direction has changed since the
 * last build. A drag starts once the left button moves more than 10 pixels from where it went
 * down, and it captures the mouse on the tree. It ends on mouse up, and an item is created only if
 * the button is released to the right of the control and within its height. A static flag makes
 * the shared standard generator read its data only once for all instances.
 */
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using IXRARIX.VisualAnalysis.Properties;
using System.Windows;
using System.Windows.Interop;
using System;
using System.Windows.Media.Effects;
using System.Windows.Media.Media3D;
using IXRARIX.VisualAnalysis;
using IXRARIX.Core.Interfaces;

namespace IXRARIX.VisualAnalysis
{
  public partial class CreateTreeView : UserControl
  {
    UICreator mCreator;
    bool first;
    /// <summary>
    /// Static, so ReadData runs for the first instance constructed, not once per control.
    /// </summary>
    static bool haveRead = false;
    IXRARIX.Core.Interfaces.Cartesian mLastVerticalAxis;

    /// <summary>
    /// Creates a new instance of the create tree view
    /// </summary>
    public CreateTreeView()
    {
      first = true;
      InitializeComponent();
      this.DataContext = this;
      if (!haveRead)
      {
        StandardGenerater.theStandardGenerator.ReadData();
        haveRead = true;
      }
    }


    protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
    {
      base.OnMouseLeftButtonUp(e);
    }

    protected override void OnMouseRightButtonUp(MouseButtonEventArgs e)
    {
      base.OnMouseRightButtonUp(e);

    }

    /// <summary>
    /// Loads a 16x16 section of the create tree image resource
    /// </summary>
    /// <param name="offset">Which section to load</param>
    /// <returns>The selected portion of the image</returns>
    public static BitmapSource loadBitmap( int offset)
    {
      using System.Drawing.Bitmap b = Properties.Resources.CreateTreeImage;
      // The image strip holds 16-pixel cells side by side, so offset 3 selects the square that
      // starts at x = 48.
      System.Drawing.Rectangle currentRectangle = new System.Drawing.Rectangle(16 * offset, 0, 16, 16);
      return Win32.CroppedBitmapSource(b, currentRectangle);
    }

    #region MouseDrag

    UICreateItem draggedItem;
    private void mTreeView_IsVisibleChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
    {
    }

    public void UpdateTree()
    {
          // Each call builds a new UICreator from the hosting window and replaces all tree items
          // with its groups.
          mCreator = new UICreator(System.Windows.Window.GetWindow(this));
          mTreeView.Items.Clear();
          foreach (UICreateGroup group in mCreator.CreateGroups)
          {
            mTreeView.Items.Add(group);
          }


    }

    private void mTreeView_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
    {
      try
      {
        if (e.LeftButton == MouseButtonState.Pressed)
        {
          System.Windows.Point po = e.GetPosition(this);

          // The drag threshold is more than 10 pixels on either axis from the last
          // left-button-down point, with the pointer still horizontally inside the control and
          // left of the vertical scroll bar. For example, a press at (20,30) followed by a move to
          // (20,41) starts a drag.
          if ((Math.Abs(po.X - _lastMouseDown.X) > 10 || Math.Abs(po.Y - _lastMouseDown.Y) > 10) && (po.X > 0 && po.X < this.ActualWidth - SystemParameters.VerticalScrollBarWidth))
          {
            // If the selection is a group rather than a UICreateItem, the cast throws and the
            // catch below ends the handler without starting a drag.
            UICreateItem dragItem = (UICreateItem)mTreeView.SelectedItem;
            // Cursor and capture are set only on the first move for a newly selected item, not on
            // every move event.
            if (draggedItem != dragItem)
            {


              draggedItem = dragItem;
              this.Cursor = draggedItem.Cursor;
              mTreeView.CaptureMouse();

            }
          }


        }
        else
        {
          draggedItem = null;
        }
      }
      catch (System.Exception)
      {
      }
    }

    System.Windows.Point _lastMouseDown;

    #endregion
    #region MouseClick
    private void mTreeView_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
    {
      if (e.ChangedButton == MouseButton.Left)
        _lastMouseDown = e.GetPosition(this);

      if (e.ClickCount == 2)
      {
        FrameworkElement elem = e.OriginalSource as FrameworkElement;
        if (elem != null)
        {
          // A double-click creates the item under the pointer with a null position.
          UICreateItem item = elem.DataContext as UICreateItem;
          if (item != null)
            item.Create(null);

        }
      }
    }

    private void mTreeView_MouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
    {
      if (draggedItem != null)
      {
        mTreeView.ReleaseMouseCapture();
        Cursor = System.Windows.Input.Cursors.Arrow;
        System.Windows.Point po = e.GetPosition(this);
        // The item is created only when released past the right edge and inside the vertical
        // bounds, and the release point is passed in screen coordinates.
        if (po.X > this.ActualWidth && po.Y >= 0 && po.Y <= this.ActualHeight)
          draggedItem.Create(this.PointToScreen(po));
      }
      draggedItem = null;
    }
    #endregion

    private void Grid_Loaded(object sender, RoutedEventArgs e)
    {
      // VerticalDirection is compared against the value stored at the last rebuild, so repeated
      // loads with the same axis keep the existing tree.
      if (first || IXRARIX.VisualAnalysis.Management.VA.Controller.Project.Criteria.VerticalDirection != mLastVerticalAxis)
      {
        UpdateTree();
        mLastVerticalAxis = IXRARIX.VisualAnalysis.Management.VA.Controller.Project.Criteria.VerticalDirection;
      }
      first = false;
    }
  }
}
