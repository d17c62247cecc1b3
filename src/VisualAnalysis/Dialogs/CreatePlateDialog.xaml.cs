/*
 * Collects the data for one new plate through an inspector bound to a UINewPlateClass instance,
 * then adds the resulting Plate to the project. When OnLoaded runs it refuses to go on with fewer
 * than three nodes; otherwise it creates the data object that OKClick later reads. OKClick
 * converts the chosen node indices into Node objects, three or four of them, before passing the
 * Plate to the controller.
 */
using IXRARIX.Data.Materials;
using IXRARIX.UI.Inspector;
using IXRARIX.VisualAnalysis.Data.Structure;
using VA = IXRARIX.VisualAnalysis.Management.VA;
using static IXRARIX.VisualAnalysis.Management.VA;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace IXRARIX.VisualAnalysis.Dialogs
{
    /// <summary>
    /// Interaction logic for CreatePlateDialog.xaml
    /// </summary>
    public partial class CreatePlateDialog : Window
    {
        private UINewPlateClass mData;

        static IXRARIX.VisualAnalysis.Data.IReadOnlyVAProject Project => VA.Controller.Project;

        public CreatePlateDialog(Window owner)
        {
            this.DataContext = this;
            InitializeComponent();
            this.Owner = owner;
            this.Loaded += OnWindowLoaded;
        }

        private void OnWindowLoaded(object sender, RoutedEventArgs e)
        {
            if(this.Owner != null)
            {
                // Places the window 32 units right of the owner's left edge and a quarter of the
                // owner's height below its top, e.g. an owner at Top 100 with Height 800 gives Top
                // 300.
                this.Left = this.Owner.Left + 32;
                this.Top = this.Owner.Top + this.Owner.Height / 4;
            }
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Three nodes is the minimum for even a triangular plate, so the warning is shown and
            // the window closes.
            if (Project.Model.Nodes.Count() < 3)
            {
                MessageBox.Show("Please create at least three nodes before you try to create a plate.", IXRARIX.Data.Management.Controller<IXRARIX.VisualAnalysis.Data.VAProject, IXRARIX.VisualAnalysis.Data.Change>.ProductName, MessageBoxButton.OK, MessageBoxImage.Warning);
                Close();
                return;
            }
            mData = new UINewPlateClass();
            mInspector.Inspector = new SingleInspector(mData);
        }
        private void OKClick(object sender, RoutedEventArgs e)
        {
            List<Node> lNodes = new List<Node>();
            // The indices are positions in the Project.Model.Nodes sequence, the same order in
            // which UINewPlateClass built its node list.
            lNodes.Add(Project.Model.Nodes.ElementAt(mData.Node1Index));
            lNodes.Add(Project.Model.Nodes.ElementAt(mData.Node2Index));
            lNodes.Add(Project.Model.Nodes.ElementAt(mData.Node3Index));

            if(!mData.IsTriangular)
            {
                lNodes.Add(Project.Model.Nodes.ElementAt(mData.Node4Index));
            }

            Plate aPlate = new Plate(mData.Name,lNodes,mData.Thickness,mData.IsMembraneOnly,mData.GetMaterial);
            Controller.AddPlate(aPlate);
            this.DialogResult = true;
            this.Close();
        }

        private void CancelClick(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }
    }
}
