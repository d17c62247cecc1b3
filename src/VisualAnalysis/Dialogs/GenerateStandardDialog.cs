/*
 * Collects generation parameters through an inspector bound to a UIGenerateBase object. It runs
 * that object's Generate on a background task with progress reporting and cancellation, and adds
 * the resulting model to the controller. The constructor chooses mData and binds the window to
 * itself. OnLoaded runs Setup, builds the inspector, image and axis note, and creates the progress
 * reporter. OKClick validates the input, switches to busy, awaits generation, rotates the model to
 * the project's vertical direction and adds it. GenerateEnabled doubles as the busy flag that
 * CancelClick and OnClosing test, and mCancelSource is nulled on cancel so OKClick can tell a
 * cancelled run apart.
 */
using System;
using System.Windows;
using System.ComponentModel;
using System.Linq;
using System.Windows.Media;
using System.Threading;
using System.Threading.Tasks;

using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Licensing;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Utility;

using IXRARIX.Data.Management;

using IXRARIX.VisualAnalysis.Data;
using IXRARIX.VisualAnalysis.Data.Structure;
using VA = IXRARIX.VisualAnalysis.Management.VA;
using static IXRARIX.VisualAnalysis.Management.VA;
using IXRARIX.VisualAnalysis.Dialogs;

namespace IXRARIX.VisualAnalysis.Dialogs
{
    public partial class GenerateStandardDialog : Window, INotifyPropertyChanged
    {
        /// <summary>
        /// Selects which plate data class the second constructor creates.
        /// </summary>
        public enum PlateMeshType
        {
            QuadrilateralMesh,
            CircularDiskMesh,
            CylindiricalMesh
        }
        /// <summary>
        /// DataContext is set before InitializeComponent so the XAML bindings resolve against this
        /// dialog from the start.
        /// </summary>
        public GenerateStandardDialog(Window owner, int _iMesh)
        {
            mData = new UIGenerateStandardClass(_iMesh);
            DataContext = this;

            InitializeComponent();

            Owner = owner;
            this.Loaded += OnWindowLoaded;
        }
        
        /// <summary>
        /// Places the dialog 32 units right of the owner's left edge and a quarter of the owner's
        /// height down; an owner at Top 100 and Height 800 gives Top 300.
        /// </summary>
        private void OnWindowLoaded(object sender, RoutedEventArgs e)
        {
            if (Owner != null)
            {
                this.Left = Owner.Left + 32;
                this.Top = Owner.Top + Owner.Height / 4;
            }
        }

        /// <summary>
        /// Unlike the integer overload, this constructor does not subscribe OnWindowLoaded, so no
        /// owner-relative placement is applied here.
        /// </summary>
        public GenerateStandardDialog(Window owner, PlateMeshType _iMesh)
        {
            switch (_iMesh)
            {
                case PlateMeshType.QuadrilateralMesh:
                    {
                        mData = new UIQuadrilateralPlateClass();
                        break;
                    }
                case PlateMeshType.CircularDiskMesh:
                    {
                        mData = new UICircularDiskPlateClass();

                        break;
                    }
                case PlateMeshType.CylindiricalMesh:
                    {
                        mData = new UICylinderPlateClass();
                        break;
                    }
                default:
                    {
                        break;
                    }
            }
            DataContext = this;
            InitializeComponent();
            Owner = owner;
        }

        /// <summary>
        /// When Setup returns false the dialog closes before the inspector or progress reporter
        /// exist; the Status and Percent getters therefore tolerate a null mProgress.
        /// </summary>
        void OnLoaded(object sender, RoutedEventArgs e)
        {
            if (!mData.Setup())
            {
                Close();
                return;
            }

            // Inspector
            mInspector.Inspector = new IXRARIX.UI.Inspector.SingleInspector(mData);
            // The image is optional; a null name leaves the image control unset.
            string imageName = mData.ImageName;
            if (imageName != null)
            {
                SetImage(imageName);
            }
            // Note inform user coordinates interpretation 
            Cartesian vert = Management.VA.Controller.Project.Criteria.VerticalDirection;
            // For the plates dialog note it shows the X as the plate structures X and it the plates X field is the structures z
            // This is due to the mesh generator must be constracted with Z as the vertical axis. 
            // We don't want to confuse the user so we implicitly handle the mapping of X,Y,Z
            switch (vert)
            {
                case Cartesian.X:
                    {
                        string textStatement = @"
  Please Note:
       The X coordinate in this dialog is your structure Z.
       The Y coordinate in this dialog is your structure X.
       The Z coordiante in this dialog is your structure Y. 
";
                        mInformationBlock.Text = textStatement;
                        mInformationBlock.Visibility = Visibility.Visible;
                        break;
                    }
                // With Y vertical the dialog axes match the structure axes, so the note is hidden.
                case Cartesian.Y:
                    {
                        mInformationBlock.Visibility = Visibility.Collapsed;
                        break;
                    }
                case Cartesian.Z:
                    {
                        string textStatement = @"
  Please Note:
       The X coordinate in this dialog is your structure Y.
       The Y coordinate in this dialog is your structure Z.
       The Z coordiante in this dialog is your structure X. 
";
                        mInformationBlock.Text = textStatement;
                        mInformationBlock.Visibility = Visibility.Visible;
                        break;
                    }
            }
            // Progress
            mProgress = new EventTaskProgress();
            // Each progress event re-raises Status and Percent so the bound progress display
            // refreshes.
            mProgress.ProgressEvent += OnProgress;

            SetReady();
        }

        async void OKClick(object sender, RoutedEventArgs e)
        {
            // Any validation error blocks generation; only the first one is shown to the user.
            if (mInspector.ErrorList.Any())
            {
                MessageBox.Show("Please correct the error before proceeding.\r\n" + mInspector.ErrorList[0], Product.Information.Name,
                    MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }

            SetBusy();

            mProgress.StartNew("Generate Standard");
            OnPropertyChanged("Percent");

            // Creating the cancel source here so we don't lose Cancle status if clicked
            mCancelSource = new CancellationTokenSource();
            // The token is captured locally because CancelClick nulls mCancelSource, and the
            // running generator still needs the token.
            CancellationToken cancelToken                           = mCancelSource.Token;
            // The generator calls this action; once cancelled it throws
            // OperationCanceledException, which comes out of the await below.
            Action cancelAction                                     = () => cancelToken.ThrowIfCancellationRequested();

            StandardGenerater.theStandardGenerator.SetProgress(mProgress);
            StandardGenerater.theStandardGenerator.SetCancel(cancelAction);

            // The token passed to Task.Run only stops the task from starting if it is already
            // cancelled. Stopping a running task depends on the generator invoking cancelAction.
            Task<GenerateStdResult> generateTask = Task<GenerateStdResult>.Run(() => { return mData.Generate(); }, cancelToken);
            GenerateStdResult result = null;

            // A cancellation leaves result null so nothing is added. Any other exception becomes
            // an error result that is shown in a message box.
            try
            {
                result = await generateTask;
            }
            catch (OperationCanceledException)
            {
                Log.Information("Generate standard task was canceled");
                result = null;
            }
            catch (Exception e2)
            {
                Log.Error("Generate standard task threw an exception and failed");
                result = new GenerateStdResult("Generation Failed\n" + "Details: " + e2.Message);
            }

            // The generator is a shared static instance, so its progress and cancel hooks are
            // cleared after each run.
            StandardGenerater.theStandardGenerator.SetProgress(null);
            StandardGenerater.theStandardGenerator.SetCancel(null);

            VAModel model = null;
            if (result != null)
            {
                string error = result.Error;
                model = result.Model;
            
                if (error != null)
                {
                    MessageBox.Show(error, Controller<VAProject, Change>.ProductName, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                }
                else if (model != null && mCancelSource != null)            // make sure someone didn't hit CANCEL
                {
                    // Reaching here requires mCancelSource to be non-null. A Cancel click that
                    // arrives after generation finished has nulled it, so the model is discarded.
                    mProgress.ProgressMessage = "Applying Changes";
                    OnPropertyChanged("Status");
                    // Awaiting a short pool-thread delay yields to the UI so the "Applying
                    // Changes" status can appear before the rotation work.
                    await Task.Run(() => System.Threading.Thread.Sleep(200));
                    Cartesian vert = Management.VA.Controller.Project.Criteria.VerticalDirection;
                    // The model is built with the dialog's axes. For Z vertical it is turned +π/2
                    // about X, and for X vertical −π/2 about Z. Y vertical needs no rotation.
                    if (vert != Cartesian.Y)
                    {
                        CancelTaskProgress progress = new CancelTaskProgress();
                        Change change = new Change(ChangeType.Data);
                        Point3D p3d = new Point3D(0, 0, 0);
                        if (vert == Cartesian.Z)
                        {
                            Vector3D vec = new Vector3D(1, 0, 0, true);
                            model.RotateModel(p3d, vec, System.Math.PI/2, false,progress,change);
                        }
                        else
                        {
                            Vector3D vec = new Vector3D(0, 0, 1, true);
                            model.RotateModel(p3d, vec, -System.Math.PI / 2, false, progress, change);
                        }
                    }
                    // If AddModel fails, control falls through to SetReady and the dialog stays
                    // open for another attempt.
                    if (Management.VA.Controller.AddModel(model))
                    {
                        // SetReady must run before DialogResult is set. Setting DialogResult
                        // closes the window, and OnClosing would cancel that close while IsBusy is
                        // still true.
                        SetReady();
                        UICommands.ZoomToFit.Execute(null, Owner);
                        this.DialogResult = true;
                        mData.Persist();
                        return;
                    }
                }
                model = null;
            }

            SetReady();
        }

        /// <summary>
        /// While busy, the click requests cancellation and nulls the source, so repeat clicks do
        /// nothing. While idle, it closes the dialog with a false result.
        /// </summary>
        void CancelClick(Object sender, RoutedEventArgs e)
        {
            if (IsBusy)
            {
                if (mCancelSource != null)
                {
                    mCancelSource.Cancel();
                    mCancelSource = null;
                }
            }
            else
            {
                this.DialogResult = false;
            }
        }

        /// <summary>
        /// Blocks any close during generation, so the run must finish or be cancelled first.
        /// </summary>
        void OnClosing(object sender, CancelEventArgs e)
        {
            if (IsBusy)
            {
                e.Cancel = true;
            }
        }

        //
        // BINDED PROPERTIES
        //

        public bool GenerateEnabled
        {
            // The private setters raise no change notification; SetReady and SetBusy raise it
            // explicitly after updating both values.
            get
            {
                return mGenerateEnabled;
            }
            private set
            {
                mGenerateEnabled = value;
            }
        }
        public Visibility ProgressVisible
        {
            get
            {
                return mProgressVisible;
            }
            private set
            {
                mProgressVisible = value;
            }
        }

        /// <summary>
        /// Falls back to fixed text when no progress reporter exists yet.
        /// </summary>
        public string Status
        {
            get
            {
                if (mProgress != null)
                {
                    return mProgress.ProgressMessage;
                }
                return "Appling Changes";     
            }
        }

        /// <summary>
        /// Reports 0 until a progress reporter exists.
        /// </summary>
        public int Percent
        {
            get 
            {
                if (mProgress != null)
                {
                    return mProgress.ProgressPercent;
                }
                // arbitrary percent to start displaying  
                return 0;            
            }
        }

        //
        // PRIVATE FUNCTIONS
        //

        private void SetReady()
        {
            this.Cursor = System.Windows.Input.Cursors.Arrow;

            GenerateEnabled = true;
            mInspector.IsEnabled = true;
            ProgressVisible = Visibility.Collapsed;

            OnPropertyChanged("GenerateEnabled");
            OnPropertyChanged("ProgressVisible");
        }

        /// <summary>
        /// The inspector is disabled while busy so the parameters cannot change during a run.
        /// </summary>
        private void SetBusy()
        {
            this.Cursor = System.Windows.Input.Cursors.Wait;

            GenerateEnabled = false;
            mInspector.IsEnabled = false;
            ProgressVisible = Visibility.Visible;

            OnPropertyChanged("GenerateEnabled");
            OnPropertyChanged("ProgressVisible");
        }

        /// <summary>
        /// Busy is derived from GenerateEnabled rather than stored separately.
        /// </summary>
        bool IsBusy
        {
            get
            {
                return !GenerateEnabled;
            }
        }

        void OnProgress(object sender, EventArgs arts)
        {
            OnPropertyChanged("Status");
            OnPropertyChanged("Percent");
        }

        /// <summary>
        /// Only Bitmap resources are displayed, cropped to a 150×200 region at the top-left. A
        /// missing resource or any other type leaves the image unchanged.
        /// </summary>
        private void SetImage(string imageName)
        {
            object image = Properties.Resources.ResourceManager.GetObject(imageName);
            if (image != null)
            {
                if (image is System.Drawing.Bitmap)
                {
                    System.Drawing.Bitmap b = image as System.Drawing.Bitmap;
                    System.Drawing.Rectangle rec = new System.Drawing.Rectangle(0, 0,150, 200 );
                    mImage.Source = Win32.CroppedBitmapSource(b, rec);
                }
            }
        }


        bool                        mGenerateEnabled;
        Visibility                  mProgressVisible;

        UIGenerateBase              mData;
        EventTaskProgress           mProgress;
        /// <summary>
        /// A new source is created for each run and set to null once cancelled.
        /// </summary>
        CancellationTokenSource     mCancelSource;

        //
        //  INotifyPropertyChanged
        //

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The handler is copied to a local before the null check, so an unsubscribe between the
        /// check and the call cannot null it.
        /// </summary>
        void OnPropertyChanged(string propName)
        {
            PropertyChangedEventHandler propChange = PropertyChanged;
            if (propChange != null)
            {
                propChange(this, new PropertyChangedEventArgs(propName));
            }
        }
    }

    /// <summary>
    /// Carries either an error or a model: each constructor sets the other field to null.
    /// </summary>
    public class GenerateStdResult
    {
        public readonly string Error;
        public readonly VAModel Model;

        public GenerateStdResult(string error)
        {
            Debugging.AssertString(error, "error passed to GeneratePlatesResult");

            Error   = error;
            Model   = null;
        }

        public GenerateStdResult(VAModel model)
        {
            Debugging.AssertObject(model, "model passed to GeneratePlatesResult");

            Error   = null;
            Model   = model;
        }
    }
}
