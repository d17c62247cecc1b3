using System.IO;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;

namespace IXRARIX.Design.Members.Wood
{
  /// <summary>
  /// Wood design: the specification and the NDS options on top of the parameters every code
  /// shares.
  /// </summary>
  public static class WoodParameters
  {
    public class Builder : ParametersBuilder
    {
      private const int Version = 20180515;

      /// <summary>
      /// The 2018 NDS, by ASD (its usual method) unless only LRFD fits the load cases.
      /// </summary>
      public Builder(LoadCaseSummary caseSummary)
      {
        Debugging.AssertObject(caseSummary, "caseSummary sent to WoodParameters.Builder");

        CodeType = caseSummary.ASDDesignMakesSense ? WoodCodes.Specification.NDS2018_ASD : WoodCodes.Specification.NDS2018_LRFD;
      }

      public Builder(Builder other) : base(other)
      {
        CodeType = other.CodeType;
        Configuration = other.Configuration;
        BeamType = other.BeamType;
        LoadingPattern = other.LoadingPattern;
        TensionFlangeOnBottom = other.TensionFlangeOnBottom;
        Lbi = other.Lbi;
        BearingLengthStart = other.BearingLengthStart;
        BearingLengthEnd = other.BearingLengthEnd;
        CheckBearingAtStart = other.CheckBearingAtStart;
        CheckBearingAtEnd = other.CheckBearingAtEnd;
        BearingForceIsVy = other.BearingForceIsVy;
        CalcStartShearAtD = other.CalcStartShearAtD;
        CalcEndShearAtD = other.CalcEndShearAtD;
        CData = other.CData;
        ConditionTreatment = other.ConditionTreatment;
        PolePileGroupCount = other.PolePileGroupCount;
        Ft = other.Ft;
        Fcp = other.Fcp;
        NeglectBeamStringerSizeConstraints = other.NeglectBeamStringerSizeConstraints;
      }

      public override MemberDesignType DesignType => MemberDesignType.Wood;

      public override string SpecificationName => WoodCodes.Name(CodeType);

      public override SpecificationLevel SpecLevel => SpecificationName.EndsWith("ASD") ? SpecificationLevel.Allowable : SpecificationLevel.Strength;

      public WoodCodes.Specification CodeType { get; set; }

      public ConfigurationParameters Configuration { get; set; } = ConfigurationParameters.Default;

      public WoodBeamType BeamType { get; set; } = WoodBeamType.SimplySupported;

      public LoadingPattern LoadingPattern { get; set; } = LoadingPattern.Uniform;

      /// <summary>
      /// Whether the tension side is the shape's -y face (geometric axes).
      /// </summary>
      public bool TensionFlangeOnBottom { get; set; } = true;

      /// <summary>
      /// The length between inflection points for the glulam volume factor CV; null for
      /// calculated.
      /// </summary>
      public double? Lbi { get; set; }

      /// <summary>
      /// The bearing lengths at the ends (1.5 in, a 2x plate, until set), for bearing
      /// perpendicular to grain.
      /// </summary>
      public double BearingLengthStart { get; set; } = 1.5;

      public double BearingLengthEnd { get; set; } = 1.5;

      public bool CheckBearingAtStart { get; set; }

      public bool CheckBearingAtEnd { get; set; }

      /// <summary>
      /// The bearing force is the member's Vy (else Vz).
      /// </summary>
      public bool BearingForceIsVy { get; set; } = true;

      /// <summary>
      /// Take the critical shear at d from the support face, leaving the length before it
      /// unchecked (NDS 3.4.3.1(a)).
      /// </summary>
      public bool CalcStartShearAtD { get; set; }

      public bool CalcEndShearAtD { get; set; }

      public CData CData { get; set; } = CData.Default;

      public ConditionTreatment ConditionTreatment { get; set; } = ConditionTreatment.AirDried;

      public int PolePileGroupCount { get; set; } = 1;

      /// <summary>
      /// Overrides of the allowable tension stress of poles and piles and of the compression
      /// perpendicular to grain stress; null for the material's.
      /// </summary>
      public double? Ft { get; set; }

      public double? Fcp { get; set; }

      /// <summary>
      /// Let a Beams and Stringers grade be used for Posts and Timbers shapes (NDS 4.1.3.3).
      /// </summary>
      public bool NeglectBeamStringerSizeConstraints { get; set; }

      public override void Write(BinaryWriter stream)
      {
        base.Write(stream);
        stream.Write(Version);
        stream.Write((int)CodeType);
        Configuration.Write(stream);
        stream.Write((int)BeamType);
        stream.Write((int)LoadingPattern);
        stream.Write(TensionFlangeOnBottom);
        stream.WriteOptional(Lbi);
        stream.Write(BearingLengthStart);
        stream.Write(BearingLengthEnd);
        stream.Write(CheckBearingAtStart);
        stream.Write(CheckBearingAtEnd);
        stream.Write(BearingForceIsVy);
        stream.Write(CalcStartShearAtD);
        stream.Write(CalcEndShearAtD);
        CData.Write(stream);
        stream.Write((int)ConditionTreatment);
        stream.Write(PolePileGroupCount);
        stream.WriteOptional(Ft);
        stream.WriteOptional(Fcp);
        stream.Write(NeglectBeamStringerSizeConstraints);
        stream.Write(Version);
      }

      public override void Read(BinaryReader stream, IReadReference project)
      {
        base.Read(stream, project);
        int version = ReadFile.CheckVersion(stream, "WoodParameters", Version);
        CodeType = (WoodCodes.Specification)stream.ReadInt32();
        Configuration = ConfigurationParameters.Read(stream);
        BeamType = (WoodBeamType)stream.ReadInt32();
        LoadingPattern = (LoadingPattern)stream.ReadInt32();
        TensionFlangeOnBottom = stream.ReadBoolean();
        Lbi = stream.ReadOptional();
        BearingLengthStart = stream.ReadDouble();
        BearingLengthEnd = stream.ReadDouble();
        CheckBearingAtStart = stream.ReadBoolean();
        CheckBearingAtEnd = stream.ReadBoolean();
        BearingForceIsVy = stream.ReadBoolean();
        CalcStartShearAtD = stream.ReadBoolean();
        CalcEndShearAtD = stream.ReadBoolean();
        CData = CData.Read(stream);
        ConditionTreatment = (ConditionTreatment)stream.ReadInt32();
        PolePileGroupCount = stream.ReadInt32();
        Ft = stream.ReadOptional();
        Fcp = stream.ReadOptional();
        NeglectBeamStringerSizeConstraints = stream.ReadBoolean();
        ReadFile.DoubleCheckVersion(stream, version);
      }
    }
  }
}
