using System.IO;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;

namespace IXRARIX.Design.Members.CFS
{
    /// <summary>
    /// Cold-formed steel design: the specification and the AISI S100 options on top of the
    /// parameters every code shares.
    /// </summary>
    public static class CFSParameters
    {
        public class Builder : ParametersBuilder
        {
            private const int Version = 20180515;

            /// <summary>
            /// The 2016 edition, by LRFD when the load cases allow it and else by ASD.
            /// </summary>
            public Builder(LoadCaseSummary caseSummary)
            {
                Debugging.AssertObject(caseSummary, "caseSummary sent to CFSParameters.Builder");

                Specification = caseSummary.LRFDDesignMakesSense ? ColdFormCodes.Specification.AISI_S100_16_LRFD : ColdFormCodes.Specification.AISI_S100_16_ASD;
            }

            public Builder(Builder other) : base(other)
            {
                Specification = other.Specification;
                AllowColdWorkIncrease = other.AllowColdWorkIncrease;
                BracedFlange = other.BracedFlange;
                R = other.R;
                Kf = other.Kf;
                ElasticBuckling = other.ElasticBuckling;
                Cbz = other.Cbz;
                Cby = other.Cby;
                Cmz = other.Cmz;
                Cmy = other.Cmy;
            }

            public override MemberDesignType DesignType => MemberDesignType.ColdForm;

            public override string SpecificationName => ColdFormCodes.Name(Specification);

            public override SpecificationLevel SpecLevel => SpecificationName.EndsWith("ASD") ? SpecificationLevel.Allowable : SpecificationLevel.Strength;

            public ColdFormCodes.Specification Specification { get; set; }

            /// <summary>
            /// Use the increased yield strength of cold work of forming (AISI S100 A3.3.2).
            /// </summary>
            public bool AllowColdWorkIncrease { get; set; }

            public ColdFormCodes.BracedFlange BracedFlange { get; set; } = ColdFormCodes.BracedFlange.None;

            /// <summary>
            /// The reduction factor R of a beam with one flange fastened to deck or sheathing
            /// (AISI S100 I6.2.1); 0.4, the lowest value of its table, until the user sets it.
            /// </summary>
            public double R { get; set; } = 0.4;

            /// <summary>
            /// K-Phi, the rotational stiffness the fastened system gives the braced flange (a
            /// moment per radian per unit length, so a force); 0 is conservative.
            /// </summary>
            public double Kf { get; set; }

            /// <summary>
            /// Global buckling by elastic buckling analysis rather than the specification's
            /// equations.
            /// </summary>
            public bool ElasticBuckling { get; set; }

            /// <summary>
            /// Overrides of the bending (Cb) and moment (Cm) coefficients; null for calculated.
            /// </summary>
            public double? Cbz { get; set; }

            public double? Cby { get; set; }

            public double? Cmz { get; set; }

            public double? Cmy { get; set; }

            public override void Write(BinaryWriter stream)
            {
                base.Write(stream);
                stream.Write(Version);
                stream.Write((int)Specification);
                stream.Write(AllowColdWorkIncrease);
                stream.Write((int)BracedFlange);
                stream.Write(R);
                stream.Write(Kf);
                stream.Write(ElasticBuckling);
                stream.WriteOptional(Cbz);
                stream.WriteOptional(Cby);
                stream.WriteOptional(Cmz);
                stream.WriteOptional(Cmy);
                stream.Write(Version);
            }

            public override void Read(BinaryReader stream, IReadReference project)
            {
                base.Read(stream, project);
                int version = ReadFile.CheckVersion(stream, "CFSParameters", Version);
                Specification = (ColdFormCodes.Specification)stream.ReadInt32();
                AllowColdWorkIncrease = stream.ReadBoolean();
                BracedFlange = (ColdFormCodes.BracedFlange)stream.ReadInt32();
                R = stream.ReadDouble();
                Kf = stream.ReadDouble();
                ElasticBuckling = stream.ReadBoolean();
                Cbz = stream.ReadOptional();
                Cby = stream.ReadOptional();
                Cmz = stream.ReadOptional();
                Cmy = stream.ReadOptional();
                ReadFile.DoubleCheckVersion(stream, version);
            }
        }
    }
}
