/*
 * Lets the user pick result cases from a sortable grid that shows each case's name, type, analysis
 * order, design combination type and overstrength flag. The constructor wraps each case in UIRC
 * and marks it selected when its full name is in selectedCases or when that list is empty. OnOK
 * copies the grid's selected rows into SelectedItems and uses an empty list to mean every case,
 * the same convention the constructor accepts. OnTableSort replaces the grid's built-in sorting
 * with a primary column plus fixed tie-breaker columns.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using IXRARIX.VisualAnalysis.Data.Results;
using IXRARIX.Core.Utility;
using static IXRARIX.VisualAnalysis.Data.ResultCaseExtensions;

namespace IXRARIX.VisualAnalysis.Dialogs
{
    #region Class

    /// <summary>
    /// Interaction logic for ResultCaseSelectionDialog.xaml
    /// </summary>

    public partial class ResultCaseSelectionDialog : Window
    {
        #region Fields

        private readonly ObservableCollection<UIRC> PrivateResultCases;
        private IReadOnlyList<string> PrivateSelectedItems;

        #endregion

        #region Constructors
        public ResultCaseSelectionDialog(IReadOnlyList<ResultCase> cases, IReadOnlyList<string> selectedCases)
        {
            Debugging.AssertObject(selectedCases, nameof(selectedCases));

            Owner = Application.Current.MainWindow;
            DataContext = this;

            // An empty selection list means all cases, which matches what OnOK stores when every
            // row is selected.
            bool selectAll = !selectedCases.Any();

            PrivateResultCases = new ObservableCollection<UIRC>();

            foreach (var c in cases)
            {
                ResultCases.Add(new UIRC(c, selectAll || selectedCases.Contains(c.FullName)));
            }

            InitializeComponent();

            mDataGrid.Focus();
        }

        #endregion

        #region Properties

        public ObservableCollection<UIRC> ResultCases => PrivateResultCases;

        /// <summary>
        /// This is false before OK is pressed, because SelectedItems is still null. It is also
        /// false when every row was selected, because OnOK then stores an empty list.
        /// </summary>
        public bool HaveSelection => SelectedItems?.Any() ?? false;

        public IReadOnlyList<string> SelectedItems
        {
            get => PrivateSelectedItems;
            private set => PrivateSelectedItems = value;
        }

        #endregion

        #region Methods

        private void OnOK(object sender, RoutedEventArgs e)
        {
            var selected = new List<string>();

            // When every row is selected, the list is left empty, which is the all-cases form.
            if (mDataGrid.SelectedItems.Count != ResultCases.Count)
            {
                foreach (UIRC rc in mDataGrid.SelectedItems)
                {
                    selected.Add(rc.FullName);
                }
            }

            SelectedItems = selected;
            DialogResult = true;
        }

        private void OnCancel(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void OnTableSort(object sender, DataGridSortingEventArgs e)
        {
            ICollectionView cView = CollectionViewSource.GetDefaultView(mDataGrid.ItemsSource);

            ListSortDirection direction = ListSortDirection.Ascending;

            // When no sort exists yet, FirstOrDefault yields a default SortDescription with no
            // property name, so the first click sorts ascending. Clicking the current primary
            // column again flips its direction.
            if (cView.SortDescriptions.FirstOrDefault().PropertyName == e.Column.SortMemberPath)
            {
                direction = cView.SortDescriptions.FirstOrDefault().Direction == ListSortDirection.Descending ? ListSortDirection.Ascending : ListSortDirection.Descending;
            }


            cView.SortDescriptions.Clear();

            AddSortColumn(cView, e.Column.SortMemberPath, direction);

            // Sets the sort arrow on every column that sorts by this path.
            foreach (var col in mDataGrid.Columns.Where(x => x.SortMemberPath == e.Column.SortMemberPath))
            {
                col.SortDirection = direction;
            }

            // Adds tie-breakers in the same direction. For example, clicking Type twice sorts by
            // Type, then Analysis, then Design, all descending.
            switch (e.Column.SortMemberPath)
            {

                case "Result Case Name":
                    AddSortColumn(cView, nameof(UIRC.Type), direction);
                    break;
                case nameof(UIRC.Type):
                    AddSortColumn(cView, nameof(UIRC.Analysis), direction);
                    AddSortColumn(cView, nameof(UIRC.Design), direction);
                    break;
                case nameof(UIRC.Analysis):
                    AddSortColumn(cView, nameof(UIRC.Design), direction);
                    AddSortColumn(cView, nameof(UIRC.Overstrength), direction);
                    break;
                case nameof(UIRC.Design):
                    AddSortColumn(cView, nameof(UIRC.Overstrength), direction);
                    break;
                case nameof(UIRC.Overstrength):
                    AddSortColumn(cView, "Result Case Name", direction);
                    break;
            }

            mDataGrid.Focus();

            // Stops the DataGrid's own sort from running and overwriting the descriptions built
            // here.
            e.Handled = true;

        }

        private void AddSortColumn(ICollectionView cView, string sortColumn, ListSortDirection direction)
        {
            cView.SortDescriptions.Add(new SortDescription(sortColumn, direction));
        }

        #endregion

        #region Class

        public class UIRC
        {
            #region Properties

            private readonly ResultCase mRC;

            private bool mIsSelected;

            public UIRC(ResultCase resultCase, bool selected)
            {
                Debugging.AssertObject(resultCase, nameof(resultCase));

                mRC = resultCase;
                // Sets the initial selection state only; OnOK reads the grid's selected rows
                // rather than this flag.
                IsSelected = selected;
            }

            public bool IsSelected
            {
                get => mIsSelected;
                set => mIsSelected = value;
            }
            public string FullName => mRC.FullName;
            public string Type => StringHelpers.SplitCamelCase(mRC.ResultCaseType.ToString());
            public string Analysis => mRC.IncludesGeometricK ? "P-Delta" : "1st-Order";
            public string Design => StringHelpers.SplitCamelCase(mRC.ComboType().ToString());
            /// <summary>
            /// Returns an empty string for cases that are not overstrength.
            /// </summary>
            public string Overstrength => mRC.IsOverstrength() ? "OS " : "";

            #endregion
        }

        #endregion
    }
    #endregion
}
