/*
 * Bundles the load-case availability flags and a rebar-size choice into fixed criteria objects,
 * maps each MemberDesignType to its ParametersBuilder, and stores builders in a binary stream.
 * Write frames the data as a marker constant, the design type as a 16-bit value, the builder's own
 * payload, then the marker again. Read consumes the same sequence in the same order: it checks the
 * marker, rebuilds an empty builder through Create, lets the builder read its fields, and checks
 * the version once more. Name supplies display text and must cover the same enum values as Create.
 */
using System;
using System.Collections.Generic;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Interfaces;
using System.IO;

namespace IXRARIX.Design.Members
{
    public class DesignParameterCriteria
    {
        /// <summary>
        /// Pairs the all-false LoadCaseSummary.Default with US rebar sizes (false); Read builds
        /// every restored builder with this, because Write stores no criteria.
        /// </summary>
        private static readonly DesignParameterCriteria mDefault = new DesignParameterCriteria(LoadCaseSummary.Default, false);
        private readonly LoadCaseSummary mCaseSummary;
        private readonly bool mUseMetricRebar;

        public static DesignParameterCriteria Default { get { return mDefault; } }

        public DesignParameterCriteria(LoadCaseSummary caseSummary, bool useMetricRebar)
        {
            // CaseSummary is handed straight to five of the builders in Create, so a missing
            // summary would only surface later.
            Debugging.AssertObject(caseSummary, "caseSummary sent to DesignParameterCriteria");

            mCaseSummary = caseSummary;
            mUseMetricRebar = useMetricRebar;
        }

        //
        // Summary of what is available in the current file
        //
        public LoadCaseSummary CaseSummary { get { return mCaseSummary; } }

        //
        // Should design checks show Metric Rebar sizes (25mm, 30mm, etc) or US Rebar sizes (#5, #6,...)
        //
        public bool UseMetricRebar { get { return mUseMetricRebar; } }
    }

    public class LoadCaseSummary
    {
        /// <summary>
        /// With every flag false, both LRFDDesignMakesSense and ASDDesignMakesSense come out true,
        /// e.g. LRFD is false || !false = true, so no method is ruled out.
        /// </summary>
        private static readonly LoadCaseSummary mDefault = new LoadCaseSummary(false, false, false, false);
        private readonly bool mHaveStrengthResults;
        private readonly bool mHaveAllowableResults;
        private readonly bool mHaveStrengthLoads;
        private readonly bool mHaveAllowableLoads;

        public static LoadCaseSummary Default { get { return mDefault; } }

        public LoadCaseSummary(bool haveStrengthResults, bool haveAllowableResults, bool haveStrengthLoads, bool haveAllowableLoads)
        {
            mHaveStrengthResults = haveStrengthResults;
            mHaveAllowableResults = haveAllowableResults;
            mHaveStrengthLoads = haveStrengthLoads;
            mHaveAllowableLoads = haveAllowableLoads;
        }

        public bool HaveStrengthResults { get { return mHaveStrengthResults; } }
        public bool HaveAllowableResults { get { return mHaveAllowableResults; } }

        // For a design, we need to know what the steel code combinations were
        public bool HaveStrengthLoads { get { return mHaveStrengthLoads; } }
        /// <summary>
        /// Example: with only allowable loads and nothing else, LRFDDesignMakesSense is false ||
        /// !true = false while ASDDesignMakesSense is false || !false = true.
        /// </summary>
        public bool HaveAllowableLoads { get { return mHaveAllowableLoads; } }

        //
        // If we have strength results or if we don't have allowable loads,
        // then LRFD design makes sense 
        //
        public bool LRFDDesignMakesSense { get { return HaveStrengthResults || !HaveAllowableLoads; } }

        //
        // If we have allowable results or if we don't have strength loads,
        // then ASD design makes sense 
        //
        public bool ASDDesignMakesSense { get { return HaveAllowableResults || !HaveStrengthLoads; } }
    }

    public static class ParameterFactory
    {
        //
        // Get all the available design types in design module
        //
        static Lazy<IReadOnlyList<MemberDesignType>> mTypes = EnumHelpers.BuildLazyCollection<MemberDesignType>(true);

        /// <summary>
        /// Both concrete types share one builder class, and the boolean tells them apart (true for
        /// column). Only the concrete builders receive the whole criteria, including the rebar
        /// flag; the rest get just CaseSummary. Any unlisted enum value throws, so a new design
        /// type needs a case here and in Name.
        /// </summary>
        public static ParametersBuilder Create(DesignParameterCriteria criteria, MemberDesignType designType)
        {
            switch (designType)
            {
                case MemberDesignType.ConcreteColumn: return new Concrete.ConcreteParametersBuilder(criteria, true);
                case MemberDesignType.ConcreteBeam:   return new Concrete.ConcreteParametersBuilder(criteria, false);
                case MemberDesignType.Generic:        return new Generic.GenericParameters.Builder(criteria.CaseSummary);
                case MemberDesignType.ColdForm:       return new CFS.CFSParameters.Builder(criteria.CaseSummary);
                case MemberDesignType.Wood:           return new Wood.WoodParameters.Builder(criteria.CaseSummary);
                case MemberDesignType.Steel:          return new Steel.SteelParameters.Builder(criteria.CaseSummary);
                case MemberDesignType.Aluminum:       return new Aluminum.AluminumParameters.Builder(criteria.CaseSummary);
                default: throw new IXRARIXException("designType type not recognized");
            }
        }

        /// <summary>
        /// The field order must mirror Read exactly. The type is cast to short, so enum values must
        /// fit in 16 bits. The marker on both sides lets the reader detect a builder payload of the
        /// wrong length.
        /// </summary>
        public static void Write(BinaryWriter stream, ParametersBuilder builder)
        {
            stream.Write(20180515);
            stream.Write((short)builder.DesignType);
            builder.Write(stream);
            stream.Write(20180515);
        }

        public static ParametersBuilder Read(BinaryReader stream, IReadReference project)
        {
            // The returned version is kept so it can be checked again against the trailing marker
            // after the builder has read its payload.
            int version = ReadFile.CheckVersion(stream, "ParameterFactory", 20180515);

            MemberDesignType memberDesignType = (MemberDesignType)stream.ReadInt16();

            // The builder starts from Default criteria, so its CaseSummary is all false whatever
            // the file contains; its stored settings come only from the Read call that follows.
            ParametersBuilder newBuilder = ParameterFactory.Create(DesignParameterCriteria.Default, memberDesignType);
            newBuilder.Read(stream, project);

            ReadFile.DoubleCheckVersion(stream, version);

            return newBuilder;
        }

        /// <summary>
        /// The list is built on the first access through Lazy and then shared by all later callers.
        /// </summary>
        public static IReadOnlyList<MemberDesignType> Types { get { return mTypes.Value; } }

        /// <summary>
        /// Throws for any value without a case, so this switch has to be kept in step with Create.
        /// </summary>
        public static string Name(this MemberDesignType type)
        {
            switch (type)
            {
                case MemberDesignType.ConcreteColumn: return "Concrete Column";
                case MemberDesignType.ConcreteBeam: return "Concrete Beam";
                case MemberDesignType.Generic: return "Generic";
                case MemberDesignType.ColdForm: return "Cold Form Steel";
                case MemberDesignType.Wood: return "Wood";
                case MemberDesignType.Steel: return "Steel";
                case MemberDesignType.Aluminum: return "Aluminum";
                default: throw new IXRARIXException("Add a new MemberDesignType?");
            }
        }
    }
}
