using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data.Load;
using IXRARIX.VisualAnalysis.Data.Loads;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;


namespace IXRARIX.VisualAnalysis.Management.ViewModels
{
  /// <summary>
  /// A view model for a factored load combination.
  /// </summary>
  public class UIFactoredCombination : IXRARIX.Data.UIObject
  {
    /// <summary>
    /// The combination is edited in place; unlike the load view models there is no template, so
    /// each setter changes the model at once.
    /// </summary>
    private FactoredCombination mWrappedCombination;
    /// <summary>
    /// Built lazily by CombinationTypeOptions and shared by all instances; DesignCategoryName
    /// indexes it, so a CombinationType missing here throws KeyNotFoundException.
    /// </summary>
    private static Dictionary<CombinationType, string> mCombinationTypeDropDownOptions = null;
    /// <summary>
    /// Display text to enum value for the Design Category drop-down. Keys come from
    /// LoadUtilities.CombinationTypeName, so two types with the same name would throw while the
    /// type initializer runs.
    /// </summary>
    private static Dictionary<string, System.Enum> mComboTypeMap = new Dictionary<string, System.Enum>
      {
        { LoadUtilities.CombinationTypeName( CombinationType.Strength ), CombinationType.Strength },
        { LoadUtilities.CombinationTypeName( CombinationType.Allowable ), CombinationType.Allowable },
        { LoadUtilities.CombinationTypeName( CombinationType.NoDesign ), CombinationType.NoDesign },
        { LoadUtilities.CombinationTypeName( CombinationType.Deflections ), CombinationType.Deflections },
        { LoadUtilities.CombinationTypeName( CombinationType.AllowableAndDeflections ), CombinationType.AllowableAndDeflections }
      };


    /// <summary>
    /// Constructor - from link to object
    /// </summary>
    public UIFactoredCombination( FactoredCombination fc )
    {
      mWrappedCombination = fc;
    }


    /// <summary>
    /// A property to adapt between the FactoredCombination.Name property and the control.
    /// In this case the combination name will be validated to make sure it contains a valid character before updating, otherwise the name will revert back.
    /// </summary>
    [Category( "Factored Case" )]
    [DisplayName( "Name" )]
    public string EquationName
    {
      get
      {
        return mWrappedCombination.Name;
      }
      set
      {
        // Trim leading spaces and only execute the name change if anything is left.
        //  Otherwise, don't let the name change to an invalid value.
        string name = value.TrimStart( ' ' );
        // An empty or all-space entry leaves the old name in place. Only leading spaces are
        // removed, so "  Dead" becomes "Dead" but trailing spaces are kept.
        if (name.Length > 0)
        {
          mWrappedCombination.Name = name;
        }

        // Raised even when the name was rejected, so the control reads the old name back and drops
        // the invalid text.
        OnPropertyChanged( "EquationName" );
      }
    }


    /// <summary>
    /// A property to display the combination's CodeName
    /// </summary>
    [Category( "Factored Case" )]
    [DisplayName( "Code" )]
    public string CodeName
    {
      get
      {
        return mWrappedCombination.CodeName;
      }
    }


    /// <summary>
    /// A property to expose the factored combination's full equation for presentation in the Ribbon.
    /// </summary>
    [Category( "Factored Case" )]
    [DisplayName( "Full Equation" )]
    public string FullEquation
    {
      get
      {
        // Terms with a zero factor are left out. A factor of 1.0 shows the bare case name and any
        // other factor is put right before it, so {D:1.2, L:1.0, W:0} gives "1.2D + L".
        string equationText = string.Join( " + ", mWrappedCombination.CasesAndFactors.Where( p => p.Value.NotZero() ).Select( 
          p => 
          {
            // Compared with DoubleUtility rather than ==, so a factor that is 1.0 only after
            // rounding still prints without a prefix.
            if (!DoubleUtility.Equals( p.Value, 1.0 ))
              return string.Format( "{0}{1}", p.Value, p.Key.Name );
            else
              return p.Key.Name ?? "";
          } ) );
        return "Full Definition: " + equationText;
      }
    }


    /// <summary>
    /// A property to expose the factored combination's effective equation for presentation in the Ribbon (e.g., accounts for live load reduction).
    /// </summary>
    [Category( "Factored Case" )]
    [DisplayName( "Effective Equation" )]
    public string EffectiveEquation
    {
      get
      {
        return mWrappedCombination.EffectiveEquation;
      }
    }


    /// <summary>
    /// A property to display the combination's live load reduction factor
    /// </summary>
    [Category( "Factored Case" )]
    [DisplayName( "Live Load Reduction" )]
    public string LLReduction
    {
      get
      {
        return LiveLoadReduction.Name( mWrappedCombination.LLReductionFactor );
      }
    }


    /// <summary>
    /// A property to adapt the FactoredCombination.CombinationType property to be the display in the Control
    /// </summary>
    [Category( "Factored Case" )]
    [DisplayName( "Design Category" )]
    public CombinationType DesignCategoryType
    {
      get
      {
        return mWrappedCombination.CombinationType;
      }
      set
      {
        mWrappedCombination.CombinationType = value;

        OnPropertyChanged( "DesignCategoryType" );
      }
    }


    /// <summary>
    /// A property to adapt the FactoredCombination.IsSeismicOs property to be the display in the Control.
    /// </summary>
    [Category( "Factored Case" )]
    [DisplayName( "Is Overstrength?" )]
    public bool IsSeismicOS
    {
      get
      {
        return mWrappedCombination.IsSeismicOS;
      }
      set
      {
        // No change notification is raised here, unlike the other setters.
        mWrappedCombination.IsSeismicOS = value;
      }
    }


    /// <summary>
    /// A property that maps the CombinationType to the selection string to display in the combo box.
    /// </summary>
    [Browsable( false )]
    public string DesignCategoryName
    {
      get
      {
        return CombinationTypeOptions[mWrappedCombination.CombinationType];
      }
    }


    /// <summary>
    /// A property to express a whether the combination should be included in the main analysis. The primary analysis usually doesn't include allowable design case.
    /// Display-only control
    /// </summary>
    [Browsable( false )]
    public string IncludeInAnalysis
    {
      get
      {
        return StringHelpers.YesNoText( Include );
      }
    }


    /// <summary>
    /// Controls whether the selected case contributes to the primary design analysis.
    /// </summary>
    [Category( "Factored Case" )]
    [DisplayName( "Include In Analysis" )]
    [BooleanText( "Yes", "No" )]
    public bool Include
    {
      get
      {
        return mWrappedCombination.IncludeInAnalysis;
      }
      set
      {
        // Notifies only on a real change, so setting the current value raises nothing.
        if (mWrappedCombination.IncludeInAnalysis != value)
        {
          mWrappedCombination.IncludeInAnalysis = value;
          OnPropertyChanged( "Include" );
        }
      }
    }


    /// <summary>
    /// Is the case a construction load?
    /// </summary>
    [BooleanText( "Yes", "No" )]
    [DisplayName("Is Construction")]
    [Category("Factored Case")]
    [Description("Should the factored combination case be considered as construction loading? \r\nUseful for defining result cases for composite construction that requires pre-composite loading.")]
    public bool IsConstruction
    {
      get { return mWrappedCombination.IsConstruction; }
      set
      {
        if (IsConstruction != value)
        {
          mWrappedCombination.IsConstruction = value;
          OnPropertyChanged("IsConstruction");
        }
      }
    }


    /// <summary>
    /// Display-only control to present if the case is a construction case.
    /// </summary>
    [Browsable(false)]
    public string IsConstructionDisplay
    { get { return StringHelpers.YesNoText( IsConstruction ); } }



    
    /// <summary>
    /// Is the case generated as required by the governing code or is it user-supplied?
    /// </summary>
    [Browsable(false)]
    public bool IsAutoGenerated
    { get { return mWrappedCombination.IsAutoGenerated; } }



    /// <summary>
    /// The backing member as a strong type.
    /// </summary>
    [Browsable( false )]
    public FactoredCombination WrappedCombination
    {
      get
      {
        return mWrappedCombination;
      }
    }


    /// <summary>
    /// A property with all design category options recognized by FactoredCombination.CombinationType
    /// </summary>
    [Browsable( false )]
    public static Dictionary<CombinationType, string> CombinationTypeOptions
    {
      get
      {
        // No locking; two threads that see null together each build a dictionary and the last one
        // wins. The contents are the same either way.
        if (mCombinationTypeDropDownOptions == null)
        {
          mCombinationTypeDropDownOptions = new Dictionary<CombinationType, string>();
          mCombinationTypeDropDownOptions.Add( CombinationType.Strength, LoadUtilities.CombinationTypeName( CombinationType.Strength ) );
          mCombinationTypeDropDownOptions.Add( CombinationType.Allowable, LoadUtilities.CombinationTypeName( CombinationType.Allowable ) );
          mCombinationTypeDropDownOptions.Add( CombinationType.NoDesign, LoadUtilities.CombinationTypeName( CombinationType.NoDesign ) );
          mCombinationTypeDropDownOptions.Add( CombinationType.Deflections, LoadUtilities.CombinationTypeName( CombinationType.Deflections ) );
          mCombinationTypeDropDownOptions.Add( CombinationType.AllowableAndDeflections, LoadUtilities.CombinationTypeName( CombinationType.AllowableAndDeflections ) );
        }

        return mCombinationTypeDropDownOptions;
      }
    }

    public override bool Visible( string propertyName, string categoryName )
    {
      // The overstrength flag is shown only when the combination holds seismic loading; every
      // other property uses the base rule.
      if (propertyName == "IsSeismicOS")
      {
        // Only when the factored combination contains seismic loading.
        return mWrappedCombination.ContainsSeismic;
      }
      else
        return base.Visible( propertyName, categoryName );
    }

    public override IReadOnlyDictionary<string, System.Enum> EnumConverter( string propertyName )
    {
      // Gives the Design Category editor the name-to-enum map so it shows the names from
      // LoadUtilities instead of raw enum names.
      if (propertyName == "DesignCategoryType")
        return mComboTypeMap;
      else
        return base.EnumConverter( propertyName );
    }
  }
}
