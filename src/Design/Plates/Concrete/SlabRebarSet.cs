namespace IXRARIX.Design.Plates.Concrete
{
  using IXRARIX.Core.Units;
  using IXRARIX.Core.Utility;
  using IXRARIX.Design.Members.Concrete;
  using System.IO;

  /// <summary>
  /// Immutable layer of parallel slab bars: a bar size at a center-to-center spacing.
  /// </summary>
  public sealed class SlabRebarSet
  {
    private readonly RebarSize mSize;
    private readonly double mSpacing;

    public SlabRebarSet(RebarSize size, double spacing)
    {
      mSize = size;
      mSpacing = spacing;
    }

    public SlabRebarSet(BinaryReader stream)
      : this((RebarSize)stream.ReadInt32(), stream.ReadDouble())
    {
    }

    public RebarSize Size => mSize;

    public double Spacing => mSpacing;

    public double Diameter => Rebar.RebarDiameter(mSize);

    /// <summary>
    /// Steel area per unit width: #4 (0.20) at 12 gives 0.0167.
    /// </summary>
    public double AreaPerInch => Rebar.RebarArea(mSize) / mSpacing;

    public SlabRebarSet WithSize(RebarSize size) => new SlabRebarSet(size, mSpacing);

    public SlabRebarSet WithSpacing(double spacing) => new SlabRebarSet(mSize, spacing);

    /// <summary>
    /// The nearest size of the metric or the US system, at the same spacing.
    /// </summary>
    public SlabRebarSet ToBarSystem(bool metric) => WithSize(Rebar.ToSystem(mSize, metric));

    /// <summary>
    /// "#4 @ 12 in", or "#4 @ 12" without the unit.
    /// </summary>
    public string Text(bool showUnit)
      => Rebar.Name(mSize) + " @ " + Unit.show(ETUnit.LENGTH_SMALL_UNIT, mSpacing, ETUnitFormat.NICE_UNIT, showUnit ? ETShowUnit.SHOW_UNIT : ETShowUnit.NO_UNIT);

    public string Error() => mSpacing > 0 ? null : "Bar spacing must be greater than zero.";

    public void Write(BinaryWriter stream)
    {
      stream.Write((int)mSize);
      stream.Write(mSpacing);
    }

    public override bool Equals(object obj)
    {
      return obj is SlabRebarSet other && mSize == other.mSize && DoubleUtility.Equals(mSpacing, other.mSpacing);
    }

    public override int GetHashCode()
    {
      return mSize.GetHashCode();
    }
  }
}
