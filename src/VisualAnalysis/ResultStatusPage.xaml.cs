/*
 * Shows a panel of processing stages (meshing, analysis, checks, grouping, design) inside an
 * expander, and picks a single status brush from their states. OnChange passes a model change to
 * each status item and to the progress control, then raises a change event for StatusColor so
 * bindings on this page read it again. The expander's handlers resize the parent Grid, taking its
 * rows and third column for the panel when expanded and giving them back when collapsed.
 */
using IXRARIX.VisualAnalysis.Data;
using IXRARIX.VisualAnalysis.Graphics;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace IXRARIX.VisualAnalysis
{
    /// <summary>
    /// Interaction logic for ResultStatusPage.xaml
    /// </summary>

    public partial class ResultStatusPage : UserControl, INotifyPropertyChanged
    {
        private readonly SolidColorBrush mNormalBrush;
        private readonly SolidColorBrush mErrorBrush;
        private readonly SolidColorBrush mWarningBrush;

        public ResultStatusPage()
        {
            // The page is its own binding source, so StatusColor and VertAlignment can be bound
            // from XAML.
            this.DataContext = this;
            this.InitializeComponent();

            // Each brush comes from the resource lookup, with a fixed colour used when the key is
            // missing or is not a SolidColorBrush.
            mNormalBrush = this.TryFindResource("ixrarixPrimaryMedium") as SolidColorBrush ?? new SolidColorBrush(Colors.Tan);
            mWarningBrush = this.TryFindResource("vaWarningBrush") as SolidColorBrush ?? new SolidColorBrush(Colors.Orange);
            mErrorBrush = this.TryFindResource("vaErrorBrush") as SolidColorBrush ?? new SolidColorBrush(Colors.OrangeRed);

            mStatusList.Blocks.Add(new StatusItem("Meshing", p => p.MeshingInfo));
            mStatusList.Blocks.Add(new StatusItem("Member Discretization", p => p.MemberMeshInfo));
            mStatusList.Blocks.Add(new StatusItem("Load Generation", p => p.LoadGenerationInfo));
            mStatusList.Blocks.Add(new StatusItem("Analysis", p => p.AnalysisInfo));
            mStatusList.Blocks.Add(new ModelCheckItem(mErrorBrush));
            mStatusList.Blocks.Add(new ResultCheckItem(mErrorBrush));
            mStatusList.Blocks.Add(new StatusItem("Auto Group Members", p => p.AGMembersInfo));
            mStatusList.Blocks.Add(new StatusItem("Auto Group Plates", p => p.AGPlatesInfo));
            mStatusList.Blocks.Add(new StatusItem("Auto Group Connections", p => p.AGConnectionInfo));
            mStatusList.Blocks.Add(new StatusItem("Design Checks", p => p.DesignInfo));

            // Shared by the Expanded and Collapsed handlers; it starts as one star and holds the
            // column width saved at the latest expand.
            GridLength initialWidth = new GridLength(1, GridUnitType.Star);
            exp.Expanded += (x, y) => 
            {
                OnPropertyChanged(nameof(VertAlignment));

                if (this.Parent is Grid grid)
                {
                    // Needs a parent Grid with at least three columns and two rows; the width is
                    // saved first so that collapsing can restore it.
                    initialWidth = grid.ColumnDefinitions[2].Width;

                    grid.RowDefinitions[0].Height = new GridLength(100, GridUnitType.Star); 
                    grid.RowDefinitions[1].Height = new GridLength(0, GridUnitType.Star);

                    // One third of the grid's width, but never below 100: a 600 wide grid gives
                    // 200, and a 240 wide grid gives 100 instead of 80.
                    double w = Math.Max(((grid.ActualWidth * 1/3.0)), 100);
                    grid.ColumnDefinitions[2].Width = new GridLength(w);
                }
            };

            exp.Collapsed += (x, y) => 
            {
                OnPropertyChanged(nameof(VertAlignment));
                
                if (this.Parent is Grid grid)
                {
                    grid.RowDefinitions[0].Height = GridLength.Auto;
                    grid.RowDefinitions[1].Height = new GridLength(100, GridUnitType.Star);

                    grid.ColumnDefinitions[2].Width = initialWidth;
                }
            };

            // When the expander loads, it opens only if some status item asks to be expanded.
            exp.Loaded += (x, y) => { exp.IsExpanded = Expand;  };
        }

        public void OnChange(Change change)
        {
            foreach (var s in StatusItems)
            {
                s.OnChange();
            }
            // Raised after every item has updated, so the brush is worked out from the new states.
            OnPropertyChanged(nameof(StatusColor));
            mProgress.OnChange(change);
        }

        public VerticalAlignment VertAlignment
        {
            get
            {
                if (exp.IsExpanded)
                {
                    return VerticalAlignment.Stretch;
                }
                else
                {
                    return VerticalAlignment.Top;
                }
            }
        }

        /// <summary>
        /// An error outranks a warning; with neither, the normal brush is returned.
        /// </summary>
        public SolidColorBrush StatusColor
        {
            get
            {
                if (HasError)
                {
                    return mErrorBrush;
                }
                else if (HasWarning)
                {
                    return mWarningBrush; 
                }
                return mNormalBrush;
            }
        }

        private bool HasError => StatusItems.Any(i => i.HasError);

        private bool HasWarning => StatusItems.Any(i => i.HasWarning);

        private bool Expand => StatusItems.Any(i => i.Expand);

        /// <summary>
        /// Only blocks of type StatusItem are counted, read into a list at each call; if the list
        /// or its blocks are null, the result is empty and the page shows the normal brush.
        /// </summary>
        private IEnumerable<StatusItem> StatusItems => mStatusList?.Blocks?.OfType<StatusItem>().ToList() ?? Enumerable.Empty<StatusItem>();

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propName)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propName));
        }
    }
}
