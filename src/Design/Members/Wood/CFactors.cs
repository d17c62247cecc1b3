using System.Collections.Immutable;
using System.IO;
using System.Linq;
using IXRARIX.Core.Utility;

namespace IXRARIX.Design.Members.Wood
{
  /// <summary>
  /// How each adjustment factor of a design group is taken; a factor not set is calculated.
  /// Immutable; WithOverride returns a copy.
  /// </summary>
  public sealed class CFactors
  {
    public static readonly CFactors Default = new CFactors(ImmutableDictionary<CFactor, CFactorInfo>.Empty);

    private readonly ImmutableDictionary<CFactor, CFactorInfo> mFactors;

    private CFactors(ImmutableDictionary<CFactor, CFactorInfo> factors)
    {
      mFactors = factors;
    }

    public CFactorInfo Info(CFactor factor) => mFactors.TryGetValue(factor, out CFactorInfo info) ? info : CFactorInfo.Calculate;

    public bool IsFactorOverriden(CFactor factor) => Info(factor).UseOption == CFactorOption.Override;

    /// <summary>
    /// A copy with the factor taken as info says.
    /// </summary>
    public CFactors WithOverride(CFactor factor, CFactorInfo info) => new CFactors(mFactors.SetItem(factor, info));

    /// <summary>
    /// Writes every factor, in the enum's order.
    /// </summary>
    public void Write(BinaryWriter stream)
    {
      stream.Write(EnumHelpers.EnumerateEnum<CFactor>().Count());
      foreach (CFactor factor in EnumHelpers.EnumerateEnum<CFactor>())
      {
        stream.Write((int)factor);
        Info(factor).Write(stream);
      }
    }

    public static CFactors Read(BinaryReader stream)
    {
      var factors = ImmutableDictionary.CreateBuilder<CFactor, CFactorInfo>();
      int count = stream.ReadInt32();
      for (int i = 0; i < count; i++)
        factors[(CFactor)stream.ReadInt32()] = CFactorInfo.Read(stream);
      return new CFactors(factors.ToImmutable());
    }
  }
}
