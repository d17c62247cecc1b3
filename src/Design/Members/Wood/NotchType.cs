namespace IXRARIX.Design.Members.Wood
{
  /// <summary>
  /// The end notches of a beam, which reduce its shear strength (NDS 3.4.3.2). Saved to files by
  /// number.
  /// </summary>
  public enum NotchType
  {
    None,
    CompressionFace,
    TensionFace
  }
}
