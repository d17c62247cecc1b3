using System;

namespace IXRARIX.Data.Materials
{
    /// <summary>
    /// A normal-weight concrete, known by its 28-day compressive strength f'c (ksi).
    /// </summary>
    public class Concrete : Material
    {
        /// <summary>
        /// A concrete of strength fc (ksi) with the usual normal-weight properties; E follows
        /// ACI 318 (57000 sqrt(f'c) in psi).
        /// </summary>
        public Concrete(string shortName, double fc)
            : this(shortName, fc, ModulusFor(fc), 0.2, 0.150 / 1728, 5.5e-6)
        {
        }

        public Concrete(string shortName, double fc, double e, double nu, double gamma, double alpha)
            : base("Concrete\\" + shortName, shortName, e, nu, gamma, alpha)
        {
            Fc = fc;
        }

        /// <summary>
        /// The 28-day compressive strength (ksi).
        /// </summary>
        public double Fc { get; }

        /// <summary>
        /// The ACI 318 modulus (ksi) of a normal-weight concrete of strength fc (ksi).
        /// </summary>
        public static double ModulusFor(double fc) => 57 * Math.Sqrt(fc * 1000);

        /// <summary>
        /// The strength (ksi) whose ACI 318 modulus is e (ksi): the inverse of <see cref="ModulusFor"/>,
        /// for library entries that give only E.
        /// </summary>
        public static double StrengthFor(double e) => Math.Pow(e / 57, 2) / 1000;

        /// <summary>
        /// 4 ksi concrete, the program's default for plates and slabs.
        /// </summary>
        public static Concrete Default { get; } = new Concrete("4 ksi", 4);
    }
}
