/*
 * Shows a copied member and a member list, wrapped in a UIMemberPainter, in an inspector, and
 * exposes that painter through Data for the caller to read.
 */
using System.Windows;

namespace IXRARIX.VisualAnalysis.Dialogs
{
#pragma warning disable 0108
    public partial class MemberPainterDialog : Window
    {
        private Data.Structure.UIMemberPainter mData;

        public MemberPainterDialog(Window owner, Data.Structure.Member copy, System.Collections.Generic.List<Data.Structure.Member> members)
        {
            DataContext = this;
            Owner = owner;

            // Created before InitializeComponent so the painter exists before the XAML loads.
            mData = new Data.Structure.UIMemberPainter(copy, members);

            InitializeComponent();
        }
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Set on Loaded, once the XAML-defined mInspector exists.
            mInspector.Inspector = new IXRARIX.UI.Inspector.SingleInspector(mData);
        }
        private void OnOK(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            Close();
        }
        private void OnCancel(object sender, RoutedEventArgs e)
        {
            // DialogResult stays unset, so ShowDialog returns false.
            Close();
        }
        public Data.Structure.UIMemberPainter Data
        {
            get
            {
                return mData;
            }
        }
    }
}
