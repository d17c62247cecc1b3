/*
 * Circular progress indicator whose view model follows the open project's pipeline progress. The
 * model is re-pointed only when a project-state change arrives.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using IXRARIX.VisualAnalysis.Data;
using IXRARIX.VisualAnalysis.Data.Pipeline;
using IXRARIX.VisualAnalysis.Management;

namespace IXRARIX.VisualAnalysis
{
	/// <summary>
	/// Interaction logic for VACircularProgressBar.xaml
	/// </summary>
	public partial class VACircularProgressBar : UserControl
	{
		private VAProgressVM mModel;

		public VACircularProgressBar()
		{
			mModel = new VAProgressVM();
			// The model gets its task before DataContext is set and InitializeComponent runs, so
			// the first bindings already see the current progress.
			SetProgress();

			this.DataContext = mModel;

			InitializeComponent();
		}

		public void OnChange(Change change)
		{
			if (change.Type == ChangeType.ProjectState)
			{
				SetProgress();
			}
		}

		private void SetProgress()
		{
			// Passes null to SetTask when no project is open.
			IPipelineProgress progress = VA.Controller.IsProjectOpen ? VA.Controller.Project.Progress : null;
			mModel.SetTask(progress);
		}
	}
}
