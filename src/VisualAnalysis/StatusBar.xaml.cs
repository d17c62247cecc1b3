/*
 * Status bar that shows the mouse position and the open project's background progress. OnChange
 * reloads the progress task on project changes and re-evaluates the mouse text on window changes.
 * A double click on it opens the background progress view.
 */
using IXRARIX.UI.Graphics;
using IXRARIX.UI.Inspector;
using IXRARIX.VisualAnalysis.Data;
using IXRARIX.VisualAnalysis.Management;
using System.ComponentModel;
using System.Windows.Input;

namespace IXRARIX.VisualAnalysis
{
    ///<summary>
    /// Interaction logic for StatusBar.xaml
    ///</summary>
    public partial class StatusBar : INotifyPropertyChanged
    {
        private VAProgressVM mModel;
        private string mMouseLocation;


        public StatusBar()
        {


            mModel = new VAProgressVM();
            mMouseLocation = null;
            SetProgress();

            InitializeComponent();

            // The progress grid binds to the progress model, while the rest of the bar binds to
            // this instance for MouseLocation.
            ProgressGrid.DataContext = mModel;

            DataContext = this;
        }

        public void OnChange(Change change)
        {
            if (change.Type == ChangeType.Project)
                SetProgress();
            else if (change.Type == ChangeType.Window)
                OnPropertyChanged("MouseLocation");
        }

        public void SetMouseLocation(string position)
        {
            mMouseLocation = position;
            // Raising the change makes bindings re-read MouseLocation, which may still return null
            // for the active view.
            OnPropertyChanged("MouseLocation");
        }

        /// <summary>
        /// The stored position is shown only in the Borders3d, Results and Design views, and other
        /// views get null. Because of that, a Window change re-raises this property so the text
        /// follows view switches.
        /// </summary>
        public string MouseLocation 
            => (BaseGraphics.ActiveViewType == GraphicMode.Borders3d || BaseGraphics.ActiveViewType == GraphicMode.Results || BaseGraphics.ActiveViewType == GraphicMode.Design)
            ? mMouseLocation : null;

        private void SetProgress()
        {
            // With no project open, the model gets a null task.
            if (VA.Controller.IsProjectOpen)
                mModel.SetTask(VA.Controller.Project.Progress);
            else
                mModel.SetTask(null);
        }

        private void OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Only a double click, with ClickCount 2, runs the command.
            if (e.ClickCount == 2)
                UICommands.ShowBackgroundProgress.Execute(null, this);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
