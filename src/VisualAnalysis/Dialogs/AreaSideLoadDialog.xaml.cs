/*
 * Collects one area side load per selected area side and hands them to the controller for the
 * chosen load case. The constructor seeds each load from a static template, so the values from the
 * last successful add carry into the next dialog. Changing the load case pushes the case into each
 * wrapper and then rebuilds the inspector from the current loads, matched to sides by ID. All
 * edits live in the inspector's wrappers, which GetCurrentLoads reads back.
 */
using IXRARIX.VisualAnalysis.Data.Loads;
using IXRARIX.VisualAnalysis.Data.Structure;
using IXRARIX.VisualAnalysis.Inspectors;
using IXRARIX.VisualAnalysis.Management.ViewModels;
using VA = IXRARIX.VisualAnalysis.Management.VA;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace IXRARIX.VisualAnalysis.Dialogs
{
    public class AreaSideLoadDialog : LoadDialog
    {
        public AreaSideLoadDialog(Window owner) : base(owner)
        {
			Title = "Add Area Side Load(s)";
			mInspector.Inspector = new AreaSideLoadInspector(SelectedSides.Select(n => new UIAreaSideLoad(GetInitialLoad(n))), true);
        }

		/// <summary>
		/// Re-queried on every access, so it follows the model's current selection rather than a
		/// snapshot taken when the dialog opened.
		/// </summary>
		private static IEnumerable<AreaSide> SelectedSides
		{
			get { return VA.Controller.Project.Model.AreaSides.Where((n) => n.IsSelected); }
		}

		#region static methods

		/// <summary>
		/// Static, so it is shared by every instance of the dialog and outlives each one.
		/// </summary>
		private static AreaSideLoad mLoadTemplate = new AreaSideLoad() { Type = NodeLoadType.ForceY, Magnitude = 1.0 };

		private static void UpdatePersistance(AreaSideLoad load)
		{
			mLoadTemplate = new AreaSideLoad(load);
		}

		#endregion
		#region overrides

		/// <summary>
		/// Adds area side loads. Overrides LoadDialog.AddLoads
		/// </summary>
		/// <returns>Returns true if loads are added</returns>
		protected override bool AddLoads()
		{
			if (VA.Controller.AddLoads<AreaSideLoad>(GetCurrentLoads(), SelectedCase))
			{
				// Only the first load's settings become the template; GetCurrentLoads builds a new
				// list here rather than reusing the one passed above.
				UpdatePersistance(GetCurrentLoads().FirstOrDefault());
				return true;
			}
			return false;

		}

		protected override void OnSelectedCaseChanged()
		{
			if (mInspector != null && mInspector.Inspector != null)
			{
				foreach (var ui in GetCurrentUILoads())
				{
					ui.UpdateLoadCase(SelectedCase);
				}
				ResetProjectReferences();
			}
		}

		#endregion

		protected override void ResetProjectReferences()
		{
			base.ResetProjectReferences();

			IEnumerable<AreaSideLoad> loads = GetCurrentLoads();
			List<UIAreaSideLoad> ui_loads = new List<UIAreaSideLoad>();
			foreach (var side in SelectedSides)
			{
				// Sides with no load of the same ID are dropped from the rebuilt inspector; if
				// several loads match a side, the first one wins.
				var load = loads.FirstOrDefault((l) => l.Side.ID == side.ID);
				if (load != null)
				{
					var new_load = new AreaSideLoad(load, side);
					new_load.Parent = SelectedCase;
					ui_loads.Add(new UIAreaSideLoad(new_load));
				}
			}
			mInspector.Inspector = new AreaSideLoadInspector(ui_loads, true);


		}

		private List<AreaSideLoad> GetCurrentLoads()
		{
			return ((AreaSideLoadInspector)mInspector.Inspector).UIObjects.Select((ui) => ui.WrappedLoad).ToList();
		}

		private IEnumerable<UIAreaSideLoad> GetCurrentUILoads()
		{
			if (mInspector == null || mInspector.Inspector == null)
				return Enumerable.Empty<UIAreaSideLoad>();

			return ((AreaSideLoadInspector)mInspector.Inspector).UIObjects;
		}

		private AreaSideLoad GetInitialLoad(AreaSide side)
		{
			return new AreaSideLoad(mLoadTemplate, side)
			{
				Parent = SelectedCase,
			};
		}
	}
}
