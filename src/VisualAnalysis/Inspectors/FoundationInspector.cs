/*
 * Inspects the selected foundations of the open project through UIFoundation wrappers. Edited
 * wrappers carry a template, which is paired with the wrapped foundation and sent to the
 * controller in one ModifyFoundations call. The templates are then cleared before the base
 * refresh, and a read-only Total Net Area row appears for multi-selections.
 */
using IXRARIX.Core.Units;
using IXRARIX.Data;
using IXRARIX.Data.Materials;
using IXRARIX.UI.Dialogs.Materials;
using IXRARIX.VisualAnalysis.Data.Structure;
using IXRARIX.VisualAnalysis.Management;
using IXRARIX.VisualAnalysis.Management.ViewModels;
using System.Collections.Generic;
using System.Linq;

namespace IXRARIX.VisualAnalysis.Inspectors
{
	public class FoundationInspector : VABaseInspector<UIFoundation>
	{
		/// <summary>
		/// Returns null when no project is open or no foundation is selected.
		/// </summary>
		public static FoundationInspector TryConstruct()
		{
			var foundations = GetUIFoundations();
			if (foundations.Any())
				return new FoundationInspector(foundations);
			else
				return null;
		}

		private static IEnumerable<UIFoundation> GetUIFoundations()
		{
			if (VA.Controller.IsProjectOpen)
				return VA.Controller.Project.Model.Foundations.Where(d => d.IsSelected).Select(d => new UIFoundation(d)).ToList();
			else
				return Enumerable.Empty<UIFoundation>();
		}

		public FoundationInspector(IEnumerable<UIFoundation> uiFoundations) : base(uiFoundations) {
			mTotalArea = new ReadOnlyPropertyInfo("TotalArea", "Total Net Area", "Cumulative net-area of all the selected foundation elements", "Information", "error");
		}

		protected override IEnumerable<UIFoundation> GetUIObjects()
		{
			return GetUIFoundations();
		}

		public override void OnObjectsModified()
		{
			// A wrapper without a template gives a null pair from GetPair, and the controller is
			// called only when at least one change was collected.
			var changes = UI.Inspector.InspectorUtilites.CollectModifiedObjects<Foundation, UIFoundation>(mObjects, GetPair);
			if(changes.Count > 0)
				VA.Controller.ModifyFoundations(changes);

			mObjects.ForEach(o => o.ClearTemplates());
			base.OnObjectsModified();
		}

		private ModificationPair<Foundation> GetPair(UIFoundation foundation)
		{
			if (foundation != null && foundation.Template != null)
				return new ModificationPair<Foundation>(foundation.WrappedFoundation, foundation.Template);
			return null;
		}

		protected override List<IXRARIXPropertyInfo> InspectorItems()
		{
			var items = base.InspectorItems();
			if(mObjects.Count > 1)
			{
				SetTotalArea();
				items.Add(mTotalArea);
			}
			return items;
		}

		protected override void RefreshInspectorLevelItems()
		{
			SetTotalArea();
			base.RefreshInspectorLevelItems();
		}

		/// <summary>
		/// Sums each foundation's NetArea, e.g. 6.0 and 2.0 give 8.0, shown in the small area unit;
		/// RefreshInspectorLevelItems updates it even for a single selection, when the row is
		/// absent.
		/// </summary>
		private void SetTotalArea()
		{
			var sum = 0.0;
			foreach(var obj in mObjects)
				sum += obj.WrappedFoundation.NetArea;

			var text = Unit.show(ETUnit.AREA_SMALL_UNIT, sum, ETUnitFormat.NICE_UNIT);
			mTotalArea.UpdateValue(text);
		}

		readonly ReadOnlyPropertyInfo mTotalArea;
	}
}
