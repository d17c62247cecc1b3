/*
 * Holds the inputs and results of one flexure check for one slab face and direction; each value is
 * set once in the constructor and only read afterwards through a matching property.
 */
namespace IXRARIX.Design.Plates.Concrete
{
  using IXRARIX.Core.Utility;

  // ReSharper disable once InconsistentNaming
  public class FlexureDetails
  {
    readonly bool mIsPositiveMoment;
    readonly bool mIsXDirection;
    readonly double mPhi;
    readonly double md;
    /// <summary>
    /// Nullable, so a caller can pass no required area and have it kept distinct from zero, while
    /// AsProvided always carries a number.
    /// </summary>
    readonly double? mFlexArea;
    readonly double mAsProvided;

    public bool IsPositiveMoment => this.mIsPositiveMoment;

    public bool IsXDirection => this.mIsXDirection;

    public double Phi => this.mPhi;

    public double d => this.md;

    public double? AsFlexRequired => this.mFlexArea;

    public double AsProvided => this.mAsProvided;

    public FlexureDetails(
      bool isPositiveMoment,
      bool isX,
      double phi,
      double d,
      double? flexArea,
      double asProvided)
    {
      this.mIsPositiveMoment = isPositiveMoment;
      this.mIsXDirection = isX;
      this.mPhi = phi;
      this.md = d;
      this.mFlexArea = flexArea;
      this.mAsProvided = asProvided;
    }
  }
}
