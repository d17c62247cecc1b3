namespace IXRARIX.Design.Members.Aluminum
{
    /// <summary>
    /// The labels ADM2015Spec reports: the ADM 2015 Specification equations of its own checks,
    /// the names of the values behind them and its warning.
    /// </summary>
    public static class Strings
    {
        public const string ADM2015_Tension_Compression = "ADM D.2-1";
        public const string ADM2015_Tension_Tension = "ADM D.2-2";

        public const string A = "A";
        public const string Fty = "Fty";
        public const string Ftu = "Ftu";
        public const string LambdaT = "kt";
        public const string SafetyFactor = "Ω";
        public const string ReductionFactor = "φ";

        public const string Fx = "Axial";
        public const string Mz = "Strong bending";
        public const string My = "Weak bending";
        public const string Vyz = "Shear";
        public const string T = "Torsion";

        public const string Warning_EulerTorsionalBuckling = "Torsional (Euler) buckling of open sections and solid rectangles is not checked.";
    }
}
