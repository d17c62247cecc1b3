using System;
using System.Collections.Generic;
using System.ComponentModel;
using IXRARIX.Core.Utility;

namespace IXRARIX.Design.Members.Steel
{
    /// <summary>
    /// The choices of the steel design parameters, for the grid's drop-downs. The Description of
    /// each value is the name shown; values are saved by number, so they keep their order.
    /// </summary>
    public static class SteelParameterEnums
    {
        public static IEnumerable<ConcreteWeight> ConcreteWeights => EnumHelpers.EnumerateEnum<ConcreteWeight>();

        public static IEnumerable<MetalDeck> MetalDecks => EnumHelpers.EnumerateEnum<MetalDeck>();

        public static IEnumerable<TorsionBC> TorsionBCs => EnumHelpers.EnumerateEnum<TorsionBC>();

        public static IEnumerable<SeismicCompact2005> SeismicCompact2005Types => EnumHelpers.EnumerateEnum<SeismicCompact2005>();

        public static IEnumerable<SeismicDuctility2010> SeismicDuctilityTypes => EnumHelpers.EnumerateEnum<SeismicDuctility2010>();

        public static IEnumerable<CompositeConstructionType> CompositeConstructionTypes => EnumHelpers.EnumerateEnum<CompositeConstructionType>();

        public static string Name(Enum value) => value.GetNiceName();
    }

    /// <summary>
    /// The slab concrete's unit weight; lightweight concrete lowers the stud strengths.
    /// </summary>
    public enum ConcreteWeight
    {
        [Description("Normal Weight")] NormalWeight,
        [Description("Lightweight")] Lightweight
    }

    /// <summary>
    /// Whether a composite slab sits on a metal deck, and the ribs' direction to the beam.
    /// </summary>
    public enum MetalDeck
    {
        [Description("None")] None,
        [Description("Perpendicular to Beam")] Perpendicular,
        [Description("Parallel to Beam")] Parallel
    }

    /// <summary>
    /// The warping restraint at a member end, for the torsion checks (twist is restrained in both).
    /// </summary>
    public enum TorsionBC
    {
        [Description("Pinned (Warping Free)")] Pinned,
        [Description("Fixed (Warping Restrained)")] Fixed
    }

    /// <summary>
    /// The compactness limits of the AISC 341-05 seismic provisions a section must meet.
    /// </summary>
    public enum SeismicCompact2005
    {
        [Description("Not Required")] None,
        [Description("Seismically Compact")] SeismicallyCompact,
        [Description("Special Moment Frame")] SpecialMomentFrame,
        [Description("Buckling-Restrained Braced Frame")] BucklingRestrainedBracedFrame
    }

    /// <summary>
    /// The member ductility class of the AISC 341-10 (and later) seismic provisions.
    /// </summary>
    public enum SeismicDuctility2010
    {
        [Description("Non-Seismic")] NonSeismic,
        [Description("Moderately Ductile")] ModeratelyDuctile,
        [Description("Highly Ductile")] HighlyDuctile
    }

    /// <summary>
    /// How a composite beam is built, which sets its pre-composite demands.
    /// </summary>
    public enum CompositeConstructionType
    {
        [Description("Shored")] ShoredLateralBracing,
        [Description("Unshored (Approximate)")] UnshoredApproximate,
        [Description("Unshored (Defined Loads)")] UnshoredDefinedLoads
    }
}
