/*
 * Collects a mesh name and a set of not-yet-meshed design plates to group into one design mesh,
 * through a modal WPF dialog. CreateDesignMesh checks the project, shows the dialog, and turns an
 * accepted dialog into a Result. Plates split into auto plates (their Plate is a MeshedPlate),
 * picked as a whole area, and manual plates, picked one by one. The constructor chooses the
 * starting group type from the current selection and fills both grids, preselecting rows for
 * plates already selected in the project. SetDataGridVisability is handed to the inspector as a
 * callback; it shows one grid and clears the other's selection, so only one kind of selection
 * feeds PlatesToMesh.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using IXRARIX.Core;
using IXRARIX.Core.Utility;
using IXRARIX.Data;
using IXRARIX.UI.Inspector;
using IXRARIX.VisualAnalysis.Data;
using IXRARIX.VisualAnalysis.Data.Design;
using IXRARIX.VisualAnalysis.Data.Meshing;
using IXRARIX.VisualAnalysis.Data.Structure;
using VA = IXRARIX.VisualAnalysis.Management.VA;
using static IXRARIX.VisualAnalysis.Management.VA;

namespace IXRARIX.VisualAnalysis.Dialogs
{
    public partial class CreateDesignMeshDialog
    {
        /// <summary>
        /// AutoPlates are ungrouped plates whose Plate is a MeshedPlate, chosen by area;
        /// ManualPlates are all other ungrouped plates, chosen individually.
        /// </summary>
        public enum MeshGroupType
        {
            AutoPlates,
            ManualPlates
        }

        /// <summary>
        /// Holds the name and group type edited in the inspector; MeshName, GroupType and
        /// SetDataGridVisability all read from it.
        /// </summary>
        private readonly UIDesignMeshInfo mDesignMeshInfo;

        /// <summary>
        /// Pops up a CreateDesignMeshDialog window and determines what plates should be Design Meshed 
        /// via the users selections
        /// </summary>
        /// <returns>The mesh name and the DesignPlates to be grouped into one mesh, or null when nothing is created</returns>
        public static Result CreateDesignMesh()
        {
            // Checked before the dialog is built, because the UIDesignMeshInfo constructor asserts
            // that ungrouped plates exist.
            if(!HaveUngroupedPlates)
            {// Nice message and exit when there are no ungrouped plates
                MainWindow.ShowMessage("There are no un-grouped plates to create a design mesh with.");
                return null;
            }

            var dlg = new CreateDesignMeshDialog();
            // ShowDialog returns a nullable bool, and only OnCreateMesh sets it to true, so
            // cancelling or closing the window yields null; GetResult can still return null when
            // no plates match.
            return (dlg.ShowDialog() != true) ? null : dlg.GetResult();
        }

        #region Constructor

        public CreateDesignMeshDialog()
        {
            // All returns true for an empty sequence, so with nothing selected the dialog starts
            // in AutoPlates.
            var groupType = ((Selected.All(p => p.Plate is MeshedPlate)) ? MeshGroupType.AutoPlates : MeshGroupType.ManualPlates);
            mDesignMeshInfo = new UIDesignMeshInfo(groupType);

            Owner = Application.Current.MainWindow;
            DataContext = this;
            InitializeComponent();
            // Must run after InitializeComponent, since it uses the grids that InitializeComponent
            // creates.
            SetupDataGrids();
            mCreateDesignMeshInspector.Inspector = new NotifyInspector(mDesignMeshInfo, SetDataGridVisability);
            mCreateDesignMeshInspector.NameWidth = 100;
        }

        private void SetupDataGrids()
        {
            // Selected rows keep a dark gray highlight when the grid loses focus, instead of the
            // system's inactive-selection colour.
            mUngroupedPlates.Resources.Add(SystemColors.InactiveSelectionHighlightBrushKey, System.Windows.Media.Brushes.DarkGray);
            mUngroupedAreas.Resources.Add(SystemColors.InactiveSelectionHighlightBrushKey, System.Windows.Media.Brushes.DarkGray);
            AddPlatesToManualDataGrid();
            AddPlatesToAutoDataGrid();
            // Applies the starting group type, which also clears the hidden grid's selection, so
            // preselected manual plates are dropped when the dialog opens in AutoPlates mode.
            SetDataGridVisability();
        }

        /// <summary>
        /// Gets the name to use for the mesh.
        /// </summary>
        /// <returns>The mesh name.</returns>
        string MeshName => mDesignMeshInfo.Name;

        /// <summary>
        /// Gets the selected group-type.
        /// </summary>
        /// <returns>The mesh type.</returns>
        MeshGroupType GroupType => mDesignMeshInfo.GroupType;

        /// <summary>
        /// Gets all of the DesignPlates.
        /// </summary>
        /// <returns>All of the design plates.</returns>
        IEnumerable<DesignPlate> PlatesToMesh
        {
            get
            {
                // In auto mode the selected area decides the plates; with no area selected, AreaID
                // is null and a plate matches only if its own area ID is also null.
                if(GroupType == MeshGroupType.AutoPlates)
                {
                    return GetUngroupedAutoPlates().Where(p => {
                        var x = (p.Plate as MeshedPlate)?.AreaID;
                        return x == AreaID;
                    });
                }
                // The query is rebuilt on every read, so it always reflects the grid's current
                // selection.
                return mUngroupedPlates.SelectedItems.OfType<UngroupedPlate>().Select(p => p.Plate);
            }
        }

        /// <summary>
        /// Gets the area ID of the selected mesh group area.
        /// </summary>
        /// <returns>The area ID.</returns>
        int? AreaID => (mUngroupedAreas.SelectedItem as UngroupedArea)?.AreaID;

        void OnCreateMesh(object sender, RoutedEventArgs e)
        {
            // The name is checked first and && short-circuits, so at most one message is shown;
            // setting DialogResult closes the dialog.
            if(MeshNameIsOkay() && PlatesAreSelected())
                DialogResult = true;
        }

        void OnCancel(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        bool MeshNameIsOkay()
        {
            if(VA.Controller.Project.Design.ValidatePlateMeshName(MeshName)) return true;
            // Show a nice message if the name is invalid:
            MainWindow.ShowMessage($"The mesh name \"{MeshName}\" is not valid, please try a different name.");
            return false;
        }

        /// <summary>
        /// Checks that some DesignPlates and/or a MeshedArea has been selected
        /// </summary>
        /// <returns>True when something is selected.</returns>
        bool PlatesAreSelected()
        {
            // Either grid may count, because SetDataGridVisability clears the hidden grid's
            // selection, so any remaining selection belongs to the active group type.
            if(mUngroupedPlates.SelectedItems.Count > 0) return true;
            if(mUngroupedAreas.SelectedItem != null) return true;
            // Show a nice message when no mesh-able plates are selected
            MainWindow.ShowMessage("Make sure you have at least one plate selected before creating the design mesh.");
            return false;
        }

        /// <summary>
        /// Shows column headers only, hiding the row header column.
        /// </summary>
        void OnDataGridLoaded(object sender, RoutedEventArgs e)
        {
            ((DataGrid) sender).HeadersVisibility = DataGridHeadersVisibility.Column;
        }

        private Result GetResult()
        {
            // Returns null for an empty set so the Result constructor's non-empty assertion holds;
            // PlatesToMesh is evaluated again for the Result, which copies it to a list.
            if(!PlatesToMesh.Any()) return null;
            return new Result(MeshName, PlatesToMesh, AreaID);
        }

        /// <summary>
        /// The two checks cover both enum values, so exactly one branch runs.
        /// </summary>
        private void SetDataGridVisability()
        {
            if(mDesignMeshInfo.GroupType == MeshGroupType.AutoPlates)
            {
                mUngroupedPlates.Visibility = Visibility.Hidden;
                mUngroupedAreas.Visibility = Visibility.Visible;
                mUngroupedPlates.SelectedItems.Clear();
            }
            if(mDesignMeshInfo.GroupType == MeshGroupType.ManualPlates)
            {
                mUngroupedAreas.Visibility = Visibility.Hidden;
                mUngroupedPlates.Visibility = Visibility.Visible;
                mUngroupedAreas.SelectedItem = null;
            }
        }

        #region Populate DataGrids

        /// <summary>
        /// Grabs all of the plates, that belong to the same AreaID, and computes counts to display into a DataGrid for the user
        /// </summary>
        private void AddPlatesToAutoDataGrid()
        {
            // These queries are lazy; the loop and FirstOrDefault below re-enumerate them, and
            // each pass asks the project again which plates are in a mesh.
            var meshedPlates = GetUngroupedAutoPlates().Select(p => p.Plate).OfType<MeshedPlate>();
            var areaIDs = meshedPlates.Select(m => m.AreaID).Distinct();
            // Keeps only model areas that own at least one ungrouped auto plate, sorted by name
            // for display.
            var areas = VA.Controller.Project.Model.Areas.Where(a => areaIDs.Contains(a.ID)).OrderBy(a => a.Name);

            // This local hides the AreaID property. It takes the area of the first selected meshed
            // plate, e.g. selected plates in areas 3 then 5 preselect area 3's row.
            int? AreaID = meshedPlates.FirstOrDefault(p => p.IsSelected)?.AreaID;
            foreach(var area in areas)
            {
                // The row count is the number of ungrouped meshed plates in that area, e.g. four
                // ungrouped plates with area ID 3 show 4 on area 3's row.
                var numberOfPlates = meshedPlates.Where(p => p.AreaID == area.ID).Count();
                var areaDisplay = new UngroupedArea(area, numberOfPlates);
                mUngroupedAreas.Items.Add(areaDisplay);
                if(area.ID == AreaID) mUngroupedAreas.SelectedItem = areaDisplay;
            }
        }

        private void AddPlatesToManualDataGrid()
        {
            var manualPlates = GetUngroupedManualPlates();
            // Every ungrouped manual plate gets a row, and rows for plates selected in the project
            // start selected.
            foreach(DesignPlate p in manualPlates)
            {
                var up = new UngroupedPlate(p);
                mUngroupedPlates.Items.Add(up);
                if(p.IsSelected)
                    mUngroupedPlates.SelectedItems.Add(up);
            }
        }
        #endregion

        static IEnumerable<DesignPlate> GetUngroupedPlates()
        {
            // A plate counts as ungrouped when the design finds no mesh containing it.
            return VA.Controller.Project.Design.DesignPlates.Where(p => FindDesignMesh(p) == null);
        }

        private static DesignMesh FindDesignMesh(DesignPlate p)
        {
            return VA.Controller.Project.Design.FindMesh(p);
        }

        static IEnumerable<DesignPlate> GetUngroupedAutoPlates()
        {
            return GetUngroupedPlates().Where(p => p.Plate is MeshedPlate);
        }

        static IEnumerable<DesignPlate> GetUngroupedManualPlates()
        {
            // Except is a set difference by default equality, so duplicate plates also collapse
            // into one.
            return GetUngroupedPlates().Except(GetUngroupedAutoPlates());
        }

        /// <summary>
        /// Uses the design's own flag, while the two properties below compute their answer from the
        /// plate queries.
        /// </summary>
        static bool HaveUngroupedPlates => VA.Controller.Project.Design.HaveUngroupedPlates;
        static bool HaveUngroupedAutoPlates => GetUngroupedAutoPlates().Any();
        static bool HaveUngroupedManualPlates => GetUngroupedManualPlates().Any();

        static IEnumerable<DesignPlate> Selected => VA.Controller.Project.SelectedDesignPlates(false);

        #endregion

        #region UIDesignMeshInfo

        private class UIDesignMeshInfo : UIObject
        {
            private string mName;
            private MeshGroupType mGroupType;
            private IReadOnlyDictionary<string, Enum> mGroupTypeList;

            public UIDesignMeshInfo(MeshGroupType groupType)
            {
                // Holds whenever construction goes through CreateDesignMesh, which exits early
                // without ungrouped plates.
                Debugging.AssertCondition(HaveUngroupedAutoPlates || HaveUngroupedManualPlates, "Expecting some ungrouped auto or manual plates in UIDesignMeshInfo");

                // Pre-fills a name proposed by the design; MeshNameIsOkay validates whatever the
                // user leaves here.
                mName = VA.Controller.Project.Design.NextPlateMeshName();
                // The list of group types is built once, from the plates that are ungrouped when
                // the dialog opens.
                mGroupTypeList = GetGroupTypeList();
                mGroupType = groupType;
            }

            [Category("Information")]
            [Description("Enter the name to use for the design mesh.")]
            [DisplayName("Name")]
            public string Name { get { return mName; } set { mName = value; } }

            [DisplayName("Mesh Type"), Category("Information")]
            public string MeshType => "Concrete";

            [Category("Information"), DisplayName("Group Type")]
            public MeshGroupType GroupType { get { return mGroupType; } set { mGroupType = value; } }

            /// <summary>
            /// Limits the inspector's Group Type choices to the list built at construction; other
            /// properties use the base behaviour.
            /// </summary>
            public override IReadOnlyDictionary<string, Enum> EnumConverter(string propertyName)
            {
                if(propertyName == "GroupType")
                    return mGroupTypeList;
                return base.EnumConverter(propertyName);
            }

            private IReadOnlyDictionary<string, Enum> GetGroupTypeList()
            {
                // Offers both types when both kinds exist, manual only when no auto plates exist,
                // and otherwise auto only.
                if(HaveUngroupedAutoPlates && HaveUngroupedManualPlates)
                    return ImmutableDictionary<string, Enum>.Empty
                            .Add("Auto Generated Plates", MeshGroupType.AutoPlates)
                            .Add("Manual Plates", MeshGroupType.ManualPlates);
                if(!HaveUngroupedAutoPlates)
                    return ImmutableDictionary<string, Enum>.Empty
                            .Add("Manual Plates", MeshGroupType.ManualPlates);
                return ImmutableDictionary<string, Enum>.Empty
                            .Add("Auto Generated Plates", MeshGroupType.AutoPlates);
            }
        }

        #endregion

        #region UngroupedPlate

        /// <summary>
        /// Row model for the manual grid; the name and material short name are copied at
        /// construction, so the row does not follow later changes to the plate.
        /// </summary>
        private class UngroupedPlate
        {
            private readonly DesignPlate fDesignPlate;
            private readonly string fPlateName;
            private readonly string fMaterialName;

            public UngroupedPlate(DesignPlate plate)
            {
                fDesignPlate = plate;
                fPlateName = plate.Name;
                fMaterialName = plate.Material.ShortName;
            }

            public DesignPlate Plate => fDesignPlate;
            public string PlateName => fPlateName;
            public string MaterialName => fMaterialName;
        }
        #endregion

        #region UngroupedArea

        /// <summary>
        /// Row model for the area grid, pairing an area with its count of ungrouped meshed plates.
        /// </summary>
        private class UngroupedArea
        {
            private readonly Area fArea;
            private readonly int fAreaID;
            private readonly string fAreaName;
            private readonly int fNumberOfMeshedPlates;

            public UngroupedArea(Area area, int numberOfPlates)
            {
                fArea = area;
                fAreaID = area.ID;
                fAreaName = area.Name;
                fNumberOfMeshedPlates = numberOfPlates;
            }

            public Area Area => fArea;
            public int AreaID => fAreaID;
            public string AreaName => fAreaName;
            public int NumberOfMeshedPlates => fNumberOfMeshedPlates;
        }
        #endregion

        #region Result Class

        /// <summary>
        /// What is returned by the dialog:<br/>
        /// - The name of the mesh.<br/>
        /// - The plates that should be part of the mesh.<br/>
        /// - The area ID of the selected area, if any.
        /// </summary>
        public class Result
        {
            /// <summary>
            /// Name of the mesh to create; asserted non-blank.
            /// </summary>
            readonly string fMeshName;
            /// <summary>
            /// Plates to put in the mesh, held as a list built at construction.
            /// </summary>
            readonly IEnumerable<DesignPlate> fMeshPlates;
            /// <summary>
            /// Area chosen in auto mode; in manual mode it is null because the area grid's
            /// selection was cleared.
            /// </summary>
            readonly int? fAreaID;

            public Result( string meshName, IEnumerable<DesignPlate> meshPlates, int? areaID)
            {
                // Catches a blank name or an empty plate set, which GetResult and MeshNameIsOkay
                // are meant to prevent.
                Debugging.AssertCondition(!string.IsNullOrWhiteSpace(meshName), "meshName sent to CreateDesignMeshDialog");
                Debugging.AssertObject(meshPlates, "meshPlates sent to CreateDesignMeshDialog");
                Debugging.AssertCondition(meshPlates.Any(), "meshPlates sent to CreateDesignMeshDialog");

                fMeshName = meshName;
                // ToList runs the lazy query once, so the plates no longer depend on the grid
                // selection or the project's mesh state after the dialog closes.
                fMeshPlates = meshPlates.ToList();
                fAreaID = areaID;
            }

            public string MeshName => fMeshName;
            public IEnumerable<DesignPlate> MeshPlates => fMeshPlates;
            public int? AreaID => fAreaID;
        }
        #endregion
    }
}
