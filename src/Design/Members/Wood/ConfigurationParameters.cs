using System.IO;

namespace IXRARIX.Design.Members.Wood
{
  /// <summary>
  /// The make-up of a wood member: bolt holes through its width (which reduce the net section of
  /// the axial checks), multi-piece glulam laminations, and end notches. Immutable; With...
  /// returns a copy.
  /// </summary>
  public sealed class ConfigurationParameters
  {
    /// <summary>
    /// No bolt holes (one 9/16 in hole, a 1/2 in bolt's, when they are turned on), one-piece
    /// laminations and no notches.
    /// </summary>
    public static readonly ConfigurationParameters Default = new ConfigurationParameters(false, 1, 0.5625, false, NotchType.None, 0.0, 0.0);

    private readonly bool mUseBoltHoleReduction;
    private readonly int mNumBolts;
    private readonly double mBoltHoleDiameter;
    private readonly bool mHasMultiPieceLams;
    private readonly NotchType mNotchType;
    private readonly double mNotchDepth;
    private readonly double mNotchOffset;

    private ConfigurationParameters(bool useBoltHoleReduction, int numBolts, double boltHoleDiameter, bool hasMultiPieceLams, NotchType notchType, double notchDepth, double notchOffset)
    {
      mUseBoltHoleReduction = useBoltHoleReduction;
      mNumBolts = numBolts;
      mBoltHoleDiameter = boltHoleDiameter;
      mHasMultiPieceLams = hasMultiPieceLams;
      mNotchType = notchType;
      mNotchDepth = notchDepth;
      mNotchOffset = notchOffset;
    }

    public bool UseBoltHoleReduction => mUseBoltHoleReduction;

    public int NumBolts => mNumBolts;

    public double BoltHoleDiameter => mBoltHoleDiameter;

    public bool HasMultiPieceLams => mHasMultiPieceLams;

    public NotchType NotchType => mNotchType;

    public double NotchDepth => mNotchDepth;

    /// <summary>
    /// The distance e of a compression-face notch from the inner edge of the support (NDS 3.4.3.2).
    /// </summary>
    public double NotchOffset => mNotchOffset;

    public ConfigurationParameters WithBoltHoleReduction(bool use) => new ConfigurationParameters(use, mNumBolts, mBoltHoleDiameter, mHasMultiPieceLams, mNotchType, mNotchDepth, mNotchOffset);

    public ConfigurationParameters WithNumBolts(int count) => new ConfigurationParameters(mUseBoltHoleReduction, count, mBoltHoleDiameter, mHasMultiPieceLams, mNotchType, mNotchDepth, mNotchOffset);

    public ConfigurationParameters WithBoltHoleDiameter(double diameter) => new ConfigurationParameters(mUseBoltHoleReduction, mNumBolts, diameter, mHasMultiPieceLams, mNotchType, mNotchDepth, mNotchOffset);

    public ConfigurationParameters WithMultiPieceLams(bool multiPiece) => new ConfigurationParameters(mUseBoltHoleReduction, mNumBolts, mBoltHoleDiameter, multiPiece, mNotchType, mNotchDepth, mNotchOffset);

    public ConfigurationParameters WithNotchType(NotchType type) => new ConfigurationParameters(mUseBoltHoleReduction, mNumBolts, mBoltHoleDiameter, mHasMultiPieceLams, type, mNotchDepth, mNotchOffset);

    public ConfigurationParameters WithNotchDepth(double depth) => new ConfigurationParameters(mUseBoltHoleReduction, mNumBolts, mBoltHoleDiameter, mHasMultiPieceLams, mNotchType, depth, mNotchOffset);

    public ConfigurationParameters WithNotchOffset(double offset) => new ConfigurationParameters(mUseBoltHoleReduction, mNumBolts, mBoltHoleDiameter, mHasMultiPieceLams, mNotchType, mNotchDepth, offset);

    public void Write(BinaryWriter stream)
    {
      stream.Write(mUseBoltHoleReduction);
      stream.Write(mNumBolts);
      stream.Write(mBoltHoleDiameter);
      stream.Write(mHasMultiPieceLams);
      stream.Write((int)mNotchType);
      stream.Write(mNotchDepth);
      stream.Write(mNotchOffset);
    }

    public static ConfigurationParameters Read(BinaryReader stream)
      => new ConfigurationParameters(stream.ReadBoolean(), stream.ReadInt32(), stream.ReadDouble(), stream.ReadBoolean(), (NotchType)stream.ReadInt32(), stream.ReadDouble(), stream.ReadDouble());
  }
}
