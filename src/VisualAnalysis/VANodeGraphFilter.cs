/*
 * Holds the settings of a node time-history graph: the chosen node and up to six chosen result
 * names, each a force or moment reaction, or a displacement, velocity or acceleration along one
 * axis. These settings are edited through property-grid combo boxes. Every property change redraws
 * the graph through the view. Project, data and selection changes reset the node and the result
 * list, and redraw only while the node graph is the active view. isUsed decides which results are
 * offered, and GetResults turns time-history cases into one value per case for a chosen result.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Engineering.Results;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.UI.Graphics;
using IXRARIX.VisualAnalysis.Data;
using IXRARIX.VisualAnalysis.Data.Loads;
using IXRARIX.VisualAnalysis.Data.Results;
using IXRARIX.VisualAnalysis.Graphics;
using IXRARIX.VisualAnalysis.Management;

namespace IXRARIX.VisualAnalysis
{
	/// <summary>
	/// NodeGraphFilter holds the settings of the node time-history graph, with visual properties declared
	/// using a properties framework.
	/// </summary>
	public class VANodeGraphFilter : UIPlot
	{
		readonly NodeView mView;
		string mNodeName;
		/// <summary>
		/// Ordered result names, where entry i backs CustomPlot(i+1); the setters skip values
		/// already present, so the list holds no duplicates.
		/// </summary>
		readonly List<string> mCurrentResults;
		/// <summary>
		/// Set by every constructor call, so Filter returns the most recently built instance.
		/// </summary>
		private static VANodeGraphFilter mInstance;
		/// <summary>
		/// Keys double as result names: they must match the case labels in isUsed, which asserts on
		/// unknown names. The value gives the DOF passed to Reaction.
		/// </summary>
		public static Dictionary<string, GlobalDOF> ForceResults = new Dictionary<string, GlobalDOF>() { { "Force-X", GlobalDOF.DX },
																										 { "Force-Y", GlobalDOF.DY },
																										 { "Force-Z", GlobalDOF.DZ },
																										 { "Moment-X", GlobalDOF.RX },
																										 { "Moment-Y", GlobalDOF.RY },
																										 { "Moment-Z", GlobalDOF.RZ }};
		public static Dictionary<string, GlobalDOF> DisplacementResults = new Dictionary<string, GlobalDOF>() { { "Displacement-X", GlobalDOF.DX },
																												{ "Displacement-Y", GlobalDOF.DY },
																												{ "Displacement-Z", GlobalDOF.DZ } };
		public static Dictionary<string, GlobalDOF> VelocityResults = new Dictionary<string, GlobalDOF>() { { "Velocity-X", GlobalDOF.DX },
																											{ "Velocity-Y", GlobalDOF.DY },
																											{ "Velocity-Z", GlobalDOF.DZ } };
		public static Dictionary<string, GlobalDOF> AccelerationResults = new Dictionary<string, GlobalDOF>() { { "Acceleration-X", GlobalDOF.DX },
																												{ "Acceleration-Y", GlobalDOF.DY },
																												{ "Acceleration-Z", GlobalDOF.DZ } };

		/// <summary>
		/// Reset runs before mInstance is set; it reads VAResultFilter.Filter, not this class's
		/// Filter.
		/// </summary>
		public VANodeGraphFilter(NodeView view)
			: base(view)
		{
			Debugging.AssertObject(view, "view sent to NodeGraphFilter");
			mView = view;
			mCurrentResults = new List<string>();
			// Picks the default node and the single default result.
			Reset();
			mInstance = this;
		}

		[Browsable(false)]
		public static VANodeGraphFilter Filter
		{
			get
			{
				// Asserts that a filter has been constructed before use.
				Debugging.AssertCondition(mInstance != null, "Null influence line filter");
				return mInstance;
			}
		}

		/// <summary>
		/// Save, grid, meshing and area load changes do not warrant an automatic update of the graphs
		/// </summary>
		/// <param name="change"></param>
		public void OnChange(Change change)
		{
			// Project, criteria, data, selection and analysis changes discard the user's node and
			// plot choices; unit and window changes only redraw. Listed ignored types and any
			// unlisted type do nothing.
			switch (change.Type)
			{
				case ChangeType.Project:
				case ChangeType.Criteria:
				case ChangeType.Data:
				case ChangeType.Selection:
				case ChangeType.AnalysisDone:
					Reset();
					SetupGraphIfVisible();
					break;
				case ChangeType.Units:
				case ChangeType.Window:
					SetupGraphIfVisible();
					break;
				case ChangeType.Save:
				case ChangeType.Grid:
				case ChangeType.MeshingDone:
				case ChangeType.MemberMeshingDone:
				case ChangeType.AreaLoadsDone:
					break;
			}
		}

		[Browsable(false)]
		public IReadOnlyList<string> ShortCurrentResults
		{
			get
			{
				// Builds a fresh abbreviated copy, e.g. "Acceleration-Y" becomes "Acc.-Y" and
				// "Force-X" stays unchanged.
				var temp = new List<string>();
				foreach (var s in mCurrentResults)
				{
					var str = s.Replace("Acceleration", "Acc.");
					str = str.Replace("Velocity", "Vel.");
					str = str.Replace("Displacement", "Disp.");
					temp.Add(str);
				}
				return temp;
			}
		}

		[Browsable(false)]
		public IReadOnlyList<string> CurrentResults
		{
			// Exposes the live list through a read-only interface.
			get { return mCurrentResults; }
		}

		/// <summary>
		/// Returns one value per case in enumeration order, or null for a null or empty sequence. A
		/// case gets 0 when isUsed is false or the case lacks this node. unit comes from the result
		/// name's group, e.g. "Moment-Z" maps to RZ, giving MOMENT_UNIT and r.Reaction(RZ). It
		/// stays UNITLESS_UNIT if no group matched.
		/// </summary>
		public double[] GetResults(IEnumerable<TimeHistoryResultCase> cases, string resultName, out ETUnit unit)
		{
			unit = ETUnit.UNITLESS_UNIT;
			
			if (cases == null || cases.Count() < 1)
			{
				return null;
			}

			double[] data = new double[cases.Count()];
			var index = 0;

			foreach (var res in cases)
			{
				data[index] = 0;
				if (isUsed(resultName))
				{
					// Looks up the currently selected node by name within this case.
					var r = res.NodeResults.FirstOrDefault(nr => nr.NodeName == NodeName);

					if (r != null)
					{
						if (ForceResults.Keys.Contains(resultName))
						{
							var grav = ForceResults[resultName];
							unit = ETUnit.FORCE_UNIT;
							// Rotational DOFs report a moment unit instead of a force unit.
							if ((grav == GlobalDOF.RX || grav == GlobalDOF.RY || grav == GlobalDOF.RZ))
							{
								unit = ETUnit.MOMENT_UNIT;
							}
							data[index] = r.Reaction(grav);
						}
						else if (DisplacementResults.Keys.Contains(resultName))
						{
							unit = ETUnit.LENGTH_SMALL_UNIT;
							var disp = DisplacementResults[resultName];
							data[index] = r.Displacement(disp);
						}
						else if (VelocityResults.Keys.Contains(resultName))
						{
							unit = ETUnit.VELOCITY_UNIT;
							var vel = VelocityResults[resultName];
							data[index] = r.Velocity(vel);
						}
						else if (AccelerationResults.Keys.Contains(resultName))
						{
							unit = ETUnit.ACCELERATION_UNIT;
							var acc = AccelerationResults[resultName];
							data[index] = r.Acceleration(acc);
						}
					}
				}
				index++;

			}
			
			return data;
		}

		[DisplayName("Node")]
		[StringComboBox]
		[Category("Graph Details")]
		public string NodeName
		{
			get { return mNodeName; }
			set
			{
				// Re-setting the same node does nothing. A new node rebuilds the result list
				// before the change is raised, so the redraw uses that node's default result.
				if (mNodeName != value)
				{
					mNodeName = value;
					SetupNodePlotFilter();
					OnPropertyChanged("NodeName");
				}
			}
		}

		/// <summary>
		/// The getter shows "Not Used" when slot 0 is empty.
		/// </summary>
		[DisplayName("Plot 1")]
		[Category("Custom Plots")]
		[StringComboBox]
		public string CustomPlot1
		{
			get
			{
				if (mCurrentResults.Count > 0)
					return mCurrentResults[0];
				return "Not Used";
			}
			set
			{
				// Values already held by any slot are ignored. "Not Used" removes the entry,
				// shifting later ones down: with [A,B,C], Plot1 set to "Not Used" gives [B,C]. A
				// value set on a slot beyond the list end is appended, so it lands in the next
				// free index.
				if (!mCurrentResults.Contains(value))
				{
					if(value == "Not Used")
					{
						if (mCurrentResults.Count > 0) mCurrentResults.RemoveAt(0);
					}
					else if (mCurrentResults.Count < 1)
					{
						mCurrentResults.Add(value);
					}
					else
					{
						mCurrentResults[0] = value;
					}
					OnPropertyChanged("CustomPlot1");
				}
					
			}
		}

		/// <summary>
		/// Same rules as CustomPlot1, applied to index 1.
		/// </summary>
		[DisplayName("Plot 2")]
		[Category("Custom Plots")]
		[StringComboBox]
		public string CustomPlot2
		{
			get
			{
				if (mCurrentResults.Count > 1)
					return mCurrentResults[1];
				return "Not Used";
			}
			set
			{
				if (!mCurrentResults.Contains(value))
				{
					if (value == "Not Used")
					{
						if (mCurrentResults.Count > 1) mCurrentResults.RemoveAt(1);
					}
					else if (mCurrentResults.Count < 2)
					{
						mCurrentResults.Add(value);
					}
					else
					{
						mCurrentResults[1] = value;
					}
					OnPropertyChanged("CustomPlot2");
				}

			}
		}

		/// <summary>
		/// Same rules as CustomPlot1, applied to index 2.
		/// </summary>
		[DisplayName("Plot 3")]
		[Category("Custom Plots")]
		[StringComboBox]
		public string CustomPlot3
		{
			get
			{
				if (mCurrentResults.Count > 2)
					return mCurrentResults[2];
				return "Not Used";
			}
			set
			{
				if (!mCurrentResults.Contains(value))
				{
					if (value == "Not Used")
					{
						if (mCurrentResults.Count > 2) mCurrentResults.RemoveAt(2);
					}
					else if (mCurrentResults.Count < 3)
					{
						mCurrentResults.Add(value);
					}
					else
					{
						mCurrentResults[2] = value;
					}
					OnPropertyChanged("CustomPlot3");
				}

			}
		}

		/// <summary>
		/// Same rules as CustomPlot1, applied to index 3.
		/// </summary>
		[DisplayName("Plot 4")]
		[Category("Custom Plots")]
		[StringComboBox]
		public string CustomPlot4
		{
			get
			{
				if (mCurrentResults.Count > 3)
					return mCurrentResults[3];
				return "Not Used";
			}
			set
			{
				if (!mCurrentResults.Contains(value))
				{
					if (value == "Not Used")
					{
						if (mCurrentResults.Count > 3) mCurrentResults.RemoveAt(3);
					}
					else if (mCurrentResults.Count < 4)
					{
						mCurrentResults.Add(value);
					}
					else
					{
						mCurrentResults[3] = value;
					}
					OnPropertyChanged("CustomPlot4");
				}

			}
		}

		/// <summary>
		/// Same rules as CustomPlot1, applied to index 4.
		/// </summary>
		[DisplayName("Plot 5")]
		[Category("Custom Plots")]
		[StringComboBox]
		public string CustomPlot5
		{
			get
			{
				if (mCurrentResults.Count > 4)
					return mCurrentResults[4];
				return "Not Used";
			}
			set
			{
				if (!mCurrentResults.Contains(value))
				{
					if (value == "Not Used")
					{
						if (mCurrentResults.Count > 4) mCurrentResults.RemoveAt(4);
					}
					else if (mCurrentResults.Count < 5)
					{
						mCurrentResults.Add(value);
					}
					else
					{
						mCurrentResults[4] = value;
					}
					OnPropertyChanged("CustomPlot5");
				}

			}
		}

		/// <summary>
		/// Same rules as CustomPlot1, applied to index 5.
		/// </summary>
		[DisplayName("Plot 6")]
		[Category("Custom Plots")]
		[StringComboBox]
		public string CustomPlot6
		{
			get
			{
				if (mCurrentResults.Count > 5)
					return mCurrentResults[5];
				return "Not Used";
			}
			set
			{
				if (!mCurrentResults.Contains(value))
				{
					if (value == "Not Used")
					{
						if (mCurrentResults.Count > 5) mCurrentResults.RemoveAt(5);
					}
					else if (mCurrentResults.Count < 6)
					{
						mCurrentResults.Add(value);
					}
					else
					{
						mCurrentResults[5] = value;
					}
					OnPropertyChanged("CustomPlot6");
				}

			}
		}
		#region Required Overrides

		// called to show the dialog that belongs to a property
		public override void ShowDialog(string propertyName)
		{
			// Opens the view's customize dialog only for the "CustomizeDialog" property.
			if (propertyName == "CustomizeDialog" && mView != null)
			{
				mView.DoCustomizeDialog();
			}
		}

		// called for properties with attribute StringComboBox to get the options list
		public override IReadOnlyList<string> StringDropDownOptions(string propertyName)
		{
			if (VA.Controller.IsProjectOpen)
			{
				if (propertyName == "NodeName")
				{
					// Node choices are every model node name, in model order.
					return VA.Controller.Project.Model.Nodes.Select(s => s.Name).ToList();
				}
				if (propertyName.Contains("CustomPlot"))
				{
					var temp = new List<string>();
					// The slot number is the last character of the property name, so this parsing
					// covers single-digit slots only.
					var index = int.Parse(propertyName[propertyName.Length - 1].ToString());
					var currentNames = new List<string>();
					// Gathers the names held by the other slots so they can be excluded. The
					// slot's own value stays offered. For example, Plot2 with [Force-X,
					// Displacement-Y] excludes Force-X but lists Displacement-Y.
					for (int i = 0; i < mCurrentResults.Count; i++)
					{
						if (i != index - 1)
						{
							currentNames.Add(mCurrentResults[i]);
						}
					}
					foreach (var s in ForceResults.Keys)
					{
						if (isUsed(s) && !currentNames.Contains(s))
						{
							temp.Add(s);
						}
					}
					foreach (var s in DisplacementResults.Keys)
					{
						if (isUsed(s) && !currentNames.Contains(s))
						{
							temp.Add(s);
						}
					}
					foreach (var s in VelocityResults.Keys)
					{
						if (isUsed(s) && !currentNames.Contains(s))
						{
							temp.Add(s);
						}
					}
					foreach (var s in AccelerationResults.Keys)
					{
						if (isUsed(s) && !currentNames.Contains(s))
						{
							temp.Add(s);
						}
					}
					// "Not Used" always heads the list so a slot can be cleared.
					temp.Insert(0, "Not Used");
					return temp;
				}
			}
			// With no open project, or for any other property, the list is empty.
			return new List<string>();
		}

		// called to determine if property should be visible in property grid
		public override bool Visible(string propertyName, string categoryName)
		{
			// Each plot slot appears only once the previous slot is filled, so slots fill in
			// order. Without an open project, nothing is shown.
			if (VA.Controller.IsProjectOpen)
			{
				switch (propertyName)
				{
					case "CustomPlot1":
						return true;
					case "CustomPlot2":
						return mCurrentResults.Count > 0;
					case "CustomPlot3":
						return mCurrentResults.Count > 1;
					case "CustomPlot4":
						return mCurrentResults.Count > 2;
					case "CustomPlot5":
						return mCurrentResults.Count > 3;
					case "CustomPlot6":
						return mCurrentResults.Count > 4;
					default:
						return base.Visible(propertyName, categoryName);
				}
			}
			return false;
		}
		protected override void OnPropertyChanged(string propertyName)
		{
			// Every raised change redraws, whatever view is active, unlike SetupGraphIfVisible.
			base.OnPropertyChanged(propertyName);
			SetupGraph();
		}
		#endregion

		/// <summary>
		/// This method should be called after each change, to rebuild
		/// the node graph if it is displayed.
		/// </summary>
		private void SetupGraphIfVisible()
		{
			// Skips rebuilding while another graphics mode is active.
			if (BaseGraphics.ActiveViewType == GraphicMode.NodeGraph)
				SetupGraph();
		}

		/// <summary>
		/// Rebuilds the node graph in the view from this filter.
		/// </summary>
		private void SetupGraph()
		{
			if (mView != null)
				mView.SetupGraph(this, null, 0, 0);
		}

		private void Reset()
		{
			// Sets mNodeName directly, bypassing the NodeName setter, so no change event or redraw
			// happens here; callers redraw themselves.
			Annotations = false;
			mNodeName = null;

			if (VA.Controller.IsProjectOpen)
			{
				var nodes = VA.Controller.Project.Model.Nodes;
				if (nodes.Any())
				{
					// try to get the first selected node
					var firstNode = nodes.FirstOrDefault(n => n.IsSelected);
					if (firstNode == null) // else first node
						firstNode = nodes.First();
					
					mNodeName = firstNode.Name;
				}
			}

			SetupNodePlotFilter();
		}

		public void SetupNodePlotFilter()
		{
			// Leaves at most one entry: the first used result, searching forces, then
			// displacements, velocities and accelerations. For a supported node with a nonzero X
			// reaction, the list becomes ["Force-X"]. The list stays empty if nothing is used.
			mCurrentResults.Clear();
			if (VA.Controller.IsProjectOpen)
			{
				foreach (var s in ForceResults.Keys)
				{
					if (isUsed(s))
					{
						mCurrentResults.Add(s);
						return;
					}
				}
				foreach (var s in DisplacementResults.Keys)
				{
					if (isUsed(s))
					{
						mCurrentResults.Add(s);
						return;
					}
				}
				foreach (var s in VelocityResults.Keys)
				{
					if (isUsed(s))
					{
						mCurrentResults.Add(s);
						return;
					}
				}
				foreach (var s in AccelerationResults.Keys)
				{
					if (isUsed(s))
					{
						mCurrentResults.Add(s);
						return;
					}
				}
			}
		}

		private bool isUsed(string result)
		{
			// A result counts as used only with an open project, an existing node and a
			// time-history case as the visible result case.
			if (!VA.Controller.IsProjectOpen)
			{
				return false;
			}
			var n = VA.Controller.Project.Model.Nodes.FirstOrDefault(nde => nde.Name == NodeName);
			if (n == null)
			{
				return false;
			}
			if (VAResultFilter.Filter.VisibleResultCase == null || !(VAResultFilter.Filter.VisibleResultCase is TimeHistoryResultCase))
			{
				return false;
			}
			// Result cases sharing the visible case's parent are pooled, so the check covers the
			// whole history and not one step.
			var parent = ((TimeHistoryResultCase)VAResultFilter.Filter.VisibleResultCase).Parent;
			// The query is lazy and is re-evaluated by Any and by each Max call.
			var nodeResults = VA.Controller.Project.Results.Where(rc => rc.Parent == parent).SelectMany(r => r.NodeResults.Where(nr => nr.NodeName == NodeName));
			if (nodeResults == null)
			{
				return false;
			}
			if (!nodeResults.Any())
			{
				return false;
			}
			// Reactions are offered only on supported DOFs and motions only on free DOFs. Z forces
			// and X or Y moments also need a space frame, and Z moment needs a non-truss
			// structure. A result whose absolute value is zero at every step is treated as unused.
			var structuretype = VA.Controller.Project.Criteria.StructureType;
			var criteria = VA.Controller.Project.Criteria;
			switch (result)
			{
				case "Force-X":
					if (n.IsSupportedIn(SupportDOFs.DX))
					{
						return nodeResults.Max(r => Math.Abs(r.Reaction(GlobalDOF.DX))) > 0.0;
					}
					return false;
				case "Force-Y":
					if (n.IsSupportedIn(SupportDOFs.DY))
					{
						return nodeResults.Max(r => Math.Abs(r.Reaction(GlobalDOF.DY))) > 0.0;
					}
					return false;
				case "Force-Z":
					if (structuretype == StructureType.SpaceFrame && n.IsSupportedIn(SupportDOFs.DZ))
					{
						return nodeResults.Max(r => Math.Abs(r.Reaction(GlobalDOF.DZ))) > 0.0;
					}
					return false;
				case "Moment-X":
					if (structuretype == StructureType.SpaceFrame && n.IsSupportedIn(SupportDOFs.RX))
					{
						return nodeResults.Max(r => Math.Abs(r.Reaction(GlobalDOF.RX))) > 0.0;
					}
					return false;
				case "Moment-Y":
					if (structuretype == StructureType.SpaceFrame && n.IsSupportedIn(SupportDOFs.RY))
					{
						return nodeResults.Max(r => Math.Abs(r.Reaction(GlobalDOF.RY))) > 0.0;
					}
					return false;
				case "Moment-Z":
					if (!criteria.IsTrussStructure && n.IsSupportedIn(SupportDOFs.RZ))
					{
						return nodeResults.Max(r => Math.Abs(r.Reaction(GlobalDOF.RZ))) > 0.0;
					}
					return false;
				case "Displacement-X":
					if (!n.IsSupportedIn(SupportDOFs.DX))
					{
						return nodeResults.Max(r => Math.Abs(r.Displacement(GlobalDOF.DX))) > 0.0;
					}
					return false;
				case "Velocity-X":
					if (!n.IsSupportedIn(SupportDOFs.DX))
					{
						return nodeResults.Max(r => Math.Abs(r.Velocity(GlobalDOF.DX))) > 0.0;
					}
					return false;
				case "Acceleration-X":
					if (!n.IsSupportedIn(SupportDOFs.DX))
					{
						return nodeResults.Max(r => Math.Abs(r.Acceleration(GlobalDOF.DX))) > 0.0;
					}
					return false;
				case "Displacement-Y":
					if (!n.IsSupportedIn(SupportDOFs.DY))
					{
						return nodeResults.Max(r => Math.Abs(r.Displacement(GlobalDOF.DY))) > 0.0;
					}
					return false;
				case "Velocity-Y":
					if (!n.IsSupportedIn(SupportDOFs.DY))
					{
						return nodeResults.Max(r => Math.Abs(r.Velocity(GlobalDOF.DY))) > 0.0;
					}
					return false;
				case "Acceleration-Y":
					if (!n.IsSupportedIn(SupportDOFs.DY))
					{
						return nodeResults.Max(r => Math.Abs(r.Acceleration(GlobalDOF.DY))) > 0.0;
					}
					return false;
				case "Displacement-Z":
					if (structuretype == StructureType.SpaceFrame && !n.IsSupportedIn(SupportDOFs.DZ))
					{
						return nodeResults.Max(r => Math.Abs(r.Displacement(GlobalDOF.DZ))) > 0.0;
					}
					return false;
				case "Velocity-Z":
					if (structuretype == StructureType.SpaceFrame && !n.IsSupportedIn(SupportDOFs.DZ))
					{
						return nodeResults.Max(r => Math.Abs(r.Velocity(GlobalDOF.DZ))) > 0.0;
					}
					return false;
				case "Acceleration-Z":
					if (structuretype == StructureType.SpaceFrame && !n.IsSupportedIn(SupportDOFs.DZ))
					{
						return nodeResults.Max(r => Math.Abs(r.Acceleration(GlobalDOF.DZ))) > 0.0;
					}
					return false;
			}
			// Names outside the switch trigger the assertion and then count as used.
			Debugging.AssertCondition(false, "Bad result string in NodeGraphFilter");
			return true;
		}
	}
}
