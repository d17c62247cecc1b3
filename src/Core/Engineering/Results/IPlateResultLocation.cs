namespace IXRARIX.Core.Engineering.Results
{
    /// <summary>
    /// All plate results at one point of a plate (a corner, the centroid or an interpolated point).
    /// </summary>
    public interface IPlateResultLocation
    {
        double this[PlateLocalForce force] { get; }

        double this[PlateGlobalForce force] { get; }

        double this[PlateLocalStress stress, PlatePlane plane] { get; }

        double this[PlateGlobalStress stress, PlatePlane plane] { get; }

        double this[PlatePrincipalStress stress, PlatePlane plane] { get; }

        double this[PlateDisplacement displacement] { get; }

        /// <summary>Soil bearing pressure under the point; zero where the plate has no soil springs.</summary>
        double BearingPressure { get; }
    }
}
