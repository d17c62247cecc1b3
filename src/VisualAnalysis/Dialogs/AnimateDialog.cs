/*
 * Hosts an inspector that edits an AnimationData built from the two constructor flags: the
 * inspector is attached when the window loads, OK sets DialogResult to true before closing, Cancel
 * only closes, and the caller reads the edited settings through Data afterwards.
 */
using System.Windows;
using System.Windows.Controls;
using IXRARIX.UI.Inspector;


namespace IXRARIX.VisualAnalysis.Dialogs
{
    public partial class AnimateDialog : Window
    {
        private AnimationData mData;

        public AnimateDialog( Window owner, bool resultsHaveRealTimes, bool isTimeHistory )
        {
            DataContext = this;
            Owner = owner;
            mData = new AnimationData( resultsHaveRealTimes, isTimeHistory );
            InitializeComponent();
        }


        private void OnLoaded( object sender, RoutedEventArgs e )
        {
            mInspector.Inspector = new SingleInspector( mData );
        }


        private void OnOK( object sender, RoutedEventArgs e )
        {
            DialogResult = true;
            Close();
        }


        private void OnCancel( object sender, RoutedEventArgs e )
        {
            Close();
        }


        public AnimationData Data { get { return mData; } }
    }
}
