/*
 * Static flags that report the state of the open project's design data, re-evaluated on every
 * read. Each flag first checks that a project is open, so all of them return false when none is.
 * The checks-done flags look only at enabled groups or meshes. The selection flags need exactly
 * one selected item.
 */
using IXRARIX.Design.Members.Steel;
using IXRARIX.VisualAnalysis.Data.Design;
using IXRARIX.VisualAnalysis.Data.Design.Connections;
using IXRARIX.VisualAnalysis.Management;
using System.Linq;

namespace IXRARIX.VisualAnalysis.Dialogs
{
	public static class DesignDialogUtilities
	{
		/// <summary>
		/// If no group is enabled, All returns true, so this reads as done whenever a project is
		/// open.
		/// </summary>
		public static bool AreMemberDesignChecksDone => VA.Controller.IsProjectOpen && VA.Controller.Project.Design.DesignGroups.Where(g => g.Parameters.Enabled).All(g => g.All(m => m.Check != null));
		public static bool HaveDesignGroups => VA.Controller.IsProjectOpen && VA.Controller.Project.Design.DesignGroups.Any();
		/// <summary>
		/// Zero or several selected groups both give false; the same holds for meshes and
		/// connection groups below.
		/// </summary>
		public static bool HaveSelectedDesignGroup => VA.Controller.IsProjectOpen && VA.Controller.Project.Design.DesignGroups.Count(x => x.IsSelected) == 1;
		public static bool ArePlateDesignChecksDone => VA.Controller.IsProjectOpen && VA.Controller.Project.Design.DesignMeshes.Where(m => m.Parameters.Enabled).All(m => m.All(p => p.Check != null));
		public static bool HaveDesignMeshes => VA.Controller.IsProjectOpen && VA.Controller.Project.Design.DesignMeshes.Any();
		public static bool HaveSelectedDesignMesh => VA.Controller.IsProjectOpen && VA.Controller.Project.Design.DesignMeshes.Count(x => x.IsSelected) == 1;
		public static bool HaveConnectionGroups => VA.Controller.IsProjectOpen && VA.Controller.Project.Design.ConnectionGroups.Any();
		public static bool HaveSelectedConnectionGroup => VA.Controller.IsProjectOpen && VA.Controller.Project.Design.ConnectionGroups.Count(x => x.IsSelected) == 1;
	}
}
