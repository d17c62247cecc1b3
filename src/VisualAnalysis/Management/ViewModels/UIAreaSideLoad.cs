/*
 * Presents one AreaSideLoad in a property grid without editing it in place. Getters read the
 * wrapped load. The Type and magnitude setters build a copy that carries the single changed value
 * and expose it through Template. A UIUserLoadHelper holds user-load edits, and Template folds
 * them into a fresh copy when no local copy exists. ClearTemplate and WrappedLoad reset both the
 * local copy and the helper. EnumConverter, IsPropertyReadOnly and Visible narrow the choices
 * shown, based on whether the project is a plane structure and whether the load is a user load.
 */
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.VisualAnalysis.Data.Loads;
using IXRARIX.VisualAnalysis.Data.Structure;
using System.Collections.Generic;
using System.ComponentModel;


namespace IXRARIX.VisualAnalysis.Management.ViewModels
{
  /// <summary>
  /// View-Model for an AreaSideLoad
  /// </summary>
  [DisplayName( "Area Side Load" )]
  public class UIAreaSideLoad : IXRARIX.Data.UIObject
  {
    /// <summary>
    /// The load being viewed. Property setters leave it untouched; only UpdateLoadCase changes it
    /// directly.
    /// </summary>
    private AreaSideLoad mOriginal;
    /// <summary>
    /// Pending edit, as a copy of mOriginal, or null when nothing has changed. Each setter drops it
    /// before copying again, so setting Type and then Force leaves only the Force change.
    /// </summary>
    private AreaSideLoad mTemplate;
    private UIUserLoadHelper mUILoadHelper;
    /// <summary>
    /// All twelve load types, offered for ordinary loads in a full 3D structure.
    /// </summary>
    private static readonly Dictionary<string, System.Enum> mTypeMap = new Dictionary<string, System.Enum>
      {
        { "Force X", NodeLoadType.ForceX },
        { "Force Y", NodeLoadType.ForceY },
        { "Force Z", NodeLoadType.ForceZ },
        { "Moment X", NodeLoadType.MomentX },
        { "Moment Y", NodeLoadType.MomentY },
        { "Moment Z", NodeLoadType.MomentZ },
        { "Settlement X", NodeLoadType.SettlementX },
        { "Settlement Y", NodeLoadType.SettlementY },
        { "Settlement Z", NodeLoadType.SettlementZ },
        { "Rotation X", NodeLoadType.RotationX },
        { "Rotation Y", NodeLoadType.RotationY },
        { "Rotation Z", NodeLoadType.RotationZ },
      };
    /// <summary>
    /// The six in-plane types for a plane structure: X/Y forces and settlements plus Z moment and
    /// rotation.
    /// </summary>
    private static readonly Dictionary<string, System.Enum> mTypeMapPlaneStructure = new Dictionary<string, System.Enum>
      {
        { "Force X", NodeLoadType.ForceX },
        { "Force Y", NodeLoadType.ForceY },
        { "Moment Z", NodeLoadType.MomentZ },
        { "Settlement X", NodeLoadType.SettlementX },
        { "Settlement Y", NodeLoadType.SettlementY },
        { "Rotation Z", NodeLoadType.RotationZ },
      };
    /// <summary>
    /// User loads are limited to force directions.
    /// </summary>
    private static readonly Dictionary<string, System.Enum> mTypeMapForUserLoad = new Dictionary<string, System.Enum>
      {
        { "Force X", NodeLoadType.ForceX },
        { "Force Y", NodeLoadType.ForceY },
        { "Force Z", NodeLoadType.ForceZ },
      };
    /// <summary>
    /// User loads on a plane structure get only the two in-plane force directions.
    /// </summary>
    private static readonly Dictionary<string, System.Enum> mTypeMapForUserLoadPlaneStructure = new Dictionary<string, System.Enum>
      {
        { "Force X", NodeLoadType.ForceX },
        { "Force Y", NodeLoadType.ForceY },
      };


    /// <summary>
    /// The constructor
    /// </summary>
    /// <param name="load">the Area Side Load to be viewed</param>
    public UIAreaSideLoad( AreaSideLoad load )
    {
      IXRARIX.Core.Utility.Debugging.AssertObject( load, "load sent to UIAreaSideLoad" );

      // Getters read from this instance until a caller replaces it through WrappedLoad.
      mOriginal = load;
      mTemplate = null;
      UILoadHelper = new UIUserLoadHelper( mOriginal, true, false );
    }




    /// <summary>
    /// Load Type
    /// </summary>
    [Category( "Area Side Load" )]
    public NodeLoadType Type
    {
      get
      {
        return mOriginal.Type;
      }
      set
      {
        // Clearing first means that choosing the current type again cancels an earlier pending
        // change instead of leaving it in place.
        mTemplate = null;
        if ( mOriginal.Type != value )
        {
          mTemplate = new AreaSideLoad( mOriginal );
          mTemplate.Type = value;
        }
      }
    }


    /// <summary>
    /// Force magnitude
    /// </summary>
    [Category( "Magnitude" )]
    [Units( IXRARIX.Core.Units.ETUnit.FORCE_UNIT, IXRARIX.Core.Units.ETUnitRange.NOT_ZERO_VALUE )]
    public double Force
    {
      get
      {
        return mOriginal.Magnitude;
      }
      set
      {
        SetMagnitude( value );
      }
    }


    /// <summary>
    /// Moment magnitude
    /// </summary>
    [Category( "Magnitude" )]
    [Units( IXRARIX.Core.Units.ETUnit.MOMENT_UNIT, IXRARIX.Core.Units.ETUnitRange.NOT_ZERO_VALUE )]
    public double Moment
    {
      get
      {
        return mOriginal.Magnitude;
      }
      set
      {
        SetMagnitude( value );
      }
    }


    /// <summary>
    /// Settlement magnitude
    /// </summary>
    [Category( "Magnitude" )]
    [Units( IXRARIX.Core.Units.ETUnit.LENGTH_SMALL_UNIT, IXRARIX.Core.Units.ETUnitRange.NOT_ZERO_VALUE )]
    public double Settlement
    {
      get
      {
        return mOriginal.Magnitude;
      }
      set
      {
        SetMagnitude( value );
      }
    }


    /// <summary>
    /// Rotation magnitude
    /// </summary>
    [Category( "Magnitude" )]
    [Units( IXRARIX.Core.Units.ETUnit.ANGLE_UNIT, IXRARIX.Core.Units.ETUnitRange.NOT_ZERO_VALUE )]
    public double Rotation
    {
      get
      {
        return mOriginal.Magnitude;
      }
      set
      {
        SetMagnitude( value );
      }
    }


    /// <summary>
    /// Shared by Force, Moment, Settlement and Rotation. All four read and write the same
    /// Magnitude, and Visible shows only the one that matches the load kind.
    /// </summary>
    private void SetMagnitude( double value )
    {
      mTemplate = null;
      // A value equal to the current magnitude leaves the template null, which discards any
      // earlier pending edit.
      if (! IXRARIX.Core.Utility.DoubleUtility.Equals( mOriginal.Magnitude, value ) )
      {
        mTemplate = new AreaSideLoad( mOriginal );
        mTemplate.Magnitude = value;
      }
    }


    /// <summary>
    /// A property that describes what side the load acts on.
    /// </summary>
    [Category( "Placement" )]
    [DisplayName( "On Side" )]
    public string Side
    {
      get
      {
        // Read-only. No setter exists, so the side cannot be edited here.
        return mOriginal.SideName;
      }
    }




    public UIUserLoadHelper UILoadHelper
    {
      get
      {
        return mUILoadHelper;
      }
      private set
      {
        mUILoadHelper = value;
      }
    }



    /// <summary>
    /// Gets the original instance.
    /// </summary>
    [Browsable( false )]
    public AreaSideLoad WrappedLoad
    {
      get { return mOriginal; }
      set
      {
        // Swapping the wrapped load drops the pending copy and resets the helper to the new load,
        // so no edit made for the old load carries over.
        IXRARIX.Core.Utility.Debugging.AssertObject( value, "null passed to AreaSideLoad.WrappedLoad.Set" );
        mOriginal = value;
        mTemplate = null;
        UILoadHelper.ClearTemplate( mOriginal );
      }
    }


    /// <summary>
    /// Template instance to be used for user interaction with properties. Is null until set.
    /// </summary>
    [Browsable( false )]
    public AreaSideLoad Template
    {
      get
      {
        // The copy is built lazily from the helper's user load. If a Type or magnitude edit has
        // already set mTemplate, the helper's template is not merged into it.
        if (mTemplate == null && UILoadHelper.Template != null)
        {
          mTemplate = new AreaSideLoad( mOriginal );
          mTemplate.AssignUserLoad( UILoadHelper.Template );
        }

        return mTemplate;
      }
    }


    /// <summary>
    /// Sets the template values to null. 
    /// </summary>
    public void ClearTemplate()
    {
      mTemplate = null;
      UILoadHelper.ClearTemplate( mOriginal );
    }



    /// <summary>
    /// Picks the Type choices from two facts: whether the project is a plane structure and whether
    /// the load is a user load. For example, a user load on a plane structure gets only Force X and
    /// Force Y.
    /// </summary>
    public override IReadOnlyDictionary<string, System.Enum> EnumConverter( string propertyName )
    {
      if (propertyName == "Type")
      {
        if ( VA.Controller.Project.Criteria.IsPlaneStructure )
        {
          if ( !mOriginal.IsUserLoad )
            return mTypeMapPlaneStructure;
          else
            return mTypeMapForUserLoadPlaneStructure;
        }
        else if ( !mOriginal.IsUserLoad )
          return mTypeMap;
        else
          return mTypeMapForUserLoad;
      }
      else
        return base.EnumConverter( propertyName );
    }


    public override bool IsPropertyReadOnly( string propertyName )
    {
      // For user loads only Force is locked. All other names fall through to the base rule.
      if (mOriginal.IsUserLoad)
      {
        switch (propertyName)
        {
          case "Force":
            return true;
        }
      }

      return base.IsPropertyReadOnly( propertyName );
    }


    public override bool Visible( string propertyName, string categoryName )
    {
      // Each magnitude row shows only when the load is of that kind, so exactly one of the four
      // magnitude fields appears for a load whose kind is one of them.
      switch (propertyName)
      {
        case "Force":
          return mOriginal.IsForce;
        case "Moment":
          return mOriginal.IsMoment;
        case "Settlement":
          return mOriginal.IsSettlement;
        case "Rotation":
          return mOriginal.IsRotation;
        default:
          return base.Visible( propertyName, categoryName );
      }
    }

    public void UpdateLoadCase(LoadCase parentCase)
    {
        // Applies only to user loads. The load is moved to the new case, its user load is reset to
        // None with zero values, and then both templates are cleared so no copy built from the old
        // settings survives.
        if (mOriginal.IsUserLoad && UILoadHelper != null)
        {
            mOriginal.Parent = parentCase;
            UserLoadHelper userLoad = new UserLoadHelper(IXRARIX.Data.Load.ASCE7.UserLoad.None, 0, 0, false);
            mOriginal.AssignUserLoad(userLoad);
            ClearTemplate();
        }
    }

  }//end class UIAreaSideLoad


}//end namespace
