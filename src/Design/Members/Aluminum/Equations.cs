/*
 * Holds the fixed label texts that the aluminum capacity reports show. The texts are the
 * slenderness ranges, the ADM 2015 sections each capacity comes from, and the symbols of the
 * values behind them. The text a constant holds is what a reader sees. Several constant names cite
 * other section or equation numbers than their texts do, so match a label by its text rather than
 * by its name.
 */
namespace IXRARIX.Design.Members.Aluminum
{
    /// <summary>
    /// The labels ADM2015Eqns reports: the ADM 2015 Specification sections (and equations) a
    /// capacity comes from, the slenderness ranges of the element and column strengths, and the
    /// names of the values behind them.
    /// </summary>
    public static class Equations
    {
        // Slenderness ranges of the element strengths (B.5.4, B.5.5) and the column curve (E.3).
        public const string ADM_B21_Eqn_9 = "λ ≤ λ1";
        /// <summary>
        /// This is a thickness-ratio condition rather than a slenderness range, though it sits in
        /// the same group.
        /// </summary>
        public const string ADM_B21_Eqn_10 = "tmax/tmin > 3";
        public const string ADM_B21_Eqn_11 = "λ1 < λ < λ2";
        public const string ADM_B21_Eqn_13 = "λ ≥ λ2, elastic";
        public const string ADM_B21_Eqn_15 = "λ ≥ λ2, post-buckling";
        /// <summary>
        /// These two add the section number in front of the range, unlike the plain ranges above.
        /// </summary>
        public const string ADM_B21_Eqn_26 = "B.5.5.4, Rb/t ≤ λ1";
        public const string ADM_B21_Eqn_27 = "B.5.5.4, λ1 < Rb/t < λ2";

        // Compression (Chapter E).
        public const string AXIAL_RX = "ADM E.3.1 (strong axis)";
        public const string AXIAL_RY = "ADM E.3.1 (weak axis)";
        public const string TorsionalBuckling = "ADM E.3.2 (torsional)";
        public const string FlexuralTorsionalBuckling = "ADM E.3.2 (flexural-torsional)";
        public const string UnsymmetricFlexuralTorsionalBuckling = "ADM E.3.2 (flexural-torsional, unsymmetric)";
        public const string ElasticBucklingNotApplicable = "ADM E.3.2 (not applicable)";
        /// <summary>
        /// Labels the case where the elastic buckling stress Fe is zero.
        /// </summary>
        public const string ZeroSlendernessCheck = "ADM E.3.2 (Fe = 0)";
        public const string ElasticFlexuralTorsionalBuckling = "ADM E.4.1";
        public const string Pn_LocalBucklingInteraction = "ADM E.5";

        // Flexure (Chapter F).
        public const string Mn_B331 = "ADM F.2.1 (Z·Fcy)";
        /// <summary>
        /// Mn_B333 and Mn_B334 differ only by the stress: Fty in tension, Fcy in compression.
        /// </summary>
        public const string Mn_B333 = "ADM F.2.1 (1.5·S·Fty)";
        public const string Mn_B334 = "ADM F.2.1 (1.5·S·Fcy)";
        public const string Mn_Rupture = "ADM F.2.2";
        public const string Mn_LB = "ADM F.3.1";
        public const string Mn_B336 = "ADM F.3.2";
        /// <summary>
        /// This text, and those of Mn_B322_Eqn_34, Mn_B323_Eqn_35, Mn_B6_Eqn_49 and
        /// Mn_BB6_Eqn_50_51, has no "ADM" prefix, so it shows as a bare section number.
        /// </summary>
        public const string Mn_B322_Eqn_30 = "F.4.2.5";
        public const string Mn_B322_Eqn_31 = "ADM F.4.3";
        public const string Mn_B322_Eqn_32 = "ADM F.4 (λ < Cc)";
        public const string Mn_B322_Eqn_33 = "ADM F.4 (λ ≥ Cc)";
        public const string Mn_B322_Eqn_34 = "F.4.2.3";
        public const string Mn_B323_Eqn_35 = "F.4.2.4";
        public const string Tn_B621_Eqn_42 = "ADM F.5 (local buckling)";
        public const string Tn_B621_Eqn_43 = "ADM F.5 (yielding)";
        public const string Mn_BB6_Eqn_52 = "ADM F.5 (lateral-torsional buckling)";
        public const string Mn_B6_Eqn_49 = "F.5, equal legs";
        public const string Mn_BB6_Eqn_50_51 = "F.5, unequal legs";

        // Shear (Chapter G): {0} is 2 for elements supported on both edges, 3 on one edge; {1}
        // is 1 away from welds, 2 heat-affected (no kt).
        public const string Vn_B41_Format = "ADM G.{0} (rupture, case {1})";
        /// <summary>
        /// Each pair below differs only by the welded note, which marks a heat-affected result.
        /// </summary>
        public const string Vn_B42_1 = "ADM G.2 (rupture)";
        public const string Vn_B42_2 = "ADM G.2 (rupture, welded)";
        public const string Vn_B421_1 = "ADM G (Fv·Av)";
        public const string Vn_B421_2 = "ADM G (Fv·Av, welded)";
        public const string Vn_B43_1 = "ADM G.5 (rupture, welded)";
        public const string Vn_B43_2 = "ADM G.5 (rupture)";
        public const string Vn_B44_1 = "ADM G.6 (rupture, welded)";
        public const string Vn_B44_2 = "ADM G.6 (rupture)";
        public const string Vn_Circle = "ADM G.6 (Fsy·A)";
        public const string Vn_Rectangle = "ADM G.6 (2/3·Fs·A)";

        // Torsion (H.3).
        public const string Tn_B511 = "ADM H.3 (open shapes, Fs·J/t)";
        public const string Tn_B513_B51 = "ADM H.3 (rectangular tubes, Fs·C)";
        public const string Tn_B52_2 = "ADM H.3 (round tubes, Fs·J/c)";
        public const string Tn_B55_Eqn_38 = "ADM H.3 (rods, rupture, welded)";
        public const string Tn_B55_Eqn_39 = "ADM H.3 (rods, rupture)";
        /// <summary>
        /// Yielding of rods has a plain label and a welded label, like the rupture labels above.
        /// </summary>
        public const string Tn_Circle = "ADM H.3 (rods, yielding)";
        public const string Tn_Circle_HeatAffected = "ADM H.3 (rods, yielding, welded)";

        // Values behind the capacities.
        public const string B1 = "β";
        /// <summary>
        /// Cc and Cc_Bending hold the same text, so a report cannot tell them apart by label.
        /// </summary>
        public const string Cc = "Cc";
        public const string Cc_Bending = "Cc";
        public const string Ct = "C (torsion)";
        public const string Fc = "Fc ";
        /// <summary>
        /// This constant shows as "Fb", and Fm1 below shows as "Ff"; the text, not the name, is
        /// what reports print.
        /// </summary>
        public const string Fcr = "Fb";
        public const string Fcy = "Fcy";
        public const string Fe = "Fe";
        public const string Fm1 = "Ff";
        /// <summary>
        /// Fsu, Fsu_Torsion and ShearRupture all show "Fsu".
        /// </summary>
        public const string Fsu = "Fsu";
        public const string Fsu_Torsion = "Fsu";
        public const string Fty = "Fty";
        public const string FvBuckling = "Fs";
        /// <summary>
        /// Lambda and Lambda_Eqn both show "λ", and Me and Me_Eqn both show "Me".
        /// </summary>
        public const string Lambda = "λ";
        public const string Lambda1 = "λ1";
        public const string Lambda_Eqn = "λ";
        public const string Me = "Me";
        public const string Me_Eqn = "Me";
        public const string Mnp = "Mnp";
        public const string My = "My";
        public const string ShearRupture = "Fsu";
        public const string ShearYield = "Fsy";
        public const string Sxc = "Sxc";
        public const string U = "U";
    }
}
