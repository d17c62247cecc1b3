namespace IXRARIX.Design.Plates.Concrete
{
  /// <summary>
  /// Immutable reinforcement of a slab or wall: one mat (SingleMatReinforcement) or a top and a
  /// bottom mat (TwoMatReinforcement). A positive moment puts the top face in tension, and depths
  /// are measured from the compression face.
  /// </summary>
  public interface ISlabReinforcement
  {
    double Fy { get; }

    ISlabReinforcement WithFy(double fy);

    /// <summary>
    /// Clear cover from the top face to the outer bars of the top mat.
    /// </summary>
    double GetTopCover(double thickness);

    /// <summary>
    /// Clear cover from the bottom face to the outer bars of the bottom mat.
    /// </summary>
    double GetBottomCover(double thickness);

    /// <summary>
    /// The effective depth of the bars resisting the moment mu in the given direction.
    /// </summary>
    double GetD(double mu, bool isXDirection, double thickness);

    /// <summary>
    /// The bars resisting the moment mu in the given direction.
    /// </summary>
    SlabRebarSet GetBars(double mu, bool isXDirection);

    ISlabReinforcement ToMetric();

    ISlabReinforcement ToImperial();
  }
}
