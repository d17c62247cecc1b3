using System.ComponentModel;

namespace IXRARIX.Design.Members.Wood
{
  /// <summary>
  /// The sustained service temperature, for the temperature factor Ct (NDS Table 2.3.3). Saved to
  /// files by number.
  /// </summary>
  public enum WoodTemp
  {
    [Description("T ≤ 100°F")] UpTo100F,
    [Description("100°F < T ≤ 125°F")] UpTo125F,
    [Description("125°F < T ≤ 150°F")] UpTo150F
  }
}
