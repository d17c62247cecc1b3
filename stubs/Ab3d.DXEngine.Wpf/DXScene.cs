// Part of the stand-in for the outside DirectX renderer (Ab3d.DXEngine), written from its callers.
namespace Ab3d.DirectX
{
    /// <summary>The DirectX scene of a DXViewportView and the camera it renders with.</summary>
    public class DXScene
    {
        public DXScene(ICamera camera)
        {
            Camera = camera;
        }

        public ICamera Camera { get; }
    }

    /// <summary>A renderer camera that recomputes its matrices on Update.</summary>
    public interface ICamera
    {
        /// <summary>Recomputes the camera's matrices (always, or only when its settings have changed).</summary>
        void Update(bool forceMatrixRefresh);
    }
}
