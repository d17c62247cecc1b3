using System.ComponentModel;

namespace IXRARIX.Design.Members.Wood
{
  /// <summary>
  /// KM of the buckling stiffness factor CT (NDS 4.4.2): 2300 for wood seasoned to 19% moisture
  /// content or less when the plywood is attached, 1200 for unseasoned or partially seasoned
  /// wood. Saved to files by number.
  /// </summary>
  public enum WoodKM
  {
    [Description("2300 (seasoned)")] Seasoned,
    [Description("1200 (unseasoned)")] Unseasoned
  }
}
