/*
 * Adapts a MemberLoad for display and editing in a property grid. Each property reads straight
 * from the wrapped load, and each edit is staged in mTemplate as a copy of that load instead of
 * being applied in place. Setters always drop the previous staged copy and clone the wrapped load
 * again, so Template holds the wrapped load plus only the latest change. When no direct edit is
 * pending, Template instead holds a copy carrying the user-load helper's staged value. The parent
 * load case decides which load types and directions are offered, and wind-on-ice and ice-weight
 * edits recompute magnitudes from a ServiceCase and the project criteria. The UIObject overrides
 * vary names, descriptions, visibility, read-only state, enum choices and units with the load type
 * and direction.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using IXRARIX.VisualAnalysis.Data.Loads;
using IXRARIX.Data.Load;
using IXRARIX.Data.Load.ASCE7;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using Utility = IXRARIX.Core.Utility;
using UserLoad = IXRARIX.Data.Load.ASCE7.UserLoad;

namespace IXRARIX.VisualAnalysis.Management.ViewModels
{
  /// <summary>
  /// Bound to one wrapped load at a time; the wrapped load changes only through WrappedLoad, and at
  /// most one staged copy exists at any moment.
  /// </summary>
  [DisplayName("Member Load")]
  public class UIMemberLoad : IXRARIX.Data.UIObject
  {
    /// <summary>
    /// The load is wrapped, not copied, and nothing is pending at start. The two multi-point group
    /// types are offered only when newLoadDialog is true. UpdateLoadTypes runs before UILoadHelper
    /// is created, which keeps its user-load reset from running during construction.
    /// </summary>
    public UIMemberLoad(MemberLoad load, LoadCase parentCase, bool newLoadDialog = false)
    {
      Utility.Debugging.AssertObject(load, "load sent to UIMemberLoad");
      mOriginal = load;
      mTemplate = null;

      if (!newLoadDialog)
        mTypeMap = new Dictionary<string, Enum>()
        {
          { "Single Point",    UILoadTypes.SinglePoint },
          { "Uniform",         UILoadTypes.Uniform },
          { "Linear",          UILoadTypes.Linear },
          { "Temp. Change",    UILoadTypes.TempChange },
          { "Thermal Gradient",UILoadTypes.TempGradient },
        };
      else
        mTypeMap = new Dictionary<string, Enum>()
        {
          { "Single Point",    UILoadTypes.SinglePoint },
          { "Uniform",         UILoadTypes.Uniform },
          { "Linear",          UILoadTypes.Linear },
          { "Temp. Change",    UILoadTypes.TempChange },
          { "Thermal Gradient",UILoadTypes.TempGradient },
          { "Evenly Spaced Points", UILoadTypes.Evenly_Spaced_Points },
          { "Fractional Span Points", UILoadTypes.Fractional_Span_Points },
        };

      // The cast converts by numeric value. The first seven UILoadTypes members must keep the same
      // values as the MemberLoadType members of the same names, because LoadType's setter casts
      // the other way.
      mLoadType = (UILoadTypes)load.LoadType;

      UpdateLoadTypes((LoadCase)parentCase);
      UILoadHelper = new UIUserLoadHelper(mOriginal, true, false);

    }

    /// <summary>
    /// Adjusts the offered types to parentCase. Only a ServiceCase changes anything. For any other
    /// case, mIceParentCase becomes null and both maps keep their previous contents, and LoadType's
    /// setter then refuses both ice types.
    /// </summary>
    public void UpdateLoadTypes(LoadCase parentCase)
    {
      mIceParentCase = parentCase as ServiceCase;
      if (mIceParentCase != null)
      {
        LoadSource source = mIceParentCase.LoadSource;
        if (source == LoadSource.Ice_Weight_Loads)
        {
          // The ContainsValue guards let this run repeatedly without calling Dictionary.Add on a
          // key that is already there, which would throw. Removal uses the same display key.
          if (!mTypeMap.ContainsValue(UILoadTypes.IceWeight))
            mTypeMap.Add("Ice Weight", UILoadTypes.IceWeight);
        }
        else if (mTypeMap.ContainsValue(UILoadTypes.IceWeight))
          mTypeMap.Remove("Ice Weight");

        if (source.IsWind())
        {
          if (!mTypeMap.ContainsValue(UILoadTypes.WindOnIce))
            mTypeMap.Add("Wind (+Ice Area)", UILoadTypes.WindOnIce);
        }
        else if (mTypeMap.ContainsValue(UILoadTypes.WindOnIce))
          mTypeMap.Remove("Wind (+Ice Area)");



        // Rebuilt on each call so it holds the single global force direction matching the
        // project's vertical axis. For example, a Y-vertical project gives only GlobalY. This is
        // the Direction choice list for ice-weight loads.
        mIceWeightDirectionMap = new Dictionary<string, Enum>();

        switch (VA.Controller.Project.Criteria.VerticalDirection)
        {
          case Cartesian.X:
            mIceWeightDirectionMap.Add("GlobalX", MemberLoadDirection.ForceGlobalX); break;
          case Cartesian.Y:
            mIceWeightDirectionMap.Add("GlobalY", MemberLoadDirection.ForceGlobalY); break;
          case Cartesian.Z:
            mIceWeightDirectionMap.Add("GlobalZ", MemberLoadDirection.ForceGlobalZ); break;
        }

        // If the new case no longer supports the selected ice type, this falls back to Uniform
        // through the setter. The setter stages a Uniform template when the wrapped load has
        // another type.
        if (LoadType == UILoadTypes.IceWeight && source != LoadSource.Ice_Weight_Loads)
          LoadType = UILoadTypes.Uniform;
        if (LoadType == UILoadTypes.WindOnIce && !source.IsWind())
          LoadType = UILoadTypes.Uniform;

        // The UILoadHelper check skips this during construction. On later calls, a user load is
        // re-parented to the new case and its assignment reset to UserLoad.None directly on the
        // wrapped load. Both staged templates are then dropped.
        if (mOriginal.IsUserLoad && UILoadHelper != null)
        {
          mOriginal.Parent = parentCase;
          UserLoadHelper helper = new UserLoadHelper(UserLoad.None, 0, 0, false);
          mOriginal.AssignUserLoad(helper);
          ClearTemplate();
        }
      }
    }

    #region Properties

    [Category("Member Load")]
    [DisplayName("Load Type")]
    public UILoadTypes LoadType
    {
      get
      {
        return mLoadType;
      }
      // Ice types are ignored silently unless the parent is a ServiceCase with a matching load
      // source, so the value just stays as it was. An accepted value discards any pending edit and
      // updates mLoadType even when no template follows. This is how a group type is recorded
      // while the wrapped load stays a single point load.
      set
      {
        //Ice dependent stuff
        if (mIceParentCase != null && value == UILoadTypes.IceWeight && mIceParentCase.LoadSource != LoadSource.Ice_Weight_Loads)
          return;
        if (mIceParentCase != null && value == UILoadTypes.WindOnIce && !mIceParentCase.LoadSource.IsWind())
          return;
        if (mIceParentCase == null && (value == UILoadTypes.IceWeight || value == UILoadTypes.WindOnIce))
          return;

        mTemplate = null;
        mLoadType = value;
        MemberLoadType lt;
        // Both multi-point group types are single point loads in the model. Their group settings
        // live in the OnEnds, FractionalPoints and evenly spaced properties.
        if (mLoadType == UILoadTypes.Fractional_Span_Points || mLoadType == UILoadTypes.Evenly_Spaced_Points)
          lt = MemberLoadType.SinglePoint;
        else
          lt = (MemberLoadType)value;

        // A template is staged only when the model type changes. For example, switching a point
        // load to Fractional_Span_Points stages nothing.
        if (mOriginal.LoadType != lt)
        {
          mTemplate = new MemberLoad(mOriginal);
          mTemplate.LoadType = lt;
          // Offsets are normalized for the new type. A full-length load, or one whose range is
          // empty, reversed or outside 0..Length, gets EndOffset = Length. StartOffset becomes
          // Length/2 for a point load and 0 otherwise. On a member of length 10, a converted point
          // load sits at 5 and ends at 10.
          if (mTemplate.IsFullLength)
          {
            mTemplate.EndOffset = mTemplate.Member.Length;
            if (mTemplate.LoadType == MemberLoadType.SinglePoint)
              mTemplate.StartOffset = mTemplate.Member.Length / 2.0;
            else
              mTemplate.StartOffset = 0.0;
          }
          else if (mTemplate.StartOffset >= mTemplate.EndOffset || mTemplate.StartOffset < 0.0 ||
              mTemplate.StartOffset > mTemplate.Member.Length || mTemplate.EndOffset <= 0.0 ||
              mTemplate.EndOffset > mTemplate.Member.Length)
          {
            mTemplate.EndOffset = mTemplate.Member.Length;
            if (mTemplate.LoadType == MemberLoadType.SinglePoint)
              mTemplate.StartOffset = mTemplate.Member.Length / 2.0;
            else
              mTemplate.StartOffset = 0.0;
          }

          // Ice weight acts along the project's vertical axis, the same single choice that
          // mIceWeightDirectionMap offers.
          if (lt == MemberLoadType.IceWeight)
            switch (VA.Controller.Project.Criteria.VerticalDirection)
            {
              case Cartesian.X:
                mTemplate.Direction = MemberLoadDirection.ForceGlobalX;
                break;
              case Cartesian.Y:
                mTemplate.Direction = MemberLoadDirection.ForceGlobalY;
                break;
              case Cartesian.Z:
                mTemplate.Direction = MemberLoadDirection.ForceGlobalZ;
                break;
            }

          // Wind on ice must be a force, so a moment, torsion or axial direction is replaced by a
          // global force from the case's load source direction: X for X or XY, Y for Y or YZ, and
          // Z otherwise. mIceParentCase is non-null here because the early returns reject
          // WindOnIce without it.
          if (lt == MemberLoadType.WindOnIce)
          {
            if (mTemplate.Direction == MemberLoadDirection.MomentGlobalX ||
                mTemplate.Direction == MemberLoadDirection.MomentGlobalY ||
                mTemplate.Direction == MemberLoadDirection.MomentGlobalZ ||
                mTemplate.Direction == MemberLoadDirection.MomentLocalY ||
                mTemplate.Direction == MemberLoadDirection.MomentLocalZ ||
                mTemplate.Direction == MemberLoadDirection.Torsion ||
                mTemplate.Direction == MemberLoadDirection.AxialForce)
              switch (mIceParentCase.LoadSource.SourceDirection())
              {
                case LSDirection.LSD_X:
                case LSDirection.LSD_XY:
                  mTemplate.Direction = MemberLoadDirection.ForceGlobalX;
                  break;
                case LSDirection.LSD_Y:
                case LSDirection.LSD_YZ:
                  mTemplate.Direction = MemberLoadDirection.ForceGlobalY;
                  break;
                default:
                  mTemplate.Direction = MemberLoadDirection.ForceGlobalZ;
                  break;
              }
          }

          //Ice weight and wind on ice loads must extend the full length of the member.
          if (lt == MemberLoadType.WindOnIce || lt == MemberLoadType.IceWeight)
          {
            // Magnitudes are computed from the service case and criteria, which is why
            // IsPropertyReadOnly locks StartMagnitude for these types.
            mTemplate.IsFullLength = true;
            mTemplate.SetMagnitudesForWindIceLoads(mIceParentCase, VA.Controller.Project.Criteria);
          }
        }
      }
    }

    [Category("Member Load")]
    [DisplayName("Direction")]
    [Description("Selects the local or global direction for the member load.\r\nLocal directions are relative to the member's own coordinate system.")]
    public MemberLoadDirection Direction
    {
      get
      {
        return mOriginal.Direction;
      }
      // Same staging rule as the other setters: the old template is dropped, and a new one is made
      // only if the value differs from the wrapped load. Setting the original value back leaves
      // nothing pending.
      set
      {
        mTemplate = null;
        if (mOriginal.Direction != value)
        {
          mTemplate = new MemberLoad(mOriginal);
          mTemplate.Direction = value;
        }
      }
    }

    [Category("Member Load")]
    [DisplayName("On Projected")]
    [BooleanText("Yes", "No")]
    [Description("Specifies whether the distributed load acts on the projected length rather\r\nthan the actual length of the member.  Design codes often use projected\r\nloads for snow and wind on roof systems.")]
    public bool IsProjected
    {
      get
      {
        return mOriginal.IsProjected;
      }
      set
      {
        mTemplate = null;
        if (mOriginal.IsProjected != value)
        {
          mTemplate = new MemberLoad(mOriginal);
          mTemplate.IsProjected = value;
        }
      }
    }

    /// <summary>
    /// Its label, description and units come from the DisplayName, Description and UnitsAttribute
    /// overrides, which follow the wrapped load's type and direction.
    /// </summary>
    [Category("Magnitude")]
    public double StartMagnitude
    {
      get
      {
        return mOriginal.StartMagnitude;
      }
      set
      {
        mTemplate = null;
        if (mOriginal.StartMagnitude != value)
        {
          mTemplate = new MemberLoad(mOriginal);
          mTemplate.StartMagnitude = value;
        }
      }
    }

    [Category("Magnitude")]
    [DisplayName("End Value")]
    [Description("The magnitude at the end of the load. Change the sign to flip the direction.")]
    public double EndMagnitude
    {
      get
      {
        return mOriginal.EndMagnitude;
      }
      set
      {
        mTemplate = null;
        if (mOriginal.EndMagnitude != value)
        {
          mTemplate = new MemberLoad(mOriginal);
          mTemplate.EndMagnitude = value;
        }
      }
    }

    /// <summary>
    /// Stages user-load choices separately. Template folds the helper's staged value into a copy of
    /// the wrapped load only when no direct edit is pending.
    /// </summary>
    public UIUserLoadHelper UILoadHelper { get; private set; }

    [DisplayName("On Full Span")]
    [Category("Location")]
    [BooleanText("Yes", "No")]
    [Description("Specifies that the distributed load covers the entire span of each member to\r\nwhich it is applied.  Selecting this option makes it easy to load members\r\nthat have different lengths.")]
    public bool IsFullLength
    {
      get
      {
        return mOriginal.IsFullLength;
      }
      // Turning this on leaves the offsets as they are. Visible hides StartOffset and EndOffset
      // while the wrapped load is full length.
      set
      {
        mTemplate = null;
        if (mOriginal.IsFullLength != value)
        {
          mTemplate = new MemberLoad(mOriginal);
          mTemplate.IsFullLength = value;
        }
      }
    }


    /// <summary>
    /// For a single point load this is the only location value, and DisplayName then labels it
    /// Offset.
    /// </summary>
    [Category("Location")]
    [Units(ETUnit.LENGTH_LARGE_UNIT)]
    public double StartOffset
    {
      get
      {
        return mOriginal.StartOffset;
      }
      set
      {
        mTemplate = null;
        if (mOriginal.StartOffset != value)
        {
          mTemplate = new MemberLoad(mOriginal);
          mTemplate.StartOffset = value;
        }
      }
    }

    [DisplayName("End Offset")]
    [Units(ETUnit.LENGTH_LARGE_UNIT)]
    [Category("Location")]
    [Description("The position of the end of the distributed load relative to the  \r\nmember's starting node, measured along the member's local axis")]
    public double EndOffset
    {
      get
      {
        return mOriginal.EndOffset;
      }
      set
      {
        mTemplate = null;
        if (mOriginal.EndOffset != value)
        {
          mTemplate = new MemberLoad(mOriginal);
          mTemplate.EndOffset = value;
        }
      }
    }

    #region New Stuff

    [DisplayName("On Span Ends")]
    [BooleanText("Yes", "No")]
    [Category("Member Load")]
    [Description("Specifies whether the point loads will be place on the ends of the member also.")]
    public bool OnEnds
    {
      get { return mOnEnds; }
      set { mOnEnds = value; }
    }

    [DisplayName("Loads @ 1/")]
    [Category("Member Load")]
    [IntValueRange(100, 2)]
    [Description("Specifies the fraction denominator for multiple point loads.  \r\nFor example, enter '2' for load at midspan, enter '3' for loads at third points, etc.")]
    public int FractionalPoints
    {
      get { return mFractionalPoints; }
      set { mFractionalPoints = value; }
    }

    [Category("Member Load")]
    [DisplayName("First Load Offset")]
    [Units(ETUnit.LENGTH_LARGE_UNIT, ETUnitRange.POSITIVE_VALUE)]
    public double EvenlySpacedOffset
    {
      get { return mEvenlySpacedOffset; }
      set { mEvenlySpacedOffset = value; }
    }

    [DisplayName("Load Spacing")]
    [Units(ETUnit.LENGTH_LARGE_UNIT, ETUnitRange.POSITIVE_VALUE)]
    [Category("Member Load")]
    public double EvenlySpacedSpacing
    {
      get { return mEvenlySpacedSpacing; }
      set { mEvenlySpacedSpacing = value; }
    }



    #endregion

    #region Wind on Ice and Ice Weight

    /// <summary>
    /// Set by UpdateLoadTypes. It is null when the parent is not a ServiceCase, and then every ice
    /// setter below stages nothing.
    /// </summary>
    private ServiceCase mIceParentCase; //for Wind on Ice and Ice Weight loads

    [BooleanText("Yes", "No")]
    [DisplayName("Use ASCE 7-22 Ice")]
    [Category("Ice Load")]
    [Description("Specifies whether or not to use ASCE 7-22 Ice Load provisions.\r\nDefine ASCE7 settings in the Service Case dialog; things like Wind Speed and Mean Ground Height.")]
    public bool UseASCE7IceWind
    {
      get
      {
        return mOriginal.UseASCE7IceWind;
      }
      // Magnitudes are recomputed on the staged copy. InvalidateCategories follows because
      // Visible, DisplayName, Description and IsPropertyReadOnly read this flag to decide which
      // ice rows appear and how.
      set
      {
        mTemplate = null;
        if (mOriginal.UseASCE7IceWind != value)
        {
          if (mIceParentCase != null)
          {
            mTemplate = new MemberLoad(mOriginal);
            mTemplate.UseASCE7IceWind = value;
            mTemplate.SetMagnitudesForWindIceLoads(mIceParentCase, VA.Controller.Project.Criteria);
            InvalidateCategories();
          }
        }
      }
    }

    [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.NOT_NEGATIVE_VALUE)]
    [Category("Ice Load")]
    [DisplayName("Design Ice Thickness")]
    public double IceThickness
    {
      get
      {
        return mOriginal.IceThickness;
      }
      set
      {
        mTemplate = null;
        if (mOriginal.IceThickness != value)
        {
          if (mIceParentCase != null)
          {
            mTemplate = new MemberLoad(mOriginal);
            mTemplate.IceThickness = value;
            mTemplate.SetMagnitudesForWindIceLoads(mIceParentCase, VA.Controller.Project.Criteria);
          }
        }
      }
    }

    [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.NOT_NEGATIVE_VALUE)]
    [Category("Ice Load")]
    [DisplayName("Design Ice Thickness")]
    [Description("The design ice thickness calculated according to the ASCE 7-22 provisions.")]
    public double DesignIceThickness
    {
      // Computed by the wrapped load from the parent case and criteria, with no setter. Visible
      // shows it only for ice types with ASCE 7 provisions on.
      get
      {
        return mOriginal.DesignIceThickness(mIceParentCase, VA.Controller.Project.Criteria);
      }
    }

    [BooleanText("Yes", "No")]
    [Category("Ice Load")]
    [DisplayName("Reverse Wind Dir.")]
    [Description("Should the direction of the wind load be reversed?")]
    public bool ReverseIceWind
    {
      get
      {
        return mOriginal.ReverseASCE7WindDirection;
      }
      // Each change recomputes the staged copy's magnitudes, so the wind sign is reflected in
      // StartMagnitude rather than set by hand.
      set
      {
        mTemplate = null;
        if (mOriginal.ReverseASCE7WindDirection != value)
        {
          if (mIceParentCase != null)
          {
            mTemplate = new MemberLoad(mOriginal);
            mTemplate.ReverseASCE7WindDirection = value;
            mTemplate.SetMagnitudesForWindIceLoads(mIceParentCase, VA.Controller.Project.Criteria);
          }
        }
      }
    }

    [BooleanText("Yes", "No")]
    [DisplayName("Override Cf?")]
    [Category("Ice Load")]
    [Description("Should the Cf factor be overridden in the wind on ice load calculations?")]
    public bool OverrideCfIceWind
    {
      get
      {
        return mOriginal.OverrideCf;
      }
      set
      {
        mTemplate = null;
        if (mOriginal.OverrideCf != value)
        {
          if (mIceParentCase != null)
          {
            mTemplate = new MemberLoad(mOriginal);
            mTemplate.OverrideCf = value;
            mTemplate.SetMagnitudesForWindIceLoads(mIceParentCase, VA.Controller.Project.Criteria);
          }
        }
      }
    }

    [Units(ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
    [DisplayName("Cf Value")]
    [Category("Ice Load")]
    [Description("Specifies the Cf value to be used in the wind on ice load calculations.")]
    public double WindOnIceCf
    {
      // Returns the override value when enabled, otherwise the ASCE 7 value from the parent case,
      // or 0.0 when there is no service case. The setter writes OverrideCfValue, which
      // IsPropertyReadOnly allows only while OverrideCf is on.
      get
      {
        if (mOriginal.OverrideCf)
          return mOriginal.OverrideCfValue;
        else if (mIceParentCase != null)
          return mOriginal.ASCE7CfValue(mIceParentCase);
        else
          return 0.0;

      }
      set
      {
        mTemplate = null;
        if (mOriginal.OverrideCfValue != value)
        {
          if (mIceParentCase != null)
          {
            mTemplate = new MemberLoad(mOriginal);
            mTemplate.OverrideCfValue = value;
            mTemplate.SetMagnitudesForWindIceLoads(mIceParentCase, VA.Controller.Project.Criteria);
          }
        }
      }
    }

    [Units(ETUnit.PRESSURE_UNIT)]
    [Category("Ice Load")]
    [DisplayName("Design Wind Pressure")]
    [Description("Specifies the design wind pressure to use for wind on ice loads.\r\nFor pressures calculated according to ASCE 7, this value is based on Service Case settings including, the Wind Speed, Mean Ground Elevation, Gust Factor, etc.")]
    public double WindOnIcePressure
    {
      // The getter reports the wrapped load's design pressure, but the setter writes
      // WindPressureOverride. IsPropertyReadOnly blocks editing while ASCE 7 computes the
      // pressure.
      get
      {
        return mOriginal.DesignWindPressure(mIceParentCase, VA.Controller.Project.Criteria);
      }
      set
      {
        mTemplate = null;
        if (mOriginal.WindPressureOverride != value)
        {
          if (mIceParentCase != null)
          {
            mTemplate = new MemberLoad(mOriginal);
            mTemplate.WindPressureOverride = value;
            mTemplate.SetMagnitudesForWindIceLoads(mIceParentCase, VA.Controller.Project.Criteria);
          }
        }
      }
    }

    /// <summary>
    /// Starts empty and is filled by UpdateLoadTypes only for a ServiceCase parent.
    /// </summary>
    Dictionary<string, Enum> mIceWeightDirectionMap = new Dictionary<string, Enum>();

    #endregion

    #endregion

    #region VisualAnalysis


    [Browsable(false)]
    public MemberLoad WrappedLoad
    {
      get
      {
        return mOriginal;
      }
      // Replacing the wrapped load discards both staged templates, so later edits start from the
      // new load. mLoadType and the type map are not recalculated here.
      set
      {
        Utility.Debugging.AssertObject(value, "MemberLoad passed to UIMemberLoad.WrappedLoad.Set");
        mOriginal = value;
        mTemplate = null;
        UILoadHelper.ClearTemplate(mOriginal);
      }
    }

    [Browsable(false)]
    public MemberLoad Template
    {
      // A direct edit already in mTemplate takes precedence. Otherwise, if the user-load helper
      // has a staged value, a copy of the wrapped load with that value assigned is built and
      // cached in mTemplate. Null means nothing is pending.
      get
      {
        if (mTemplate == null && UILoadHelper.Template != null)
        {
          mTemplate = new MemberLoad(mOriginal);
          mTemplate.AssignUserLoad(UILoadHelper.Template);
        }
        return mTemplate;
      }
    }

    /// <summary>
    /// Drops both staged templates and leaves the wrapped load untouched.
    /// </summary>
    public void ClearTemplate()
    {
      mTemplate = null;
      UILoadHelper.ClearTemplate(mOriginal);
    }

    #endregion

    #region read only properties for helping the UI

    /// <summary>
    /// True for the two group types, which have no MemberLoadType of their own.
    /// </summary>
    [Browsable(false)]
    public bool IsSpecialPointLoadGroup => mLoadType == UILoadTypes.Evenly_Spaced_Points || mLoadType == UILoadTypes.Fractional_Span_Points;

    /// <summary>
    /// Returns the UI selection, which for group types differs from the wrapped load's SinglePoint
    /// type.
    /// </summary>
    [Browsable(false)]
    public UILoadTypes SpecialGroupType => mLoadType;

    #endregion

    #region UIobject Overrides
    /// <summary>
    /// Supplies the choice list for enum properties. LoadType uses the per-instance type map, and
    /// Direction uses a map chosen by plane or space structure and by the wrapped load's type.
    /// </summary>
    public override IReadOnlyDictionary<string, Enum> EnumConverter(string propertyName)
    {
      if (propertyName == "LoadType")
        return mTypeMap;
      else if (propertyName == "Direction")
      {
        if (!VA.Controller.Project.Criteria.IsPlaneStructure)
          return SpaceStructureDirections();
        else
          return PlaneStructureDirections();
      }
      else
        return base.EnumConverter(propertyName);
    }

    /// <summary>
    /// User loads are checked first, so they get the wind-on-ice list whatever their type. This
    /// plane version leaves out Force Z.
    /// </summary>
    private IReadOnlyDictionary<string, Enum> PlaneStructureDirections()
    {
      if (mOriginal.IsUserLoad || mOriginal.LoadType == MemberLoadType.WindOnIce)
        return mIceWindDirectionMapPlaneFrame;
      else if (mOriginal.LoadType == MemberLoadType.TempGradient)
        return mGradientDirectionMap;
      else if (mOriginal.LoadType == MemberLoadType.IceWeight)
        return mIceWeightDirectionMap;
      else
        return mDirectionMapPlaneFrame;
    }

    /// <summary>
    /// Same precedence as PlaneStructureDirections, but using the full space-frame lists.
    /// </summary>
    private IReadOnlyDictionary<string, Enum> SpaceStructureDirections()
    {
      if (mOriginal.IsUserLoad || mOriginal.LoadType == MemberLoadType.WindOnIce)
        return mIceWindDirectionMap;
      else if (mOriginal.LoadType == MemberLoadType.TempGradient)
        return mGradientDirectionMap;
      else if (mOriginal.LoadType == MemberLoadType.IceWeight)
        return mIceWeightDirectionMap;
      else
        return mDirectionMap.Value;
    }

    /// <summary>
    /// Labels follow the wrapped load's type, not the staged one, so they change only after
    /// WrappedLoad is replaced.
    /// </summary>
    public override string DisplayName(string propertyName)
    {
      if (propertyName == "StartMagnitude")
      {
        if (mOriginal.LoadType == MemberLoadType.Linear)
          return "Start Magnitude";
        else
          return "Magnitude";
      }
      else if (propertyName == "StartOffset")
      {
        if (mOriginal.LoadType == MemberLoadType.SinglePoint)
          return "Offset";
        else
          return "Start Offset";
      }
      else if (propertyName == "IceThickness" && UseASCE7IceWind)
        return "Nominal Ice Thickness ";
      else
        return base.DisplayName(propertyName);
    }

    /// <summary>
    /// The ice thickness text depends on both the ASCE 7 flag and whether the wrapped load is ice
    /// weight, giving four variants.
    /// </summary>
    public override string Description(string propertyName)
    {
      if (propertyName == "StartMagnitude")
      {
        if (mOriginal.LoadType != MemberLoadType.SinglePoint)
          return "The magnitude at the start of the distributed load. Change the sign to flip the direction.";
        else
          return "The magnitude of the load. Change the sign to flip the direction.";
      }
      else if (propertyName == "StartOffset")
      {
        if (mOriginal.LoadType != MemberLoadType.SinglePoint)
          return "The position of the start of the distributed load relative to the member's starting node, measured along the member's local axis.";
        else
          return "The position of the point load relative to the member's starting node, measured along the member's local axis.";
      }
      else if (propertyName == "IceThickness")
        if (UseASCE7IceWind)
          if (mOriginal.LoadType != MemberLoadType.IceWeight)
            return "Specify the nominal ice thickness as defined in the ASCE 7-22 provisions to determine the projected area.";
          else
            return "Specify the nominal ice thickness for the applicable risk category as defined in the ASCE 7-22 provisions to determine the ice weight.";
        else
          if (mOriginal.LoadType != MemberLoadType.IceWeight)
          return "Specify the design ice thickness to determine the projected area.";
        else
          return "Specify the design ice thickness to determine the ice weight.";

      else
        return base.Description(propertyName);
    }

    /// <summary>
    /// Most cases test lt, the wrapped load's type, while group and ice rows test the UI selection.
    /// For example, a point load switched to Fractional_Span_Points keeps lt SinglePoint.
    /// StartOffset is then hidden through IsSpecialPointLoadGroup, while FractionalPoints and
    /// OnEnds appear. Unlisted properties fall through to the base class.
    /// </summary>
    public override bool Visible(string propertyName, string categoryName)
    {
      MemberLoadType lt = mOriginal.LoadType;

      bool isWindIceOrIceWeight = LoadType == UILoadTypes.WindOnIce || LoadType == UILoadTypes.IceWeight;

      switch (propertyName)
      {
        case "Direction": //Wind on Ice and iceWeight work just fine with this
          return (lt != MemberLoadType.TempChange);
        case "IsProjected":
          return (lt == MemberLoadType.Linear || lt == MemberLoadType.Uniform);
        case "StartMagnitude":
          return true;
        case "EndMagnitude":
          return (lt == MemberLoadType.Linear);
        case "StartOffset":
          if ((lt == MemberLoadType.SinglePoint && !IsSpecialPointLoadGroup) || 
            (lt == MemberLoadType.Uniform && !mOriginal.IsFullLength) || 
            (lt == MemberLoadType.Linear && !mOriginal.IsFullLength))
            return true;
          return false;
        case "EndOffset":
          // Shown only for partial-length uniform or linear loads, matching the StartOffset rule
          // minus the point-load case.
          return (lt == MemberLoadType.Uniform && !mOriginal.IsFullLength) || (lt == MemberLoadType.Linear && !mOriginal.IsFullLength);
        case "IsFullLength":
          return (lt == MemberLoadType.Uniform || lt == MemberLoadType.Linear);
        case "EvenlySpacedSpacing":
        case "EvenlySpacedOffset":
          return mLoadType == UILoadTypes.Evenly_Spaced_Points;
        case "FractionalPoints":
        case "OnEnds":
          return mLoadType == UILoadTypes.Fractional_Span_Points;
        //Ice only
        case "UseASCE7IceWind":
          return isWindIceOrIceWeight;
        case "IceThickness":
          //This check is necessary to hide this property on user defined loads
          return isWindIceOrIceWeight;
        // A user-entered thickness still shows through IceThickness; this computed value only
        // matters when ASCE 7 provisions derive it.
        case "DesignIceThickness":
          //This check is necessary to hide this property on user defined loads
          if (isWindIceOrIceWeight)
            return UseASCE7IceWind;
          return false;
        case "ReverseIceWind":
        case "OverrideCfIceWind":
          if (LoadType == UILoadTypes.WindOnIce)
            return UseASCE7IceWind;
          return false;
        case "WindOnIceCf":
          if (LoadType == UILoadTypes.WindOnIce)
            return UseASCE7IceWind;
          return false;
        case "WindOnIcePressure":
          return LoadType == UILoadTypes.WindOnIce;
      }

      return base.Visible(propertyName, categoryName);
    }

    /// <summary>
    /// StartMagnitude is locked for ice types because their magnitudes are computed, and for user
    /// loads. Direction is locked for ice weight, whose only choice is the vertical axis.
    /// </summary>
    public override bool IsPropertyReadOnly(string propertyName)
    {
      if (propertyName == "WindOnIceCf")
        return !OverrideCfIceWind;

      if (propertyName == "StartMagnitude")
        return LoadType == UILoadTypes.IceWeight || LoadType == UILoadTypes.WindOnIce || mOriginal.IsUserLoad;

      if (propertyName == "Direction")
        return LoadType == UILoadTypes.IceWeight;

      if (propertyName == "WindOnIcePressure")
        return UseASCE7IceWind;

      return base.IsPropertyReadOnly(propertyName);
    }

    /// <summary>
    /// Magnitude units depend on type and direction. Point loads use force or moment units, uniform
    /// and linear loads use per-length force or moment, the temperature types use temperature
    /// units, and both ice types use per-length force. For example, a Uniform load in MomentLocalY
    /// gets LINEAR_MOMENT_UNIT.
    /// </summary>
    public override UnitsAttribute UnitsAttribute(string propertyName)
    {
      if (propertyName == "StartMagnitude" || propertyName == "EndMagnitude")
      {
        MemberLoadType type = mOriginal.LoadType;
        MemberLoadDirection direction = mOriginal.Direction;
        switch (type)
        {
          case MemberLoadType.SinglePoint:
            switch (direction)
            {
              case MemberLoadDirection.AxialForce:
              case MemberLoadDirection.ShearLocalY:
              case MemberLoadDirection.ShearLocalZ:
              case MemberLoadDirection.ForceGlobalX:
              case MemberLoadDirection.ForceGlobalY:
              case MemberLoadDirection.ForceGlobalZ:
                return new UnitsAttribute(ETUnit.FORCE_UNIT);
              case MemberLoadDirection.Torsion:
              case MemberLoadDirection.MomentLocalY:
              case MemberLoadDirection.MomentLocalZ:
              case MemberLoadDirection.MomentGlobalX:
              case MemberLoadDirection.MomentGlobalY:
              case MemberLoadDirection.MomentGlobalZ:
                return new UnitsAttribute(ETUnit.MOMENT_UNIT);
            }
            break;
          case MemberLoadType.Uniform:
          case MemberLoadType.Linear:
            switch (direction)
            {
              case MemberLoadDirection.AxialForce:
              case MemberLoadDirection.ShearLocalY:
              case MemberLoadDirection.ShearLocalZ:
              case MemberLoadDirection.ForceGlobalX:
              case MemberLoadDirection.ForceGlobalY:
              case MemberLoadDirection.ForceGlobalZ:
                return new UnitsAttribute(ETUnit.LINEAR_FORCE_UNIT);
              case MemberLoadDirection.Torsion:
              case MemberLoadDirection.MomentLocalY:
              case MemberLoadDirection.MomentLocalZ:
              case MemberLoadDirection.MomentGlobalX:
              case MemberLoadDirection.MomentGlobalY:
              case MemberLoadDirection.MomentGlobalZ:
                return new UnitsAttribute(ETUnit.LINEAR_MOMENT_UNIT);
            }
            break;
          case MemberLoadType.TempChange:
            return new UnitsAttribute(ETUnit.TEMPERATURE_UNIT);
          case MemberLoadType.TempGradient:
            return new UnitsAttribute(ETUnit.TEMPERATURE_GRADIENT_UNIT);
          case MemberLoadType.WindOnIce:
          case MemberLoadType.IceWeight:
            return new UnitsAttribute(ETUnit.LINEAR_FORCE_UNIT);
          default:
            // Any load type not listed in the switch throws.
            throw new Utility.IXRARIXException($"Added new {nameof(MemberLoadType)}?");
        }
        // Reached only when a point, uniform or linear load has a direction missing from its inner
        // switch.
        throw new Utility.IXRARIXException($"Added a new {nameof(MemberLoadDirection)}?");
      }
      return base.UnitsAttribute(propertyName);
    }

    #endregion

    #region DataMembers

    /// <summary>
    /// The first seven members mirror MemberLoadType by value for the casts in the constructor and
    /// LoadType. The last two are UI-only groups that become SinglePoint.
    /// </summary>
    public enum UILoadTypes { SinglePoint, Uniform, Linear, TempChange, TempGradient, WindOnIce, IceWeight, Evenly_Spaced_Points, Fractional_Span_Points };

    /// <summary>
    /// The load being edited; every getter reads from it.
    /// </summary>
    private MemberLoad mOriginal;
    /// <summary>
    /// Staged copy of mOriginal with one pending change, or null.
    /// </summary>
    private MemberLoad mTemplate;
    /// <summary>
    /// UI selection. It can differ from mOriginal.LoadType for the group types or after a staged
    /// type change.
    /// </summary>
    private UILoadTypes mLoadType;

    private bool mOnEnds;
    /// <summary>
    /// The default of 2 means one load at midspan, per FractionalPoints' description.
    /// </summary>
    private int mFractionalPoints = 2;
    private double mEvenlySpacedOffset;
    private double mEvenlySpacedSpacing = 12.0;

    /// <summary>
    /// Kept per instance because UpdateLoadTypes adds and removes the ice entries.
    /// </summary>
    private Dictionary<string, Enum> mTypeMap;

    // Space
    readonly Dictionary<string, Enum> mIceWindDirectionMap = new Dictionary<string, Enum>
    {
      { "Shear y",   MemberLoadDirection.ShearLocalY },
      { "Shear z",   MemberLoadDirection.ShearLocalZ },
      { "Force X",   MemberLoadDirection.ForceGlobalX },
      { "Force Y",   MemberLoadDirection.ForceGlobalY },
      { "Force Z",   MemberLoadDirection.ForceGlobalZ },
    };
    /// <summary>
    /// Plane-frame variant of the wind-on-ice list, without Force Z.
    /// </summary>
    readonly Dictionary<string, Enum> mIceWindDirectionMapPlaneFrame = new Dictionary<string, Enum>
    {
      { "Shear y",   MemberLoadDirection.ShearLocalY },
      { "Shear z",   MemberLoadDirection.ShearLocalZ },
      { "Force X",   MemberLoadDirection.ForceGlobalX },
      { "Force Y",   MemberLoadDirection.ForceGlobalY },
    };
    /// <summary>
    /// Built from MemberLoadExtensions.Directions with keys from Name(). Lazy defers the build to
    /// the first Value access and shares it across instances.
    /// </summary>
    static readonly Lazy<IReadOnlyDictionary<string, Enum>> mDirectionMap = MakeLazyMap(MemberLoadExtensions.Directions, d => d.Name());
    static readonly Dictionary<string, Enum> mDirectionMapPlaneFrame = new Dictionary<string, Enum>
    {
      { "Axial Force", MemberLoadDirection.AxialForce },
      { "Shear y", MemberLoadDirection.ShearLocalY },
      { "Shear z", MemberLoadDirection.ShearLocalZ },
      { "Moment y", MemberLoadDirection.MomentLocalY },
      { "Moment z", MemberLoadDirection.MomentLocalZ },
      { "Force X", MemberLoadDirection.ForceGlobalX },
      { "Force Y", MemberLoadDirection.ForceGlobalY },
      { "Moment Z", MemberLoadDirection.MomentGlobalZ },
    };
    /// <summary>
    /// Thermal gradients are offered only the two local moment axes, in both plane and space
    /// structures.
    /// </summary>
    static readonly Dictionary<string, Enum> mGradientDirectionMap = new Dictionary<string, Enum>
    {
        { "Moment y",   MemberLoadDirection.MomentLocalY },
        { "Moment z",   MemberLoadDirection.MomentLocalZ },
    };

    #endregion


  }
}
