namespace IXRARIX.Core.Properties
{
    /// <summary>
    /// The engineering library's message strings.
    /// </summary>
    public static class Resources
    {
        /// <summary>
        /// For a switch over an enum that meets a value it has no case for.
        /// </summary>
        public static string AddedANewEnumValue => "A new enum value was added without a case to handle it.";

        // Aluminum design (ADM2015Eqns): assertions, and the names of the values behind a capacity.
        public static string CbIsZero => "Cb is zero.";
        public static string RyIsZero => "ry is zero.";
        public static string PrincipalShearCenterRequired => "The shear centre on the principal axes is required for an unsymmetric section.";
        public static string UnsupportedShearBucklingShape => "Shear buckling is not worked out for solid rectangles and circles.";
        public static string PlasticSectionModulus => "Plastic section modulus";
        public static string SectionModulusForCompression => "Section modulus for compression";
        public static string SectionModulusForTension => "Section modulus for tension";
        public static string UltimateShearStress => "Ultimate shear stress";
        public static string ShearYieldStress => "Shear yield stress";
        public static string WebOrFlangeShearArea => "Web or flange shear area";
        public static string ClearSpanBetweenIntermediateLateralSupportsWorkPoints => "Clear span between intermediate lateral supports or work points";
        public static string WarpingConstant => "Warping constant";
    }
}
