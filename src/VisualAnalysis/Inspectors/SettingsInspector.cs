/*
 * Edits the open project's criteria through a single UIProjectSettings wrapper. A fresh wrapper is
 * built whenever the objects are fetched. Change notifications pick which rows to refresh.
 * ShowDialog opens the helper windows for beam accuracy, the multiline project-notes popup and the
 * seismic calculator, and the last writes an updated criteria copy back through the controller.
 */
using System.Collections.Generic;
using IXRARIX.VisualAnalysis.Dialogs;
using IXRARIX.VisualAnalysis.Management;
using IXRARIX.VisualAnalysis.Management.ViewModels;
using System.Linq;
using System.Windows;
using IXRARIX.Data;
using IXRARIX.UI.Controls;
using IXRARIX.UI.Dialogs.LoadHelper;
using IXRARIX.VisualAnalysis.Data;
using IXRARIX.VisualAnalysis.Inspectors;

namespace IXRARIX.VisualAnalysis.Inspectors;

public class SettingsInspector : VABaseInspector<UIProjectSettings>
{
	public static SettingsInspector TryConstruct()
	{
		if (VA.Controller.IsProjectOpen)
		{
			return new SettingsInspector(new UIProjectSettings(VA.Controller.Project.Criteria));
		}
		return null;
	}

	public SettingsInspector(UIProjectSettings settings)
		: base(settings)
	{
	}

    protected override IEnumerable<UIProjectSettings> GetUIObjects()
    {
        if (VA.Controller.IsProjectOpen)
        {
            return new[] { new UIProjectSettings(VA.Controller.Project.Criteria) };
        }
        return Enumerable.Empty<UIProjectSettings>();
    }

	/// <summary>
	/// A change whose type is the enum's default value rebuilds the objects outright. The checks
	/// below aren't exclusive, since DeleteMesh is a flag read alongside the type: a Units change
	/// with DeleteMesh set refreshes MeshedPlates and then every row. All non-default types return
	/// true.
	/// </summary>
	public override bool HandleChange(Change changeInfo)
	{
		if (changeInfo.Type == default(ChangeType))
		{
			return ResetObjects();
		}
		if (changeInfo.Type == ChangeType.MeshingDone || changeInfo.DeleteMesh)
		{
			Refresh("MeshedPlates");
		}
		if (changeInfo.Type == ChangeType.Units || changeInfo.Type == ChangeType.Window)
		{
			Refresh();
		}
		if (changeInfo.Type == ChangeType.Criteria)
		{
			Refresh("Risk");
			Refresh("BeamAccuracy");
			Refresh("SDS");
			Refresh("ECategory");
			Refresh("Type5Irreg");
			Refresh("OverstrengthX");
			Refresh("OverstrengthY");
			Refresh("OverstrengthZ");
			Refresh("RedundancyX");
			Refresh("RedundancyY");
			Refresh("RedundancyZ");
			Refresh("Title");
			Refresh("BillingReference");
			Refresh("ProjectNotes");
			Refresh("NodalTolerance");
		}
		return true;
	}

	public override void ShowDialog(string propertyName)
	{
		if (propertyName == "BeamAccuracy")
		{
			new PerformanceDialog(Application.Current.MainWindow).ShowDialog();
		}
		else if (propertyName == "ProjectNotes")
        {
            var main = (MainWindow)Application.Current.MainWindow;
            ModifyInspector mParent = main.ProjectManager.mModifyControl;
            // Declared as null before construction so the close callback can capture the variable.
            // If the callback fired before the assignment completed, the null check would skip it.
            MultilinePopup popup = null;
		    popup = new MultilinePopup(mParent, new Size(200.0, 40.0), VA.Controller.Project.Criteria.ProjectNotes, OnClosePopup);
            void OnClosePopup(object send, System.EventArgs args)
            {
                if (popup != null)
                {
                    // The notes are written through the settings wrapper, then ResetObjects
                    // rebuilds the rows so the new text shows.
                    UIProjectSettings settings = mObjects.FirstOrDefault((UIProjectSettings ui) => ui != null);
                    if (settings != null)
                    {
                        settings.ProjectNotes = popup.Text;
                        ResetObjects();
                    }
                }
            }
		}
		else if (propertyName == "CalcSeismic")
        {
            VACriteria criteria = VA.Controller.Project.Criteria;
			LoadHelperTabbedWindow.SeismicResult seismicResult = LoadHelperTabbedWindow.RunSeismic(Application.Current.MainWindow, criteria.SeismicCriteria, criteria.RiskCategory);
			// A null result means the seismic window produced nothing, so the criteria are left as
			// they are.
			if (seismicResult == null)
			{
				return;
			}
            // Starts from a copy of the current criteria so that only the risk category and
            // seismic criteria change.
            VACriteria updatedCriteria = new VACriteria(criteria)
            {
                RiskCategory = seismicResult.Risk,
                SeismicCriteria = seismicResult.SeismicCriteria
            };
			// ModifyCriteria is called only when the copy compares unequal to the current
			// criteria.
			if (updatedCriteria != criteria)
			{
				VA.Controller.ModifyCriteria(updatedCriteria);
			}
		}
	}
}
