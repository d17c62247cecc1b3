/*
 * Inspects the sub-regions selected across every area of the open project, each wrapped in a
 * UIAreaEmbed. Edits are sent to the controller in one ModifyEmbeds call as pairs of the wrapped
 * embed and its template. A read-only Total Area row appears when more than one embed is selected.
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
	public class AreaEmbedInspector : VABaseInspector<UIAreaEmbed>
	{
		/// <summary>
		/// Returns null when no project is open or nothing is selected, so callers must check
		/// before showing the inspector.
		/// </summary>
		public static AreaEmbedInspector TryConstruct()
		{
			var embeds =  GetUIEmbeds();
			if (embeds.Any())
				return new AreaEmbedInspector(embeds);
			else
				return null;
		}

		private static IEnumerable<UIAreaEmbed> GetUIEmbeds()
		{
			// ToList fixes the wrappers once, so the Any check in TryConstruct and the base
			// constructor see the same objects instead of re-running the query.
			if (VA.Controller.IsProjectOpen)
				return VA.Controller.Project.Model.Areas.SelectMany(a => a.SubRegions).Where(s => s.IsSelected).Select(s => new UIAreaEmbed(s)).ToList();
			else
				return Enumerable.Empty<UIAreaEmbed>();
		}

		public AreaEmbedInspector(IEnumerable<UIAreaEmbed> uiEmbeds) : base(uiEmbeds)
		{
			mTotalArea = new ReadOnlyPropertyInfo("TotalArea", "Total Area", "Cumulative area of all the selected area embeds", "Information", "error");
		}

		protected override IEnumerable<UIAreaEmbed> GetUIObjects()
		{
			return GetUIEmbeds();
		}

		public override void OnObjectsModified()
		{
			// GetPair gives a null pair for a wrapper with no template, and ModifyEmbeds runs only
			// when something was collected; templates are cleared only afterwards because GetPair
			// reads them.
			var changes = UI.Inspector.InspectorUtilites.CollectModifiedObjects<AreaEmbed, UIAreaEmbed>(mObjects, GetPair);
			if(changes.Count > 0)
				VA.Controller.ModifyEmbeds(changes);

			mObjects.ForEach(o => o.ClearTemplates());
			base.OnObjectsModified();
		}

		private ModificationPair<AreaEmbed> GetPair(UIAreaEmbed area)
		{
			if (area != null && area.Template != null)
				return new ModificationPair<AreaEmbed>(area.WrappedEmbed, area.Template);
			return null;
		}

		public override void ShowDialog(string propertyName)
		{
			switch (propertyName)
			{
				case "MeshMaterial":
					{
						// The first embed's material seeds the dialog; a null result leaves every
						// embed untouched, otherwise the chosen material goes to all of them and
						// is committed at once.
						var mat = mObjects[0].WrappedEmbed.Mesh.Material;
						mat = MaterialDialog.Show(mat);
						if (mat != null)
						{
							foreach (var obj in mObjects)
								obj.MeshSettings.SetMaterial(mat);
							OnObjectsModified();
						}
					}
					break;
			}
			base.ShowDialog(propertyName);
		}

		protected override List<IXRARIXPropertyInfo> InspectorItems()
		{
			var items = base.InspectorItems();
			if (mObjects.Count > 1)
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
		/// Sums Area over every selected embed, e.g. 2.5 and 1.5 give 4.0, formatted in the small
		/// area unit; refreshes update it even when the row is not shown.
		/// </summary>
		private void SetTotalArea()
		{
			var sum = 0.0;
			foreach (var obj in mObjects)
				sum += obj.WrappedEmbed.Area;

			var text = Unit.show(ETUnit.AREA_SMALL_UNIT, sum, ETUnitFormat.NICE_UNIT);
			mTotalArea.UpdateValue(text);
		}

		readonly ReadOnlyPropertyInfo mTotalArea;
	}
}
