namespace IXRARIX.Design.Members.Wood
{
  /// <summary>
  /// How a design check takes an adjustment factor: left out (1.0), worked out per the NDS, or
  /// the value the user gave. Saved to files by number.
  /// </summary>
  public enum CFactorOption
  {
    Ignore,
    Calculate,
    Override
  }
}
