namespace IXRARIX.VisualAnalysis.Data.Loads
{
    /// <summary>
    /// The kind of a plate load: a uniform pressure, a pressure varying linearly along a global
    /// axis, a pressure given at each corner node (LinearMesh), a hydrostatic pressure, a
    /// temperature change or a temperature gradient through the thickness.
    /// </summary>
    public enum PlateLoadType
    {
        Uniform,
        Linear,
        LinearMesh,
        Hydrostatic,
        TemperatureChange,
        ThermalGradient
    }
}
