using System;
using System.Windows;
using System.Windows.Threading;
using IXRARIX.UI.Controls;
using IXRARIX.UI.Utilities;
using IXRARIX.UI.Validation;
using IXRARIX.Licensing;
using IXRARIX.VisualAnalysis.Data;
using IXRARIX.VisualAnalysis.Data.Reporting;
using IXRARIX.VisualAnalysis.Management;
using static IXRARIX.VisualAnalysis.Management.VA;
using IXRARIX.VisualAnalysis.Validation;
using IXRARIX.UI.Graphics;
using IXRARIX.Core.Licensing;
using ReportSummary = IXRARIX.VisualAnalysis.Data.Reporting.ConcreteColumnInteraction;
using CrashHandler = IXRARIX.Core.Utility.CrashHandler;
using Log = IXRARIX.Core.Utility.Log;

namespace IXRARIX.VisualAnalysis
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : System.Windows.Application
    {
        /// <summary>
        /// Startup form
        /// </summary>
        private StartupUI<Change> StartUp;

        /// <summary>
        /// Only valid once OnStartup has created StartUp; before that this throws a null reference.
        /// </summary>
        public System.IO.BinaryReader UIStream => StartUp.Reader;

        // ReSharper disable once UnusedMember.Local
        private void OnStartup(object sender, StartupEventArgs e)
        {
            StartUp = new StartupUI<Change>("VisualAnalysis");

            // Intercept unhandled crashes from VA to send a crash report
            if (CrashHandler.HandleCrashes())
            {
                // Handlers are attached only when crash handling is enabled; otherwise unhandled
                // exceptions follow the default WPF behaviour.
                Application.Current.DispatcherUnhandledException +=
                    OnDispatcherUnhandledException;
                AppDomain.CurrentDomain.UnhandledException +=
                    OnUnhandledExceptionEventHandler;
            }

            // Explicit shutdown keeps the app alive when the startup window closes before the main
            // window opens, so every exit path must call Shutdown or Environment.Exit.
            Current.ShutdownMode = ShutdownMode.OnExplicitShutdown;

            // Set the UI for validation mode or normal mode

            SetUI();
            DateTime buildDate = new DateTime(2024, 6, 28);
            Product.Construct(IXRARIXProduct.VA, "VisualAnalysis", 23, "23.00.0003", buildDate, "66B2");

            // Licensing starts before the mode is chosen, so validation and batch runs go through
            // it too.
            LicensingServices.CommercialStartup(false);

            // Check if this is a command-line execution for validation reference files
            if (Validator.Process.WantValidationMode(e.Args))
            {
                // Validation mode needs no startup window; the validation UI replaces it before
                // Controller.Startup runs.
                StartUp.Close(); // Close the validation window
                Controller.SetUI(VAValidationUI.Instance);
                Controller.Startup(null);
                // The files opened next look up sections in the shape database, which start-up reads in the background.
                Controller.ShapesLoaded.Wait();
                // Commands must be registered before RunValidation, which opens files through
                // VAActions.Open.
                VAActions.AddCommands();

                Validator.Process.RunValidation(VA.ProductName, VAActions.Open, ".vap");
            }
            // Or use a different UI for command-line execution for batch post-design
            else if (Batch.Wanted(e.Args))
            {
                StartUp.Close();
                Batch.Run(e.Args);
            }
            else // start the UI
            {
                Controller.SetUI(StartUp);
                // Controller.Startup reports through the startup UI while it runs; an Exit result
                // ends the app before any main window exists.
                if (Controller.Startup(e.Args) == IXRARIX.Data.Management.LaunchAction.Exit)
                {
                    Shutdown();
                    return;
                }
                // The startup window closes only after Controller.Startup returns, so its reader
                // stays usable during startup.
                StartUp.Close();

                MainWindow window = new MainWindow();
                MainWindow = window;
                window.Show();
                // A Project change is broadcast after Show so panels such as the find tool build
                // their first view against the loaded project.
                window.BroadcastChangeMessage(new Change(ChangeType.Project));

                LicensingServices.ShowStartupUI(window);
            }
        }

        protected override void OnExit(ExitEventArgs e)
        {
            LicensingServices.OnExit();
        }
        #region Crash reporting

        /// <summary>
        /// Unhandled exception for current dispatcher (UI thread)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnDispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            SendCrashReport(e.Exception);
        }

        /// <summary>
        /// Unhandled exception for main app domain (All threads, especially background)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnUnhandledExceptionEventHandler(object sender, UnhandledExceptionEventArgs e)
        {
            // ExceptionObject may be a non-Exception, in which case null is reported.
            SendCrashReport(e.ExceptionObject as Exception);
        }

        private void SendCrashReport(Exception ex)
        {
            // Detaching first stops a second dispatcher exception raised while reporting from
            // re-entering this method.
            Application.Current.DispatcherUnhandledException -= OnDispatcherUnhandledException;
            // The active view type is logged because the crash report carries only the exception.
            Log.Error($"Crash: Graphic view is {BaseGraphics.ActiveViewType}");
            Controller.ReportCrash(ex);
            // Exits at once with -1; OnExit and licensing cleanup do not run after a crash.
            Environment.Exit(-1);
        }

        #endregion



        private static void SetUI()
        {
            UIAssignment.SetUI();

            //Set Plot and Exporter
            ReportSummary.SetPlotter(PlotInteraction.Plot);
        }
        }
}
