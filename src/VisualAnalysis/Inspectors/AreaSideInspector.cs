/*
 * Inspects the selected sides of the open project's model through UIAreaSide wrappers. Template
 * edits go to the controller in one ModifySides call, and a read-only Total Length row appears
 * when two or more sides are selected.
 */
using IXRARIX.Core.Units;
using IXRARIX.Data;
using IXRARIX.UI.Dialogs.Materials;
using IXRARIX.VisualAnalysis.Data.Structure;
using IXRARIX.VisualAnalysis.Management;
using IXRARIX.VisualAnalysis.Management.ViewModels;
using System.Collections.Generic;
using System.Linq;

namespace IXRARIX.VisualAnalysis.Inspectors
{
	public class AreaSideInspector : VABaseInspector<UIAreaSide>
	{
		/// <summary>
		/// Null means no project is open or no side is selected.
		/// </summary>
		public static AreaSideInspector TryConstruct()
		{
			var sides = GetUISides();
			if (sides.Any())
				return new AreaSideInspector(sides);
			else
				return null;
		}

		private static IEnumerable<UIAreaSide> GetUISides()
		{
			if (VA.Controller.IsProjectOpen)
				return VA.Controller.Project.Model.AreaSides.Where(s => s.IsSelected).Select(s => new UIAreaSide(s)).ToList();
			else
				return Enumerable.Empty<UIAreaSide>();
		}


		public AreaSideInspector(IEnumerable<UIAreaSide> uiSides) : base(uiSides) {
			mTotalLength = new ReadOnlyPropertyInfo("TotalLength", "Total Length", "Cumulative length of all the selected area sides.", "Information", "error");
		}

		protected override IEnumerable<UIAreaSide> GetUIObjects()
		{
			return GetUISides();
		}

		public override void OnObjectsModified()
		{
			// Only wrappers carrying a template yield a pair; ModifySides runs only if at least
			// one was collected, and templates are cleared afterwards because GetPair reads them.
			var changes = UI.Inspector.InspectorUtilites.CollectModifiedObjects<AreaSide, UIAreaSide>(mObjects, GetPair);
			if(changes.Count > 0)
				VA.Controller.ModifySides(changes);

			mObjects.ForEach(o => o.ClearTemplates());
			base.OnObjectsModified();
		}

		private ModificationPair<AreaSide> GetPair(UIAreaSide side) 
		{
			if (side != null && side.Template != null)
				return new ModificationPair<AreaSide>(side.WrappedSide, side.Template);
			return null;
		}

		protected override List<IXRARIXPropertyInfo> InspectorItems()
		{
			var items = base.InspectorItems();
			// With a single side the total would equal that side's length, so the row is added
			// only for larger selections.
			if (mObjects.Count > 1)
			{
				SetTotalLength();
				items.Add(mTotalLength);
			}
			return items;
		}

		protected override void RefreshInspectorLevelItems()
		{
			SetTotalLength();
			base.RefreshInspectorLevelItems();
		}

		private void SetTotalLength()
		{
			// Lengths are summed raw, e.g. 3.0 and 4.5 give 7.5, then shown in the large length
			// unit.
			var sum = 0.0;
			foreach (var obj in mObjects)
				sum += obj.WrappedSide.Length;

			var text = Unit.show(ETUnit.LENGTH_LARGE_UNIT, sum, ETUnitFormat.NICE_UNIT);
			mTotalLength.UpdateValue(text);
		}

		readonly ReadOnlyPropertyInfo mTotalLength;
	}
}
