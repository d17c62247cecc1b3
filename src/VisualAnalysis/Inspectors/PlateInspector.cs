/*
 * Shows and edits the plates currently selected in the open model. Edits made through the wrapped
 * UIPlate objects are turned into modification pairs and sent to the controller in one batch. With
 * more than one plate selected, read-only total-area and total-weight rows are appended and
 * recomputed on each inspector-level refresh.
 */
using IXRARIX.VisualAnalysis.Data.Structure;
using IXRARIX.VisualAnalysis.Management.ViewModels;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Data;
using IXRARIX.UI.Inspector;
using IXRARIX.VisualAnalysis.Management;
using IXRARIX.VisualAnalysis.Inspectors;

namespace IXRARIX.VisualAnalysis.Inspectors;

public class PlateInspector : VABaseInspector<UIPlate>
{
	/// <summary>
	/// Both total rows are built once and updated in place by CalculateTotals, so the same objects
	/// stay in the list across refreshes.
	/// </summary>
	private readonly ReadOnlyPropertyInfo mTotalArea;

	private readonly ReadOnlyPropertyInfo mTotalWeight;

	public static PlateInspector TryConstruct()
	{
        IEnumerable<UIPlate> uiPlates = GetUIPlates();
		if (uiPlates.Any())
		{
			return new PlateInspector(uiPlates);
		}
		return null;
	}

	private static IEnumerable<UIPlate> GetUIPlates()
	{
		if (VA.Controller.IsProjectOpen)
		{
			return (from d in VA.Controller.Project.Model.Plates
					where d.IsSelected
					select new UIPlate(d, false)).ToList();
		}
		return Enumerable.Empty<UIPlate>();
	}

	public PlateInspector(IEnumerable<UIPlate> uiPlates)
		: base(uiPlates)
	{
		mTotalArea = new ReadOnlyPropertyInfo("TotalArea", "Total Area", "Cumulative area of all the selected plates", "Information", "error");
		mTotalWeight = new ReadOnlyPropertyInfo("TotalWeight", "Total Weight", "Cumulative weight of all the selected plates", "Information", "error");
	}

	protected override IEnumerable<UIPlate> GetUIObjects()
	{
		return GetUIPlates();
	}

	/// <summary>
	/// Sends ModifyPlates only when at least one pair was collected. The base handler runs
	/// afterwards in every case.
	/// </summary>
	public override void OnObjectsModified()
	{
		IXRARIX.Data.ModificationSet<Plate> modificationSet = InspectorUtilites.CollectModifiedObjects(mObjects, GetPair);
		if (modificationSet.Count > 0)
		{
			VA.Controller.ModifyPlates(modificationSet);
		}
		base.OnObjectsModified();
	}

	/// <summary>
	/// Only a plate carrying a Template yields a pair; a null plate or a missing template gives
	/// null.
	/// </summary>
	private ModificationPair<Plate> GetPair(UIPlate plate)
	{
		if (plate != null && plate.Template != null)
		{
			return new ModificationPair<Plate>(plate.WrappedPlate, plate.Template);
		}
		return null;
	}

	public override void ShowDialog(string propertyName)
	{
		if (propertyName == "Material")
		{
            // The dialog is seeded with the first plate's material, so this assumes mObjects is
            // non-empty. A null result means no material was chosen, and then nothing changes.
            var material = IXRARIX.UI.Dialogs.Materials.MaterialDialog.Show(mObjects[0].WrappedPlate.Material);
			if (material != null)
			{
				foreach (UIPlate ui in mObjects)
				{
					ui.SetMaterial(material);
				}
				OnObjectsModified();
			}
		}
		base.ShowDialog(propertyName);
	}

	protected override List<IXRARIXPropertyInfo> InspectorItems()
	{
		List<IXRARIXPropertyInfo> list = base.InspectorItems();
		// Totals appear only for a multi-plate selection; a single plate shows just its own
		// properties.
		if (mObjects.Count > 1)
		{
			CalculateTotals();
			list.Add(mTotalArea);
			list.Add(mTotalWeight);
		}
		return list;
	}

	protected override void RefreshInspectorLevelItems()
	{
		// Recomputed here regardless of the selection count so the stored rows stay current
		// whenever they are shown.
		CalculateTotals();
		base.RefreshInspectorLevelItems();
	}

	/// <summary>
	/// Sums the raw Area and Weight before formatting, e.g. areas 2.0 and 3.5 give 5.5, shown in
	/// the small area unit. Weight is formatted with the force unit.
	/// </summary>
	private void CalculateTotals()
	{
		double totalArea = 0.0;
		double totalWeight = 0.0;
		foreach (UIPlate plate in mObjects)
		{
			totalArea += plate.WrappedPlate.Area;
			totalWeight += plate.WrappedPlate.Weight;
		}
		string areaText = IXRARIX.Core.Units.Unit.show(IXRARIX.Core.Units.ETUnit.AREA_SMALL_UNIT, totalArea);
		mTotalArea.UpdateValue(areaText);
		string weightText = IXRARIX.Core.Units.Unit.show(IXRARIX.Core.Units.ETUnit.FORCE_UNIT, totalWeight);
		mTotalWeight.UpdateValue(weightText);
	}
}
