/*
 * Holds the state behind a member result graph: which member is plotted, which preset plot style
 * is active, and an ordered list of result names with one name per subgraph. Property-grid edits
 * and project change notices both run through Reset, SetupMemberPlotFilter and
 * updateCurrentResultPlots to refill that list, and every property change then asks the member
 * view to rebuild the graph. Three static dictionaries map the short result names (such as "Vy",
 * "Fc Max" or "DX") to force, stress and displacement components. The static GetResults and
 * GetUnit use them to pull plot data and units, and IsUsed hides names whose values are all zero
 * in the visible result case.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using IXRARIX.Core.Engineering;
using IXRARIX.Core.Engineering.Results;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.UI.Graphics;
using IXRARIX.UI.Graphics.Plotting;
using IXRARIX.VisualAnalysis.Data.Results;
using IXRARIX.VisualAnalysis.Graphics;
using static IXRARIX.Core.Engineering.Framing;
using static IXRARIX.VisualAnalysis.Management.VA;

namespace IXRARIX.VisualAnalysis
    {
    /// <summary>
    /// Reached through the static Filter property as well as through its instance. Any setter that
    /// changes a value raises OnPropertyChanged, which is overridden below to rebuild the graph.
    /// </summary>
    public class VAMemberGraphFilter : UIPlot
        {
    // Fields

        readonly MemberView mView;
        /// <summary>
        /// Set to the most recently constructed filter. Building a second filter replaces the one
        /// that Filter returns.
        /// </summary>
        private static VAMemberGraphFilter mInstance = null;
        /// <summary>
        /// Names of the results to plot, in subgraph order. In custom mode, slot i backs the
        /// CustomPlot(i+1) property. In preset modes the list is refilled from a row of
        /// MemberGraphStyleSettings. The CustomPlot setters refuse a name that is already present,
        /// so entries stay unique.
        /// </summary>
        private readonly List<string> mCurrentResults;
        /// <summary>
        /// Null means the member is worked out again from the selection on the next read of
        /// MemberName. "Selected" stands for several selected members at once.
        /// </summary>
        private string mMemberName = null;
        /// <summary>
        /// Starts at the enum's zero value, CUSTOM_GRAPH, until SetupMemberPlotFilter picks a
        /// preset.
        /// </summary>
        private PlotStyle mPlotStyle;


        // Static Fields
        public enum PlotStyle
            {
            /// <summary>
            /// The order here matters: (int)PlotStyle indexes both MemberPlotStyleName and the rows
            /// of MemberGraphStyleSettings, and PlotStyleName casts an array index back to this
            /// enum.
            /// </summary>
            CUSTOM_GRAPH,
            BEAM_PF_GRAPH,
            COLUMN_PF_GRAPH,
            BEAM_SF_GRAPH,
            COLUMN_SF_GRAPH,
            DEFLECTIONS_GRAPH
            }

        /// <summary>
        /// One display name per PlotStyle value, in enum order. For example, index 3 ("3D Beam") is
        /// BEAM_SF_GRAPH.
        /// </summary>
        public static string[] MemberPlotStyleName =
            {
            "Custom Plots",
            "2D Beam",
            "2D Column",
            "3D Beam",
            "3D Column",
            "Deflections"
            };

        /// <summary>
        /// Offered instead of the full list for plane frames. Its positions do not match the enum,
        /// but the PlotStyleName setter looks names up in MemberPlotStyleName, so picking
        /// "Deflections" here still resolves to index 5, DEFLECTIONS_GRAPH.
        /// </summary>
        public static string[] PlaneMemberPlotStyleName =
            {
            "Custom Plots",
            "2D Beam",
            "2D Column",
            "Deflections"
            };

        // Build a result name -> MemberResult function mapping
        public static Dictionary<string, MemberForce> ForceResults = new()
            {
            { "P", MemberForce.Fx },
            { "Vy", MemberForce.Vy },
            { "Vz", MemberForce.Vz },
            { "T", MemberForce.Mx },
            { "My", MemberForce.My },
            { "Mz", MemberForce.Mz }
            };

        /// <summary>
        /// Lookups in GetResults and GetUnit try ForceResults first, then this table, then
        /// DisplacementResults. Keys are case-sensitive, exact strings, spaces and signs included.
        /// </summary>
        public static Dictionary<string, MemberStress> StressResults = new()
            {
            { "Fa", MemberStress.Fa },
            { "Fby +Z", MemberStress.Fbpz },
            { "Fby -Z", MemberStress.Fbmz },
            { "Fbz +Y", MemberStress.Fbpy },
            { "Fbz -Y", MemberStress.Fbmy },
            { "Fc +Y+Z", MemberStress.Fcpzpy },
            { "Fc -Y+Z", MemberStress.Fcpzmy },
            { "Fc +Y-Z", MemberStress.Fcmzpy },
            { "Fc -Y-Z", MemberStress.Fcmzmy },
            { "Fc Max", MemberStress.Fcmax },
            { "Fc Min", MemberStress.Fcmin }
            };

        /// <summary>
        /// Keys differ only by case: lower-case "Dx" maps to a local displacement and upper-case
        /// "DX" to a global one, so string comparison must stay case-sensitive.
        /// </summary>
        public static Dictionary<string, MemberDisplacement> DisplacementResults = new()
            {
            { "Dx", MemberDisplacement.Dx },
            { "Dy", MemberDisplacement.Dy },
            { "Dz", MemberDisplacement.Dz },
            { "DX", MemberDisplacement.GlobalDX },
            { "DY", MemberDisplacement.GlobalDY },
            { "DZ", MemberDisplacement.GlobalDZ }
            };

        // Methods
        public VAMemberGraphFilter(MemberView view)
            : base(view)
            {
            // Checks the view through the project's debug helper. mView is still compared with
            // null before each use below.
            Debugging.AssertObject(view, "view sent to MemberGraphFilter");

            mView = view;
            // The list must exist before Reset, because Reset clears it and may fill it.
            mCurrentResults = [];

            // Picks a member and a preset style at once, when a project is open.
            Reset();

            // The static instance is published only after Reset has run.
            mInstance = this;
            }

        [Browsable(false)]
        public static VAMemberGraphFilter Filter
            {
            get
                {
                // Callers need a filter to have been built first; before that this asserts and
                // returns null.
                Debugging.AssertCondition(mInstance != null, "Null member graph filter");
                return mInstance;
                }
            }

        public void OnChange(Data.Change change)
            {
            // Routes each kind of project change to a graph response. Structural changes reset the
            // choice of member and plots, while window and unit changes only redraw.
            switch (change.Type)
                {
                // A new project or new criteria can change the members and the structure type, so
                // both the member choice and the plots are picked again.
                case VisualAnalysis.Data.ChangeType.Project:
                case VisualAnalysis.Data.ChangeType.Criteria:
                    Reset();
                    break;

                // Window and unit changes keep the current choices and rebuild only when the
                // member graph is the active view.
                case VisualAnalysis.Data.ChangeType.Window:
                    SetupGraphIfVisible();
                    break;

                case VisualAnalysis.Data.ChangeType.Units:
                    SetupGraphIfVisible();
                    break;

                // Clearing the name makes the next MemberName read follow the new selection, even
                // when the graph is not showing and Reset is skipped.
                case VisualAnalysis.Data.ChangeType.Selection:
                    // KLUDGE:  This clears the selection...
                    mMemberName = null;
                    // END KLUDGE
                    if (BaseGraphics.ActiveViewType == GraphicMode.MemberGraph)
                        Reset();
                    break;

                // New data or finished analysis can change which results exist, so the state is
                // reset and the graph is redrawn if it is on screen.
                case VisualAnalysis.Data.ChangeType.Data:
                case VisualAnalysis.Data.ChangeType.AnalysisDone:
                    Reset();
                    SetupGraphIfVisible();
                    break;

                // These changes leave the member graph alone.
                case VisualAnalysis.Data.ChangeType.Save:
                case VisualAnalysis.Data.ChangeType.Grid:
                case VisualAnalysis.Data.ChangeType.MeshingDone:
                case VisualAnalysis.Data.ChangeType.MemberMeshingDone:
                case VisualAnalysis.Data.ChangeType.AreaLoadsDone:
                default:
                    break;
                }
            }

        [Browsable(false)]
        public IReadOnlyList<string> CurrentResults
            {
            get
                {
                return mCurrentResults;
                }
            }

        [Browsable(false)]
        public MemberList GraphMember
            {
            get
                {
                var name = MemberName;
                // "Selected" yields an empty MemberList rather than the selected members.
                if (name == "Selected")
                    return new MemberList();
                else if(name != null && name.Length > 0)
                    {
                    // A name that no longer matches any member falls back to the first member in
                    // the model.
                    if (Controller.Project.Model.Members.Count() > 0)
                        {
                        // Takes the first member whose name matches, so with duplicate names the
                        // earlier one wins.
                        var info = Controller.Project.Model.Members.FirstOrDefault(mm => mm.Name == name);
                        if(info != null)
                            return new MemberList(info);
                        else
                            return new MemberList(Controller.Project.Model.Members.ElementAt(0));
                        }
                    }
                else
                    {
                    // With no name set, the first member is used.
                    if(Controller.Project.Model.Members.Count() > 0)
                        return new MemberList(Controller.Project.Model.Members.ElementAt(0));
                    }
                // Null only when the model has no members, or when a non-empty name is set but the
                // model is empty.
                return null;
                }
            }

        /// <summary>
        /// Joins one result component across several member results into a single array, laid end
        /// to end in list order. For example, with two results of 3 and 4 locations, a length-7
        /// array is returned and the second result fills indices 3 to 6.
        /// </summary>
        public static double[] GetResults(List<MemberResult> res, string resultName)
            {
            int count = 0;
            foreach (var r in res)
                count += r.Locations;

            // Elements for a result with no data stay 0.0, so offsets for later results are kept.
            var ret = new double[count];

            int i = 0;
            foreach (var r in res)
                {
                // Gives null when the name is hidden by IsUsed or unknown, and then that result's
                // span is left as zeros.
                var results = GetResults(r, resultName);
                if (results != null)
                    {
                    for (int j = 0; j < r.Locations; j++)
                        ret[j + i] = results[j];
                    }
                // The offset advances even when nothing was copied.
                i += r.Locations;
                }
            return ret;
            }

        private static double[] GetResults(MemberResult res, string resultName)
            {
            // A name whose values are all zero in the visible case gives null here, before any
            // table is searched.
            if(IsUsed(resultName) == false)
                return null;

            // Check each result to find which dictionary it's in, and then pull the data
            if (ForceResults.Keys.Contains(resultName))
                {
                var cs = ForceResults[resultName];
                return res.Values(cs).ToArray();
                }
            if (StressResults.Keys.Contains(resultName))
                {
                var cs = StressResults[resultName];
                return res.Values(cs).ToArray();
                }
            if (DisplacementResults.Keys.Contains(resultName))
                {
                var cs = DisplacementResults[resultName];
                return res.Values(cs).ToArray();
                }
            // Names found in none of the three tables give null.
            return null;
            }

        /// <summary>
        /// Force units come from each component's own Unit(). All stresses share STRESS_UNIT, and
        /// all displacements, local or global, share LENGTH_SMALL_UNIT. An unknown name falls back
        /// to UNITLESS_UNIT.
        /// </summary>
        public static ETUnit GetUnit(string resultName)
            {
            if (ForceResults.Keys.Contains(resultName))
                return ForceResults[resultName].Unit();
            if (StressResults.Keys.Contains(resultName))
                return ETUnit.STRESS_UNIT;
            if (DisplacementResults.Keys.Contains(resultName))
                return ETUnit.LENGTH_SMALL_UNIT;
            return ETUnit.UNITLESS_UNIT;
            }

        // Properties

        [StringComboBox]
        [Category("Graph Details")]
        [DisplayName("Member")]
        public string MemberName
            {
            // Reading this can change state: it fills mMemberName when it is null, and it clears
            // it when no project is open or the model has no members.
            get
                {
                if(Controller.IsProjectOpen && Controller.Project.Model.Members.Count() > 0)
                    {
                    var mems = Controller.Project.Model.Members;
                    if (mMemberName == null)
                        {
                        // One selected member gives its name, more than one gives "Selected", and
                        // none falls back to the first member in the model.
                        int count = mems.Count(m => m.IsSelected == true);
                        if (count == 1)
                            mMemberName = mems.First(m => m.IsSelected == true).Name;
                        else if (count > 1)
                            mMemberName = "Selected";
                        else
                            {
                            // KLUDGE:  Just pick something
                            var ret = mems.ElementAt(0).Name;
                            mMemberName = ret;
                            // End KLUDGE
                            }
                        }
                    }
                else
                    mMemberName = null;
                // Once set, the name is kept as it is, even if that member is later removed;
                // GraphMember then falls back to the first member.
                return mMemberName;
                }
            set
                {
                // Setting the same name again does nothing, so no redraw or style change happens.
                if (mMemberName != value)
                    {
                    mMemberName = value;
                    OnPropertyChanged("MemberName");
                    // This runs after OnPropertyChanged has already asked the view to rebuild the
                    // graph.
                    SetupMemberPlotFilter();
                    }
                }
            }

        [StringComboBox]
        [Category("Graph Details")]
        [DisplayName("Plot Type")]
        [Description("Select from a predefined set of graph types.")]

        public string PlotStyleName
            {
            get
                {
                if (Controller.IsProjectOpen)
                    {
                    // An out-of-range value, for example from a cast, is reset to BEAM_PF_GRAPH,
                    // but only while a project is open.
                    if (mPlotStyle < PlotStyle.CUSTOM_GRAPH || mPlotStyle > PlotStyle.DEFLECTIONS_GRAPH)
                        mPlotStyle = PlotStyle.BEAM_PF_GRAPH;
                    }
                // The full name table is always used here, even for plane frames.
                return MemberPlotStyleName[(int)mPlotStyle];
                }
            set
                {
                // Names not in the full table, for example the text of a plane-only list typo, are
                // ignored without notice.
                if (MemberPlotStyleName.Contains(value))
                    {
                    // Convert the string to PlotStyle so the set works
                    PlotStyle st = (PlotStyle)MemberPlotStyleName.ToList().IndexOf(value);
                    // Picking the current style again does not rebuild the plot list.
                    if (mPlotStyle != st)
                        {
                        mPlotStyle = st;
                        // The plot list is refilled before the change is announced, so the redraw
                        // inside OnPropertyChanged already sees the new results. Switching to
                        // custom keeps whatever list the last preset left.
                        updateCurrentResultPlots();
                        OnPropertyChanged("PlotStyle");
                        }
                    }

                }
            }

        [StringComboBox]
        [Category("Custom Plots")]
        [DisplayName("Plot 1")]

        public string CustomPlot1
            {
            get
                {
                // Empty slots read as "Not Used", which is the first entry of each CustomPlot
                // drop-down.
                if (mCurrentResults.Count > 0)
                    return mCurrentResults[0];
                return "Not Used";
                }
            set
                {
                // A name already held in any slot is rejected with no notice. "Not Used" is never
                // stored, so it always gets past this check.
                if (!mCurrentResults.Contains(value))
                    {
                    // RemoveAt shifts later slots down by one. With three results, clearing Plot 1
                    // moves Plot 2 into slot 0. An empty slot is left as it is.
                    if (value == "Not Used")
                        {
                        if (mCurrentResults.Count > 0)
                            mCurrentResults.RemoveAt(0);
                        }
                    else if (mCurrentResults.Count < 1)
                        mCurrentResults.Add(value);
                    else
                        mCurrentResults[0] = value;

                    // The override also rebuilds the graph.
                    OnPropertyChanged("CustomPlot1");
                    }
                }
            }

        [StringComboBox]
        [Category("Custom Plots")]
        [DisplayName("Plot 2")]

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
                // Same rules as Plot 1, for slot index 1.
                if (!mCurrentResults.Contains(value))
                    {
                    if (value == "Not Used")
                        {
                        // Clearing this slot pulls later slots down, so Plot 3 becomes Plot 2.
                        if (mCurrentResults.Count > 1)
                            mCurrentResults.RemoveAt(1);
                        }
                    else if (mCurrentResults.Count < 2)
                        mCurrentResults.Add(value);
                    else
                        mCurrentResults[1] = value;

                    // When the list held fewer than two names, the new name was appended to the
                    // end rather than stored at index 1.
                    OnPropertyChanged("CustomPlot2");
                    }
                }
            }

        [StringComboBox]
        [Category("Custom Plots")]
        [DisplayName("Plot 3")]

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
                // Same rules as Plot 1, for slot index 2.
                if (!mCurrentResults.Contains(value))
                    {
                    if (value == "Not Used")
                        {
                        if (mCurrentResults.Count > 2)
                            mCurrentResults.RemoveAt(2);
                        }
                    else if (mCurrentResults.Count < 3)
                        mCurrentResults.Add(value);
                    else
                        mCurrentResults[2] = value;

                    // Triggers a graph rebuild with the changed list.
                    OnPropertyChanged("CustomPlot3");
                    }
                }
            }

        [StringComboBox]
        [Category("Custom Plots")]
        [DisplayName("Plot 4")]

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
                // Same rules as Plot 1, for slot index 3.
                if (!mCurrentResults.Contains(value))
                    {
                    if (value == "Not Used")
                        {
                        if (mCurrentResults.Count > 3)
                            mCurrentResults.RemoveAt(3);
                        }
                    else if (mCurrentResults.Count < 4)
                        mCurrentResults.Add(value);
                    else
                        mCurrentResults[3] = value;
                    // Triggers a graph rebuild with the changed list.
                    OnPropertyChanged("CustomPlot4");
                    }
                }
            }

        [StringComboBox]
        [Category("Custom Plots")]
        [DisplayName("Plot 5")]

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
                // Same rules as Plot 1, for slot index 4.
                if (!mCurrentResults.Contains(value))
                    {
                    if (value == "Not Used")
                        {
                        if (mCurrentResults.Count > 4)
                            mCurrentResults.RemoveAt(4);
                        }
                    else if (mCurrentResults.Count < 5)
                        mCurrentResults.Add(value);
                    else
                        mCurrentResults[4] = value;
                    // Triggers a graph rebuild with the changed list.
                    OnPropertyChanged("CustomPlot5");
                    }
                }
            }

        [StringComboBox]
        [Category("Custom Plots")]
        [DisplayName("Plot 6")]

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
                // Same rules as Plot 1, for slot index 5, the last slot these properties cover.
                if (!mCurrentResults.Contains(value))
                    {
                    if (value == "Not Used")
                        {
                        if (mCurrentResults.Count > 5)
                            mCurrentResults.RemoveAt(5);
                        }
                    else if (mCurrentResults.Count < 6)
                        mCurrentResults.Add(value);
                    else
                        mCurrentResults[5] = value;
                    // Triggers a graph rebuild with the changed list.
                    OnPropertyChanged("CustomPlot6");
                    }
                }
            }

        // IPropertyContainer

        public override void ShowDialog(string propertyName)
            {
            // Only the "CustomizeDialog" request is handled; every other name is ignored.
            if (propertyName == "CustomizeDialog" && mView != null)
                mView.DoCustomizeDialog();
            }

        /// <summary>
        /// Supplies the choices for each StringComboBox property. With no project, or with an
        /// unknown property name, the list is empty.
        /// </summary>
        public override IReadOnlyList<string> StringDropDownOptions(string propertyName)
            {
            if (Controller.IsProjectOpen)
                {
                // "Selected" is put at the front as soon as one member is selected, while the
                // MemberName getter itself chooses "Selected" only for two or more.
                if (propertyName == "MemberName")
                    {
                    // Fill with member names

                    var ret = Controller.Project.Model.Members.Select(s => s.Name).ToList();
                    // KLUDGE:  Add "Selected" for multiple selected members
                    if (Controller.Project.Model.Members.Count(m => m.IsSelected == true) > 0)
                        ret.Insert(0, "Selected");
                    // End KLUDGE
                    return ret;
                    }
                else if (propertyName == "PlotStyleName")
                    {
                    // Plane frames get the shorter style list.
                    if (Controller.Project.Criteria.StructureType != Data.StructureType.PlaneFrame)
                        return MemberPlotStyleName.ToList();
                    return PlaneMemberPlotStyleName.ToList();
                    }
                else if (propertyName.Contains("CustomPlot"))
                    {
                    var ret = new List<string>();
                    // Reads only the last character as the plot number, for example "CustomPlot3"
                    // gives 3 and slot index 2. This depends on the properties stopping at
                    // CustomPlot6.
                    int plot = int.Parse(propertyName[propertyName.Length - 1].ToString());
                    var used = new List<string>();
                    // Gathers the names held by the other slots. The slot being edited is skipped,
                    // so its own current value still appears as a choice.
                    for (var i = 0; i < mCurrentResults.Count; i++)
                        {
                        // Don't add the current object, so it still shows up in the options list
                        if (i != plot - 1)
                            used.Add(mCurrentResults[i]);
                        }
                    // Offers names in table order (forces, then stresses, then displacements),
                    // leaving out those with all-zero values and those used in other slots.
                    foreach (var r in ForceResults.Keys)
                        {
                        if (IsUsed(r) && !used.Contains(r))
                            ret.Add(r);
                        }
                    foreach (var r in StressResults.Keys)
                        {
                        if (IsUsed(r) && !used.Contains(r))
                            ret.Add(r);
                        }
                    foreach (var r in DisplacementResults.Keys)
                        {
                        if (IsUsed(r) && !used.Contains(r))
                            ret.Add(r);
                        }
                    // "Not Used" always comes first, so a slot can be cleared.
                    ret.Insert(0, "Not Used");
                    return ret;
                    }
                }
            // If there is no project open or the check brought us here
            return new List<string>();
            }

        /// <summary>
        /// Decides whether a result name has any value above tolerance, for the selected member
        /// results of the visible result case. If none are selected, the first member result is
        /// used.
        /// </summary>
        public static bool IsUsed(string result)
            {
            if (!Controller.IsProjectOpen)
                return false;

            VAResultFilter filter = VAResultFilter.Filter;
            // Sets up the result cases on demand when results exist but no case is visible yet.
            if (filter.VisibleResultCase == null && Controller.Project.Results != null)
                filter.InitializeResultCases();

            var rc = filter.VisibleResultCase;
            // No visible case or no member results means nothing is offered.
            if (rc == null || rc.MemberResults == null || rc.MemberResults.Any() == false)
                return false;

            var results = rc.MemberResults.Where(d => d.IsSelected == true).ToList();
            if (results.Any() == false)
                results.Add(rc.MemberResults.First());

            // Only show plots if there is a value
            switch (result)
                {
                // Axial stress is judged by axial force, since only forces and displacements are
                // tested here. Bending stresses follow the moment that causes them.
                case "Fa":
                case "P":
                    return BooleanIsUsed(MemberForce.Fx, results);
                case "Vy":
                    return BooleanIsUsed(MemberForce.Vy, results);
                case "Vz":
                    return BooleanIsUsed(MemberForce.Vz, results);
                case "T":
                    return BooleanIsUsed(MemberForce.Mx, results);
                case "My":
                    return BooleanIsUsed(MemberForce.My, results);
                case "Fby +Z":
                case "Fby -Z":
                    return BooleanIsUsed(MemberForce.My, results);
                case "Mz":
                    return BooleanIsUsed(MemberForce.Mz, results);
                case "Fbz +Y":
                case "Fbz -Y":
                    return BooleanIsUsed(MemberForce.Mz, results);
                case "Fc +Y+Z":
                case "Fc -Y+Z":
                case "Fc +Y-Z":
                case "Fc -Y-Z":
                    // Combined stresses show when either bending moment is non-zero.
                    return (BooleanIsUsed(MemberForce.My, results) || BooleanIsUsed(MemberForce.Mz, results));
                case "Fc Max":
                case "Fc Min":
                    // These are always offered, without checking any values.
                    return true;
                case "Dx":
                    return BooleanIsUsed(MemberDisplacement.Dx, results);
                case "Dy":
                    return BooleanIsUsed(MemberDisplacement.Dy, results);
                case "Dz":
                    return BooleanIsUsed(MemberDisplacement.Dz, results);
                // Global X and Y displacement are always offered. Global Z is offered only when
                // the structure is not planar.
                case "DX":
                case "DY":
                    return true;
                case "DZ":
                    return !Controller.Project.Criteria.IsPlaneStructure;
                default:
                    // We need to add something new if this gets hit....
                    Debugging.CheckCondition(false);
                    return true;
                }
            }

        /// <summary>
        /// True when any given result has at least one non-zero value of this force component.
        /// </summary>
        private static bool BooleanIsUsed(MemberForce force, IReadOnlyList<MemberResult> results)
            {
            return BooleanTransform(r => r.Values(force), results);
            }

        private static bool BooleanIsUsed(MemberDisplacement disp, IReadOnlyList<MemberResult> results)
            {
            return BooleanTransform(r=>r.Values(disp), results);
            }

        /// <summary>
        /// Any() stops at the first non-zero value, so a result with many locations is scanned only
        /// until a value is found.
        /// </summary>
        private static bool BooleanTransform(Func<MemberResult, IEnumerable<double>> transform,
                                             IReadOnlyList<MemberResult> results)
            {
            return results.Any(r => transform(r).Any(IsUsed));
            }

        internal static bool IsUsed(double x)
            {
            // Values within 1e-08 of zero count as unused. For example, 5e-09 is hidden while
            // 2e-08 is shown.
            return !DoubleUtility.IsZeroWithTolerance(x, 1e-08);
            }

        /// <summary>
        /// Reverse lookup from a displacement to its table key. For example, GlobalDY gives "DY". A
        /// component not in the table gives "".
        /// </summary>
        public static string DispName(MemberDisplacement disp)
            {
            if (DisplacementResults.Values.Contains(disp))
                {
                return DisplacementResults.First(k => k.Value == disp).Key;
                }
            return "";
            }

        /// <summary>
        /// Reverse lookup for forces. For example, MemberForce.Mx gives "T" and Fx gives "P".
        /// Unknown components give "".
        /// </summary>
        public static string ForceName(MemberForce disp)
            {
            if (ForceResults.Values.Contains(disp))
                {
                return ForceResults.First(k => k.Value == disp).Key;
                }
            return "";
            }

        /// <summary>
        /// Reverse lookup for stresses. Note that Fbpz gives "Fby +Z". Unknown components give "".
        /// </summary>
        public static string StressName(MemberStress disp)
            {
            if (StressResults.Values.Contains(disp))
                {
                return StressResults.First(k => k.Value == disp).Key;
                }
            return "";
            }

        /// <summary>
        /// Rebuilt on every read. Row r lists the result names for PlotStyle r, with up to six
        /// columns, and "" marks an unused column. For example, row 3 (BEAM_SF_GRAPH) gives "Dy",
        /// "Vy", "Mz", "Dz", "Vz", "My".
        /// </summary>
        public string[,] MemberGraphStyleSettings
            {
            get
                {
                // built off of PlotStyle to make set calls easier
                string[,] res = {{"", "", "", "",  "", ""},
                                {DispName(MemberDisplacement.Dy), ForceName(MemberForce.Vy), ForceName(MemberForce.Mz), "", "", ""},
                                {ForceName(MemberForce.Fx), ForceName(MemberForce.Vy), ForceName(MemberForce.Mz), "", "", ""},
                                {DispName(MemberDisplacement.Dy), ForceName(MemberForce.Vy), ForceName(MemberForce.Mz),  DispName(MemberDisplacement.Dz), ForceName(MemberForce.Vz), ForceName(MemberForce.My)},
                                {ForceName(MemberForce.Fx), ForceName(MemberForce.Vy), ForceName(MemberForce.Mz), ForceName(MemberForce.Vz), ForceName(MemberForce.My), ""},
                                {DispName(MemberDisplacement.Dx), DispName(MemberDisplacement.Dy), DispName(MemberDisplacement.Dz), "", "", ""},
                               };

                // For plane frames the Deflections row drops Dz and keeps "Dx" and "Dy". This
                // reads Criteria without checking that a project is open.
                if (Controller.Project.Criteria.StructureType == Data.StructureType.PlaneFrame)
                    res[5, 2] = "";

                return res;
                }
            }

        /// <summary>
        /// Hides the raw settings grid. Custom plot rows appear only in custom mode, and each one
        /// only once the slot before it holds a name. For example, with two names, Plot 1 to Plot 3
        /// show.
        /// </summary>
        public override bool Visible(string propertyName, string categoryName)
            {
            if (Controller.IsProjectOpen)
                {
                switch (propertyName)
                    {
                    case "MemberGraphStyleSettings":
                        return false;
                    case "PlotStyleName":
                        return true;
                    case "CustomPlot1":
                        // Plot 1 always shows in custom mode, so the first name can be entered.
                        return mPlotStyle == PlotStyle.CUSTOM_GRAPH;
                    case "CustomPlot2":
                        {
                        // Plot 2 shows once slot 0 is filled.
                        if (mPlotStyle == PlotStyle.CUSTOM_GRAPH)
                            return mCurrentResults.Count > 0;
                        return false;
                        }
                    case "CustomPlot3":
                        {
                        if (mPlotStyle == PlotStyle.CUSTOM_GRAPH)
                            return mCurrentResults.Count > 1;
                        return false;
                        }
                    case "CustomPlot4":
                        {
                        if (mPlotStyle == PlotStyle.CUSTOM_GRAPH)
                            return mCurrentResults.Count > 2;
                        return false;
                        }
                    case "CustomPlot5":
                        {
                        if (mPlotStyle == PlotStyle.CUSTOM_GRAPH)
                            return mCurrentResults.Count > 3;
                        return false;
                        }
                    case "CustomPlot6":
                        {
                        if (mPlotStyle == PlotStyle.CUSTOM_GRAPH)
                            return mCurrentResults.Count > 4;
                        return false;
                        }
                    default:
                        break;
                    }
                // Other properties use the base class rule. With no project open, every property
                // is hidden.
                return base.Visible(propertyName, categoryName);
                }
            return false;
            }

        // Protected Methods

        protected override void OnPropertyChanged(string propertyName)
            {
            // Every announced change redraws the graph after the base class has handled it,
            // whether or not the member graph is the active view.
            base.OnPropertyChanged(propertyName);
            SetupGraph();
            }

        // Private Methods

        private void SetupGraphIfVisible()
            {
            // Skips the rebuild when another view is showing.
            if (BaseGraphics.ActiveViewType == GraphicMode.MemberGraph)
                SetupGraph();
            }

        private void SetupGraph()
            {
            // Does nothing when the filter was built without a view.
            if (mView != null)
                mView.SetupGraph(this, null, 0, 0);
            }

        private void Reset()
            {
            // Clears both choices first, so SetupMemberPlotFilter below cannot keep a custom list,
            // and MemberName re-derives the member from the selection.
            mCurrentResults.Clear();
            mMemberName = null;
            if (Controller.IsProjectOpen)
                // This will fill in the first found member that is selected, otherwise the first member in the project
                SetupMemberPlotFilter();
            }

        private void SetupMemberPlotFilter()
            {
            // Don't change if we have this set
            if (mPlotStyle == PlotStyle.CUSTOM_GRAPH && mCurrentResults.Count > 0)
                return;

            // If the project doesn't have any results leave the style as it is
            if (Controller.Project.Results.SelectMany(r=>r.MemberResults).Any() == false)
                return;

            // Start with it as beam
            mPlotStyle = PlotStyle.BEAM_PF_GRAPH;
            // Framing defaults to Beam when no member can be found.
            Framing type = Beam;
            if (Controller.IsProjectOpen)
                {
                // Switch if it is column
                if (GraphMember != null)
                    type = GraphMember.FramingType;
                // Uses the single-plane styles when no result case has a non-zero extreme My, and
                // the 3D styles otherwise. For example, a column in a model with any My extreme
                // gets COLUMN_SF_GRAPH.
                if (Controller.Project.Results.Any(rc => rc.MemberResults.Any() && rc.MemberExtremes.Forces.My.MostExtreme.NotZero()) == false)
                    {
                    if (type == Beam)
                        mPlotStyle = PlotStyle.BEAM_PF_GRAPH;
                    else
                        mPlotStyle = PlotStyle.COLUMN_PF_GRAPH;
                    }
                else
                    {
                    if (type == Beam)
                        mPlotStyle = PlotStyle.BEAM_SF_GRAPH;
                    else
                        mPlotStyle = PlotStyle.COLUMN_SF_GRAPH;
                    }
                }
            // Fills the result list from the chosen style's row.
            updateCurrentResultPlots();
            }

        private void updateCurrentResultPlots()
            {
            // Custom mode keeps the list the user built.
            if (mPlotStyle == PlotStyle.CUSTOM_GRAPH)
                return;

            mCurrentResults.Clear();
            // Copies the non-empty names of the current style's row in column order. For example,
            // COLUMN_PF_GRAPH gives "P", "Vy", "Mz".
            for (int i = 0; i < PlotBase.MAX_SUBGRAPH_COUNT; i++)
                {
                if (MemberGraphStyleSettings[(int)mPlotStyle, i].Length > 0)
                    mCurrentResults.Add(MemberGraphStyleSettings[(int)mPlotStyle, i]);
                }
            }

        }
    }
