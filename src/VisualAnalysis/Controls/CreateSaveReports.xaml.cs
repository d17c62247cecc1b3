/*
 * A WPF user control that lists report templates in a tree and lets the user create a report from
 * one, save the active report under a typed name into the project or as a reusable style, rename
 * it, or delete a listed entry. OnChange is the entry point from the controller. Project, window
 * and report-created changes rebuild the tree and copy the active report's name into the name box.
 * Report settings and table changes only refresh the bound flags. The flag properties raise no
 * notification themselves, so UpdateUI must follow any change to them. Creation is triggered by
 * double-click, the create button, or dragging a selection out of the tree and releasing the
 * mouse.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IXRARIX.Data.Management;
using IXRARIX.Data.Report;
using IXRARIX.VisualAnalysis.Data;
using IXRARIX.VisualAnalysis.Data.Reporting;
using IXRARIX.VisualAnalysis.Management;

namespace IXRARIX.VisualAnalysis.Controls
{
    /// <summary>
    /// Interaction logic for CreateSaveReports.xaml
    /// </summary>
    public partial class CreateSaveReports : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Refreshed from the controller on every OnChange call while a project is open; only its
        /// name is read here.
        /// </summary>
        IVATextReport mActiveReport;

        /// <summary>
        /// Category nodes rebuilt from scratch by each ResetLists call.
        /// </summary>
        UIReportCategory mProjectReports;
        UIReportCategory mCustomerReports;
        UIReportCategory mIXRARIXReports;

        /// <summary>
        /// The entry that CreateReport acts on; set by tree selection, but also overwritten by the
        /// row whose remove button was clicked.
        /// </summary>
        UIReport mSelectedItem;
        /// <summary>
        /// Pending drag source, set when the pointer leaves the tree with the left button held and
        /// consumed by OnMouseUp.
        /// </summary>
        UIReport mDraggedItem;

        public event PropertyChangedEventHandler PropertyChanged;

        public CreateSaveReports()
        {
            InitializeComponent();
            // Bindings in the XAML resolve against this control, so the Can* flags and
            // EnableCreate are read from here.
            DataContext = this;
        }

        public void OnChange(Change change)
        {
            if (VA.Controller.IsProjectOpen)
            {
                mActiveReport = VA.Controller.ActiveTextReport;
                // With no active report the method returns before the save flags are recomputed,
                // leaving them as they were.
                if (mActiveReport == null) return;

                // Enable or disable buttons according to whether we have valid name
                CanSaveAsTemplate = "Unsaved" != mReportName.Text;
                CanSaveInProject = "Unsaved" != mReportName.Text;

                // Change types not listed here, and the analysis or check types grouped below,
                // leave the control untouched.
                switch (change.Type)
                {
                    case ChangeType.Project:
                    case ChangeType.Window:
                    case ChangeType.ReportCreated:
                        {
                            ResetLists();
                            // Set after ResetLists so the name box shows the active report even
                            // though the rebuild cleared the selection.
                            mReportName.Text = mActiveReport.Name;
                            UpdateUI();
                            break;
                        }
                    case ChangeType.ReportSettings:
                    case ChangeType.ReportTables:
                        {
                            UpdateUI();
                            break;
                        }
                    case ChangeType.AnalysisDone:
                    case ChangeType.DesignDone:
                    case ChangeType.ModelCheckDone:
                    case ChangeType.ResultCheckDone:
                    case ChangeType.ReportTableSelect:
                        {
                            break;
                        }
                }
            }
        }

       

        /// <summary>
        /// Rebuilds the tree in a fixed order: project reports, then the user's saved styles, then
        /// built-in styles. The first two groups are added only when they have entries. Clears the
        /// selection and rename flag without notifying, which is why OnChange calls UpdateUI right
        /// after.
        /// </summary>
        void ResetLists()
        {
            mReportTree.Items.Clear();
            mSelectedItem = null;
            CanRename = false;

            if (VA.Controller.ProjectReports.Any())
            {
                mProjectReports = new UIReportCategory("Project Reports", "Reports that save with your .vap file, so you can get at them later.");
                foreach (var rep in VA.Controller.ProjectReports)
                {
                    mProjectReports.AddStyle(rep, Category.ProjectType);
                }
                mProjectReports.IsExpanded = true;

                mReportTree.Items.Add(mProjectReports);
            }

            if (ReportStyleManager.Instance.CustomerList.Any())
            {
                mCustomerReports = new UIReportCategory("Your Report Styles", "Report templates saved on this machine in a 'ReportStyles.xml' file. Use them on future projects.");
                foreach (var rep in ReportStyleManager.Instance.CustomerList)
                {
                    mCustomerReports.AddStyle(rep, Category.CustomerType);
                }
                mCustomerReports.IsExpanded = true;

                mReportTree.Items.Add(mCustomerReports);
            }

            {
                // The built-in group is always added, even if its list is empty.
                mIXRARIXReports = new UIReportCategory("IXRARIX Report Styles", "Built-in report templates that IXRARIX has created for you.");
                foreach (var rep in ReportStyleManager.Instance.IXRARIXList)
                {
                    mIXRARIXReports.AddStyle(rep, Category.IXRARIXType);
                }
                mIXRARIXReports.IsExpanded = true;
                mReportTree.Items.Add(mIXRARIXReports);
            }
        }


        bool mCanSaveInProject;
        /// <summary>
        /// The setter raises no PropertyChanged, so bound buttons only see a new value after
        /// UpdateUI runs.
        /// </summary>
        public bool CanSaveInProject
        {
            get { return mCanSaveInProject; }
            private set
            {
                mCanSaveInProject = value;
            }
        }

        bool mCanSaveAsTemplate;
        public bool CanSaveAsTemplate
        {
            get { return mCanSaveAsTemplate; }
            private set
            {
                mCanSaveAsTemplate = value;
            }
        }

        bool mCanRename;
        public bool CanRename
        {
            get { return mCanRename; }
            private set
            {
                mCanRename = value;
            }
        }

        /// <summary>
        /// Raises notification for all four bound properties in one go; EnableCreate has no field
        /// and is recomputed from mSelectedItem on each read.
        /// </summary>
        void UpdateUI()
        {
            OnPropertyChanged("CanSaveInProject");
            OnPropertyChanged("CanSaveAsTemplate");
            OnPropertyChanged("CanRename");
            OnPropertyChanged("EnableCreate");
        }

        /// <summary>
        /// Recomputes the button flags from the typed name. Example: with active report "Beam" that
        /// is not a built-in style, typing "Beam2" enables save and rename. Typing "Beam" again
        /// disables rename. Typing "Unsaved" disables all three.
        /// </summary>
        void OnNameChanged(object sender, TextChangedEventArgs e)
        {
            if (sender == mReportName)
            {
                CanSaveAsTemplate = "Unsaved" != mReportName.Text;
                CanSaveInProject = "Unsaved" != mReportName.Text;

                CanRename = false;
                if ("Unsaved" != mReportName.Text)
                {
                    IVATextReport rep = VA.Controller.ActiveTextReport;
                    if (rep != null)
                    {
                        // A report whose status marks it as a built-in style can never be renamed,
                        // whatever name is typed.
                        if (rep.Name != mReportName.Text && ReportStatus.IXRARIXStyle != rep.Status)
                        {
                            CanRename = true;
                        }
                    }
                }

                UpdateUI();
                e.Handled = true;
            }
        }

        void OnSaveProjectReport(object sender, RoutedEventArgs e)
        {
            // Nothing is saved when no report is active or the name box is empty.
            if (VA.Controller.ActiveTextReport != null && !string.IsNullOrEmpty(mReportName.Text))
            {
                VA.Controller.SaveActiveReportInProject(mReportName.Text);
            }

            e.Handled = true;
        }

        void OnSaveStyleReport(object sender, RoutedEventArgs e)
        {
            if (VA.Controller.ActiveTextReport != null && !string.IsNullOrEmpty(mReportName.Text))
            {
                // Saving proceeds only if no clash exists or the user confirms overwriting one of
                // their own styles.
                if(OKToUpdateStyle())
                {
                    VA.Controller.SaveActiveReportAsStyle(mReportName.Text);
                }
            }

            e.Handled = true;
        }

        /// <summary>
        /// Returns true when no style has the typed name. A matching user style asks for
        /// confirmation and returns false on No. A matching built-in style always shows a warning
        /// and returns false, so built-in styles cannot be overwritten from here.
        /// </summary>
        bool OKToUpdateStyle()
        {
            var style = ReportStyleManager.Instance.FindStyleByName(mReportName.Text);
            if(style != null)
            {
                if(style.IsCustomerStyle)
                {
                    // The default button is No, so pressing Enter keeps the existing style.
                    if(MessageBox.Show(string.Format("Are you sure you want to update the existing report style: '{0}'?", style.Name), 
                            Controller<VAProject, Change>.ProductName,
                            MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No) == MessageBoxResult.No)
                    {
                        return false;
                    }
                }
                else
                {
                    MessageBox.Show("You cannot save over an IXRARIX style. Please use a different name or save it as a project report.", 
                                    Controller<VAProject, Change>.ProductName,
                                    MessageBoxButton.OK, MessageBoxImage.Warning);
                    return false;
                }
            }

            return true;
        }

        void OnRenameReport(object sender, RoutedEventArgs e)
        {
            IVATextReport rep = VA.Controller.ActiveTextReport;
            if (rep != null && !string.IsNullOrEmpty(mReportName.Text))
            {
                // Renaming to the current name is skipped, so it never reaches the controller.
                if(rep.Name != mReportName.Text)
                { 
                    VA.Controller.ActiveReportRename(mReportName.Text);
                }
            }

            e.Handled = true;
        }

        /// <summary>
        /// True whenever the tree selection is a UIReport; any other selected item gives null from
        /// the cast and disables creation.
        /// </summary>
        public bool EnableCreate { get { return mSelectedItem != null; } }

        void OnReportDoubleCLick(object sender, MouseButtonEventArgs e)
        {
            if (mReportTree == sender)
            {
                // The selection is re-read here rather than trusting mSelectedItem, which the
                // remove button may have changed.
                mSelectedItem = mReportTree.SelectedItem as UIReport;

                OnPropertyChanged("EnableCreate");
                CreateReport();
            }

            e.Handled = true;
        }

        void OnReportSelectedChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            mSelectedItem = mReportTree.SelectedItem as UIReport;

            OnPropertyChanged("EnableCreate");

            e.Handled = true;
        }


        void OnCreateButton(object sender, RoutedEventArgs e)
        {
            CreateReport();
            e.Handled = true;
        }

        /// <summary>
        /// Does nothing when no report is selected.
        /// </summary>
        void CreateReport()
        {
            if (mSelectedItem != null)
            {
                VA.Controller.CreateReport(mSelectedItem.Report);
            }
        }

        // REMOVE BUTTON

        void OnRemoveReport(object sender, RoutedEventArgs e)
        {
            // The clicked button's DataContext supplies the entry to delete, independent of the
            // tree's current selection.
            Button b = sender as Button;
            if (b != null)
            {
                // Get the selected report that we want to delete
                mSelectedItem = b.DataContext as UIReport;

                string message = null;
                if (mSelectedItem != null)
                {
                    // IsStyle chooses both the wording of the prompt and whether the style or the
                    // project-report removal is called.
                    if (mSelectedItem.IsStyle)
                    {
                        message = string.Format("Are you sure you want to Delete the template, '{0}'?", mSelectedItem.Report.Name);
                    }
                    else
                    {
                        message = string.Format("Are you sure you want to Delete the project report, '{0}'?", mSelectedItem.Report.Name);
                    }

                    // No is the default; only an explicit Yes deletes.
                    if (MessageBox.Show(message, Controller<VAProject, Change>.ProductName, MessageBoxButton.YesNo, MessageBoxImage.Warning, MessageBoxResult.No) == MessageBoxResult.Yes)
                    {
                        if(mSelectedItem.IsStyle)
                        { 
                            VA.Controller.RemoveStyle(mSelectedItem.Report);
                        }
                        else
                        {
                            VA.Controller.RemoveProjectReport(mSelectedItem.Report);
                        }
                    }
                }

                // Handled is set only when the sender was a Button.
                e.Handled = true;
            }
        }

        void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }


        /// <summary>
        /// Acts only on the second click and creates from the existing mSelectedItem without
        /// re-reading the tree selection.
        /// </summary>
        void OnDoubleClickReport (object sender, MouseButtonEventArgs e)
        {
            if (e.ClickCount == 2)
            {
                CreateReport();
            }
        }

        /// <summary>
        /// A fresh press cancels any drag left pending from an earlier leave.
        /// </summary>
        void OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            mDraggedItem = null;
        }

        /// <summary>
        /// Leaving the tree with the left button down and a selection starts a drag. Capturing the
        /// mouse lets the tree still receive the release outside its bounds, and the cursor shows a
        /// report is being carried.
        /// </summary>
        void mReportTree_MouseLeave(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed && mSelectedItem != null)
            {
                mDraggedItem = mSelectedItem;
                mReportTree.CaptureMouse();
                this.Cursor = SmartCursors.Get("ReportCursor");
            }
            else
            {
                mDraggedItem = null;
            }
        }

        void OnMouseUp(object sender, MouseButtonEventArgs e)
        {
            // The arrow cursor is restored on every release, whether or not a drag was pending.
            this.Cursor = Cursors.Arrow;

            // A pending drag creates the dragged report and releases the capture taken in
            // mReportTree_MouseLeave.
            if (mDraggedItem != null)
            {
                mSelectedItem = mDraggedItem;
                mDraggedItem = null;
                mReportTree.ReleaseMouseCapture();
                CreateReport();
            }
        }
    }
}
