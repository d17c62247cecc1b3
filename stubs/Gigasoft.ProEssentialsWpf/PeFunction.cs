// Stand-in for the outside chart control (Gigasoft.ProEssentials), written from its callers: the calls that make
// the chart take up its settings. With no chart image to rebuild, each asks for the control to be drawn again.
namespace Gigasoft.ProEssentials {
    public class PeFunction {
        private readonly PesgoWpf mOwner;

        internal PeFunction(PesgoWpf owner) {
            mOwner = owner;
        }

        /// <summary>
        /// Puts every setting and data value of the chart back to its default.
        /// </summary>
        public void Reset() {
            mOwner.ResetSettings();
        }

        public void Reinitialize() {
            mOwner.InvalidateVisual();
        }

        public void ReinitializeResetImage() {
            mOwner.InvalidateVisual();
        }

        /// <summary>
        /// Shows the customisation dialog for the chart; true when the user accepted changes, which are then in the
        /// chart's settings.
        /// </summary>
        public bool ShowCustomizeDialog() {
            bool accepted = new PeCustomizeDialog(mOwner).ShowDialog() == true;
            if (accepted)
                mOwner.InvalidateVisual();
            return accepted;
        }
    }
}
