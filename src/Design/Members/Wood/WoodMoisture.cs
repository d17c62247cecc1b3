namespace IXRARIX.Design.Members.Wood
{
  /// <summary>
  /// The service moisture condition, for the wet service factor CM and the temperature factor Ct
  /// (NDS 4.1.4, 5.1.4). Saved to files by number.
  /// </summary>
  public enum WoodMoisture
  {
    Dry,
    Wet
  }
}
