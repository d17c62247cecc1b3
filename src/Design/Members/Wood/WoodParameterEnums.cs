using System;
using System.Collections.Generic;
using IXRARIX.Core.Utility;

namespace IXRARIX.Design.Members.Wood
{
  /// <summary>
  /// The choices of the wood grid's option rows, and the names they are shown by.
  /// </summary>
  public static class WoodParameterEnums
  {
    public static IEnumerable<WoodBeamType> BeamTypes => EnumHelpers.EnumerateEnum<WoodBeamType>();

    public static IEnumerable<LoadingPattern> LoadingPatterns => EnumHelpers.EnumerateEnum<LoadingPattern>();

    public static IEnumerable<NotchType> NotchTypes => EnumHelpers.EnumerateEnum<NotchType>();

    public static IEnumerable<ConditionTreatment> ConditionTreatments => EnumHelpers.EnumerateEnum<ConditionTreatment>();

    public static IEnumerable<WoodKM> WoodKMs => EnumHelpers.EnumerateEnum<WoodKM>();

    public static IEnumerable<WoodMoisture> WoodMoistures => EnumHelpers.EnumerateEnum<WoodMoisture>();

    public static IEnumerable<WoodTemp> WoodTemps => EnumHelpers.EnumerateEnum<WoodTemp>();

    public static IEnumerable<CFactorOption> CFactorOptions => EnumHelpers.EnumerateEnum<CFactorOption>();

    /// <summary>
    /// The value's Description, or its name split into words.
    /// </summary>
    public static string Name(Enum value) => value.GetNiceName();
  }
}
