using System.ComponentModel;

namespace IXRARIX.Design.Members.Wood
{
  /// <summary>
  /// How a bending member is loaded and laterally supported, for its effective length in the beam
  /// stability factor CL (NDS Table 3.3.3). Saved to files by number.
  /// </summary>
  public enum LoadingPattern
  {
    [Description("Uniformly distributed load")] Uniform,
    [Description("Concentrated load at center (free end of a cantilever), no intermediate lateral support")] ConcentratedUnbraced,
    [Description("Concentrated load at center, lateral support at center")] ConcentratedBraced,
    [Description("Equal loads at 1/3 points, lateral support at 1/3 points")] ThirdPoints,
    [Description("Equal end moments")] EqualEndMoments,
    [Description("Other loading")] Other
  }
}
