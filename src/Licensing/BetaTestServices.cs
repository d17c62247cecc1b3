/*
 * Runs the beta-test flow. Startup must be called first, because it fills the static fields that
 * every other method reads: the build number, expiry, portal switch, licensee details and a
 * project-path callback. ShowBetaTestUI collects the engineer's name and email, registers with the
 * beta server and shows the welcome page. If the user accepts, it opens a reminder window wired to
 * SubmitBetaTestFeedback. Feedback is posted as a form, and the positive upload id the server
 * returns leads to follow-up uploads of a screenshot and the project file. Every request carries a
 * token from BuildToken, and server replies are checked against the literal "How".
 */
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Text;
using System;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows;
using IXRARIX.Core.Licensing;
using IXRARIX.Core.Utility;
using IXRARIX.UI.Dialogs;
using IXRARIX.UI.Utilities;

namespace IXRARIX.Licensing
{
    internal static class BetaTestServices
    {
        private static string Engineer;
        private static string Email;
        private static int UserID;
        private static DateTime BetaExpires;
        /// <summary>
        /// -1 means Startup has not run, and ShowBetaTestUI does nothing while the value stays
        /// negative.
        /// </summary>
        private static int BetaBuild = -1;
        private static IXRARIXProduct GeneralProduct;
        private static bool UseBetaWebPortal;
        private static string HomeServer = "https://beta.example/";
        /// <summary>
        /// When this is null, the reminder window is told a project cannot be sent, and
        /// SendExtraInformation skips the project upload.
        /// </summary>
        private static Func<string> GetProjectFilePath;

        /// <summary>
        /// Copies the caller's settings and the licensee's engineer, email and license id into the
        /// static fields.
        /// </summary>
        internal static void Startup(int betaBuild, DateTime betaExpires, bool useBetaWebPortal, Func<string> getProjectFilePath)
        {
            BetaBuild = betaBuild;
            BetaExpires = betaExpires;
            GeneralProduct = Product.Information.P;
            UseBetaWebPortal = useBetaWebPortal;
            Email = LicenseeInformation.Email;
            Engineer = LicenseeInformation.Engineer;
            UserID = LicenseeInformation.LicenseID;
            GetProjectFilePath = getProjectFilePath;
        }

        public static void ShowBetaTestUI( Window owner )
        {
            if (BetaBuild < 0)
                return;

            if (!UseBetaWebPortal)
                return;

            // The || short-circuits, so the server is contacted only after the user has supplied
            // details. Either failure ends the process with exit code 0.
            if (PromptUserForBetaTestInfo() == false || SaveLogToHomeServer() == false)
                Environment.Exit( 0 );

            // The welcome URL carries the URL-encoded name and email, the product id, the build
            // and a token hashed over engineer, email and product id.
            var url = new StringBuilder();
            url.Append( HomeServer + "welcome" );
            url.AppendFormat( "?engineer={0}", WebUtility.UrlEncode( Engineer ) );
            url.AppendFormat( "&email={0}", WebUtility.UrlEncode( Email ) );
            url.AppendFormat( "&id={0}", (int)Product.Information.P );
            url.AppendFormat( "&build={0}", BetaBuild );
            url.AppendFormat( "&token={0}", BuildToken( Engineer, Email, (int)Product.Information.P ) );

            // Any result other than true, including null from a dialog closed without a choice,
            // falls through to the "period has ended" message and exit.
            bool? result = new BetaTestWelcomeDialog( url.ToString(), BetaExpires ) { Owner = owner }.ShowDialog();

            if (result == true)
            {
                // Show, not ShowDialog, so the reminder window is modeless. Its callback sends
                // feedback through SubmitBetaTestFeedback.
                var reminderWindow = new BetaTestReminderWindow( owner, GetProjectFilePath != null, SubmitBetaTestFeedback );

                reminderWindow.Show();
                return;
            }

            MessageBox.Show( "Beta test period has ended.", Product.Information.Name, MessageBoxButton.OK, MessageBoxImage.Hand );
            Environment.Exit( 0 );
        }

        /// <summary>
        /// Returns true only when the server answers with a positive integer id and the extra
        /// uploads finish without throwing. A network error, a reply of zero or less, or an
        /// exception from SendExtraInformation all end in false.
        /// </summary>
        internal static bool SubmitBetaTestFeedback( int featureArea, int reportType, string customerMessage, bool sendProject, bool sendGraphics )
        {
            try
            {
                var url = HomeServer + "uploadLog";

                var paramList = new NameValueCollection();

                paramList.Add( "email", Email );
                paramList.Add( "id", $"{((int)GeneralProduct)}" );
                paramList.Add( "build", $"{BetaBuild}" );
                paramList.Add( "featureArea", $"{featureArea}" );
                paramList.Add( "reportType", $"{reportType}" );
                paramList.Add( "comments", customerMessage );
                // This token hashes the comment text in place of the engineer name, so its value
                // differs for each message.
                paramList.Add( "token", BuildToken( customerMessage, Email, (int)GeneralProduct ) );

#pragma warning disable SYSLIB0014 // Type or member is obsolete
                using (var client = new WebClient())
                {
                    var response = client.UploadValues( url, "POST", paramList );

                    // The whole reply body is parsed with atoi, and the resulting id keys the
                    // screenshot and project uploads.
                    var id = Encoding.UTF8.GetString( response ).atoi();
                    if (id > 0)
                    {
                        SendExtraInformation( id, sendProject, sendGraphics );
                        return true;
                    }
                }
#pragma warning restore SYSLIB0014 // Type or member is obsolete
            }
            catch
            {
            }

            return false;
        }
        /// <summary>
        /// Prompt user with dialog to enter Engineer name and valid work email address
        /// </summary>
        private static bool PromptUserForBetaTestInfo()
        {
            var reg = new SimpleRegistry( @"Software\IESVE", SimpleRegistry.Base.HKCU );

            // Values already set by Startup win, and the registry under HKCU Software\IESVE fills
            // in only missing ones.
            var engineer = Engineer ?? reg.GetString( "EngineerName" );
            var email = Email ?? reg.GetString( "EmailAddress" );

            // The dialog opens pre-filled only when either value is null or empty. Cancelling
            // returns false, which makes ShowBetaTestUI exit.
            if (string.IsNullOrEmpty( engineer ) || string.IsNullOrEmpty( email ))
            {
                var form = new BetaTestUserDialog( Product.Information.P, engineer, email );
                bool? result = form.ShowDialog();
                if (result == true)
                {
                    Engineer = form.Engineer;
                    reg.SetString( "EngineerName", form.Engineer );
                    // The email is lowercased before it is kept both in memory and in the
                    // registry.
                    Email = form.Email.ToLower();
                    reg.SetString( "EmailAddress", form.Email.ToLower() );
                }
                else
                    return false;
            }

            return true;
        }

        internal static string BuildToken( string s1, string email, int id )
        {
            return $"{s1}|{email}|{id}".MD5Hash();
        }

        private static void SendExtraInformation( int uploadID, bool sendProject, bool sendGraphics )
        {
            using (var client = new WebClient())
            {
                // The id and token go in the query string, so both file uploads below send them.
                client.QueryString = new NameValueCollection();
                client.QueryString.Add( "id", uploadID.ToString() );
                client.QueryString.Add( "token", BuildToken( "TOKEN_PHRASE_PLACEHOLDER", "AB3D", uploadID ) );

                // Send graphic snapshot
                if (sendGraphics)
                {
                    var imagePath = GrabScreenShot();
                    if (imagePath != null && File.Exists( imagePath ))
                    {
                        var response = client.UploadFile( HomeServer + "upload", imagePath );
                        var message = Encoding.UTF8.GetString( response );
                        // Any reply other than "How" is shown to the user as-is. Exceptions are
                        // not caught here and propagate to SubmitBetaTestFeedback.
                        if (message != "How")
                            MessageBox.Show( message );
                    }
                }

                // Send project file
                if (sendProject && GetProjectFilePath != null)
                {
                    var projectFilePath = GetProjectFilePath();
                    // The callback may return null or a path that no longer exists, and either
                    // case skips the upload.
                    if (projectFilePath != null && File.Exists( projectFilePath ))
                    {
                        var response = client.UploadFile( HomeServer + "upload", projectFilePath );
                        var message = Encoding.UTF8.GetString( response );
                        if (message != "How")
                            MessageBox.Show( message );
                    }
                }
            }
        }

        /// <summary>
        /// Renders the main window at 96 DPI into a PNG temp file and returns its path, or returns
        /// null if any step throws.
        /// </summary>
        private static string GrabScreenShot()
        {
            try
            {
                var window = Application.Current.MainWindow;
                var windowBounds = VisualTreeHelper.GetDescendantBounds( window );

                // The bounds are truncated to whole pixels, so 800.6 by 600.4 gives an 800 by 600
                // bitmap.
                var renderTargetBitmap = new RenderTargetBitmap( (int)windowBounds.Width, (int)windowBounds.Height, 96, 96, PixelFormats.Pbgra32 );
                var drawingVisual = new DrawingVisual();

                using (var drawingContext = drawingVisual.RenderOpen())
                {
                    var visualBrush = new VisualBrush( window );
                    // The window is painted through a VisualBrush into a rectangle of its bounds'
                    // size anchored at the origin, and that drawing is what gets rendered.
                    drawingContext.DrawRectangle( visualBrush, null, new Rect( new Point(), windowBounds.Size ) );
                }

                renderTargetBitmap.Render( drawingVisual );

                var pngBitmapEncoder = new PngBitmapEncoder();
                pngBitmapEncoder.Frames.Add( BitmapFrame.Create( renderTargetBitmap ) );

                // Generate a random file path for the graphics export.
                var filepath = DataFolders.GetTempFile( "png" );

                using (var F = File.Create( filepath ))
                    pngBitmapEncoder.Save( F );

                return filepath;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Registers the user with the server. Returns true only on a "How" reply. Otherwise it
        /// shows the reply, or the default text with any exception message appended, and returns
        /// false.
        /// </summary>
        private static bool SaveLogToHomeServer()
        {
            string message = "Unable to contact the beta test server.";

            try
            {
                var url = HomeServer + "update";

                var nv = new NameValueCollection();
                nv.Add( "engineer", Engineer );
                nv.Add( "email", Email );
                nv.Add( "uid", UserID.ToString() );
                nv.Add( "id", $"{(int)Product.Information.P}" );
                // Unlike the welcome URL token, this one hashes the license id rather than the
                // product id.
                var token = BuildToken( Engineer, Email, UserID );
                nv.Add( "token", token );

                using (var client = new WebClient())
                {
                    var version = client.UploadValues( url, "POST", nv );

                    var reply = Encoding.UTF8.GetString( version );
                    if (reply == "How") // if website returns a valid message
                        return true;

                    if (!string.IsNullOrEmpty( reply ))
                        message = reply;
                }
            }
            catch (Exception e)
            {
                message = message + "\n\n" + e.Message; // error
            }

            MessageBox.Show( message, Product.Information.Name, MessageBoxButton.OK, MessageBoxImage.Hand );
            return false;
        }
    }
}
