/*
 * Exposes slab optimization settings to a property grid. The wrapped settings object is never
 * edited in place: each setter builds a replacement through a With method and stores it, and
 * callers read Wrapped to get the edited result. The one-layer flag, fixed at construction,
 * decides whether the top and bottom toggles or the single-layer toggles are shown, and the
 * bar-size lists follow the metric flag of the current settings.
 */
namespace IXRARIX.Design.Plates.Concrete
{
  using IXRARIX.Core.Units;
  using IXRARIX.Core.Utility;
  using IXRARIX.Core.Utility.Reflection;
  using IXRARIX.Data;
  using Members.Concrete;
  using System;
  using System.Collections.Generic;
  using System.ComponentModel;


  // ReSharper disable once InconsistentNaming
  public class UISlabOptimizationParams : UIObject
  {
    /// <summary>
    /// Not readonly, because every setter swaps in a new settings object.
    /// </summary>
    private SlabOptimizationSettings mWrapped;
    /// <summary>
    /// True shows the x-bar and y-bar toggles for a single mat; false shows the top and bottom
    /// toggles instead.
    /// </summary>
    private readonly bool mOneBarLayer;

    [Browsable(false)]
    public SlabOptimizationSettings Wrapped => this.mWrapped;

    public UISlabOptimizationParams(SlabOptimizationSettings parameters, bool oneBarLayer)
    {
      this.mWrapped = parameters;
      this.mOneBarLayer = oneBarLayer;
    }

    #region Settings

    [Category("Optimize Bar Direction")]
    [DisplayName("Top x-bars")]
    [Description("Search available bars configurations for optimum size and spacing?  Select \"Keep As-Is\" if you would like to keep the current bar layout.")]
    [BooleanText("Optimize", "Keep As-Is")]
    public bool OptimizeTopX
    {
      get => this.mWrapped.OptimizeTopX;
      set
      {
        // Returning early on an unchanged value avoids building a new settings object and raising
        // a change notice for nothing.
        if (this.OptimizeTopX == value)
          return;
        this.mWrapped = this.mWrapped.WithOptimizeTopX(value);
        // Raised only after mWrapped is replaced, so a listener that reads the property back sees
        // the new value.
        this.OnPropertyChanged(nameof(this.OptimizeTopX));
      }
    }

    [Description("Search available bars configurations for optimum size and spacing?  Select \"Keep As-Is\" if you would like to keep the current bar layout.")]
    [Category("Optimize Bar Direction")]
    [DisplayName("Top y-bars")]
    [BooleanText("Optimize", "Keep As-Is")]
    public bool OptimizeTopY
    {
      get => this.mWrapped.OptimizeTopY;
      set
      {
        if (this.OptimizeTopY == value)
          return;
        this.mWrapped = this.mWrapped.WithOptimizeTopY(value);
        this.OnPropertyChanged(nameof(this.OptimizeTopY));
      }
    }

    [DisplayName("Bottom x-bars")]
    [Category("Optimize Bar Direction")]
    [BooleanText("Optimize", "Keep As-Is")]
    [Description("Search available bars configurations for optimum size and spacing?  Select \"Keep As-Is\" if you would like to keep the current bar layout.")]
    public bool OptimizeBottomX
    {
      get => this.mWrapped.OptimizeBottomX;
      set
      {
        // The bottom toggles work the same way, each routed to its own With method.
        if (this.OptimizeBottomX == value)
          return;
        this.mWrapped = this.mWrapped.WithOptimizeBottomX(value);
        this.OnPropertyChanged(nameof(this.OptimizeBottomX));
      }
    }

    [Description("Search available bars configurations for optimum size and spacing?  Select \"Keep As-Is\" if you would like to keep the current bar layout.")]
    [DisplayName("Bottom y-bars")]
    [BooleanText("Optimize", "Keep As-Is")]
    [Category("Optimize Bar Direction")]
    public bool OptimizeBottomY
    {
      get => this.mWrapped.OptimizeBottomY;
      set
      {
        if (this.OptimizeBottomY == value)
          return;
        this.mWrapped = this.mWrapped.WithOptimizeBottomY(value);
        this.OnPropertyChanged(nameof(this.OptimizeBottomY));
      }
    }

    [BooleanText("Optimize", "Keep As-Is")]
    [Category("Optimize Bar Direction")]
    [Description("Search available bars configurations for optimum size and spacing?  Select \"Keep As-Is\" if you would like to keep the current bar layout.")]
    [DisplayName("x-bars")]
    public bool OptimizeSingleX
    {
      get => this.mWrapped.OptimizeSingleX;
      set
      {
        // The single-layer toggles follow the same replace-then-notify pattern as the top and
        // bottom toggles.
        if (this.OptimizeSingleX == value)
          return;
        this.mWrapped = this.mWrapped.WithOptimizeSingleX(value);
        this.OnPropertyChanged(nameof(this.OptimizeSingleX));
      }
    }

    [BooleanText("Optimize", "Keep As-Is")]
    [DisplayName("y-bars")]
    [Category("Optimize Bar Direction")]
    [Description("Search available bars configurations for optimum size and spacing?  Select \"Keep As-Is\" if you would like to keep the current bar layout.")]
    public bool OptimizeSingleY
    {
      get => this.mWrapped.OptimizeSingleY;
      set
      {
        if (this.OptimizeSingleY == value)
          return;
        this.mWrapped = this.mWrapped.WithOptimizeSingleY(value);
        this.OnPropertyChanged(nameof(this.OptimizeSingleY));
      }
    }

    [Category("Reinforcement Range")]
    [Description("Max bar size to use for the optimization of the reinforcement during design checks.")]
    [DisplayName("Max")]
    public RebarSize MaxDesignBarSize
    {
      get => this.mWrapped.MaxBarSize;
      set
      {
        // An unchanged size returns before a new settings object is made.
        if (this.MaxDesignBarSize == value)
          return;
        this.mWrapped = this.mWrapped.WithMaxBarSize(value);
      }
    }

    [Description("Min bar size to use for the optimization of the reinforcement during design checks.")]
    [Category("Reinforcement Range")]
    [DisplayName("Min")]
    public RebarSize MinDesignBarSize
    {
      get => this.mWrapped.MinBarSize;
      set
      {
        if (this.MinDesignBarSize == value)
          return;
        this.mWrapped = this.mWrapped.WithMinBarSize(value);
      }
    }

    /// <summary>
    /// Tagged with a small length unit and a positive range for the grid; the setter itself hands
    /// the value straight to WithMaxBarSpacing.
    /// </summary>
    [Description("Max bar spacing to use for the optimization of the reinforcement during design checks.")]
    [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
    [Category("Bar Spacing Limits")]
    [DisplayName("Max")]
    public double MaxDesignBarSpacing
    {
      get => this.mWrapped.MaxBarSpacing;
      set
      {
        // Spacings are doubles, so the change test uses DoubleUtility.Equals instead of ==.
        if (DoubleUtility.Equals(this.MaxDesignBarSpacing, value))
          return;
        this.mWrapped = this.mWrapped.WithMaxBarSpacing(value);
      }
    }

    [Description("Min bar spacing to use for the optimization of the reinforcement during design checks.")]
    [Category("Bar Spacing Limits")]
    [DisplayName("Min")]
    [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
    public double MinDesignBarSpacing
    {
      get => this.mWrapped.MinBarSpacing;
      set
      {
        if (DoubleUtility.Equals(this.MinDesignBarSpacing, value))
          return;
        this.mWrapped = this.mWrapped.WithMinBarSpacing(value);
      }
    }

    [Category("Bar Spacing Limits")]
    [Description("Value to increment the spacing by in the optimization of the reinforcement during design checks.")]
    [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
    [DisplayName("Increment")]
    public double DesignSpacingIncrement
    {
      get => this.mWrapped.SpacingIncrement;
      set
      {
        // The increment uses the same DoubleUtility test before the settings are replaced.
        if (DoubleUtility.Equals(this.DesignSpacingIncrement, value))
          return;
        this.mWrapped = this.mWrapped.WithSpacingIncrement(value);
      }
    }

    public override bool Visible(string propertyName, string categoryName)
    {
      // Visibility is decided by substrings of the lower-cased property name: names containing top
      // or bottom show only with two mats, and names containing single show only with one; for
      // example, OptimizeBottomY is hidden when mOneBarLayer is true.
      if (propertyName.ToLower().Contains("top") || propertyName.ToLower().Contains("bottom"))
        return !this.mOneBarLayer;
      if (propertyName.ToLower().Contains("single"))
        return this.mOneBarLayer;
      // The range and spacing properties contain none of these words, so the base class decides
      // for them.
      return base.Visible(propertyName, categoryName);
    }

    public override IReadOnlyDictionary<string, Enum> EnumConverter(string propertyName)
    {
      // Matches MaxDesignBarSize and MinDesignBarSize by the substring size; each call reads
      // UseMetricBars from the current wrapped settings, so the map follows that flag as it stands
      // now.
      if (propertyName.ToLower().Contains("size"))
        return this.mWrapped.UseMetricBars ? Rebar.MetricSizeMap : Rebar.ImperialSizeMap;
      return base.EnumConverter(propertyName);
    }

    #endregion Settings
  }
}
