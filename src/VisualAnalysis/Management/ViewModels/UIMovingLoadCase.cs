/*
 * Presents one MovingLoadCase in a property grid. Getters read the wrapped case. Setters and
 * SetMembers never change it; instead they place a copy carrying the new value into mTemplate,
 * which callers read through Template. Each setter clears the template before deciding, so only
 * the latest edit is held. Truck choices come from the project's current trucks. The member-edit
 * entry appears only once the case is listed among the project's moving load cases.
 */
using System.Linq;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.VisualAnalysis.Data.Loads;
using IXRARIX.VisualAnalysis.Data.Structure;
using System.Collections.Generic;
using System.ComponentModel;

namespace IXRARIX.VisualAnalysis.Management.ViewModels
{
  /// <summary>
  /// A view model for a moving load case
  /// </summary>
  public class UIMovingLoadCase : IXRARIX.Data.UIObject
  {
    private IXRARIX.VisualAnalysis.Data.Loads.MovingLoadCase mWrappedLoadCase;
    /// <summary>
    /// Pending edit copy, or null when the last edit matched the current value.
    /// </summary>
    private IXRARIX.VisualAnalysis.Data.Loads.MovingLoadCase mTemplate;
    
    
    /// <summary>
    /// The constructor
    /// </summary>
    public UIMovingLoadCase(IXRARIX.VisualAnalysis.Data.Loads.MovingLoadCase movingLoadCase)
    {
      mWrappedLoadCase = movingLoadCase;
      mTemplate = null;
    }
    
    
    [DisplayName("Name")]
    [Description("Case Name")]
    [Category("Moving Load Case")]
    public string Name
    {
      get { return mWrappedLoadCase.Name; }
      set
      {
        // Only leading spaces are removed. An all-space entry becomes an empty string, and it
        // still becomes a pending edit if the current name is not empty.
        string name = value.TrimStart( ' ' );
        mTemplate = null;
        if (name != mWrappedLoadCase.Name)
        {
          mTemplate = new IXRARIX.VisualAnalysis.Data.Loads.MovingLoadCase(mWrappedLoadCase);
          mTemplate.Name = name;
        }
      }
    }


    [DisplayName("Truck")]
    [StringComboBox()]
    [Category("Moving Load Case")]
    [Description("The truck that will be used with this case.")]
    public string TruckName
    {
      get
      {
        return mWrappedLoadCase.Truck?.Name;
      }
      set
      {
        mTemplate = null;
        // A name that matches no current truck leaves the template null, so any earlier pending
        // edit is dropped.
        if (VA.Controller.Project.LoadManager.CurrentTrucks.Any(c => c.Name == value))
        {
          // If several trucks share the name, the first one in CurrentTrucks is used.
          Truck truck = VA.Controller.Project.LoadManager.CurrentTrucks.First(c => c.Name == value);
          // Choosing the truck already assigned produces no template.
          if (mWrappedLoadCase.Truck != truck)
          {
            mTemplate = new MovingLoadCase(mWrappedLoadCase);
            mTemplate.Truck = truck;
          }
        }
      }
    }


    /// <summary>
    /// Fixed label for a dialog-launching row. It has no setter and holds no data.
    /// </summary>
    [Category("Moving Load Case")]
    [DisplayName("  ")]
    [DialogControl()]
    [Description("View, add, modify, or remove truck definitions.")]
    public string AddTruck
    {
        get { return "Manage Trucks..."; }
    }


    [DisplayName("Reversible")]
    [Category("Moving Load Case")]
    [Description("Does this load run both directions on the loaded member.")]
    public bool IsReversible
    {
      get { return mWrappedLoadCase.IsReversible; }
      set
      {
        mTemplate = null;
        if (value != mWrappedLoadCase.IsReversible)
        {
          mTemplate = new MovingLoadCase(mWrappedLoadCase);
          mTemplate.IsReversible = value;
        }
      }
    }


    [Category( "Loaded Members" )]
    [DisplayName( "Require Axis Match" )]
    [Description( "Do the local axes (y & z) have to be the same for all loaded members?  If you select no, your influence lines might not be continuous.  Local x must always align." )]
    public bool LocalAxesMustMatch
    {
      get { return mWrappedLoadCase.RequireMatchingLocalAxes; }
      set
      {
        mTemplate = null;
        if ( value != mWrappedLoadCase.RequireMatchingLocalAxes )
        {
          mTemplate = new MovingLoadCase(mWrappedLoadCase);
          mTemplate.RequireMatchingLocalAxes = value;
        }
      }
    }


    [Category( "Loaded Members" )]
    [DisplayName( "Valid Members?" )]
    [Description( "Do the selected members form a valid chain for the moving load?" )]
    public string AreMembersValidText
    {
      get
      {
        // Reports the wrapped case's own chain check, not the pending template's, so member
        // changes show here only after they are applied.
        if ( mWrappedLoadCase.IsAValidChain )
          return "Yes";
        else
          return "No";
      }
    }


    [Category( "Loaded Members" )]
    [DisplayName( "Edit Members?" )]
    [DialogControl()]
    [Description("Change the members this moving load is applied to?")]
    public string EditCaseDialog
    {
        get { return "Modify Members..."; }
    }


    public void SetMembers(IEnumerable<IXRARIX.VisualAnalysis.Data.Structure.Member> members)
    {
      // Unlike the property setters, this always produces a template, even when the members given
      // are the same as before.
      mTemplate = new MovingLoadCase(mWrappedLoadCase);
      mTemplate.MovingLoadMembers = members;
    }


    /// <summary>
    /// Gets the original instance.
    /// </summary>
    [Browsable(false)]
    public IXRARIX.VisualAnalysis.Data.Loads.MovingLoadCase WrappedLoadCase
    {
      get { return mWrappedLoadCase; }
      set
      {
        // Replacing the wrapped case discards the pending copy that was built from the previous
        // case.
        IXRARIX.Core.Utility.Debugging.AssertObject(value, "null passed to UIInspectorMovingLoadCase.WrappedLoad.Set");
        mWrappedLoadCase = value;
        mTemplate = null;
      }
    }


    /// <summary>
    /// Template instance to be used for user interaction with properties. Is null until set.
    /// </summary>
    [Browsable(false)]
    public IXRARIX.VisualAnalysis.Data.Loads.MovingLoadCase Template
    {
      get { return mTemplate; }
    }


    public override IReadOnlyList<string> StringDropDownOptions(string propertyName)
    {
      // Lists truck names in CurrentTrucks order. Every other property gets an empty list rather
      // than the base result.
      if (propertyName == "TruckName")
      {
        List<string> l = new List<string>();
        foreach (Truck c in VA.Controller.Project.LoadManager.CurrentTrucks)
        {
          l.Add(c.Name);
        }
        return l;
      }
      else
        return new List<string>();
    }


    public override bool Visible(string propertyName, string categoryName)
    {
      if (propertyName == "EditCaseDialog")
      {
        // Cases are matched by ID. A case not yet added to the project hides the Modify Members
        // entry.
        return VA.Controller.Project.LoadManager.MovingLoadCases.Any(ml => ml.ID == mWrappedLoadCase.ID);
      }
      else
        return base.Visible(propertyName, categoryName);
    }


  }
}
