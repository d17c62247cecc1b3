using System.Linq;
using System.Printing;
using System.Windows.Controls;

namespace IXRARIX.UI.Utilities
{
    /// <summary>
    /// The printer and page the program prints on: chosen in the page setup, kept for the session
    /// and used by every print (see <see cref="PrintPreview"/>).
    /// </summary>
    public static class Printers
    {
        private static PrintDialog mPageSetup;

        /// <summary>
        /// The printer and page used for printing; the system's default printer until a page setup
        /// is accepted.
        /// </summary>
        public static PrintQueue Queue { get; private set; }

        public static PrintTicket Ticket { get; private set; }

        /// <summary>
        /// True when the machine has at least one printer.
        /// </summary>
        public static bool HavePrinters
        {
            get
            {
                try
                {
                    using (var server = new LocalPrintServer())
                        return server.GetPrintQueues(new[] { EnumeratedPrintQueueTypes.Local, EnumeratedPrintQueueTypes.Connections }).Any();
                }
                catch
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Lets the user choose the printer, paper and orientation; true when accepted. The choice
        /// takes effect with <see cref="UpdatePrinterSettings"/>.
        /// </summary>
        public static bool? ShowPageSetupDialog()
        {
            mPageSetup = new PrintDialog();
            if (Queue != null)
                mPageSetup.PrintQueue = Queue;
            if (Ticket != null)
                mPageSetup.PrintTicket = Ticket;
            return mPageSetup.ShowDialog();
        }

        /// <summary>
        /// Keeps the printer and page of the last accepted page setup for the prints that follow.
        /// </summary>
        public static void UpdatePrinterSettings()
        {
            if (mPageSetup == null)
                return;
            Queue = mPageSetup.PrintQueue;
            Ticket = mPageSetup.PrintTicket;
        }

        /// <summary>
        /// A print dialog set to the kept printer and page.
        /// </summary>
        public static PrintDialog CreatePrintDialog()
        {
            var dialog = new PrintDialog();
            if (Queue != null)
                dialog.PrintQueue = Queue;
            if (Ticket != null)
                dialog.PrintTicket = Ticket;
            return dialog;
        }
    }
}
