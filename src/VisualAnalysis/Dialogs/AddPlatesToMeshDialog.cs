/*
 * Lets the user choose one existing design mesh for the ungrouped design plates currently selected
 * in the project, and returns that choice as a Result. The static AddPlatesToMesh method checks,
 * in order: that meshes exist, that any ungrouped plates are selected, and that not all of them
 * are auto-meshed. When only some are auto-meshed, it warns and continues. Auto-meshed plates,
 * meaning those whose Plate is a MeshedPlate, are filtered out of the Result, so only manually
 * defined plates are passed on. The dialog lists the meshes in a grid, and Add closes it with true
 * once a row is selected.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using IXRARIX.Core.Utility;
using IXRARIX.Design.Members;
using IXRARIX.VisualAnalysis.Data;
using IXRARIX.VisualAnalysis.Data.Design;
using IXRARIX.VisualAnalysis.Data.Meshing;
using IXRARIX.VisualAnalysis.Management;

namespace IXRARIX.VisualAnalysis.Dialogs
{
    public partial class AddPlatesToMeshDialog
    {
        #region Static Methods and Properties

        /// <summary>
        /// Returns null, after a message, for each blocking condition, and also when the dialog is
        /// cancelled or closed. The caller should treat null as nothing to add.
        /// </summary>
        public static Result AddPlatesToMesh()
        {
            if (!DesignDialogUtilities.HaveDesignMeshes)
            {
                MainWindow.ShowMessage("Please create one or more plate design mesh before " +
                                       "adding plates to a design mesh.");
                return null;
            }

            if (!HaveUngroupedSelectedPlates)
            {
                MainWindow.ShowMessage("Please select one or more ungrouped design plates before " +
                                       "adding them to a design mesh.");
                return null;
            }

            // This check must follow HaveUngroupedSelectedPlates, because All returns true on an
            // empty sequence. With nothing selected, it would otherwise show the auto-meshed
            // message instead of the select-plates message.
            if (HaveOnlyAutoPlatesSelected)
            {
                MainWindow.ShowMessage("Ungrouped auto-meshed plates cannot be added to a design mesh individually. " +
                    "Use the 'Create Mesh' command to add ungrouped auto-meshed plates to a Design Mesh.");
                return null;
            }

            // This check only tests whether any auto-meshed plate is selected. It means a mix of
            // both kinds solely because the previous check already returned when every plate was
            // auto-meshed. For example, with 3 selected plates of which 1 is auto-meshed, the
            // warning appears and the Result later holds the other 2. Unlike the earlier checks,
            // this one does not return, so the dialog still opens.
            if (HaveBothAutoAndManualSelected)
            {
                MainWindow.ShowMessage("Ungrouped auto-meshed plates cannot be added to a design mesh individually. " +
                                       "Any selected ungrouped auto-meshed plates will not be considered.");
            }

            AddPlatesToMeshDialog dlg = new AddPlatesToMeshDialog();

            // Only a true DialogResult, set in OnAddToMesh, builds a Result. False from OnCancel
            // or null from closing the window returns null.
            return dlg.ShowDialog() == true ? dlg.GetResult() : null;
        }

        #endregion


        #region Private Fields

        #endregion


        #region Constructor

        public AddPlatesToMeshDialog()
        {
            Owner = Application.Current.MainWindow;
            this.DataContext = this;           
            InitializeComponent();          

            AddDesignMeshesToDataGrid();
            // Keeps the chosen mesh row highlighted in dark gray while another control, such as
            // the Add button, has focus.
            mDesignMeshes.Resources.Add(SystemColors.InactiveSelectionHighlightBrushKey, Brushes.DarkGray);
        }

        #endregion

        #region Private Properties

        /// <summary>
        /// Casts the selected row without a null check, relying on OnAddToMesh having required a
        /// selection before the dialog could close with true.
        /// </summary>
        private DesignMesh SelectedDesignMesh => ((UIDesignMesh) mDesignMeshes.SelectedItem).Mesh;

        /// <summary>
        /// Re-runs the filtered project query on each read, so the Result reflects the manual
        /// plates selected when the dialog closes.
        /// </summary>
        private IEnumerable<DesignPlate> SelectedPlates => SelectedManualPlates();

        #endregion

        #region Methods
        
        private Result GetResult()
        {
            return new Result(SelectedDesignMesh, SelectedPlates);
        }

        private void OnAddToMesh(object sender, RoutedEventArgs e)
        {
            // This dialog checks for a non-null SelectedItem rather than a selected-item count of
            // one. With several rows selected, SelectedItem is the first of them, and that mesh
            // becomes the Result's mesh.
            if (mDesignMeshes.SelectedItem != null)
            {
                this.DialogResult = true;
                return;
            }

            MainWindow.ShowMessage("Select a design mesh before adding the selected plates to the mesh.");
        }

        private void OnCancel(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        private void AddDesignMeshesToDataGrid()
        {
            var meshes = VA.Controller.Project.Design.DesignMeshes;

            foreach (var mesh in meshes)
            {
                var uiMesh = new UIDesignMesh(mesh);
                mDesignMeshes.Items.Add(uiMesh);
            }
        }
        #endregion


        #region Private and internal Static

        /// <summary>
        /// Single source for every check and for the Result, so the precondition tests and the
        /// plates handed back use the same selection filter.
        /// </summary>
        private static IEnumerable<DesignPlate> AllSelected() => VA.Controller.Project.SelectedDesignPlates(false);

        private static IEnumerable<DesignPlate> SelectedManualPlates()
        {
            // Keeps only plates whose Plate is not a MeshedPlate. Auto-meshed plates are dropped
            // here rather than rejected, matching the warning shown at startup.
            return from plate in AllSelected()
                where !(plate.Plate is MeshedPlate)
                select plate;             
        }

        private static bool HaveUngroupedSelectedPlates => AllSelected().Any();

        private static bool HaveOnlyAutoPlatesSelected => AllSelected().All(p => p.Plate is MeshedPlate);

        private static bool HaveBothAutoAndManualSelected => AllSelected().Any(p => p.Plate is MeshedPlate);

        #endregion


        #region Nested UI Objects

        /// <summary>
        /// Grid row wrapper. Name and specification name are read from the mesh on each access. The
        /// material column always shows "Concrete" and the level column always shows the nice name
        /// of SpecificationLevel.Strength, whatever the mesh.
        /// </summary>
        private class UIDesignMesh
        {
            #region Fields

            private DesignMesh mMesh;
          
            #endregion


            #region Constructors

            public UIDesignMesh(DesignMesh mesh)
            {
                mMesh = mesh;
            }

            #endregion


            #region Public Properties

            public DesignMesh Mesh => mMesh;        
            public string MeshName => mMesh.Name;
            public string MeshMaterial => "Concrete";            
            public string SpecLevel => EnumHelpers.GetNiceName(SpecificationLevel.Strength);
            public string SpecName => mMesh.Parameters.SpecificationName;

            #endregion
        }

        #endregion

        #region Result Object

        public class Result
        {
            #region Private Fields

            private readonly DesignMesh mDesignMesh;
            private readonly IEnumerable<DesignPlate> mSelectedPlates;

            #endregion

            #region Constructors

            /// <summary>
            /// The emptiness assertion enumerates the filtered sequence once. The sequence is
            /// stored as passed in, so MeshPlates returns that same sequence for the caller to
            /// enumerate again.
            /// </summary>
            public Result(DesignMesh designMesh, IEnumerable<DesignPlate> selectedPlates)
            {
                Debugging.AssertObject(designMesh, "designMesh sent to AddPlatesToMeshDialog");
                Debugging.AssertObject(selectedPlates, "selectedPlates sent to AddPlatesToMeshDialog");
                Debugging.AssertCondition(selectedPlates.Any(),
                    "selectedPlates sent to AddPlatesToMeshDialog");

                mDesignMesh = designMesh;
                mSelectedPlates = selectedPlates;
            }

            #endregion

            #region Public Properties

            public DesignMesh DesignMesh => mDesignMesh;
            public IEnumerable<DesignPlate> MeshPlates => mSelectedPlates;

            #endregion
        }

        #endregion
    }
}
