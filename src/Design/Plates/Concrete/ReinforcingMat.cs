/*
 * Holds one concrete reinforcing mat as a value: two bar sets and a flag for which layer lies on
 * top. Every change goes through a With or To method that builds a new mat through the private
 * constructor, so an existing mat never changes. Write and the stream constructor round-trip the
 * same three fields in the same order, and equality compares all three.
 */
namespace IXRARIX.Design.Plates.Concrete
{
  using IXRARIX.Core.Utility;
  using IXRARIX.Design.Members.Concrete;
  using System.IO;

  /// <summary>
  /// Immutable mat of x-bars and y-bars laid across each other; IsXOnTop tells which layer is on
  /// the top (local +z) side of the mat.
  /// </summary>
  public sealed class ReinforcingMat
  {
    private readonly SlabRebarSet mXBars;
    private readonly SlabRebarSet mYBars;
    private readonly bool mIsXOnTop;

    private ReinforcingMat(SlabRebarSet xBars, SlabRebarSet yBars, bool isXOnTop)
    {
      // Both sets must be non-null, because Error, Write, Equals and the To methods dereference
      // them without a check.
      Debugging.AssertObject(xBars, "x-bars sent to ReinforcingMat");
      Debugging.AssertObject(yBars, "y-bars sent to ReinforcingMat");

      mXBars = xBars;
      mYBars = yBars;
      mIsXOnTop = isXOnTop;
    }

    /// <summary>
    /// C# evaluates constructor arguments left to right, so this reads the x-bars, then the y-bars,
    /// then the flag, which is the order Write uses.
    /// </summary>
    public ReinforcingMat(BinaryReader stream)
      : this(new SlabRebarSet(stream), new SlabRebarSet(stream), stream.ReadBoolean())
    {
    }

    /// <summary>
    /// #4 bars at 12 in. each way, x-bars on top.
    /// </summary>
    public static ReinforcingMat FoursAtTwelve { get; } = new ReinforcingMat(new SlabRebarSet(RebarSize.Number4, 12), new SlabRebarSet(RebarSize.Number4, 12), true);

    public SlabRebarSet XBars => mXBars;

    public SlabRebarSet YBars => mYBars;

    public bool IsXOnTop => mIsXOnTop;

    public ReinforcingMat WithXBars(SlabRebarSet bars) => new ReinforcingMat(bars, mYBars, mIsXOnTop);

    public ReinforcingMat WithYBars(SlabRebarSet bars) => new ReinforcingMat(mXBars, bars, mIsXOnTop);

    public ReinforcingMat WithXOnTop() => new ReinforcingMat(mXBars, mYBars, true);

    public ReinforcingMat WithYOnTop() => new ReinforcingMat(mXBars, mYBars, false);

    /// <summary>
    /// ToBarSystem(true) converts to the metric system and false to imperial; the top flag is
    /// carried over unchanged.
    /// </summary>
    public ReinforcingMat ToMetric() => new ReinforcingMat(mXBars.ToBarSystem(true), mYBars.ToBarSystem(true), mIsXOnTop);

    public ReinforcingMat ToImperial() => new ReinforcingMat(mXBars.ToBarSystem(false), mYBars.ToBarSystem(false), mIsXOnTop);

    /// <summary>
    /// Both layers changed to the smallest size of their bar system (#3 or 10M), spacings kept.
    /// </summary>
    public ReinforcingMat ToSmallestSize()
      => new ReinforcingMat(mXBars.WithSize(Smallest(mXBars.Size)), mYBars.WithSize(Smallest(mYBars.Size)), mIsXOnTop);

    private static RebarSize Smallest(RebarSize size) => Rebar.IsMetric(size) ? RebarSize.Metric10 : RebarSize.Number3;

    /// <summary>
    /// The x-bar message wins, and the y-bars are consulted only when the x-bars report null, so
    /// null comes back only when both layers report null.
    /// </summary>
    public string Error() => mXBars.Error() ?? mYBars.Error();

    public void Write(BinaryWriter stream)
    {
      mXBars.Write(stream);
      mYBars.Write(stream);
      stream.Write(mIsXOnTop);
    }

    public override bool Equals(object obj)
    {
      return obj is ReinforcingMat other && mXBars.Equals(other.mXBars) && mYBars.Equals(other.mYBars) && mIsXOnTop == other.mIsXOnTop;
    }

    public override int GetHashCode()
    {
      // Leaves out the top flag, which still agrees with Equals: mats that Equals calls equal
      // always share both bar hashes.
      return mXBars.GetHashCode() + mYBars.GetHashCode();
    }

    public static bool operator ==(ReinforcingMat a, ReinforcingMat b)
    {
      // The object cast stops this from calling the operator again, and two nulls count as equal
      // through ReferenceEquals.
      return ReferenceEquals(a, b) || ((object)a != null && a.Equals(b));
    }

    public static bool operator !=(ReinforcingMat a, ReinforcingMat b)
    {
      return !(a == b);
    }
  }
}
