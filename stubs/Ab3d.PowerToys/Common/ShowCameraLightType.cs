// Part of the stand-in for the outside 3D toolkit (Ab3d.PowerToys), written from its callers.
namespace Ab3d.Common.Cameras
{
    /// <summary>When a camera adds a directional light that follows it.</summary>
    public enum ShowCameraLightType
    {
        /// <summary>Only when the scene has no light of its own.</summary>
        Auto,
        Always,
        Never
    }
}
