/*
 * Serves as a ribbon control that acts as its own binding source and exposes properties read from
 * shared static state: the model, result and design filters, `Unit`, and `VA.Controller`. The host
 * sends each `Change` to `OnChange`. That method syncs the draw-mode and view toggles from the
 * filters and raises `PropertyChanged`, so bindings re-read visibility, case lists, selections and
 * the unit style. Setting `SelectedUnitStyle` runs the delegate given to `SetChangeDelegate` while
 * `mMyChange` is set, and any `OnChange` arriving during that call skips re-raising the list and
 * selection properties. The undo and redo drop-downs are rebuilt each time they open, with at most
 * ten entries. `NullImageConverter` turns null into an unset value so a binding falls back to the
 * property's default.
 */
using IXRARIX.Core.Utility;
using IXRARIX.UI.Controls;
using IXRARIX.UI.Utilities;
using IXRARIX.VisualAnalysis.Data;
using IXRARIX.VisualAnalysis.Data.Loads;
using IXRARIX.VisualAnalysis.Data.Results;
using IXRARIX.VisualAnalysis.Management;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Ribbon;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using IXRARIX.Core.Units;
using System.Collections.Generic;

namespace IXRARIX.VisualAnalysis
{
    using UI = IXRARIX.UI.Graphics;

    public partial class Ribbon : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// True only while the `SelectedUnitStyle` setter assigns the style and runs the broadcast
        /// delegate, which is how `OnChange` tells that the change began in this control.
        /// </summary>
        private bool mMyChange;

        BitmapImage mUndoIcon;
        BitmapImage mRedoIcon;
        /// <summary>
        /// Stays null until `SetChangeDelegate` runs. Until then a unit style change is still
        /// applied but not broadcast, because of the null-conditional invoke.
        /// </summary>
        Action mUnitsChange;

        public Ribbon()
        {
            DataContext = this; // set the data context so we can bind to visibility
            InitializeComponent();
            // Loaded once and shared by every menu item that `OnShowUndoList` and `OnShowRedoList`
            // build.
            mUndoIcon = new BitmapImage(new Uri("pack://application:,,,/VisualAnalysis;component/Controls/RibbonImages/20x20/Undo20.png"));
            mRedoIcon = new BitmapImage(new Uri("pack://application:,,,/VisualAnalysis;component/Controls/RibbonImages/20x20/Redo20.png"));
        }

        public void SetChangeDelegate(Action broadCastChange)
        {
            Debugging.AssertObject(broadCastChange, "change delegate sent to Ribbon");
            mUnitsChange = broadCastChange;
        }

        public IEnumerable<RecentFileItem> RecentFiles
        {
            get
            {
                // Read again on each get. `DropDownOpened` raises the change notification for this
                // property, so the recent-files list is fetched again whenever its menu opens.
                return VA.Controller.RecentFiles.Items();
            }
        }

        public IEnumerable<string> UnitStyles
        {
            get
            {
                return Unit.UnitStyleNames;
            }
        }
            
        public string SelectedUnitStyle
        {
            get
            {
                return Unit.UnitStyle;
            }
            set
            {
                // Ignores null, empty, and a value equal to the current style (`String.Compare` is
                // case-sensitive here), so choosing the current style again broadcasts nothing.
                if (!String.IsNullOrEmpty(value) && String.Compare(value, Unit.UnitStyle) != 0)
                {
                    // The flag is raised before the style is assigned and cleared only after the
                    // delegate returns, so it covers any `OnChange` raised during the broadcast.
                    mMyChange = true;
                    Unit.UnitStyle = value;
                    mUnitsChange?.Invoke();
                    mMyChange = false;
                }
            }
        }

        internal void OnChange(Change change)
        {
            if (change.Type == ChangeType.ResultCheckDone || change.Type == ChangeType.ModelCheckDone)
            {
                // When a model or result check finishes, WPF re-evaluates `CanExecute` on
                // commands, so ribbon buttons that depend on the check can update their enabled
                // state.
                CommandManager.InvalidateRequerySuggested();
            }
            if (change.Type == ChangeType.None || change.Type == ChangeType.Window)
            {
                // Each box is checked only when `DrawMode` equals its value, so at most one of the
                // five is checked.
                mDrawMembers.IsChecked = VAModelFilter.Filter.DrawMode == DrawMode.DRAW_MEMBERS;
                mDrawAreas.IsChecked = VAModelFilter.Filter.DrawMode == DrawMode.DRAW_AREAS;
                mDrawPlates.IsChecked = VAModelFilter.Filter.DrawMode == DrawMode.DRAW_PLATES;
                mDrawCables.IsChecked = VAModelFilter.Filter.DrawMode == DrawMode.DRAW_CABLES;
                mDrawNothing.IsChecked = VAModelFilter.Filter.DrawMode == DrawMode.DRAW_NOTHING;
                mPictureViewMode.IsChecked = IsPictureView;
                mHighlightMode.IsChecked = IsHighlightView;
            }
            // Raised on every change, whatever `mMyChange` holds, because these depend only on the
            // active view type.
            OnPropertyChanged(nameof(ServiceCaseVisibility));
            OnPropertyChanged(nameof(ResultCaseVisibility));
            OnPropertyChanged(nameof(DesignCaseVisibility));

            // Skipped when the change came from this control's own unit style setter.
            if (!mMyChange)
            {
                OnPropertyChanged(nameof(ServiceCases));
                OnPropertyChanged(nameof(SelectedServiceCase));
                OnPropertyChanged(nameof(ResultCases));
                OnPropertyChanged(nameof(SelectedResultCase));
                OnPropertyChanged(nameof(EffectiveEquation));
                OnPropertyChanged(nameof(UnitStyles));
                OnPropertyChanged(nameof(SelectedUnitStyle));

            }
        }
        bool IsPictureView
        {
            get
            {
                // Reads the picture-view flag from the filter of the active view. Any other view
                // type, such as the member or node graph, reads as false.
                switch (UI.BaseGraphics.ActiveViewType)
                {
                    case UI.GraphicMode.Model:
                        return VAModelFilter.Filter.PictureView;
                    case UI.GraphicMode.Results:
                        return VAResultFilter.Filter.PictureView;
                    case UI.GraphicMode.Design:
                        return VADesignFilter.Filter.PictureView;
                    default:
                        return false;
                }
            }
        }
        bool IsHighlightView
        {
            get
            {
                switch (UI.BaseGraphics.ActiveViewType)
                {
                    case UI.GraphicMode.Model:
                        return VAModelFilter.Filter.HighlightMode;
                    case UI.GraphicMode.Results:
                        return VAResultFilter.Filter.HighlightMode;
                    case UI.GraphicMode.Design:
                        return VADesignFilter.Filter.HighlightMode;
                    default:
                        return false;
                }
            }
        }

        public ObservableCollection<LoadCase> ServiceCases
        {
            get { return VAModelFilter.Filter.VisibleLoadCaseOptions; }
        }
        
        /// <summary>
        /// The setter writes straight into the model filter and raises no notification itself; the
        /// ribbon refreshes through `OnChange`.
        /// </summary>
        public LoadCase SelectedServiceCase
        {
            get
            {
                return VAModelFilter.Filter.VisibleServiceCase;
            }
            set
            {
                VAModelFilter.Filter.VisibleServiceCase = value;
            }
        }

        public Visibility ServiceCaseVisibility
        {
            get
            {
                return UI.BaseGraphics.ActiveViewType == UI.GraphicMode.Model ? Visibility.Visible : Visibility.Collapsed;
            }
        }
        public Visibility ResultCaseVisibility
        {
            get
            {
                // Unlike the picture and highlight toggles, the result case picker also shows for
                // the member graph and node graph views.
                switch (UI.BaseGraphics.ActiveViewType)
                {
                    case UI.GraphicMode.Results:
                    case UI.GraphicMode.MemberGraph:
                    case UI.GraphicMode.NodeGraph:
                        return Visibility.Visible;
                    default:
                        return Visibility.Collapsed;
                }
            }
        }
        public Visibility DesignCaseVisibility
        {
            get
            {
                return UI.BaseGraphics.ActiveViewType== UI.GraphicMode.Design ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        public ObservableCollection<DisplayRC<ResultCase>> ResultCases
        {
            get { return VAResultFilter.Filter.VisibleResultCaseOptions; }
        }
        public DisplayRC<ResultCase> SelectedResultCase
        {
            get
            {
                return VAResultFilter.Filter.VisibleDisplayRC;
            }
            set
            {
                VAResultFilter.Filter.VisibleDisplayRC = value;
            }
        }

        public string EffectiveEquation
        {
            get
            {
                string info = "Select the visible result case.";
                // With no selection, only the prompt is returned. If the selected case has a null
                // `Parent`, the label is appended with nothing after it.
                if (SelectedResultCase?.Case is ResultCase theCase)
                 info += "\nEffective Equation: " + theCase.Parent?.Information;

                return info;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string info)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(info));
        }


        #region Undo and Redo events
        private void UndoItem_Click(object sender, RoutedEventArgs e)
        {
            if (sender is RibbonMenuItem item)
            {
                // The tag holds the item's 1-based position from `OnShowUndoList`, so clicking the
                // third entry calls `Undo(3)`. Counts that are not positive are ignored.
                int undoCount = (item.Tag.ToString().atoi());
                if (undoCount > 0)
                {
                    VA.Controller.Undo(undoCount);
                }
            }
        }
        private void OnShowUndoList(object sender, EventArgs e)
        {
            // Rebuilt each time the list opens, so it reflects the current undo stack. Clearing
            // drops the old items along with their click handlers.
            mUndoButton.Items.Clear();
            int count = 0;
            foreach (string chg in VA.Controller.UndoItems)
            {
                count++;
                var item = new RibbonMenuItem()
                {
                    Header = chg,
                    Tag = (count).ToString(),
                    ImageSource = mUndoIcon,
                    ToolTip = count > 1 ? $"Undo last {count} items" : "Undo this",
                };
                // The template is looked up for each item. If the resource is not found, the item
                // keeps its default ribbon template.
                if (this.TryFindResource("RibbonMenuItemControlTemplate") is ControlTemplate template)
                {
                        item.Template = template;
                }
                item.Click += UndoItem_Click;
                mUndoButton.Items.Add(item);
                // Stops after the tenth entry, so the menu never lists more than ten changes even
                // when the stack is deeper.
                if (count >= 10)
                    break;
            }
        }
        private void RedoItem_Click(object sender, RoutedEventArgs e)
        {
            if (sender is RibbonMenuItem item)
            {
                // Same tag scheme as undo: the 1-based position from `OnShowRedoList` is the
                // number of steps to redo.
                int redoCount = (item.Tag.ToString().atoi());
                if (redoCount > 0)
                {
                    VA.Controller.Redo(redoCount);
                }
            }
        }
        private void OnShowRedoList(object sender, EventArgs e)
        {
            // Mirrors `OnShowUndoList`: the list is rebuilt on open, capped at ten, and uses the
            // redo icon and handler.
            mRedoButton.Items.Clear();
            int count = 0;
            foreach (string chg in VA.Controller.RedoItems)
            {
                count++;
                var item = new RibbonMenuItem()
                {
                    Header = chg,
                    Tag = (count).ToString(),
                    ImageSource = mRedoIcon,
                    ToolTip = count > 1 ? $"Redo last {count} undo items" : "Redo this",
                };
                if (this.TryFindResource("RibbonMenuItemControlTemplate") is ControlTemplate template)
                {
                    item.Template = template;
                }
                item.Click += RedoItem_Click;
                mRedoButton.Items.Add(item);
                if (count >= 10)
                    break;
            }
        }
        private void OnContextMenu(object sender, ContextMenuEventArgs e)
        {
            // this forces the context menu to not show
            e.Handled = true;
        }
        /// <summary>
        /// Raising the notification makes the binding read `RecentFiles` again when the drop-down
        /// opens.
        /// </summary>
        private void DropDownOpened(object sender, EventArgs e)
        {
            OnPropertyChanged(nameof(RecentFiles));
        }
        #endregion

        public string PrecisionDescription
        {
            // Reuses the increase-precision command's tooltip text, so the ribbon label and the
            // command describe it the same way.
            get { return UICommands.IncreasePrecision.ToolTipDescription; }
        }
    }
    /// <summary>
    /// Returning `DependencyProperty.UnsetValue` for null makes the target property use its
    /// fallback or default value instead of being set to null. `ConvertBack` throws, so the
    /// converter only works one way.
    /// </summary>
    public class NullImageConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
            {
                return DependencyProperty.UnsetValue;
            }
            return value;
        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
