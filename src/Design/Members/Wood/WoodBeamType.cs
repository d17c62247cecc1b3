namespace IXRARIX.Design.Members.Wood
{
  /// <summary>
  /// The support of a bending member, for its effective length in the beam stability factor CL
  /// (NDS Table 3.3.3). Saved to files by number.
  /// </summary>
  public enum WoodBeamType
  {
    SimplySupported,
    Continuous,
    Cantilever
  }
}
