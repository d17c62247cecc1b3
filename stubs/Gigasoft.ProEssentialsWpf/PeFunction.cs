// Stand-in for the outside chart control (Gigasoft.ProEssentials), written from its callers: the calls that make
// the chart take up its settings. With no chart image to rebuild, each asks for the control to be drawn again.
namespace Gigasoft.ProEssentials {
    public class PeFunction {
        private readonly PesgoWpf mOwner;

        internal PeFunction(PesgoWpf owner) {
            mOwner = owner;
        }

        public void Reinitialize() {
            mOwner.InvalidateVisual();
        }

        public void ReinitializeResetImage() {
            mOwner.InvalidateVisual();
        }
    }
}
