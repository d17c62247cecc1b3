/*
 * Models slab reinforcement as two bar mats, top and bottom, each with its own cover, plus a
 * shared Fy. Instances never change: the With methods, the unit converters and TryFitToThickness
 * all return new objects. GetD and GetBars use the top mat for positive moment and the bottom mat
 * for negative moment, and d depends on which bar direction lies outermost in that mat. Write and
 * the BinaryReader constructor must keep the same field order, with a version number at both ends.
 */
namespace IXRARIX.Design.Plates.Concrete
{
  using IXRARIX.Core.Interfaces;
  using IXRARIX.Core.Utility;
  using System;
  using System.Collections.Generic;
  using System.IO;

  public sealed class TwoMatReinforcement
    : ISlabReinforcement
      , IEquatable<ISlabReinforcement>
  {
    private readonly ReinforcingMat mTop;

    private readonly ReinforcingMat mBottom;

    private readonly double mFy;
    private readonly double mTopCover;
    private readonly double mBottomCover;

    public ReinforcingMat Top => mTop;

    public ReinforcingMat Bottom => mBottom;

    public double Fy => mFy;

    public double TopCover => mTopCover;

    public double BottomCover => mBottomCover;

    /// <summary>
    /// Every With method and converter goes through this constructor, so each copy runs the same
    /// null checks on its mats.
    /// </summary>
    private TwoMatReinforcement(
      double fy,
      ReinforcingMat top,
      ReinforcingMat bottom,
      double topCover,
      double bottomCover)
    {
      Debugging.AssertObject(top, "Top ReinforcingMat sent to TwoMatReinforcement is null");
      Debugging.AssertObject(bottom, "Bottom ReinforcingMat sent to TwoMatReinforcement is null");

      mFy = fy;
      mTop = top;
      mBottom = bottom;
      mTopCover = topCover;
      mBottomCover = bottomCover;
    }


    /// <summary>
    /// Returns the first problem found, checking the top mat, the bottom mat, Fy and then both
    /// covers, or null when all pass; a null thickness skips only the fit check.
    /// </summary>
    public string Error(double? thickness)
    {
      if (Top.Error() != null)
        return Top.Error();
      if (Bottom.Error() != null)
        return Bottom.Error();
      if (Fy <= 0)
        return "Fy must be positive";
      if (TopCover <= 0)
        return "Top Cover must be greater than zero.";
      if (BottomCover <= 0)
        return "Bottom Cover must be greater than zero.";

      if (thickness != null && !ValidateThickness(thickness.Value))
        return
          "Top and Bottom Cover values result in bar mats crossing one another. \nPlease adjust the cover values, slab thickness, or bar sizes.";
      return null;
    }

    private bool ValidateThickness(double thickness)
    {
      // Both covers plus all four bar diameters must fit in the slab; covers of 1 and 1 with four
      // bars of diameter 0.5 total 4, so a thickness of 4 passes and 3.9 fails.
      var total = TopCover
        + BottomCover
        + Top.XBars.Diameter
        + Top.YBars.Diameter
        + Bottom.XBars.Diameter
        + Bottom.YBars.Diameter;
      return thickness >= total;
    }

    public TwoMatReinforcement WithTopMat(ReinforcingMat mat)
    {
      return new TwoMatReinforcement(Fy, mat, Bottom, TopCover, BottomCover);
    }

    public TwoMatReinforcement WithBottomMat(ReinforcingMat mat)
    {
      return new TwoMatReinforcement(Fy, Top, mat, TopCover, BottomCover);
    }

    public TwoMatReinforcement WithTopCover(double cover)
    {
      return new TwoMatReinforcement(Fy, Top, Bottom, cover, BottomCover);
    }

    public TwoMatReinforcement WithBottomCover(double cover)
    {
      return new TwoMatReinforcement(Fy, Top, Bottom, TopCover, cover);
    }

    /// <param name="fy">Fy of the rebar</param>
    /// <returns>Returns a new TwoMatReinforcement with the updated Fy value.</returns>
    public ISlabReinforcement WithFy(double fy)
    {
      return new TwoMatReinforcement(fy, Top, Bottom, TopCover, BottomCover);
    }

    public SlabRebarSet GetBars(double mu, bool isXDirection)
    {
      // At zero moment, the mat with more area per inch in the requested direction is chosen, and
      // ties go to Bottom because the comparison is strict; otherwise positive moment picks Top
      // and negative picks Bottom.
      var selectedMat =
        mu.IsZero()
        ? isXDirection
          ? (Top.XBars.AreaPerInch > Bottom.XBars.AreaPerInch ? Top : Bottom)
          : (Top.YBars.AreaPerInch > Bottom.YBars.AreaPerInch ? Top : Bottom)
        : (mu > 0 ? Top : Bottom);

      return selectedMat.Map(mat => isXDirection ? mat.XBars : mat.YBars);
    }

    public double GetD(double mu, bool isXDirection, double thickness)
    {
      return isXDirection ? DForXBending(mu, thickness) : DForYBending(mu, thickness);
    }

    double ISlabReinforcement.GetTopCover(double thickness)
    {
      return TopCover;
    }

    double ISlabReinforcement.GetBottomCover(double thickness)
    {
      return BottomCover;
    }

    /// <summary>
    /// To Metric.
    /// </summary>
    public ISlabReinforcement ToMetric()
    {
      // Only the mats are converted; Fy and both covers pass through unchanged.
      return new TwoMatReinforcement(Fy, Top.ToMetric(), Bottom.ToMetric(), TopCover, BottomCover);
    }

    /// <summary>
    /// To Imperial.
    /// </summary>
    public ISlabReinforcement ToImperial()
    {
      return new TwoMatReinforcement(Fy, Top.ToImperial(), Bottom.ToImperial(), TopCover, BottomCover);
    }

    /// <summary>
    /// Checks if the reinforcing fits within the plate by altering the cover and rebar properties.
    /// </summary>
    /// <param name="plateThickness">Thickness of the plate.</param>
    /// <remarks>
    /// First takes the reinforcing as entered by the user, then applies these steps and rechecks to see if the reinforcing fits:
    ///   1. Sets both covers to 1.
    ///   2. Changes both mats to their smallest bar size.
    ///   3. Sets both covers to .5.
    ///   4. Sets both covers to .25.
    ///   5. Sets both covers to .1.
    /// If all of these checks fail, null is returned.
    /// </remarks>
    public ISlabReinforcement TryFitToThickness(double plateThickness)
    {
      // Each step acts on the result of the one before, so later steps keep earlier changes; the
      // smallest-bar step, for example, still has covers of 1. The first entry returns its input
      // unchanged, so reinforcement that already fits comes back as is.
      var steps = new List<Func<TwoMatReinforcement, TwoMatReinforcement>>();
      steps.Add(f => f);
      steps.Add(f => f.WithTopCover(1).WithBottomCover(1));
      steps.Add(f => f.WithTopMat(f.Top.ToSmallestSize()).WithBottomMat(f.Bottom.ToSmallestSize()));
      steps.Add(f => f.WithTopCover(.5).WithBottomCover(.5));
      steps.Add(f => f.WithTopCover(.25).WithBottomCover(.25));
      steps.Add(f => f.WithTopCover(.1).WithBottomCover(.1));

      var current = this;

      foreach (var step in steps)
      {
        current = step(current);
        if (current.ValidateThickness(plateThickness))
          return current;
      }

      return null;
    }


    private double DForXBending(double mu, double thickness)
    {
      var t1d = Top.XBars.Diameter;
      var b1d = Top.YBars.Diameter;
      var t2d = Bottom.XBars.Diameter;
      var b2d = Bottom.YBars.Diameter;

      // Non-negative moment measures to the top mat. With X bars outermost, d is thickness minus
      // cover minus half an X bar; otherwise the Y bar lies outside it, so its full diameter also
      // comes off. For thickness 8, cover 1 and diameters of 0.5, that gives 6.75 and 6.25.
      if (mu >= 0)
      {
        if (!Top.IsXOnTop)
          return thickness - TopCover - b1d - .5 * t1d;

        // ReSharper disable once RedundantIfElseBlock
        return thickness - TopCover - .5 * t1d;
      }

      // In the bottom mat, X on top makes the X bars the inner layer, so the Y bar diameter is
      // subtracted; with Y on top, the X bars sit directly at the cover.
      if (!Bottom.IsXOnTop)
        return thickness - BottomCover - .5 * t2d;

      return thickness - BottomCover - b2d - .5 * t2d;
    }

    private double DForYBending(double mu, double thickness)
    {
      var t1d = Top.XBars.Diameter;
      var b1d = Top.YBars.Diameter;
      var t2d = Bottom.XBars.Diameter;
      var b2d = Bottom.YBars.Diameter;

      // This mirrors the X case: Y bars are outermost in the top mat when X is not on top, and
      // outermost in the bottom mat when X is on top.
      if (mu >= 0)
      {
        if (!Top.IsXOnTop)
          return thickness - TopCover - .5 * b1d;

        // ReSharper disable once RedundantIfElseBlock
        return thickness - TopCover - t1d - .5 * b1d;
      }

      if (!Bottom.IsXOnTop)
        return thickness - BottomCover - t2d - .5 * b2d;

      return thickness - BottomCover - .5 * b2d;
    }

    public void Write(BinaryWriter stream)
    {
      const int VERSION = 20160323;
      // The version is written both first and last so the reader can check both ends of this
      // record.
      stream.Write(VERSION);

      Top.Write(stream);
      Bottom.Write(stream);

      stream.Write(Fy);
      stream.Write(TopCover);
      stream.Write(BottomCover);
      stream.Write(VERSION);
    }

    public TwoMatReinforcement(BinaryReader stream)
    {
      const int VERSION = 20160323;
      // Fields are read in the order Write wrote them; this constructor does not go through the
      // private one, so its null asserts do not run here.
      var version = ReadFile.CheckVersion(stream, nameof(TwoMatReinforcement), VERSION);

      mTop = new ReinforcingMat(stream);
      mBottom = new ReinforcingMat(stream);

      mFy = stream.ReadDouble();
      mTopCover = stream.ReadDouble();
      mBottomCover = stream.ReadDouble();

      ReadFile.DoubleCheckVersion(stream, version);
    }

    /// <summary> Equals.</summary>
    public override bool Equals(object obj)
    {
      return Equals(obj as TwoMatReinforcement);
    }

    public bool Equals(TwoMatReinforcement other)
    {
      // The mats are compared with their == operator and the doubles with DoubleUtility.Equals; a
      // null or non-two-mat argument gives false.
      return other != null
             && Bottom == other.Bottom
             && Top == other.Top
             && DoubleUtility.Equals(Fy, other.Fy)
             && DoubleUtility.Equals(BottomCover, other.BottomCover)
             && DoubleUtility.Equals(TopCover, other.TopCover);
    }

    bool IEquatable<ISlabReinforcement>.Equals(ISlabReinforcement other)
    {
      return Equals(other as TwoMatReinforcement);
    }

    /// <summary> GetHashCode.</summary>
    public override int GetHashCode()
    {
      // The hash is built from the mats only, so objects that differ only in Fy or cover share a
      // hash, which still agrees with Equals.
      return Bottom.GetHashCode() + Top.GetHashCode();
    }

    /// <summary> ==.</summary>
    public static bool operator ==(TwoMatReinforcement a, TwoMatReinforcement b)
    {
      // ReferenceEquals covers the case of two nulls; the object casts keep the null checks from
      // calling this operator again.
      if (ReferenceEquals(a, b))
        return true;
      if (((object) a == null) || ((object) b == null))
        return false;

      return a.Equals(b);
    }

    /// <summary> ! =.</summary>
    public static bool operator !=(TwoMatReinforcement a, TwoMatReinforcement b)
    {
      return !(a == b);
    }

    private static readonly TwoMatReinforcement mDefault;

    public static TwoMatReinforcement Default => mDefault;

    static TwoMatReinforcement()
    {
      // The default uses Fy 60 and FoursAtTwelve for both mats, with the bottom mat turned so its
      // Y bars are on top, and covers of 1.
      mDefault = new TwoMatReinforcement(60, ReinforcingMat.FoursAtTwelve, ReinforcingMat.FoursAtTwelve.WithYOnTop(),
                                         1, 1);
    }
  }
}
