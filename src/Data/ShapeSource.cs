using System.ComponentModel;

namespace IXRARIX.Data
{
    /// <summary>
    /// Where a member's cross section comes from. The descriptions are the display names
    /// (<see cref="ShapeSourceExtensions.Name"/>), so that text.Parse&lt;ShapeSource&gt;() reads them back.
    /// </summary>
    public enum ShapeSource
    {
        [Description("Database Shape")]
        DatabaseShape,
        [Description("Parametric Shape")]
        StandardParametric,
        [Description("Custom Blob")]
        CustomBlob,
        [Description("Rigid Link")]
        RigidLink
    }
}
