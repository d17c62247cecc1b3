namespace IXRARIX.Design.Plates.Concrete
{
  using IXRARIX.Core.Utility;
  using System;

  /// <summary>
  /// Immutable reinforcement with one mat, placed by its cover from the bottom face; what is
  /// left of the thickness above the mat is the top cover. Every With method returns a new
  /// instance.
  /// </summary>
  public sealed class SingleMatReinforcement
    : ISlabReinforcement
      , IEquatable<ISlabReinforcement>
  {
    private readonly ReinforcingMat mMat;
    private readonly double mFy;
    private readonly double mBottomCover;

    private SingleMatReinforcement(double fy, ReinforcingMat mat, double bottomCover)
    {
      Debugging.AssertObject(mat, "ReinforcingMat sent to SingleMatReinforcement is null");

      mFy = fy;
      mMat = mat;
      mBottomCover = bottomCover;
    }

    /// <summary>
    /// #4 bars at 12 in. each way, Fy = 60 ksi, 1 in. from the bottom face.
    /// </summary>
    public static SingleMatReinforcement Default { get; } = new SingleMatReinforcement(60, ReinforcingMat.FoursAtTwelve, 1);

    public ReinforcingMat Mat => mMat;

    public double Fy => mFy;

    public double BottomCover => mBottomCover;

    public SingleMatReinforcement WithMat(ReinforcingMat mat)
    {
      return new SingleMatReinforcement(mFy, mat, mBottomCover);
    }

    public SingleMatReinforcement WithBottomCover(double cover)
    {
      return new SingleMatReinforcement(mFy, mMat, cover);
    }

    public ISlabReinforcement WithFy(double fy)
    {
      return new SingleMatReinforcement(fy, mMat, mBottomCover);
    }

    public double GetTopCover(double thickness)
    {
      return thickness - mBottomCover - mMat.XBars.Diameter - mMat.YBars.Diameter;
    }

    public double GetBottomCover(double thickness)
    {
      return mBottomCover;
    }

    /// <summary>
    /// The one mat resists both signs of moment. The bar center lies the cover, the crossing bar
    /// when it is below, and half a bar above the bottom face: that is d for a positive moment,
    /// and the thickness less it for a negative one.
    /// </summary>
    public double GetD(double mu, bool isXDirection, double thickness)
    {
      var bars = isXDirection ? mMat.XBars : mMat.YBars;
      var below = isXDirection == mMat.IsXOnTop ? (isXDirection ? mMat.YBars : mMat.XBars).Diameter : 0;
      var height = mBottomCover + below + .5 * bars.Diameter;
      return mu >= 0 ? height : thickness - height;
    }

    public SlabRebarSet GetBars(double mu, bool isXDirection)
    {
      return isXDirection ? mMat.XBars : mMat.YBars;
    }

    public ISlabReinforcement ToMetric()
    {
      return WithMat(mMat.ToMetric());
    }

    public ISlabReinforcement ToImperial()
    {
      return WithMat(mMat.ToImperial());
    }

    public override bool Equals(object obj)
    {
      return obj is SingleMatReinforcement other
             && mMat == other.mMat
             && DoubleUtility.Equals(mFy, other.mFy)
             && DoubleUtility.Equals(mBottomCover, other.mBottomCover);
    }

    bool IEquatable<ISlabReinforcement>.Equals(ISlabReinforcement other)
    {
      return Equals(other);
    }

    public override int GetHashCode()
    {
      return mMat.GetHashCode();
    }
  }
}
