namespace IXRARIX.Design.Plates.Concrete
{
  using IXRARIX.Design.Members.Concrete;
  using System;

  /// <summary>
  /// Immutable search range of a slab reinforcement optimization: which bar layers to optimize,
  /// the bar sizes and the spacings (from the minimum to the maximum by the increment) to try.
  /// Every With method returns a new instance.
  /// </summary>
  public sealed class SlabOptimizationSettings
  {
    private bool mOptimizeTopX = true;
    private bool mOptimizeTopY = true;
    private bool mOptimizeBottomX = true;
    private bool mOptimizeBottomY = true;
    private bool mOptimizeSingleX = true;
    private bool mOptimizeSingleY = true;
    private RebarSize mMinBarSize;
    private RebarSize mMaxBarSize;
    private double mMinBarSpacing = 6;
    private double mMaxBarSpacing = 18;
    private double mSpacingIncrement = 1;
    private bool mUseMetricBars;

    /// <summary>
    /// Every layer optimized with #4 to #8 bars (10M to 25M) at 6 to 18 in. by 1 in.
    /// </summary>
    public SlabOptimizationSettings(bool useMetricBars)
    {
      mUseMetricBars = useMetricBars;
      mMinBarSize = useMetricBars ? RebarSize.Metric10 : RebarSize.Number4;
      mMaxBarSize = useMetricBars ? RebarSize.Metric25 : RebarSize.Number8;
    }

    public bool OptimizeTopX => mOptimizeTopX;
    public bool OptimizeTopY => mOptimizeTopY;
    public bool OptimizeBottomX => mOptimizeBottomX;
    public bool OptimizeBottomY => mOptimizeBottomY;
    public bool OptimizeSingleX => mOptimizeSingleX;
    public bool OptimizeSingleY => mOptimizeSingleY;
    public RebarSize MinBarSize => mMinBarSize;
    public RebarSize MaxBarSize => mMaxBarSize;
    public double MinBarSpacing => mMinBarSpacing;
    public double MaxBarSpacing => mMaxBarSpacing;
    public double SpacingIncrement => mSpacingIncrement;
    public bool UseMetricBars => mUseMetricBars;

    public SlabOptimizationSettings WithOptimizeTopX(bool value) => With(s => s.mOptimizeTopX = value);
    public SlabOptimizationSettings WithOptimizeTopY(bool value) => With(s => s.mOptimizeTopY = value);
    public SlabOptimizationSettings WithOptimizeBottomX(bool value) => With(s => s.mOptimizeBottomX = value);
    public SlabOptimizationSettings WithOptimizeBottomY(bool value) => With(s => s.mOptimizeBottomY = value);
    public SlabOptimizationSettings WithOptimizeSingleX(bool value) => With(s => s.mOptimizeSingleX = value);
    public SlabOptimizationSettings WithOptimizeSingleY(bool value) => With(s => s.mOptimizeSingleY = value);
    public SlabOptimizationSettings WithMinBarSize(RebarSize value) => With(s => s.mMinBarSize = value);
    public SlabOptimizationSettings WithMaxBarSize(RebarSize value) => With(s => s.mMaxBarSize = value);
    public SlabOptimizationSettings WithMinBarSpacing(double value) => With(s => s.mMinBarSpacing = value);
    public SlabOptimizationSettings WithMaxBarSpacing(double value) => With(s => s.mMaxBarSpacing = value);
    public SlabOptimizationSettings WithSpacingIncrement(double value) => With(s => s.mSpacingIncrement = value);

    /// <summary>
    /// The size range changed to the nearest sizes of the metric or the US system.
    /// </summary>
    public SlabOptimizationSettings ToBarSystem(bool metric)
      => With(s =>
      {
        s.mUseMetricBars = metric;
        s.mMinBarSize = Rebar.ToSystem(mMinBarSize, metric);
        s.mMaxBarSize = Rebar.ToSystem(mMaxBarSize, metric);
      });

    private SlabOptimizationSettings With(Action<SlabOptimizationSettings> change)
    {
      var copy = (SlabOptimizationSettings)MemberwiseClone();
      change(copy);
      return copy;
    }

    /// <summary>
    /// The first problem found, or null when the search can run.
    /// </summary>
    public string Error()
    {
      if (Rebar.RebarDiameter(mMinBarSize) > Rebar.RebarDiameter(mMaxBarSize))
        return "The minimum bar size must not be larger than the maximum bar size.";
      if (mMinBarSpacing <= 0)
        return "The minimum bar spacing must be greater than zero.";
      if (mMaxBarSpacing < mMinBarSpacing)
        return "The maximum bar spacing must not be less than the minimum bar spacing.";
      if (mSpacingIncrement <= 0)
        return "The spacing increment must be greater than zero.";
      return null;
    }
  }
}
