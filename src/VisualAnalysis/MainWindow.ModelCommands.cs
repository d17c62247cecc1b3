/*
 * Routed-command handlers of the main window for checking and fixing the model, managing and
 * creating loads, help, draw modes, and node, member and area editing. Most handlers first log the
 * command through LogUIFeatureUsage, then either open a modal dialog or call a method on the
 * shared static Controller, many only once Controller.IsProjectOpen is true. Dialogs that return
 * data (rename, move, rotate, multiple choice) pass it to a Controller call only when ShowDialog
 * returns true. The case in VAModelFilter.Filter.VisibleServiceCase decides which case editor
 * opens and which case new area loads go into. Property changes are announced through
 * PropertyChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.ComponentModel;
using System.Windows.Controls.Ribbon;
using System.Web;
using System.Threading;
using System.Threading.Tasks;
using ActiproSoftware.Windows.Controls.Docking;
using IXRARIX.VisualAnalysis.Controls;
using IXRARIX.VisualAnalysis.Data;
using IXRARIX.VisualAnalysis.Data.Loads;
using IXRARIX.VisualAnalysis.Data.Reporting;
using IXRARIX.VisualAnalysis.Data.Results;
using IXRARIX.VisualAnalysis.Data.Structure;
using IXRARIX.VisualAnalysis.Dialogs;
using IXRARIX.VisualAnalysis.Management;
using static IXRARIX.VisualAnalysis.Management.VA;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Engineering;
using IXRARIX.Licensing;
using IXRARIX.UI.Dialogs;
using IXRARIX.UI.Utilities;
using IXRARIX.Data.Load;
using IXRARIX.Data.Management;
using IXRARIX.Data.Report;
using IXRARIX.UI.Dialogs.LoadHelper;
using IXRARIX.Core.Interfaces;
using LoadOnMember = IXRARIX.VisualAnalysis.Data.Loads.MemberLoad;
using LoadOnPlate = IXRARIX.VisualAnalysis.Data.Structure.Plate;

namespace IXRARIX.VisualAnalysis
{
    /// <summary>
    ///    Visual Analysis main window. 
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Extremely large class containing dozens of event handlers.")]
    public partial class MainWindow : IXRARIX.VisualAnalysis.Management.IVAMessageBroadcaster, ICutPlaneGraphics, INotifyPropertyChanged
    {
        #region INotifyPropertyChanged Implementation    
        
        ///<summary>See <see cref="INotifyPropertyChanged"/>.</summary>
        public event PropertyChangedEventHandler PropertyChanged;
        ///<summary>Notify clients of property changes.</summary>
        private void OnPropertyChanged(string propertyName)
        {
            // The event is null while nothing has subscribed, so the check keeps a change with no
            // listeners from throwing.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
        #region Model Commands       

        /// <summary>Generates a model check on the current project.</summary>
        /// <param name="sender">Underlying object for event dispatching.</param>
        /// <param name="e">Arguments for the event.</param>
        private void OnCheckModelForErrors(object sender, ExecutedRoutedEventArgs e)
        {
            // Both check commands share OnCheckReport and differ only in the title of the report
            // table they look up.
            OnCheckReport(e, "Model Check Information");
        }
        private void OnValidation(object sender, ExecutedRoutedEventArgs e)
        {
            OnCheckReport(e, "Result Check Information");
        }
        /// <summary>
        /// Builds a one-table system report for the open project; when no project is open or no
        /// table title matches, no report is created.
        /// </summary>
        private void OnCheckReport(ExecutedRoutedEventArgs e, string tableTitle)
        {
            LogUIFeatureUsage(e.Command);

            if (Controller.IsProjectOpen)
            {
                VATextReport report = new VATextReport(Controller.Project, ReportStatus.SystemReport);
                // The match ignores case, so a table titled "model check information" also
                // matches; FirstOrDefault takes the first match and returns null when none exists.
                var table = report.AvailableTables.FirstOrDefault(
                                    n => n.Title.Equals(tableTitle, StringComparison.OrdinalIgnoreCase));

                if (table != null)
                {
                    // The table added is the one CloneDefault returns, not the entry from
                    // AvailableTables.
                    report.AddTable(table.CloneDefault());
                    Controller.CreateReport(report);
                }
            }
        }

        /// <summary>
        /// Shows a summary of what the last model check found and applies the fixes only when the
        /// user answers Yes.
        /// </summary>
        private void OnFixModelProblems(object sender, ExecutedRoutedEventArgs e)
        {
            LogUIFeatureUsage(e.Command);

            ModelCheckInformation mc = Controller.Project.ModelCheck;

            // No model check result means there is nothing to fix, so the handler returns without
            // a prompt.
            if (mc == null)
            {
                return;
            }

            // When NeedsFixing is false no message box is shown at all.
            if (mc.NeedsFixing)
            {
                string prompt = "Changes should be made to your model: ";

                // Deleted holds tuples whose second item is a Type; each test uses exact Type
                // equality, so an entry whose type is a subclass matches none of these lines. A
                // category adds a line only when its count is above zero.
                if (mc.Deleted.Where(n => n.Item2 == typeof(LoadOnMember)).Any())
                {
                    prompt += string.Format("\n  {0} member loads should be removed.", mc.Deleted.Where(n => n.Item2 == typeof(LoadOnMember)).Count());
                }

                // Every entry in Modified is reported as a node support change.
                if (mc.Modified.Any())
                {
                    prompt += string.Format("\n  {0} node supports should be changed.", mc.Modified.Count());
                }

                if (mc.Deleted.Where(n => n.Item2 == typeof(LoadOnPlate)).Any())
                {
                    // The LoadOnPlate alias refers to the structural Plate type, so this count is
                    // of plates to delete.
                    prompt += string.Format("\n  {0} plates should be removed.", mc.Deleted.Where(n => n.Item2 == typeof(LoadOnPlate)).Count());
                }

                if (mc.Deleted.Where(n => n.Item2 == typeof(Member)).Any())
                {
                    prompt += string.Format("\n  {0} members should be removed.", mc.Deleted.Where(n => n.Item2 == typeof(Member)).Count());
                }

                if (mc.Deleted.Where(n => n.Item2 == typeof(Node)).Any())
                {
                    prompt += string.Format("\n  {0} nodes should be removed.", mc.Deleted.Where(n => n.Item2 == typeof(Node)).Count());
                }

                // Split is counted as plates to be split, one per entry.
                if (mc.Split.Any())
                {
                    prompt += string.Format("\n  {0} plates should be split.", mc.Split.Count());
                }

                if (mc.StrayVertices > 0)
                {
                    // The noun follows the count: 1 gives "1 stray vertex", 3 gives "3 stray
                    // vertices".
                    prompt += string.Format("\n  {0} stray {1} should be removed.", mc.StrayVertices, mc.StrayVertices > 1 ? "vertices" : "vertex");
                }

                // The product name from the Controller type is used as the caption; only Yes leads
                // to changes, and No leaves the model as it is.
                if (MessageBox.Show(prompt + "\n\n   'Yes' will fix problems.\n   'No' will ignore problems.", IXRARIX.Data.Management.Controller<VAProject, Change>.ProductName, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                {
                    // The same check result that built the prompt is passed on, so the fixes match
                    // the counts the user saw.
                    Controller.FixCheckModelErrors(mc);
                }
            }
        }


        /// <summary>Opens up the Load Case Manager.</summary>
        /// <param name="sender">Underlying object for event dispatching.</param>
        /// <param name="e">Arguments for the event.</param>
        private void OnLoadCaseManager(object sender, ExecutedRoutedEventArgs e)
        {
            // The Load Case Manager dialog is built without an owner window and runs modally.
            LogUIFeatureUsage(e.Command);
            LoadCaseManager dlg = new LoadCaseManager();
            dlg.ShowDialog();
        }
        private void OnResponseSpectrumManager(object sender, ExecutedRoutedEventArgs e)
        {
            SpectrumGeneratorDialog dlg = new SpectrumGeneratorDialog(this);
            dlg.ShowDialog();
        }
        private void OnTruckManager(object sender, ExecutedRoutedEventArgs e)
        {
            TruckGeneratorDialog dlg = new TruckGeneratorDialog(this);
            dlg.ShowDialog();
        }
        public void LoadHelperDialog()
        {
            // Runs the dead and live load helper with this window passed in.
            LoadHelperTabbedWindow.RunDeadAndLive(this);
        }

        /// <summary>Opens the built-in load generator.</summary>
        /// <param name="sender">Underlying object for event dispatching.</param>
        /// <param name="e">Arguments for the event.</param>
        private void OnLoadHelper(object sender, ExecutedRoutedEventArgs e)
        {
            // Unlike LoadHelperDialog, this handler starts the load helper through the Controller.
            Controller.RunLoadHelper();
        }


        /// <summary>Opens the editor for a case.</summary>
        /// <param name="sender">Underlying object for event dispatching.</param>
        /// <param name="e">Arguments for the event.</param>
        private void OnEditLoadCase(object sender, ExecutedRoutedEventArgs e)
        {
            // The editor depends on the runtime type of the visible case: service, moving load or
            // time history. Any other type, or null, opens nothing.
            if (VAModelFilter.Filter.VisibleServiceCase is ServiceCase service)
            {
                // Window.GetWindow(this) supplies the owner, so each editor opens over the window
                // that holds this control.
                ServiceCaseDialog dlg = new ServiceCaseDialog(service, Window.GetWindow(this));
                dlg.ShowDialog();
            }
            else if (VAModelFilter.Filter.VisibleServiceCase is MovingLoadCase)
            {
                var dlg = new MovingLoadCaseDialog((MovingLoadCase)VAModelFilter.Filter.VisibleServiceCase, false, Window.GetWindow(this));
                dlg.ShowDialog();
            }
            else if (VAModelFilter.Filter.VisibleServiceCase is TimeHistoryCase)
            {
                var dlg = new TimeHistoryCaseDialog((TimeHistoryCase)VAModelFilter.Filter.VisibleServiceCase, Window.GetWindow(this));
                dlg.ShowDialog();
            }
        }

        /// <summary>
        /// The three load dialogs below do nothing unless a project is open; each receives this
        /// window.
        /// </summary>
        private void OnCreateNodeLoad(object sender, ExecutedRoutedEventArgs e)
        {
            if (Controller.IsProjectOpen)
            {
                NodeLoadDialog dlg = new NodeLoadDialog(this);
                dlg.ShowDialog();
            }
        }
        private void OnCreateMemberLoad(object sender, ExecutedRoutedEventArgs e)
        {
            if (Controller.IsProjectOpen)
            {
                MemberLoadDialog dlg = new MemberLoadDialog(this);
                dlg.ShowDialog();
            }
        }
        private void OnCreatePlateLoad(object sender, ExecutedRoutedEventArgs e)
        {
            if (Controller.IsProjectOpen)
            {
                PlateLoadDialog dlg = new PlateLoadDialog(this);
                dlg.ShowDialog();
            }
        }
        /// <summary>
        /// Adds an area load to the visible case straight away, without a dialog, for each area
        /// that is selected or effectively selected.
        /// </summary>
        private void OnCreateAreaLoad(object sender, ExecutedRoutedEventArgs e)
        {
            if (Controller.IsProjectOpen)
            {
                // The list is built from the selection at this moment; with no areas selected it
                // is empty and is still passed to AddLoads.
                List<AreaLoad> loads = Controller.Project.Model.Areas.Where(a => a.IsSelected || a.IsEffectivelySelected).Select(a => new AreaLoad(a)).ToList();
                // Only a ServiceCase carries a LoadSource; for any other visible case lc is null
                // and the wind step is skipped.
                LoadSource? lc = (VAModelFilter.Filter.VisibleServiceCase as ServiceCase)?.LoadSource;

                // For a wind load source each new load starts from the default wind magnitude data
                // rather than from its constructor default.
                if (lc != null && lc.Value.IsWind())
                {
                    foreach (AreaLoad ld in loads)
                    {
                        ld.MagnitudeData = AreaLoad.Wind.Default;
                    }
                }

                foreach (AreaLoad load in loads)
                {
                    // A load goes to plates when its area auto-meshes or when the model has no
                    // members. Example: an area that does not auto-mesh, in a model with 0
                    // members, gets LoadPlates = true; with 5 members it gets false.
                    load.LoadPlates = load.Area.AutoMeshPlates || Controller.Project.Model.Members.Count() < 1;
                }

                // The loads go into the same visible case that decided the wind defaults above.
                Controller.AddLoads(loads, VAModelFilter.Filter.VisibleServiceCase);
            }
        }
        private void OnCreateAreaSideLoad(object sender, ExecutedRoutedEventArgs e)
        {
            if (Controller.IsProjectOpen)
            {
                AreaSideLoadDialog dlg = new AreaSideLoadDialog(this);
                dlg.ShowDialog();
            }
        }
        /// <summary>
        /// Opens load scaling even when no project is open, unlike the load creation handlers.
        /// </summary>
        private void OnScaleLoads(object sender, ExecutedRoutedEventArgs e)
        {
            ScaleLoadsDialog dlg = new ScaleLoadsDialog(this);
            dlg.ShowDialog();
        }

        #endregion
              
        #region Help Commands

        /// <summary>Opens the FAQ web page.</summary>
        /// <param name="sender">Underlying object for event dispatching.</param>
        /// <param name="e">Arguments for the event.</param>
        private void OnFAQ(object sender, ExecutedRoutedEventArgs e)
        {
            LogUIFeatureUsage(e.Command);
            // The help handlers pass sender and e unchanged to the shared web utilities; the "va"
            // argument picks this application's help and training content.
            IXRARIX.UI.Utilities.WebUtilities.OnFAQ(sender, e);
        }
        /// <summary>Opens the proper help topics.</summary>
        /// <param name="sender">Underlying object for event dispatching.</param>
        /// <param name="e">Arguments for the event.</param>
        private void OnHelp(object sender, ExecutedRoutedEventArgs e)
        {
            LogUIFeatureUsage(e.Command);
            IXRARIX.UI.Utilities.WebUtilities.OnHelp(sender, e, "va");
        }
        /// <summary>
        /// Completes after a ten-second delay and does nothing else.
        /// </summary>
        private static async Task TestResponse()
        {
            await Task.Delay(10000);    //Delay 10s
        }
        /// <summary>
        /// Steps the visible case through the project's result cases every ten seconds until the
        /// visible case is no longer among the results.
        /// </summary>
        private void CycleCases()
        {
            // System.Timers.Timer raises Elapsed on a thread-pool thread, not on the window's
            // thread.
            var timer = new System.Timers.Timer(10000); // Adjust the period as needed. Example: 10000 = 10sec.

            // Set up the timer to call your desired function each time it fires.
            Stack<ResultCase> cases = new Stack<ResultCase>(Controller.Project.Results);

            // The lambda captures both the timer and the stack variable, so the refill below
            // replaces the stack that later ticks use.
            timer.Elapsed += (sender, e) =>
            {
                // The timer stops when Results reports that the visible case is absent, for
                // example after the results are replaced. A null Results yields null, which does
                // not equal false, so it does not stop the timer.
                if (Controller.Project.Results?.Contains(VisibleServiceCase) == false)
                {
                    timer.Stop();
                    return;
                }

                // When every case has been popped the stack is rebuilt, so the cycle starts again
                // from the top.
                if (cases.Count == 0)
                {
                    cases = new Stack<ResultCase>(Controller.Project.Results);
                }

                // The assignment runs through Dispatcher.Invoke so it happens on the window's
                // thread; the tick waits until it is done. Because a Stack built from a sequence
                // pops its last element first, the cases are shown in reverse of their order in
                // Results.
                Dispatcher.Invoke(() =>
                {
                    VisibleServiceCase = cases.Pop();
                });
            };

            // Start the timer.
            timer.Start();
        }

        /// <summary>Opens the mouse help popup.</summary>
        /// <param name="sender">Underlying object for event dispatching.</param>
        /// <param name="e">Arguments for the event.</param>
        private void OnHelpForMouse(object sender, ExecutedRoutedEventArgs e)
        {
            LogUIFeatureUsage(e.Command);

            // A verbatim string, so the line breaks and leading spaces appear in the popup exactly
            // as written; the text is not generated from the real key bindings and must be kept in
            // step with them by hand.
            string msg = @"Mouse Commands:
     Click:  Selects an object, or unselects everything.
     Shift+Click:  Selects all visible objects of a single type.
     Shift+Ctrl+Click:  Selects all objects with a similar name.
     Ctrl+Click:  Adds/Removes objects to/from the selection.

     Drag:  Draw an element based on draw mode.
     Shift+Drag:  Draw a selection box
                  Left-to-Right = objects must be fully enclosed
                  Right-to-Left = objects may overlap the box
     Shift+Right Drag: Draw a circular selection box
     
     Ctrl+Alt+Drag (Node): Move a node (if a grid is visible) 

     Mouse Wheel:  Zoom in/out at mouse.
     Drag Wheel Button:  Pan the model. 
     Ctrl+Drag Wheel Button:  Rotate the model. 

     Right-Click: Opens Context Menu

The Rotation Cube
     Click a face, corner, or edge to rotate your view of the model.

Keyboard Shortcuts:
     Esc: Cancel a 'mode' or drawing operation
     Tab: Select item under mouse cursor, repeat to cycle.
     Shift+Arrow:  Pan the View
     Ctrl+Arrow:  Rotate the View
     Ctrl+ Keypad '+/-': Zoom In/Out
     Ctrl+Home:  Zoom All
     Shift+F10: Opens Context Menu
     Hold F: Show 'Fly-by' information under mouse
     Look at menu items for more shortcuts!

Find Tool:
     Offers alternate ways to view, sort, and select.
";
            PopupHelp ph = new PopupHelp(this, "Mouse & Keyboard Help", msg);
            ph.ShowDialog();
            // Marking the event handled ends the routing of this command here.
            e.Handled = true;
        }
        /// <summary>Opens IXRARIX training</summary>
        /// <param name="sender">Underlying object for event dispatching.</param>
        /// <param name="e">Arguments for the event.</param>
        private void OnViewTraining(object sender, ExecutedRoutedEventArgs e)
        {
            LogUIFeatureUsage(e.Command);
            IXRARIX.UI.Utilities.WebUtilities.OnViewTraining(sender, e, "va");
        }

        /// <summary>Sends an email to technical support.</summary>
        /// <param name="sender">Underlying object for event dispatching.</param>
        /// <param name="e">Arguments for the event.</param>
        private void OnTechnicalSupport(object sender, ExecutedRoutedEventArgs e)
        {
            LogUIFeatureUsage(e.Command);
            IXRARIX.UI.Utilities.WebUtilities.OnTechnicalSupport(sender, e);
        }
        
        /// <summary>Opens the license file.</summary>
        /// <param name="sender">Underlying object for event dispatching.</param>
        /// <param name="e">Arguments for the event.</param>
        private void OnSoftwareLicense(object sender, ExecutedRoutedEventArgs e)
        {
            // Shows the licensing information and marks the command handled; no usage is logged
            // for it.
            LicensingServices.ShowLicensingInformation();
            e.Handled = true;
        }
        /// <summary>Opens the about dialog.</summary>
        /// <param name="sender">Underlying object for event dispatching.</param>
        /// <param name="e">Arguments for the event.</param>
        private void OnAboutVA(object sender, ExecutedRoutedEventArgs e)
        {
            // The about dialog is built without an owner window.
            AboutDialog dlg = new AboutDialog();
            dlg.ShowDialog();
            e.Handled = true;
        }

        #endregion
        #region Control Commands
                        
        private void OnOpenCustomData(object sender, ExecutedRoutedEventArgs e)
        {
            LogUIFeatureUsage(e.Command);
            // Opens the custom data folder through the Controller and marks the command handled.
            Controller.OpenCustomDataFolder();
            e.Handled = true;
        }

        #endregion
        #region Draw Mode

        /// <summary>
        /// Each draw-mode handler sets one DrawMode on the shared model filter, which replaces the
        /// previous mode; later drags in the view draw that kind of element.
        /// </summary>
        private void OnDrawMembers(object sender, ExecutedRoutedEventArgs e)
        {
            LogUIFeatureUsage(e.Command);
            VAModelFilter.Filter.DrawMode = DrawMode.DRAW_MEMBERS;
            e.Handled = true;
        }
        private void OnDrawPlates(object sender, ExecutedRoutedEventArgs e)
        {
            LogUIFeatureUsage(e.Command);
            VAModelFilter.Filter.DrawMode = DrawMode.DRAW_PLATES;
            e.Handled = true;
        }
        private void OnDrawCables(object sender, ExecutedRoutedEventArgs e)
        {
            LogUIFeatureUsage(e.Command);
            VAModelFilter.Filter.DrawMode = DrawMode.DRAW_CABLES;
            e.Handled = true;
        }
        private void OnDrawAreas(object sender, ExecutedRoutedEventArgs e)
        {
            LogUIFeatureUsage(e.Command);
            VAModelFilter.Filter.DrawMode = DrawMode.DRAW_AREAS;
            e.Handled = true;
        }
        /// <summary>
        /// DRAW_NOTHING turns drawing off.
        /// </summary>
        private void OnDrawNothing(object sender, ExecutedRoutedEventArgs e)
        {
            LogUIFeatureUsage(e.Command);
            VAModelFilter.Filter.DrawMode = DrawMode.DRAW_NOTHING;
            e.Handled = true;
        }

        #endregion  
        #region Model Editing

        /// <summary>Create nodes event handler.</summary>
        /// <param name="sender">Object sending the event.</param>
        /// <param name="e">Arguments for the event.</param>
        private void OnCreateNodes(object sender, ExecutedRoutedEventArgs e)
        {
            LogUIFeatureUsage(e.Command);
            // Node and member creation open their dialogs whether or not a project is open.
            MultipleNodeView dlg = new MultipleNodeView(this);
            dlg.ShowDialog();
        }

        /// <summary>Create members event handler.</summary>
        /// <param name="sender">Object sending the event.</param>
        /// <param name="e">Arguments for the event.</param>
        private void OnCreateMembers(object sender, ExecutedRoutedEventArgs e)
        {
            LogUIFeatureUsage(e.Command);
            CreateMembersDialog dlg = new CreateMembersDialog(this);
            dlg.ShowDialog();
        }

        /// <summary>Event to handle the check status of the Rename Command.</summary>
        /// <param name="sender">Underlying object for event dispatching.</param>
        /// <param name="e">Arguments for the event.</param>
        private void CanRename(object sender, CanExecuteRoutedEventArgs e)
        {
            // The command is enabled only when there is at least one rename option; RenameOptions
            // returns none when no project is open, so the command is disabled then.
            e.CanExecute = RenameOptions().Any();
            e.Handled = true;
        }
        /// <summary>Event to handle the execution of the Rename Command.</summary>
        /// <param name="sender">Underlying object for event dispatching.</param>
        /// <param name="e">Arguments for the event.</param>
        private void OnRename(object sender, ExecutedRoutedEventArgs e)
        {
            // The dialog gets the options list built at this moment; a false or null result (for
            // example a closed window) changes nothing.
            if (Controller.IsProjectOpen)
            {
                RenameDialog dlg = new RenameDialog(this, RenameOptions());
                bool? result = dlg.ShowDialog();

                if (result.HasValue && result.Value)
                {
                    Controller.RenameModel(dlg.Data);
                }
            }
        }
        /// <summary> Returns a list of rename options.</summary>
        private static IEnumerable<string> RenameOptions()
        {
            // The empty sequence lets CanRename run before a project exists without touching
            // Controller.Project.
            if (!Controller.IsProjectOpen)
            {
                return Enumerable.Empty<string>();
            }

            return Controller.Project.Model.RenameOptions();
        }

        /// <summary>
        /// The distances and move type chosen in the dialog are passed to MoveModel only when the
        /// dialog returns true.
        /// </summary>
        private void OnMove(object sender, ExecutedRoutedEventArgs e)
        {
            if (Controller.IsProjectOpen)
            {
                MoveObjectsDialog dlg = new MoveObjectsDialog(this);
                bool? result = dlg.ShowDialog();

                if (result.HasValue && result.Value)
                {
                    Controller.MoveModel(dlg.Data.DistanceX, dlg.Data.DistanceY, dlg.Data.DistanceZ, dlg.Data.MoveType);
                }
            }
        }

        /// <summary>
        /// Point, axis, angle and the only-selected flag come from the dialog and are applied only
        /// on a true result.
        /// </summary>
        private void OnRotate(object sender, ExecutedRoutedEventArgs e)
        {
            if (Controller.IsProjectOpen)
            {
                RotateDialog dlg = new RotateDialog(this);
                bool? result = dlg.ShowDialog();

                if (result.HasValue && result.Value)
                {
                    Controller.RotateModel(dlg.AboutPoint, dlg.AboutAxis, dlg.Angle, dlg.OnlySelected);
                }
            }
        }

        #endregion

        #region Area Commands

        /// <summary>
        /// Lets the user pick one of three ways to generate areas and runs that one under a wait
        /// cursor.
        /// </summary>
        private void OnCreateAreasAutomatically(object sender, ExecutedRoutedEventArgs e)
        {
            LogUIFeatureUsage(e.Command);
            // The third option has no text unless the selected items lie in a plane.
            string[] options = new string[] { "Generate exterior areas.",
                "Generate all possible areas, internal and external.",
                "" };

            if (Controller.Project.SelectedItemsAreInAPlane())
            {
                options[2] = "Create an area through the selected objects";
            }

            // The multiple choice dialog gets this window as owner, the product name as title and
            // no prompt text.
            MultipleChoice mc = new MultipleChoice(this, IXRARIX.Data.Management.Controller<VAProject, Change>.ProductName, null, options);
            bool? result = mc.ShowDialog();

            if (result == true)
            {
                System.Windows.Input.Mouse.OverrideCursor = Cursors.Wait;

                // Choice is zero-based, so adding one gives 1 for exterior areas and 2 for all
                // areas. Any other value falls to the default, so choice 2 (the third line)
                // becomes 3 and creates an area through the selection.
                switch (mc.Choice + 1)
                {
                    case 1:
                        Controller.GenerateAreas(GenerateArea.External);
                        break;
                    case 2:
                        Controller.GenerateAreas(GenerateArea.All);
                        break;
                    default:
                        Controller.GenerateAreas(GenerateArea.Selected);
                        break;
                }

                // Clearing OverrideCursor gives the cursor back to the controls under the mouse.
                System.Windows.Input.Mouse.OverrideCursor = null;
            }
        }

        /// <summary>Sets the mode to draw an area and draw its boundaries automatically.</summary>
        /// <param name="sender">Underlying object for event dispatching.</param>
        /// <param name="e">Arguments for the event.</param>
        private void OnCreateAreaThroughSelected(object sender, ExecutedRoutedEventArgs e)
        {
            // Creates an area through the current selection straight away, without the choice
            // dialog.
            Controller.GenerateAreas(GenerateArea.Selected);
        }

        /// <summary>
        /// Merges the selected areas through the Controller; nothing is asked first.
        /// </summary>
        private void OnMergeSelectedAreas(object sender, ExecutedRoutedEventArgs e)
        {
            Controller.MergeSelectedAreas();
        }

        private void OnAutomeshToPlate(object sender, ExecutedRoutedEventArgs e)
        {
             // The conversion turns off auto-meshing for the area, so it runs only when the user
             // agrees.
             if (AskQuestion("Converting an area mesh to regular plate elements disables auto-meshing for this area. Continue anyway?"))
             {
                 Controller.ConvertAutoMeshToPlates();
             }
        }

        /// <summary>
        /// Inserts a vertex through the Controller; no project check is made here.
        /// </summary>
        private void OnInsertVertex(object sender, ExecutedRoutedEventArgs e)
        {
            Controller.InsertVertex();
        }

        /// <summary>
        /// Adds area sides only while a project is open.
        /// </summary>
        private void OnAddAreaSides(object sender, ExecutedRoutedEventArgs e)
        {
            if (Controller.IsProjectOpen)
            {
                Controller.AddAreaSides();
            }
        }

        #endregion

        #region Member Commands

        /// <summary>
        /// The combiner gets every beam member in the model, not only the selected ones; members of
        /// other types are left out.
        /// </summary>
        private void OnCombineMemberElements(object sender, ExecutedRoutedEventArgs e)
        {
            MemberCombiner combiner = new MemberCombiner(Controller.Project.Model.Members.Where(n => n.Type == MemberType.BEAM).ToList());

            // A null result from IsValid is the only case that combines; any other result ends the
            // handler without a message.
            if (combiner.IsValid() == null)
            {
                Controller.CombineMembers(combiner);
            }
        }

        /// <summary>
        /// The extend dialog opens only while a project is open.
        /// </summary>
        private void OnExtendMembers(object sender, ExecutedRoutedEventArgs e)
        {
            if (Controller.IsProjectOpen)
            {
                ExtendMembersDialog dlg = new ExtendMembersDialog(this);
                dlg.ShowDialog();
            }
        }

        #endregion

        #region Node Commands

        /// <summary>
        /// Opens the consolidation dialog only when there is something to merge: more than one node
        /// or more than one vertex.
        /// </summary>
        private void OnConsolidateCloseNodes(object sender, ExecutedRoutedEventArgs e)
        {
            if (Controller.IsProjectOpen)
            {
                // Two nodes, or two vertices, are enough; a model with one node and one vertex
                // does not open the dialog.
                if (Controller.Project.Model.Nodes.Count() > 1 || Controller.Project.Model.Vertices.Count() > 1)
                {
                    // The wait cursor covers building the dialog and is switched to the arrow
                    // before the dialog is shown.
                    System.Windows.Input.Mouse.OverrideCursor = Cursors.Wait;

                    ConsolidateNodesDialog dlg = new ConsolidateNodesDialog(this);
                    System.Windows.Input.Mouse.OverrideCursor = Cursors.Arrow;
                    dlg.ShowDialog();
                }
            }
        }

        #endregion
    }
}
