/*
 * Presents wood design settings as editable properties for a property grid: getters read the base
 * class's mOriginal builder, and setters stage each edit in mTemplate. Every setter runs the same
 * steps in the same order. It clears mTemplate, then compares the new value with the current one,
 * and only on a difference calls UpdateTemplate to build a fresh builder from mOriginal and write
 * that one change into it. Nested settings are reached through mConfig (mOriginal.Configuration)
 * and cData (mOriginal.CData) and replaced whole through their With... methods. The overrides at
 * the end supply enum name maps, dropdown strings, visibility rules, category renaming, expansion
 * and ordering, all keyed by property or category name strings.
 */
using System;
using System.ComponentModel;
using System.Collections.Immutable;
using System.Collections.Generic;
using System.Linq;

using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data;

namespace IXRARIX.Design.Members.Wood
{
  /// <summary>
  /// Each C-factor appears as a pair of properties: either a CFactorOption or an override flag,
  /// plus a numeric value. Both members of the pair route through the helpers in the Conveniences
  /// region, which hand a new CData to mTemplate.CData.
  /// </summary>
  [DisplayName("Wood Design")]
  public class UIWoodParameters : UIDesignParameters<WoodParameters.Builder>
  {
    /// <summary>
    /// Each map pairs a display name from the naming function with an enum value from the given
    /// list. Wrapping it in Lazy means the map is built on the first read of Value. Because the
    /// field is static, that one map is shared by every instance.
    /// </summary>
    static Lazy<IReadOnlyDictionary<string, Enum>> mSpecificationMap = UIObject.MakeLazyMap(WoodCodes.Specifications, s => WoodCodes.Name(s));
    static Lazy<IReadOnlyDictionary<string, Enum>> mBeamTypeMap = UIObject.MakeLazyMap(WoodParameterEnums.BeamTypes, bt => WoodParameterEnums.Name(bt));
    static Lazy<IReadOnlyDictionary<string, Enum>> mLoadingPatternMap = UIObject.MakeLazyMap(WoodParameterEnums.LoadingPatterns, lp => WoodParameterEnums.Name(lp));
    static Lazy<IReadOnlyDictionary<string, Enum>> mNotchTypeMap = UIObject.MakeLazyMap(WoodParameterEnums.NotchTypes, nt => WoodParameterEnums.Name(nt));
    static Lazy<IReadOnlyDictionary<string, Enum>> mConditionTreatmentMap = UIObject.MakeLazyMap(WoodParameterEnums.ConditionTreatments, ct => WoodParameterEnums.Name(ct));
    static Lazy<IReadOnlyDictionary<string, Enum>> mWoodKMMap = UIObject.MakeLazyMap(WoodParameterEnums.WoodKMs, km => WoodParameterEnums.Name(km));
    static Lazy<IReadOnlyDictionary<string, Enum>> mWoodMoistureMap = UIObject.MakeLazyMap(WoodParameterEnums.WoodMoistures, m => WoodParameterEnums.Name(m));
    static Lazy<IReadOnlyDictionary<string, Enum>> mTempRangeMap = UIObject.MakeLazyMap(WoodParameterEnums.WoodTemps, t => WoodParameterEnums.Name(t));
    /// <summary>
    /// This map is used by all six CFactorOption properties listed in EnumConverter. The field name
    /// is used as it stands.
    /// </summary>
    static Lazy<IReadOnlyDictionary<string, Enum>> mCFactorOptoinsMap = UIObject.MakeLazyMap(WoodParameterEnums.CFactorOptions, cf => WoodParameterEnums.Name(cf));

    /// <summary>
    /// These are the only two entries the BearingForceIsVy combo box offers. They must match the
    /// literals in that property's getter and setter exactly, or a chosen entry would not
    /// round-trip to the stored bool.
    /// </summary>
    static readonly Lazy<IReadOnlyList<string>> mBearingDirectionValues = new Lazy<IReadOnlyList<string>>(() => new List<string>()
      {
        "Vy", "Vz"
      });

    /// <summary>
    /// Builds the staging builder from mOriginal. Setters call it right after clearing mTemplate
    /// and before writing to it. Writing first would dereference the null just assigned.
    /// </summary>
    protected override void UpdateTemplate()
    {
      mTemplate = new WoodParameters.Builder(mOriginal);
    }

    /// <summary>
    /// Both arguments go straight to the base class. This class adds no instance state of its own:
    /// everything it reads lives in base fields.
    /// </summary>
    public UIWoodParameters(WoodParameters.Builder parameters, IEnumerable<double> LLReductions) : base(parameters, LLReductions)
    {
    }

    [DisplayName("Specification"), Description("The specification used for code checks and design."), Category("Wood")]
    public WoodCodes.Specification Specification
    {
      // The getter reports mOriginal, not a staged template, so a pending edit does not show here.
      get => mOriginal.CodeType;
      set
      {
        // Clearing first means that setting a value equal to the current one leaves no staged
        // template. This holds even if an earlier edit had staged one.
        mTemplate = null;
        if (mOriginal.CodeType != value)
        {
          UpdateTemplate();
          // The builder from UpdateTemplate carries every other setting from mOriginal, so the
          // staged template differs from mOriginal only in CodeType.
          mTemplate.CodeType = value;
        }
      }
    }

    [DisplayName("Has Bolt Holes"), Category("Configuration"), Description("This allows you to specify the existence of bolt holes in the member.  Note that \r\n" +
      "the bolt holes affect axial checks only (pure axial and combined axial + bending).  \r\n" +
      "It is assumed that the bolts go through the width of the member (‘b’ dimension) and \r\n" +
      "not the depth.  It is also assumed that all bolt holes are at the same section.  \r\n" +
      "A third assumption is that the section is rectangular.  This option should not be \r\n" +
      "used for shape groups with circular or other non-rectangular cross sections."), BooleanText("Yes", "No")]
    public bool HasBoltHoles
    {
      // Bolt settings live in the configuration object reached through mConfig, not directly on
      // the builder.
      get => mConfig.UseBoltHoleReduction;
      set
      {
        mTemplate = null;
        if (mConfig.UseBoltHoleReduction != value)
        {
          UpdateTemplate();
          // The result of WithBoltHoleReduction replaces the template's whole Configuration.
          // Turning this off does not touch the bolt count or diameter; Visible simply hides those
          // two rows.
          mTemplate.Configuration = mConfig.WithBoltHoleReduction(value);
        }
      }
    }

    [DisplayName("  # bolts"), Category("Configuration"), Description("Specify the number of bolt holes through the member."), IntValueRange(0, false)]
    public int BoltCount
    {
      // This row is shown only while HasBoltHoles is true, per the rule in Visible.
      get => mConfig.NumBolts;
      set
      {
        mTemplate = null;
        if (mConfig.NumBolts != value)
        {
          UpdateTemplate();
          // Only the bolt count changes in the new configuration assigned to the template. The
          // other configuration values come from mOriginal's configuration.
          mTemplate.Configuration = mConfig.WithNumBolts(value);
        }
      }
    }

    [DisplayName("  Hole Diameter"), Category("Configuration"), Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE),
      Description("Specify the diameter of the bolt holes.  All bolt holes are assumed to have this diameter.")]
    public double BoltHoleDiameter
    {
      // Shown, like BoltCount, only while bolt hole reduction is on.
      get => mConfig.BoltHoleDiameter;
      set
      {
        mTemplate = null;
        // Doubles go through DoubleUtility.Equals rather than !=. Whatever equality that helper
        // applies decides whether a change is staged at all.
        if (!DoubleUtility.Equals(mConfig.BoltHoleDiameter, value))
        {
          UpdateTemplate();
          mTemplate.Configuration = mConfig.WithBoltHoleDiameter(value);
        }
      }
    }

    [DisplayName("Multi-piece Lams"), Category("Configuration"), BooleanText("Yes", "No"), Description("Use this option to indicate that a glued laminated timber member has multiple-piece\r\n" + 
      "laminations that have not been edge glued.  This may determine which shear stress \r\n" + 
      "value is chosen from Table 5B.")]
    public bool MultiPieceLams
    {
      // Stored on the configuration as HasMultiPieceLams, so edits pass through WithMultiPieceLams
      // like the other configuration flags.
      get => mConfig.HasMultiPieceLams;
      set
      {
        mTemplate = null;
        if (mConfig.HasMultiPieceLams != value)
        {
          UpdateTemplate();
          mTemplate.Configuration = mConfig.WithMultiPieceLams(value);
        }
      }
    }

    [DisplayName("Beam Type"), Category("Beam"), Description("This option allows you to specify whether a bending member is simply supported, continuous, \r\n" +
      "or cantilevered.  Your choice here will affect the effective length (le) used in the calculation \r\n" +
      "of the Beam Stability Factor, CL.  See NDS Table 3.3.3..")]
    public WoodBeamType BeamType
    {
      // Beam type is a plain builder property. Its display names come from mBeamTypeMap through
      // EnumConverter.
      get => mOriginal.BeamType;
      set
      {
        mTemplate = null;
        if (mOriginal.BeamType != value)
        {
          UpdateTemplate();
          // A direct builder assignment, unlike the configuration-backed properties above, which
          // replace the whole Configuration.
          mTemplate.BeamType = value;
        }
      }
    }

    [DisplayName("Loading Pattern"), Category("Beam"), Description("Specifies how a bending member is loaded.  Your selection here will affect the effective \r\n" +
      "length (le) used in the calculation of the Beam Stability Factor, CL.  See NDS Table 3.3.3.")]
    public LoadingPattern LoadingPattern
    {
      // Display names come from mLoadingPatternMap via the "LoadingPattern" entry in
      // EnumConverter.
      get => mOriginal.LoadingPattern;
      set
      {
        mTemplate = null;
        if (mOriginal.LoadingPattern != value)
        {
          UpdateTemplate();
          mTemplate.LoadingPattern = value;
        }
      }
    }

    [DisplayName("Tension Flange On Bottom?"), Category("Beam"), BooleanText("Yes", "No"),
      Description("Is the tension flange/side of the beam on the bottom (geometric -y face) of the member?\r\n" + 
      "Important: this refers to the shape's XY coordinate system, not the member's YZ system.\r\n" +
      "Check the allowable stress in the design report to verify your setting.")]
    public bool TensionFlangeOnBottom
    {
      get => mOriginal.TensionFlangeOnBottom;
      set
      {
        mTemplate = null;
        // Compares through this property's own getter, which reads the same mOriginal field. The
        // result matches comparing mOriginal.TensionFlangeOnBottom directly.
        if (TensionFlangeOnBottom != value)
        {
          UpdateTemplate();
          mTemplate.TensionFlangeOnBottom = value;
        }
      }
    }

    [DisplayName("Override Lbi?"), Category("Beam"), BooleanText("Yes", "No"), Description("This option allows you to set the length between inflection points to be used at all sections along the beam.\r\n" + 
      "This may be necessary in cases where the length between inflection points extends beyond the endpoint(s) of a model member.  \r\n" + 
      "This option is only used when calculating CV for glued laminated timber members.")]
    public bool OverrideLbi
    {
      // There is no separate flag: the override reads true exactly when mOriginal.Lbi holds a
      // value.
      get => mOriginal.Lbi != null;
      set
      {
        mTemplate = null;
        if (OverrideLbi != value)
        {
          UpdateTemplate();
          // Turning the override on seeds Lbi with 0.1, the same number the Lbi getter shows while
          // unset, so the displayed value does not jump. Turning it off stores null, which also
          // hides the Lbi row.
          mTemplate.Lbi = value ? (double?)0.1 : null;
        }
      }
    }

    [DisplayName("Lbi"), Category("Beam"), Units(ETUnit.LENGTH_LARGE_UNIT, ETUnitRange.POSITIVE_VALUE),
      Description("The length between inflection points to be used at all sections along the beam.  \r\n" +
      "This may be necessary in cases where the length between inflection points extends beyond the endpoint(s) of a model member.  \r\n" +
      "This option is only used when calculating CV for glued laminated timber members.")]
    public double Lbi
    {
      // While Lbi is unset, the row would show 0.1. Visible hides it in that state.
      get => mOriginal.Lbi ?? 0.1;
      set
      {
        mTemplate = null;
        // The comparison uses the getter, so with Lbi unset, entering 0.1 matches and stages
        // nothing. Entering 3.0 stores 3.0, which by itself also makes OverrideLbi read true.
        if (!DoubleUtility.Equals(Lbi, value))
        {
          UpdateTemplate();
          mTemplate.Lbi = value;
        }
      }
    }

    [DisplayName("End Notch Type"), Category("Beam"), Description("Indicates whether or not the beam has end notches.  Refer to NDS 3.4.3.2 for information regarding shear strength effects.")]
    public NotchType EndNotchType
    {
      // The notch type is read from the configuration. Its display names come from mNotchTypeMap.
      get => mConfig.NotchType;
      set
      {
        mTemplate = null;
        if (mConfig.NotchType != value)
        {
          UpdateTemplate();
          // The stored notch type drives Visible: NotchDepth shows for CompressionFace or
          // TensionFace, and NotchOffset shows only for CompressionFace.
          mTemplate.Configuration = mConfig.WithNotchType(value);
        }
      }
    }

    [DisplayName("Notch Depth"), Category("Beam"), Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.NOT_NEGATIVE_VALUE),
       Description("Specify the notch depth.  Refer to NDS 3.4.3.2.  The depth dn in Figure 3D is the total depth minus this entered value.")]
    public double NotchDepth
    {
      // Stored on the configuration alongside the notch type. It is only shown when the notch type
      // is CompressionFace or TensionFace.
      get => mConfig.NotchDepth;
      set
      {
        mTemplate = null;
        if (!DoubleUtility.Equals(mConfig.NotchDepth, value))
        {
          UpdateTemplate();
          mTemplate.Configuration = mConfig.WithNotchDepth(value);
        }
      }
    }

    [DisplayName("Notch Offset, e"), Category("Beam"), Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.NOT_NEGATIVE_VALUE),
      Description("Specify the notch offset.  Refer to NDS Figure 3E.  The value entered is the e dimension shown in NDS Figure 3D.")]
    public double NotchOffset
    {
      // Visible shows this offset only for CompressionFace notches, not for TensionFace ones.
      get => mConfig.NotchOffset;
      set
      {
        mTemplate = null;
        if (!DoubleUtility.Equals(mConfig.NotchOffset, value))
        {
          UpdateTemplate();
          mTemplate.Configuration = mConfig.WithNotchOffset(value);
        }
      }
    }

    [DisplayName("Bearing length at start"), Category("Beam"), Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.NOT_NEGATIVE_VALUE),
      Description("The length of bearing at the start of the member.")]
    public double BearingLengthStart
    {
      // Bearing lengths are plain builder doubles, compared through DoubleUtility.Equals before
      // staging.
      get => mOriginal.BearingLengthStart;
      set
      {
        mTemplate = null;
        if (!DoubleUtility.Equals(mOriginal.BearingLengthStart, value))
        {
          UpdateTemplate();
          mTemplate.BearingLengthStart = value;
        }
      }
    }

    [DisplayName("Bearing length at end"), Category("Beam"), Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.NOT_NEGATIVE_VALUE),
      Description("The length of bearing at the end of the member.")]
    public double BearingLengthEnd
    {
      // Mirrors BearingLengthStart for the member's other end, with the same comparison and
      // staging steps.
      get => mOriginal.BearingLengthEnd;
      set
      {
        mTemplate = null;
        if (!DoubleUtility.Equals(mOriginal.BearingLengthEnd, value))
        {
          UpdateTemplate();
          mTemplate.BearingLengthEnd = value;
        }
      }
    }

    [DisplayName("Check bearing at start?"), Category("Beam"), BooleanText("Yes", "No"),
      Description("Should the design members be checked for bearing perpendicular to the grain at the start of the member?")]
    public bool CheckBearingAtStart
    {
      // Either this flag or CheckBearingAtEnd being true makes the BearingForceIsVy row visible.
      get => mOriginal.CheckBearingAtStart;
      set
      {
        mTemplate = null;
        if (CheckBearingAtStart != value)
        {
          UpdateTemplate();
          mTemplate.CheckBearingAtStart = value;
        }
      }
    }

    [DisplayName("Check bearing at end?"), Category("Beam"), BooleanText("Yes", "No"),
      Description("Should the design members be checked for bearing perpendicular to the grain at the end of the member?")]
    public bool CheckBearingAtEnd
    {
      // Turning both bearing checks off hides the bearing force direction row. The stored
      // direction is left as it was.
      get => mOriginal.CheckBearingAtEnd;
      set
      {
        mTemplate = null;
        if (CheckBearingAtEnd != value)
        {
          UpdateTemplate();
          mTemplate.CheckBearingAtEnd = value;
        }
      }
    }

    [DisplayName("Bearing force direction"), Category("Beam"), StringComboBox,
      Description("The member force direction to use for bearing checks.")]
    public string BearingForceIsVy
    {
      // Maps the stored bool to a dropdown string: true gives "Vy", and false gives "Vz".
      get => mOriginal.BearingForceIsVy ? "Vy" : "Vz";
      set
      {
        mTemplate = null;
        // Compares strings, so picking the entry already shown stages nothing.
        if (BearingForceIsVy != value)
        {
          UpdateTemplate();
          // Only the exact string "Vy" stores true. Any other text, including "Vz" or a
          // differently cased "vy", stores false.
          mTemplate.BearingForceIsVy = "Vy" == value;
        }
      }
    }

    [DisplayName("Shear @ d from start?"), Category("Beam"), BooleanText("Yes", "No"),
      Description("Calculate the critical shear \"@ d\" from the face of the supporting member?\r\n" +
      "If Yes, locations between the face of the support and \"d\" are not checked for shear. See NDS 3.4.3.1(a)")]
    public bool ShearAtDFromStart
    {
      // The start and end shear-at-d flags are independent builder fields, each staged on its own.
      get => mOriginal.CalcStartShearAtD;
      set
      {
        mTemplate = null;
        if (mOriginal.CalcStartShearAtD != value)
        {
          UpdateTemplate();
          mTemplate.CalcStartShearAtD = value;
        }
      }
    }

    [DisplayName("Shear @ d from end?"), Category("Beam"), BooleanText("Yes", "No"),
      Description("Calculate the critical shear \"@ d\" from the face of the supporting member?\r\n" +
      "If Yes, locations between the face of the support and \"d\" are not checked for shear. See NDS 3.4.3.1(a)")]
    public bool ShearAtDFromEnd
    {
      get => mOriginal.CalcEndShearAtD;
      set
      {
        mTemplate = null;
        if (mOriginal.CalcEndShearAtD != value)
        {
          UpdateTemplate();
          mTemplate.CalcEndShearAtD = value;
        }
      }
    }

    [DisplayName("Moisture Condition"), Category("C-Factors"), Description("Select the service moisture condition, which will influence the \r\n" +
      "Wet Service Factor (CM) and the Temperature Factor (Ct).")]
    public WoodMoisture MoistureCondition
    {
      // Moisture is a plain CData field, unlike the per-factor entries kept in cData.Factors. Its
      // names come from mWoodMoistureMap.
      get => cData.MoistureCondition;
      set
      {
        mTemplate = null;
        if (cData.MoistureCondition != value)
        {
          UpdateTemplate();
          // WithMoisture's result replaces the template's whole CData, so the other CData settings
          // come from mOriginal's CData.
          mTemplate.CData = cData.WithMoisture(value);
        }
      }
    }

    [DisplayName("Temp. Range"), Category("C-Factors"), Description("Specify the extreme temperature conditions which will influence the Temperature Factor (Ct).  See NDS 2.3.3.")]
    public WoodTemp TempRange
    {
      // Names for this enum come from mTempRangeMap via the "TempRange" key in EnumConverter.
      get => cData.Temperature;
      set
      {
        mTemplate = null;
        if (cData.Temperature != value)
        {
          UpdateTemplate();
          mTemplate.CData = cData.WithTemperature(value);
        }
      }
    }

    [DisplayName("Wet Service Factor, CM"), Category("C-Factors"), Description("Select how to use the Wet Service Factor, CM.  Reference design values are based on the moisture service conditions\r\n" +
      "specified in NDS 4.1.4 (sawn lumber) or 5.1.4 (glulam).  Note that by overriding this factor you cause the overridden\r\n" +
      "value to apply for checks made at every location on every member for every load case.  Some factors might otherwise\r\n" +
      "have various different values calculated, so think carefully before deciding to override the factor.")]
    public CFactorOption CMOption
    {
      // Reads UseOption from the factor's CFactorInfo. EnumConverter maps it to display names
      // through the shared options map.
      get => GetCFactorUseOption(CFactor.CM);
      set
      {
        mTemplate = null;
        if (GetCFactorUseOption(CFactor.CM) != value)
        {
          UpdateTemplate();
          // Choosing Override here goes through OverrideCFactor, so the CM value is reset to 1
          // whatever it held before. Ignore and Calculate store those infos with no value.
          mTemplate.CData = CFactorUsingOption(CFactor.CM, value);
        }
      }
    }

    [DisplayName(" CM"), Category("C-Factors"), Units(ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE),
      Description("The value you wish to set for the wet service factor, CM.")]
    public double CM
    {
      // When the factor's info has no Value, the getter shows 1.0.
      get => GetCFactorValue(CFactor.CM);
      set
      {
        mTemplate = null;
        // The check uses that 1.0 default, so entering 1.0 for a factor with no stored value
        // stages nothing. Entering 0.9 stores CFactorInfo.Override(0.9), replacing whatever option
        // CM had.
        if (!AreEqual(CFactor.CM, value))
        {
          UpdateTemplate();
          mTemplate.CData = SetOverriddenCFactor(CFactor.CM, value);
        }
      }
    }

    [DisplayName("Temperature Factor, Ct"), Category("C-Factors"), Description("Select how to use the Temperature Factor, Ct.  When structural members will experience sustained exposure to elevated\r\n" +
      "temperatures, reference design values should be multiplied by Ct, specified inNDS 2.3.3.  Note that by overriding this \r\n" +
      "factor you cause the overridden value to apply for checks made at every location on every member for every load case.  \r\n" +
      "Some factors might otherwise have various different values calculated, so think carefully before deciding to override the factor.")]
    public CFactorOption CtempOption
    {
      // Same option handling as CMOption, applied to the Ctemp entry in cData.Factors.
      get => GetCFactorUseOption(CFactor.Ctemp);
      set
      {
        mTemplate = null;
        if (GetCFactorUseOption(CFactor.Ctemp) != value)
        {
          UpdateTemplate();
          // CFactorUsingOption throws for an option it does not list, so this setter can raise
          // IXRARIXException.
          mTemplate.CData = CFactorUsingOption(CFactor.Ctemp, value);
        }
      }
    }

    [DisplayName(" Ct"), Category("C-Factors"), Units(ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE),
      Description("The value you wish to set for the temperature factor, Ct.")]
    public double Ctemp
    {
      // Shown only when IsOverride reports Ctemp overridden, per Visible.
      get => GetCFactorValue(CFactor.Ctemp);
      set
      {
        mTemplate = null;
        if (!AreEqual(CFactor.Ctemp, value))
        {
          UpdateTemplate();
          // Writing a value always produces an override entry, even if the option was Calculate or
          // Ignore before.
          mTemplate.CData = SetOverriddenCFactor(CFactor.Ctemp, value);
        }
      }
    }

    [DisplayName("Incising Factor, Ci"), Category("C-Factors"), Description("Select how to use the Incising Factor (Ci) for the members in the design group.  If the factor is set\r\n" +
      "to 'Override', the incising criteria listed in NDS 4.3.8 is assumed to be met and the value will be used\r\n" +
      "at every location, for every member and every load case.  Calculated Ci factors might otherwise vary.")]
    public CFactorOption CincisingOption
    {
      // Same pattern for the incising factor: changing the option replaces Cincising's CFactorInfo
      // in a new CData.
      get => GetCFactorUseOption(CFactor.Cincising);
      set
      {
        mTemplate = null;
        if (GetCFactorUseOption(CFactor.Cincising) != value)
        {
          UpdateTemplate();
          mTemplate.CData = CFactorUsingOption(CFactor.Cincising, value);
        }
      }
    }

    [DisplayName(" Ci"), Category("C-Factors"), Units(ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE),
      Description("The value to use for the incising factor, Ci.")]
    public double Cincising
    {
      // Reports 1.0 when the Cincising info carries no Value, matching the value an Override
      // choice seeds.
      get => GetCFactorValue(CFactor.Cincising);
      set
      {
        mTemplate = null;
        if (!AreEqual(CFactor.Cincising, value))
        {
          UpdateTemplate();
          mTemplate.CData = SetOverriddenCFactor(CFactor.Cincising, value);
        }
      }
    }

    [DisplayName("Repetitive Member Factor, Cr"), Category("C-Factors"), Description("Select how to use the Repetitive Factor (Cr) for the members in the design group.\r\n" +
      "When set to Calculate, the repetitive factor will be uses per NDS 4.3.9.\r\n" +
      "This option is only available for visually and mechanically graded dimension lumber.")]
    public CFactorOption CrOption
    {
      // A change replaces only the Cr entry in the factor set. The other factors' infos are
      // carried over from mOriginal's CData.
      get => GetCFactorUseOption(CFactor.Cr);
      set
      {
        mTemplate = null;
        if (GetCFactorUseOption(CFactor.Cr) != value)
        {
          UpdateTemplate();
          mTemplate.CData = CFactorUsingOption(CFactor.Cr, value);
        }
      }
    }

    [DisplayName(" Cr"), Category("C-Factors"), Units(ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE),
      Description("The value to use for the repetitive member factor, Cr.")]
    public double Cr
    {
      // Hidden unless Cr is overridden, per Visible.
      get => GetCFactorValue(CFactor.Cr);
      set
      {
        mTemplate = null;
        if (!AreEqual(CFactor.Cr, value))
        {
          UpdateTemplate();
          mTemplate.CData = SetOverriddenCFactor(CFactor.Cr, value);
        }
      }
    }

    [DisplayName("Buckling Stiffness Factor, CT"), Category("C-Factors"), Description("Select how to use the Buckling Stiffness Factor (CT) for the members in the design group. \r\n" +
      "This option is only available for visually and mechanically graded dimension lumber \r\n" +
      "and assumes the members meet the criteria listed in NDS 4.4.2.1.")]
    public CFactorOption CTOption
    {
      // CTOption also controls the KM row: Visible shows KM only when this option is Calculate.
      get => GetCFactorUseOption(CFactor.CT);
      set
      {
        mTemplate = null;
        if (GetCFactorUseOption(CFactor.CT) != value)
        {
          UpdateTemplate();
          // Switching CT to Override or Ignore hides KM, but leaves the stored KM value as it was.
          mTemplate.CData = CFactorUsingOption(CFactor.CT, value);
        }
      }
    }

    [DisplayName(" CT"), Category("C-Factors"), Units(ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE),
      Description("The value to use for the buckling stiffness factor, CT.")]
    public double CT
    {
      // Setting a value here overrides CT, which also hides KM because the option is no longer
      // Calculate.
      get => GetCFactorValue(CFactor.CT);
      set
      {
        mTemplate = null;
        if (!AreEqual(CFactor.CT, value))
        {
          UpdateTemplate();
          mTemplate.CData = SetOverriddenCFactor(CFactor.CT, value);
        }
      }
    }

    [DisplayName("Bearing Area Factor, Cb"), Category("C-Factors"), Description("Select how to use the Bearing Area Factor (Cb) for the members in the design group, per NDS 3.10.4.")]
    public CFactorOption CbOption
    {
      // Option for the bearing area factor, handled exactly like the other CFactorOption
      // properties.
      get => GetCFactorUseOption(CFactor.Cb);
      set
      {
        mTemplate = null;
        if (GetCFactorUseOption(CFactor.Cb) != value)
        {
          UpdateTemplate();
          mTemplate.CData = CFactorUsingOption(CFactor.Cb, value);
        }
      }
    }

    [DisplayName(" Cb"), Category("C-Factors"), Units(ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE),
      Description("The value to use for the bearing area factor, Cb.")]
    public double Cb
    {
      // Hidden unless IsOverride(CFactor.Cb) is true.
      get => GetCFactorValue(CFactor.Cb);
      set
      {
        mTemplate = null;
        if (!AreEqual(CFactor.Cb, value))
        {
          UpdateTemplate();
          mTemplate.CData = SetOverriddenCFactor(CFactor.Cb, value);
        }
      }
    }

    [DisplayName(" KM Value"), Category("C-Factors"),
      Description("KM is a parameter used in calculating the buckling stiffness factor. KM = 2300 for wood seasoned \r\n" +
      "to 19% moisture content or less at the time of plywood attachment. KM = 1200 for unseasoned or \r\n" +
      "partially seasoned wood at the time of plywood attachment. See NDS 4.4.2.1.")]
    public WoodKM KM
    {
      // KM is a plain CData field, not an entry in cData.Factors. Its names come from mWoodKMMap.
      get => cData.KM;
      set
      {
        mTemplate = null;
        if (cData.KM != value)
        {
          UpdateTemplate();
          mTemplate.CData = cData.WithKM(value);
        }
      }
    }

    [DisplayName("Slenderness Limit Increase"), Category("C-Factors"), BooleanText("Yes", "No"), Description("Should the slenderness limit be increased to 75 when considering the Column Stability Factor, Cp.\r\n" +
      "See NDS 3.7.1.4")]
    public bool SlendernessLimitIncrease
    {
      // Stored on CData and compared through this property's own getter before staging.
      get => cData.SlendernessLimitIncrease;
      set
      {
        mTemplate = null;
        if (SlendernessLimitIncrease != value)
        {
          UpdateTemplate();
          mTemplate.CData = cData.WithSlendernessLimitIncrease(value);
        }
      }
    }

    [DisplayName("Curvature Factor, Cc"), Category("C-Factors"), Units(ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE),
      Description("Enter a Curvature Factor to use adjust the Reference Design Bending Value, Fb, for glued laminated beams only.\r\n" +
      "The value entered here will apply for checks made at every location on every member for every load case.\r\n" +
      "Think carefully before setting this to a value other than 1.0.")]
    public double Cc
    {
      // Cc has no option or override flag of its own. Any different value always writes an
      // override entry, and because Visible has no rule for Cc, the base class decides whether it
      // shows.
      get => GetCFactorValue(CFactor.Cc);
      set
      {
        mTemplate = null;
        if (!AreEqual(CFactor.Cc, value))
        {
          UpdateTemplate();
          mTemplate.CData = SetOverriddenCFactor(CFactor.Cc, value);
        }
      }
    }

    [DisplayName("Pole/Pile Treatment"), Category("C-Factors"), Description("Indicate what type of treatment this pole/pile has.  This affects the condition treatment factor, Cct.")]
    public ConditionTreatment Treatment
    {
      // Names for this enum come from mConditionTreatmentMap under the "Treatment" key.
      get => mOriginal.ConditionTreatment;
      set
      {
        mTemplate = null;
        if (mOriginal.ConditionTreatment != value)
        {
          UpdateTemplate();
          mTemplate.ConditionTreatment = value;
        }
      }
    }

    /// <summary>
    /// IntValueRange(1, false) is passed as the attribute argument; the setter itself does no range
    /// check.
    /// </summary>
    [DisplayName("Pole/Pile Group Count"), Category("C-Factors"), Description("Indicate how many piles are in a group sharing load.  This affects the load sharing factor, Cls."), IntValueRange(1, false)]
    public int PoleGroupCount
    {
      get => mOriginal.PolePileGroupCount;
      set
      {
        mTemplate = null;
        if (mOriginal.PolePileGroupCount != value)
        {
          UpdateTemplate();
          mTemplate.PolePileGroupCount = value;
        }
      }
    }

    [DisplayName("Override CF"), Category("Overrides"), BooleanText("Yes", "No"), Description("Checking this option allows you to override the size factor, CF.  Used when conditions meet those \r\n" +
      "specified in NDS 4.3.6.  Note that by overriding this factor you cause the overridden value to apply \r\n" +
      "for checks made at every location on every member for every load case.  Some factors might otherwise \r\n" +
      "have various different values calculated, so think carefully before deciding to override the factor.")]
    public bool OverrideCF
    {
      // Reads IsFactorOverriden from cData.Factors rather than a UseOption, unlike the C-Factors
      // category pairs.
      get => IsOverride(CFactor.CF);
      set
      {
        mTemplate = null;
        if (IsOverride(CFactor.CF) != value)
        {
          UpdateTemplate();
          // Turning the flag on writes Override(1), and turning it off writes Calculate. These
          // bool properties can never yield Ignore.
          mTemplate.CData = OverrideCFactor(CFactor.CF, value);
        }
      }
    }

    [DisplayName("CF"), Category("Overrides"), Units(ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE), Description("The value you wish to set for the size factor, CF.")]
    public double CF
    {
      // Shown only while CF is overridden. With no stored Value it reports 1.0.
      get => GetCFactorValue(CFactor.CF);
      set
      {
        mTemplate = null;
        if (!AreEqual(CFactor.CF, value))
        {
          UpdateTemplate();
          // Setting a value both stores it and marks CF overridden, so OverrideCF then reads true
          // if IsFactorOverriden tracks override entries.
          mTemplate.CData = SetOverriddenCFactor(CFactor.CF, value);
        }
      }
    }

    [DisplayName("Override CI"), Category("Overrides"), BooleanText("Yes", "No"), Description("Checking this option allows you to override the stress interaction factor, CI.  Used for tapered \r\n" +
      "glulam members, specified in NDS 5.3.9.  Note that by overriding this factor you cause the overridden \r\n" +
      "value to apply for checks made at every location on every member for every load case.  Some factors \r\n" +
      "might otherwise have various different values calculated, so think carefully before deciding to override \r\n" +
      "the factor.")]
    public bool OverrideCI
    {
      // Same flag handling as OverrideCF, applied to the CI entry.
      get => IsOverride(CFactor.CI);
      set
      {
        mTemplate = null;
        if (IsOverride(CFactor.CI) != value)
        {
          UpdateTemplate();
          mTemplate.CData = OverrideCFactor(CFactor.CI, value);
        }
      }
    }

    [DisplayName("CI"), Category("Overrides"), Units(ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE),
      Description("The value you wish to set for the stress interaction factor, CI.")]
    public double CI
    {
      // Reads through GetCFactorValue, so an info with no Value shows 1.0.
      get => GetCFactorValue(CFactor.CI);
      set
      {
        mTemplate = null;
        if (!AreEqual(CFactor.CI, value))
        {
          UpdateTemplate();
          mTemplate.CData = SetOverriddenCFactor(CFactor.CI, value);
        }
      }
    }

    [DisplayName("Override CL"), Category("Overrides"), BooleanText("Yes", "No"),
      Description("Checking this option allows you to override the Beam Stability Factor, CL.  Used for reference bending \r\n" +
      "design values, Fb, specified in NDS 3.3.3.  Note that by overriding this factor you cause the overridden \r\n" +
      "value to apply for checks made at every location on every member for every load case.  Some factors might \r\n" +
      "otherwise have various different values calculated, so think carefully before deciding to override the factor.")]
    public bool OverrideCL
    {
      // Turning this flag off and on again resets CL to 1, because OverrideCFactor always seeds 1
      // and drops the earlier value.
      get => IsOverride(CFactor.CL);
      set
      {
        mTemplate = null;
        if (IsOverride(CFactor.CL) != value)
        {
          UpdateTemplate();
          mTemplate.CData = OverrideCFactor(CFactor.CL, value);
        }
      }
    }

    [DisplayName("CL"), Category("Overrides"), Units(ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE),
      Description("The value you wish to set for the Beam Stability Factor, CL.")]
    public double CL
    {
      // Hidden unless CL is overridden, per Visible.
      get => GetCFactorValue(CFactor.CL);
      set
      {
        mTemplate = null;
        if (!AreEqual(CFactor.CL, value))
        {
          UpdateTemplate();
          mTemplate.CData = SetOverriddenCFactor(CFactor.CL, value);
        }
      }
    }

    [DisplayName("Override CP"), Category("Overrides"), BooleanText("Yes", "No"), Description("Checking this option allows you to override the column stability factor, CP.  Used for reference design \r\n" +
      "values parallel to grain, Fc, specified in NDS 3.7.  Note that by overriding this factor you cause the \r\n" +
      "overridden value to apply for checks made at every location on every member for every load case.  Some \r\n" +
      "factors might otherwise have various different values calculated, so think carefully before deciding to \r\n" +
      "override the factor.")]
    public bool OverrideCP
    {
      // Override flag for CP, routed through OverrideCFactor like the other flags in this
      // category.
      get => IsOverride(CFactor.CP);
      set
      {
        mTemplate = null;
        if (IsOverride(CFactor.CP) != value)
        {
          UpdateTemplate();
          mTemplate.CData = OverrideCFactor(CFactor.CP, value);
        }
      }
    }

    [DisplayName("CP"), Category("Overrides"), Units(ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE), Description("The value you wish to set for the column stability factor, CP.")]
    public double CP
    {
      // Entering the same value as the current one, for example 1.0 right after turning the
      // override on, stages nothing.
      get => GetCFactorValue(CFactor.CP);
      set
      {
        mTemplate = null;
        if (!AreEqual(CFactor.CP, value))
        {
          UpdateTemplate();
          mTemplate.CData = SetOverriddenCFactor(CFactor.CP, value);
        }
      }
    }

    [DisplayName("Override CV"), Category("Overrides"), BooleanText("Yes", "No"), Description("Checking this option allows you to override the volume factor, CV.  Used when structural glulam or structural composite lumber members \r\n" +
      "are loaded in bending about the x-x axis, specified in NDS 5.3.6.  Note that by overriding this factor you \r\n" +
      "cause the overridden value to apply for checks made at every location on every member for every load case.  \r\n" +
      "Some factors might otherwise have various different values calculated, so think carefully before deciding \r\n" +
      "to override the factor.")]
    public bool OverrideCV
    {
      // Override flag for CV, with the same Override(1) and Calculate results.
      get => IsOverride(CFactor.CV);
      set
      {
        mTemplate = null;
        if (IsOverride(CFactor.CV) != value)
        {
          UpdateTemplate();
          mTemplate.CData = OverrideCFactor(CFactor.CV, value);
        }
      }
    }

    [DisplayName("CV"), Category("Overrides"), Units(ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE),
      Description("The value you wish to set for the volume factor, CV.")]
    public double CV
    {
      // Shown only when IsOverride(CFactor.CV) is true.
      get => GetCFactorValue(CFactor.CV);
      set
      {
        mTemplate = null;
        if (!AreEqual(CFactor.CV, value))
        {
          UpdateTemplate();
          mTemplate.CData = SetOverriddenCFactor(CFactor.CV, value);
        }
      }
    }

    [DisplayName("Override Ccs"), Category("Overrides"), BooleanText("Yes", "No"), Description("Checking this option allows you to override the critical section factor, Ccs.  Compression design \r\n" +
      "values for piles and poles are based on the strength at the tip.  The increase for location of critical \r\n" +
      "section shall not exceed 10% (Ccs<= 1.10), specified in NDS 6.3.9.  Note that by overriding this factor \r\n" +
      "you cause the overridden value to apply for checks made at every location on every member for every load \r\n" +
      "case.  Some factors might otherwise have various different values calculated, so think carefully before \r\n" +
      "deciding to override the factor.")]
    public bool OverrideCcs
    {
      // Same pattern for Ccs. The setter itself places no upper limit on the value.
      get => IsOverride(CFactor.Ccs);
      set
      {
        mTemplate = null;
        if (IsOverride(CFactor.Ccs) != value)
        {
          UpdateTemplate();
          mTemplate.CData = OverrideCFactor(CFactor.Ccs, value);
        }
      }
    }

    [DisplayName("Ccs"), Category("Overrides"), Units(ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE),
      Description("The value you wish to set for the critical section factor, Ccs.")]
    public double Ccs
    {
      // The Units attribute carries POSITIVE_VALUE; the setter only compares and stores.
      get => GetCFactorValue(CFactor.Ccs);
      set
      {
        mTemplate = null;
        if (!AreEqual(CFactor.Ccs, value))
        {
          UpdateTemplate();
          mTemplate.CData = SetOverriddenCFactor(CFactor.Ccs, value);
        }
      }
    }

    [DisplayName("Override Cct"), Category("Overrides"), BooleanText("Yes", "No"), Description("Checking this option allows you to override the condition treatment factor, Cct.  This factor is applied \r\n" +
      "to piles and poles if conditioning other than air-dried was used prior to treatment, specified in NDS 6.3.5.  \r\n" +
      "Note that by overriding this factor you cause the overridden value to apply for checks made at every location \r\n" +
      "on every member for every load case.  Some factors might otherwise have various different values calculated, \r\n" +
      "so think carefully before deciding to override the factor.")]
    public bool OverrideCct
    {
      // Flag for Cct, read from IsFactorOverriden on the current CData.
      get => IsOverride(CFactor.Cct);
      set
      {
        mTemplate = null;
        if (IsOverride(CFactor.Cct) != value)
        {
          UpdateTemplate();
          mTemplate.CData = OverrideCFactor(CFactor.Cct, value);
        }
      }
    }

    [DisplayName("Cct"), Category("Overrides"), Units(ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE),
      Description("The value you wish to set for the condition treatment factor, Cct.")]
    public double Cct
    {
      // Reports 1.0 when the Cct info has no Value.
      get => GetCFactorValue(CFactor.Cct);
      set
      {
        mTemplate = null;
        if (!AreEqual(CFactor.Cct, value))
        {
          UpdateTemplate();
          mTemplate.CData = SetOverriddenCFactor(CFactor.Cct, value);
        }
      }
    }

    [DisplayName("Override Cfu"), Category("Overrides"), BooleanText("Yes", "No"), Description("Checking this option allows you to override the flat use factor, Cfu.  Used when sawn lumber 2 to 4 \r\n" +
      "in. thick is loaded on the wide face, specified in NDS 4.3.7.  Note that by overriding this factor you \r\n" +
      "cause the overridden value to apply for checks made at every location on every member for every load case.  \r\n" +
      "Some factors might otherwise have various different values calculated, so think carefully before deciding \r\n" +
      "to override the factor.")]
    public bool OverrideCfu
    {
      // Flag for Cfu, handled like the other override flags.
      get => IsOverride(CFactor.Cfu);
      set
      {
        mTemplate = null;
        if (IsOverride(CFactor.Cfu) != value)
        {
          UpdateTemplate();
          mTemplate.CData = OverrideCFactor(CFactor.Cfu, value);
        }
      }
    }

    [DisplayName("Cfu"), Category("Overrides"), Units(ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE), Description("The value you wish to set for the flat use factor, Cfu.")]
    public double Cfu
    {
      // Hidden unless Cfu is overridden.
      get => GetCFactorValue(CFactor.Cfu);
      set
      {
        mTemplate = null;
        if (!AreEqual(CFactor.Cfu, value))
        {
          UpdateTemplate();
          mTemplate.CData = SetOverriddenCFactor(CFactor.Cfu, value);
        }
      }
    }

    [DisplayName("Override Cls"), Category("Overrides"), BooleanText("Yes", "No"), Description("Checking this option allows you to override the load sharing factor, Cls.  For piles, reference design \r\n" +
      "values are based on single piles.  If multiple piles are connected by force distributing elements so that \r\n" +
      "the pile group deforms as a single element, this factor is used, specified in NDS 6.3.11.  Note that by \r\n" +
      "overriding this factor you cause the overridden value to apply for checks made at every location on every \r\n" +
      "member for every load case.  Some factors might otherwise have various different values calculated, so think \r\n" +
      "carefully before deciding to override the factor.")]
    public bool OverrideCls
    {
      // Flag for Cls. The separate PoleGroupCount property is a builder field and is unaffected by
      // this flag.
      get => IsOverride(CFactor.Cls);
      set
      {
        mTemplate = null;
        if (IsOverride(CFactor.Cls) != value)
        {
          UpdateTemplate();
          mTemplate.CData = OverrideCFactor(CFactor.Cls, value);
        }
      }
    }

    [DisplayName("Cls"), Category("Overrides"), Units(ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE), Description("The value you wish to set for the load sharing factor, Cls.")]
    public double Cls
    {
      // Writing a different value stores CFactorInfo.Override with that value for Cls.
      get => GetCFactorValue(CFactor.Cls);
      set
      {
        mTemplate = null;
        if (!AreEqual(CFactor.Cls, value))
        {
          UpdateTemplate();
          mTemplate.CData = SetOverriddenCFactor(CFactor.Cls, value);
        }
      }
    }

    [DisplayName("Override Cvr"), Category("Overrides"), BooleanText("Yes", "No"), Description("Checking this option allows you to override the shear reduction factor, Cvr.  Used for the design of \r\n" +
      "non-prismatic members, members subject to impact or cyclic loading, members at notches, or members at \r\n" +
      "connections, specified in NDS 5.3.10.  Note that by overriding this factor you cause the overridden value \r\n" +
      "to apply for checks made at every location on every member for every load case.  Some factors might otherwise \r\n" +
      "have various different values calculated, so think carefully before deciding to override the factor.")]
    public bool OverrideCvr
    {
      // Flag for Cvr, the last factor pair in the Overrides category.
      get => IsOverride(CFactor.Cvr);
      set
      {
        mTemplate = null;
        if (IsOverride(CFactor.Cvr) != value)
        {
          UpdateTemplate();
          mTemplate.CData = OverrideCFactor(CFactor.Cvr, value);
        }
      }
    }

    [DisplayName("Cvr"), Category("Overrides"), Units(ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE), Description("The value you wish to set for the shear reduction factor, Cvr.")]
    public double Cvr
    {
      // Shown only while Cvr is overridden, per Visible.
      get => GetCFactorValue(CFactor.Cvr);
      set
      {
        mTemplate = null;
        if (!AreEqual(CFactor.Cvr, value))
        {
          UpdateTemplate();
          mTemplate.CData = SetOverriddenCFactor(CFactor.Cvr, value);
        }
      }
    }

    [DisplayName("Override Ft (Poles & Piles)"), Category("Material Overrides"), BooleanText("Yes", "No"),
      Description("Checking this option allows you to override the allowable stress for axial tension, Ft.")]
    public bool OverrideFt
    {
      // Like OverrideLbi, there is no separate flag: the override is on exactly when mOriginal.Ft
      // holds a value.
      get => mOriginal.Ft != null;
      set
      {
        mTemplate = null;
        if (OverrideFt != value)
        {
          UpdateTemplate();
          // Turning the override on seeds 1.0, the same number the Ft getter shows while unset.
          // Turning it off stores null and hides the Ft row.
          mTemplate.Ft = value ? (double?)1.0 : null;
        }
      }
    }

    [DisplayName("Ft (Poles & Piles)"), Category("Material Overrides"), Units(ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE),
      Description("The value you wish to set for the allowable stress for axial tension, Ft.")]
    public double Ft
    {
      // While Ft is unset, this reports 1.0.
      get => mOriginal.Ft ?? 1.0;
      set
      {
        mTemplate = null;
        // The comparison uses the getter's 1.0 default, so entering 1.0 with Ft unset stages
        // nothing. Any other value stores it and turns OverrideFt on.
        if (!DoubleUtility.Equals(Ft, value))
        {
          UpdateTemplate();
          mTemplate.Ft = value;
        }
      }
    }

    [DisplayName("Override Fcp"), Category("Material Overrides"), BooleanText("Yes", "No"),
      Description("Checking this option allows you to override the allowable stress for compression perpendicular to grain, Fcp.")]
    public bool OverrideFcp
    {
      // The override is on exactly when mOriginal.Fcp is non-null, and the Fcp row is visible only
      // then.
      get => mOriginal.Fcp != null;
      set
      {
        mTemplate = null;
        if (OverrideFcp != value)
        {
          UpdateTemplate();
          mTemplate.Fcp = value ? (double?)1.0 : null;
        }
      }
    }

    [DisplayName("Fcp"), Category("Material Overrides"), Units(ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE),
      Description("The value you wish to set for the allowable stress for compression perpendicular to grain, Fcp.")]
    public double Fcp
    {
      // Reports 1.0 while Fcp is unset.
      get => mOriginal.Fcp ?? 1.0;
      set
      {
        mTemplate = null;
        // Unlike Ft, this compares the stored nullable Fcp with value cast to double?. For an
        // unset Fcp, the outcome depends on how that DoubleUtility.Equals overload treats null.
        if (!DoubleUtility.Equals(mOriginal.Fcp, (double?)value))
        {
          UpdateTemplate();
          mTemplate.Fcp = value;
        }
      }
    }

    [DisplayName("Neglect Size Constraints?"), Category("Material Overrides"), BooleanText("Yes", "No"), Description("Should the Size Checks allow a Beam/Stringer material to be used with Post/Timber shapes? Ref. NDS 4.1.3.3")]
    public bool NeglectBeamStringerSizeConstraints
    {
      // A plain builder flag, compared through its own getter before staging.
      get => mOriginal.NeglectBeamStringerSizeConstraints;
      set
      {
        mTemplate = null;
        if (NeglectBeamStringerSizeConstraints != value)
        {
          UpdateTemplate();
          mTemplate.NeglectBeamStringerSizeConstraints = value;
        }
      }
    }

    public override IReadOnlyDictionary<string, Enum> EnumConverter(string propertyName)
    {
      // Lookup is by exact property-name string. Renaming a property without changing its string
      // here makes it fall through to base.EnumConverter.
      if (propertyName == "Specification")
        return mSpecificationMap.Value;
      else if (propertyName == "BeamType")
        return mBeamTypeMap.Value;
      else if (propertyName == "LoadingPattern")
        return mLoadingPatternMap.Value;
      else if (propertyName == "EndNotchType")
        return mNotchTypeMap.Value;
      else if (propertyName == "MoistureCondition")
        return mWoodMoistureMap.Value;
      else if (propertyName == "TempRange")
        return mTempRangeMap.Value;
      else if (propertyName == "KM")
        return mWoodKMMap.Value;
      else if (propertyName == "Treatment")
        return mConditionTreatmentMap.Value;
      else if (propertyName == "CrOption")
        return mCFactorOptoinsMap.Value;
      else if (propertyName == "CMOption")
        return mCFactorOptoinsMap.Value;
      else if (propertyName == "CtempOption")
        return mCFactorOptoinsMap.Value;
      else if (propertyName == "CincisingOption")
        return mCFactorOptoinsMap.Value;
      else if (propertyName == "CTOption")
        return mCFactorOptoinsMap.Value;
      else if (propertyName == "CbOption")
        return mCFactorOptoinsMap.Value;

      // Any property not listed, including ones the base class defines, gets the base class's map.
      return base.EnumConverter(propertyName);
    }

    public override IReadOnlyList<string> StringDropDownOptions(string propertyName)
    {
      // Only BearingForceIsVy has a string dropdown here. Its entries come from
      // mBearingDirectionValues.
      if (propertyName == "BearingForceIsVy")
        return mBearingDirectionValues.Value;

      // Other names defer to the base class.
      return base.StringDropDownOptions(propertyName);
    }

    public override bool Visible(string propertyName, string categoryName)
    {
      // Each rule keys on the exact property name and reads mOriginal's current state. A row's
      // visibility therefore follows the committed values, not a staged template.
      if (propertyName == "BoltCount")
      {
        return mConfig.UseBoltHoleReduction;
      }
      else if (propertyName == "BoltHoleDiameter")
      {
        return mConfig.UseBoltHoleReduction;
      }
      else if (propertyName == "NotchDepth")
      {
        // Depth rows show for either notch face type, and all other notch types hide them.
        return mConfig.NotchType == NotchType.CompressionFace || mConfig.NotchType == NotchType.TensionFace;
      }
      else if (propertyName == "NotchOffset")
      {
        return mConfig.NotchType == NotchType.CompressionFace;
      }
      else if (propertyName == "CM")
      {
        return IsOverride(CFactor.CM);
      }
      else if (propertyName == "Ctemp")
      {
        return IsOverride(CFactor.Ctemp);
      }
      else if (propertyName == "Cincising")
      {
        return IsOverride(CFactor.Cincising);
      }
      else if (propertyName == "Cr")
      {
        return IsOverride(CFactor.Cr);
      }
      else if (propertyName == "CT")
      {
        return IsOverride(CFactor.CT);
      }
      else if (propertyName == "KM")
      {
        // KM is tied to CT's option, not to an override check: it shows only for Calculate.
        return GetCFactorUseOption(CFactor.CT) == CFactorOption.Calculate;
      }
      else if (propertyName == "Cb")
      {
        return IsOverride(CFactor.Cb);
      }
      else if (propertyName == "CF")
      {
        return IsOverride(CFactor.CF);
      }
      else if (propertyName == "CI")
      {
        return IsOverride(CFactor.CI);
      }
      else if (propertyName == "CL")
      {
        return IsOverride(CFactor.CL);
      }
      else if (propertyName == "CP")
      {
        return IsOverride(CFactor.CP);
      }
      else if (propertyName == "CV")
      {
        return IsOverride(CFactor.CV);
      }
      else if (propertyName == "Ccs")
      {
        return IsOverride(CFactor.Ccs);
      }
      else if (propertyName == "Cct")
      {
        return IsOverride(CFactor.Cct);
      }
      else if (propertyName == "Cfu")
      {
        return IsOverride(CFactor.Cfu);
      }
      else if (propertyName == "Cls")
      {
        return IsOverride(CFactor.Cls);
      }
      else if (propertyName == "Cvr")
      {
        return IsOverride(CFactor.Cvr);
      }
      else if (propertyName == "Lbi")
      {
        // The Lbi, Ft and Fcp rows follow the same rule as their override flags: visible only when
        // a value is stored.
        return mOriginal.Lbi != null;
      }
      else if (propertyName == "Ft")
      {
        return mOriginal.Ft != null;
      }
      else if (propertyName == "Fcp")
      {
        return mOriginal.Fcp != null;
      }
      else if (propertyName == "BearingForceIsVy")
      {
        // The direction row is needed only if at least one bearing check is on.
        return mOriginal.CheckBearingAtStart || mOriginal.CheckBearingAtEnd;
      }

      // Unlisted names, such as Cc, defer to the base class, which also receives the category
      // name.
      return base.Visible(propertyName, categoryName);
    }

    public override string Category(string propertyName)
    {
      // The base category is kept, except that the base's "Change This" category is shown as
      // "Wood".
      string category = base.Category(propertyName);
      if (category == "Change This")
        return "Wood";

      return category;
    }

    public override bool CategoryStartsExpanded(string categoryName)
    {
      // Axial, Overrides and Material Overrides always start collapsed. Any other category starts
      // expanded only if the base class also says so, because && requires both.
      return categoryName != "Axial" && categoryName != "Overrides" && categoryName != "Material Overrides" && base.CategoryStartsExpanded(categoryName);
    }

    /// <summary>
    /// Lists eleven category names in display order. The same immutable instance is returned on
    /// every GetOrderedCategories call.
    /// </summary>
    static readonly ImmutableList<string> mCategoryOrder = ImmutableList<string>.Empty.Add("Wood").Add("Bracing").Add("Size Constraints").Add("Configuration").
      Add("Axial").Add("Beam").Add("Deflections - Strong (dy)").Add("Deflections - Weak (dz)").Add("C-Factors").Add("Overrides").Add("Material Overrides");

    public override ImmutableList<string> GetOrderedCategories()
    {
      return mCategoryOrder;
    }

    #region Conveniences

    /// <summary>
    /// Re-reads mOriginal.CData on each access, so every helper below works from the current
    /// committed CData.
    /// </summary>
    private CData cData => mOriginal.CData;

    /// <summary>
    /// Fetches the factor's info from the current factor set; both the value and option readers go
    /// through it.
    /// </summary>
    private CFactorInfo GetCFactorInfo(CFactor factor) =>
      cData.Factors.Info(factor);

    /// <summary>
    /// Returns 1.0 when the info has no Value. This is the number every C-factor getter shows in
    /// that case.
    /// </summary>
    private double GetCFactorValue(CFactor factor) =>
      GetCFactorInfo(factor).Value ?? 1.0;

    private CFactorOption GetCFactorUseOption(CFactor factor) =>
      GetCFactorInfo(factor).UseOption;

    /// <summary>
    /// Asks the factor set directly rather than comparing UseOption. The value rows and override
    /// flags depend on this answer.
    /// </summary>
    private bool IsOverride(CFactor factor) =>
      cData.Factors.IsFactorOverriden(factor);

    /// <summary>
    /// Compares against the defaulted value, so 1.0 counts as equal to a factor with no stored
    /// Value.
    /// </summary>
    private bool AreEqual(CFactor factor, double value) =>
      DoubleUtility.Equals(GetCFactorValue(factor), value);

    /// <summary>
    /// Maps a bool to an info: false gives Calculate, true gives Override with value 1. Any earlier
    /// overridden value is discarded either way.
    /// </summary>
    private CData OverrideCFactor(CFactor factor, bool ovrRide)
    {
      if (ovrRide == false)
        return SetCFactor(factor, CFactorInfo.Calculate);
      else
        return SetOverriddenCFactor(factor, 1);
    }

    /// <summary>
    /// Wraps the value in CFactorInfo.Override before it is stored.
    /// </summary>
    private CData SetOverriddenCFactor(CFactor factor, double value) =>
      SetCFactor(factor, CFactorInfo.Override(value));

    private CData SetCFactor(CFactor factor, CFactorInfo info)
    {
      // Replaces one factor's info in the factor set, then wraps that set into a CData. Callers
      // assign the result to mTemplate.CData.
      return cData.WithFactors(cData.Factors.WithOverride(factor, info));
    }

    private CData CFactorUsingOption(CFactor factor, CFactorOption option) 
    {
      // Translates a dropdown choice into a stored info; Override is routed through
      // OverrideCFactor so it starts at 1.
      switch(option)
      {
        case CFactorOption.Ignore:
          return SetCFactor(factor, CFactorInfo.Ignore);
        case CFactorOption.Calculate:
          return SetCFactor(factor, CFactorInfo.Calculate);
        case CFactorOption.Override:
          return OverrideCFactor(factor, true);
        default:
          // Reached by any CFactorOption value not listed above, for example an integer cast to
          // the enum, and throws IXRARIXException.
          throw new IXRARIXException("was a new CFactorOption added?");
      }
    }

    /// <summary>
    /// Re-reads mOriginal.Configuration on each access; every configuration-backed getter and
    /// setter works from it.
    /// </summary>
    private ConfigurationParameters mConfig =>
      mOriginal.Configuration;

    #endregion
  }
}
