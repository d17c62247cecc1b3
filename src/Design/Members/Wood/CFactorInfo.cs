/*
 * Records how one wood adjustment factor is obtained: calculated, ignored, or overridden with a
 * value. Calculate and Ignore are shared instances, and Override makes a new one. Write stores the
 * option as an int and writes the value only for an override, and Read reads a value only in that
 * case.
 */
using System.IO;

namespace IXRARIX.Design.Members.Wood
{
  /// <summary>
  /// How one adjustment factor is taken, and its value when overridden (null otherwise).
  /// Immutable.
  /// </summary>
  public sealed class CFactorInfo
  {
    public static readonly CFactorInfo Calculate = new CFactorInfo(CFactorOption.Calculate, null);

    public static readonly CFactorInfo Ignore = new CFactorInfo(CFactorOption.Ignore, null);

    private readonly CFactorOption mUseOption;
    private readonly double? mValue;

    private CFactorInfo(CFactorOption useOption, double? value)
    {
      mUseOption = useOption;
      mValue = value;
    }

    public static CFactorInfo Override(double value) => new CFactorInfo(CFactorOption.Override, value);

    public CFactorOption UseOption => mUseOption;

    public double? Value => mValue;

    public void Write(BinaryWriter stream)
    {
      stream.Write((int)mUseOption);
      if (mUseOption == CFactorOption.Override)
        stream.Write(mValue.Value);
    }

    public static CFactorInfo Read(BinaryReader stream)
    {
      switch ((CFactorOption)stream.ReadInt32())
      {
        case CFactorOption.Ignore: return Ignore;
        case CFactorOption.Override: return Override(stream.ReadDouble());
        // Any option number other than Ignore or Override reads back as Calculate.
        default: return Calculate;
      }
    }
  }
}
