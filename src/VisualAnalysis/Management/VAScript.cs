/*
 * Exposes a command set to an interactive C# script console. Each input, or the text of a file
 * whose path is given, runs through the C# scripting API with this object as the globals, so
 * script code calls the public methods directly. Most commands find model items by name, convert
 * numbers from current display units to internal units, build a modified copy and pass it to the
 * shared controller, then return a short message. Result and design queries return numbers and
 * signal problems by throwing, which Evaluate turns into text. A cancellation source exists only
 * while Evaluate runs, and most commands check it so Quit or OnError can stop a long script.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Engineering.Results;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Pipeline;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Data;
using IXRARIX.Data.Load;
using IXRARIX.Data.Management;
using IXRARIX.Data.Materials;
using IXRARIX.Data.Report;
using IXRARIX.VisualAnalysis.Data;
using IXRARIX.VisualAnalysis.Data.Design;
using IXRARIX.VisualAnalysis.Data.Loads;
using IXRARIX.VisualAnalysis.Data.Results;
using IXRARIX.VisualAnalysis.Data.Structure;
using System.Threading;
using System.Threading.Tasks;
using static Microsoft.CodeAnalysis.CSharp.Scripting.CSharpScript;
using static Microsoft.CodeAnalysis.Scripting.ScriptOptions;
using DesignGroup = IXRARIX.VisualAnalysis.Data.Design.DesignGroup;
using DesignMesh = IXRARIX.VisualAnalysis.Data.Design.DesignMesh;
using NodeResult = IXRARIX.VisualAnalysis.Data.Results.NodeResult;
using ResultCase = IXRARIX.VisualAnalysis.Data.Results.ResultCase;

namespace IXRARIX.VisualAnalysis.Management
{
	using Licensing = IXRARIX.Core.Licensing;

	public partial class VAScript : IScript
	{

		/// <summary>
		/// References the executing assembly so scripts can see these commands and types, and
		/// imports the management namespace, System and System.Linq so script code needs no using
		/// directives.
		/// </summary>
		private static readonly Microsoft.CodeAnalysis.Scripting.ScriptOptions mOptions =
			Default.AddReferences(System.Reflection.Assembly.GetExecutingAssembly()).WithImports(
				"IXRARIX.VisualAnalysis.Management",
				"System",
				"System.Linq");

		private readonly IScriptUI mUI;
		/// <summary>
		/// Accumulated script state. Each Evaluate continues from it, so variables declared in
		/// earlier inputs stay visible until Clear replaces it.
		/// </summary>
		private Microsoft.CodeAnalysis.Scripting.ScriptState<object> mScript;
		/// <summary>
		/// Non-null only while an Evaluate call is running. CheckCancel treats null as nothing to
		/// cancel, so commands invoked outside an evaluation are never cancelled.
		/// </summary>
		private CancellationTokenSource mCancel;

		public VAScript(IScriptUI ui)
		{
			mUI = ui;
			// Starts from an empty run so the first Evaluate already has a state to continue from.
			mScript = CleanScript();
		}

		public async Task<string> Evaluate(string input)
		{
			try
			{
				// The licence level is checked before anything is compiled or run, so no input
				// runs without it.
				if (!Licensing.LicenseeInformation.VAHasAdvanced)
					return "Upgrade to the Advanced Level of VisualAnalysis to use this feature.";

				// If the input names an existing file, the file's whole text runs as one
				// submission; otherwise the input itself is the code.
				string line = CheckScriptFile(input);
				// A fresh source for each evaluation. Its token goes to the scripting API and is
				// also checked by CheckCancel inside each command.
				mCancel = new CancellationTokenSource();
				// ContinueWithAsync runs the new code on top of the previous state, keeping
				// earlier variables, and the returned state replaces the stored one.
				mScript = await mScript.ContinueWithAsync(line, mOptions, mCancel.Token);
				// An expression with a value returns that value's text; plain statements have no
				// return value, so null comes back.
				return mScript?.ReturnValue?.ToString();
			}
			catch (OperationCanceledException e)
			{
				// Cancellation requested by Quit or OnError, including the throw from CheckCancel
				// inside a command, ends up here and only the exception's message is returned.
				return e.Message;
			}
			catch (Exception e)
			{
				// Compile errors and exceptions thrown by commands, such as the result queries'
				// unknown-name errors, are returned as the message followed by two hint lines
				// about Help, joined with newlines.
				return List(MoreLinq.Enumerate(e.Message, "Type Help() for a command line overview.", "Type Help(\"name of command\") to get help with a particular command"));
			}
			finally
			{
				// Cleared so that later Quit or OnError calls, and commands run outside an
				// evaluation, see no active token.
				mCancel = null;
			}
		}

		/// <summary>
		/// Discards every script variable by replacing the state with a fresh empty run.
		/// </summary>
		public void Clear() => mScript = CleanScript();

		/// <summary>
		/// Only requests cancellation of the running evaluation; has no effect when none is
		/// running.
		/// </summary>
		public void OnError() => mCancel?.Cancel();

		public void Quit() => mCancel?.Cancel();

		public void OnChange(IChange change)
		{

		}

		/// <summary>
		/// Runs an empty submission with this instance as globals, which is what lets script code
		/// call the public members unqualified; it blocks on the task's Result.
		/// </summary>
		private Microsoft.CodeAnalysis.Scripting.ScriptState<object> CleanScript() => RunAsync("", mOptions, this).Result;

		/// <summary>
		/// The input is treated as a path only when File.Exists is true: an existing script file
		/// runs its content, while text such as AddNode(0, 0) runs as code.
		/// </summary>
		private static string CheckScriptFile(string line) => File.Exists(line) ? File.ReadAllText(line) : line;

		#region === Help ===

		public string Help()
		{
			// Opens the script overview page and returns a message at once, without waiting for
			// the page.
			LaunchHelp(@"#ScriptOverview.html");
			return "Launching script help file.";
		}

		public string Help(string commandName)
		{
			// Lookup uses the exact, case-sensitive method name among public instance methods
			// declared on this class. All overloads share one name, so "LoadMember" matches once.
			if (typeof(VAScript).GetMethods(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.DeclaredOnly).Any(x => x.Name == commandName))
			{
				// The anchor on the command page is the command's own name.
				LaunchHelp("#Commands.html#" + commandName);
				return "Launching help file for '" + commandName + "'.";
			}

			// An unknown name still opens the command index page, and the returned text says the
			// name was not found.
			LaunchHelp("#Commands.html#");
			return "Command '" + commandName + "' not found.  Launching command help file.";
		}

		/// <summary>
		/// Opens the page by starting Explorer.exe with a web address built from the product's
		/// major version number, with the anchor appended.
		/// </summary>
		private static void LaunchHelp(string arg) => new System.Diagnostics.Process
		{
			StartInfo =
			{
				FileName = "Explorer.exe",
				Arguments = string.Format("https://www.vendor.example/va/{0}/index.html", Licensing.Product.Information.Major) + arg
			}
		}.Start();

		#endregion

		#region === Units & Misc ===

		public string SetUnits(string style)
		{
			CheckCancel();

			// Matches case-insensitively against the known style names, but stores the list's own
			// spelling rather than the user's text.
			var s = Unit.UnitStyleNames.FirstOrDefault(x => string.Equals(x, style, StringComparison.InvariantCultureIgnoreCase));
			// No match returns the full list of valid style names, one per line.
			if (s == null)
				return "Unknown unit style. Please use one of the following:" + Environment.NewLine + string.Join(Environment.NewLine, Unit.UnitStyleNames);

			Unit.UnitStyle = s;
			// Tells the controller that units changed so displayed values refresh.
			VA.Controller.UnitsChange();
			return "Unit style set to " + s;
		}

		public string SetDisplayPrecision(int precision)
		{
			// Accepts 0 through DisplayPrecision.MaxDecimals inclusive: a value equal to the
			// maximum is accepted, one above it is rejected.
			if (precision < 0)
				return "Precision cannot be negative.";

			if (precision > DisplayPrecision.MaxDecimals)
				return string.Format("Precision cannot be greater than {0}.", DisplayPrecision.MaxDecimals);

			Unit.DisplayDecimalPlaces = precision;
			VA.Controller.UnitsChange();
			return string.Format("Precision set to {0} decimal places.", precision);
		}

		public string Select(params string[] names)
		{
			CheckCancel();

			// Takes any number of names and matches them case-insensitively against every
			// selectable object, so several objects sharing a name are all selected.
			var items = Project.AllSelectableObjects.Where(o => names.Contains(o.Name, StringComparer.InvariantCultureIgnoreCase)).ToArray();
			if (!items.Any())
				return "Could not find the requested items.";


			VA.Controller.ChangeSelection(items);
			return "Object(s) selected.";
		}

		public void Delete(params string[] names)
		{
			// Deletes by first selecting the named objects and then deleting the current
			// selection.
			Select(names);
			Delete();
		}

		public void Delete()
		{
			CheckCancel();

			VA.Controller.DeleteSelected();
		}

		public void DeleteAll()
		{
			CheckCancel();

			// Clears the selection and then selects every selectable object, so the following
			// Delete removes the whole model.
			VA.Controller.UnselectAll();
			VA.Controller.ChangeSelection(VA.Controller.Project.AllSelectableObjects.ToList());
			Delete();
		}

		public string Zoom(string name)
		{
			CheckCancel();

			// Unlike Find, this match is exact and case-sensitive.
			var item = Project.AllSelectableObjects.FirstOrDefault(o => o.Name == name);
			if (item == null)
				return "Could not find the requested item.";

			mUI.ZoomToObject(item);
			return "Zoomed";
		}

		public string Print(IEnumerable<string> names)
		{
			// Joins names on one line with commas; List below joins them with newlines.
			return string.Join(", ", names);
		}

		public string List(IEnumerable<string> names)
			=> string.Join(Environment.NewLine, names);

		public string MoveTo(string item, double x, double y, double z)
		{
			CheckCancel();

			// Nodes take precedence: a vertex is moved only when no node has that name.
			var node = FindNode(item);
			if (node != null)
			{
				// Works on a copy, so the controller receives both the original and the changed
				// object and decides whether the move is applied.
				return Move(VA.Controller.ModifyNode, node, new Node(node));
			}

			var vert = FindVertex(item);
			if (vert == null)
				return "No node or vertex named '" + item + "' was found.";

			return Move(VA.Controller.ModifyVertex, vert, new Vertex(vert));

			// Shared by the node and vertex paths: the copy's coordinates are replaced by x, y and
			// z converted from the large display length unit to internal units.
			string Move<T>(Func<T, T, bool> func, T o, T t) where T : IMutablePoint3D
			{
				t.X = ConvLL(x);
				t.Y = ConvLL(y);
				t.Z = ConvLL(z);

				return !func(o, t) ? "Move failed." : item + " moved.";
			}
		}

		public string MoveBy(string item, double dx, double dy, double dz)
		{
			CheckCancel();

			var node = FindNode(item);
			if (node != null)
			{
				return Move(VA.Controller.ModifyNode, node, new Node(node));
			}

			var vert = FindVertex(item);
			if (vert == null)
				return string.Concat("No node or vertex named '", item, "' was found.");

			return Move(VA.Controller.ModifyVertex, vert, new Vertex(vert));

			// Adds the converted deltas to the copy. For example, MoveBy("N1", 2, 0, -1) shifts X
			// by 2 and Z by -1 display length units, and Y is unchanged.
			string Move<T>(Func<T, T, bool> func, T o, T t) where T : IMutablePoint3D
			{
				t.X += ConvLL(dx);
				t.Y += ConvLL(dy);
				t.Z += ConvLL(dz);

				return !func(o, t) ? "Move failed." : string.Concat(item, " moved.");
			}
		}

		public double X(string nodeOrVert) => Coord(nodeOrVert, Cartesian.X);
		public double Y(string nodeOrVert) => Coord(nodeOrVert, Cartesian.Y);
		public double Z(string nodeOrVert) => Coord(nodeOrVert, Cartesian.Z);

		/// <summary>
		/// Looks for a node first, then a vertex; returns null when neither exists.
		/// </summary>
		private static IPoint3D FindPt(string name) => FindNode(name) as IPoint3D ?? FindVertex(name);

		private double Coord(string name, Cartesian c)
		{
			CheckCancel();

			var pt = FindPt(name);
			// A missing name yields NaN instead of throwing; a found coordinate is converted from
			// internal units back to the current large length unit.
			return pt == null ? double.NaN : pt.XYZ(c).Map(x => Unit.ConvertToCurrent(x, ETUnit.LENGTH_LARGE_UNIT));
		}

		#endregion

		#region === Dialogs ===

		public string PickMaterial() => mUI.PickMaterial();

		public string PickDatabaseSection() => mUI.PickDatabaseSection();

		public string PickParametricSection() => mUI.PickParametricSection();

		#endregion

		#region === Criteria ===

		/// <summary>
		/// A null title is stored as an empty string; the billing reference and notes setters below
		/// follow the same rule.
		/// </summary>
		public void SetTitle(string title) => ModifyCriteria(t => t.ProjectTitle = title ?? "");

		public void SetBillingReference(string billing) => ModifyCriteria(t => t.BillingInformation = billing ?? "");

		public void SetProjectNotes(string notes) => ModifyCriteria(t => t.ProjectNotes = notes ?? "");

		/// <summary>
		/// The tolerance is read in the small length unit before conversion.
		/// </summary>
		public void SetNodalTolerance(double tolerance) => ModifyCriteria(t => t.NodalTolerance = Conv(ETUnit.LENGTH_SMALL_UNIT, tolerance));

		private void ModifyCriteria(Action<VACriteria> mod)
		{
			CheckCancel();

			// Edits a copy of the current criteria, so the controller receives a complete new
			// criteria object with one field changed.
			var criteria = new VACriteria(Project.Criteria);
			mod(criteria);
			VA.Controller.ModifyCriteria(criteria);
		}

		#endregion

		#region === Nodes ===

		public List<string> Nodes() => List(Project.Model.Nodes);

		/// <summary>
		/// Two-dimensional form: z is 0.
		/// </summary>
		public string AddNode(double x, double y) => AddNode(x, y, 0.0);

		public string AddNode(double x, double y, double z)
		{
			CheckCancel();

			return AddNodeMsg(VA.Controller.AddNode(ConvLL(x), ConvLL(y), ConvLL(z)));
		}

		public string AddNode(string name, double x, double y, double z)
			=> AddNode(name, x, y, z, false, false, false, false, false, false);

		public string AddNode(string name, double x, double y, double z,
			bool fixDX, bool fixDY, bool fixDZ, bool fixRX, bool fixRY, bool fixRZ)
		{
			CheckCancel();

			// A null name takes the model's next free node name; the six flags set the new node's
			// supports.
			var node = new Node(ConvLL(x), ConvLL(y), ConvLL(z), name ?? Project.Model.NextName<Node>())
			{
				Support =
				{
					FixDX = fixDX,
					FixDY = fixDY,
					FixDZ = fixDZ,
					FixRX = fixRX,
					FixRY = fixRY,
					FixRZ = fixRZ
				}
			};

			return AddNodeMsg(VA.Controller.AddNode(node));
		}

		/// <summary>
		/// On success, reports the name of the last node in the model's list, which is taken as the
		/// node just added.
		/// </summary>
		private static string AddNodeMsg(bool added) => AddMessage(added, Project.Model.Nodes);

		/// <summary>
		/// Pin fixes the three translations and leaves the rotations free; Fix restrains all six;
		/// Free releases all six.
		/// </summary>
		public string Pin(string node) => Support(node, true, true, true, false, false, false);

		public string Fix(string node) => Support(node, true, true, true, true, true, true);

		public string Free(string node) => Support(node, false, false, false, false, false, false);

		public string Support(string node, bool fixDX, bool fixDY, bool fixDZ, bool fixRX, bool fixRY, bool fixRZ)
		{
			CheckCancel();

			var n = FindNode(node);
			if (n == null)
				return "Could not find " + node + ".";

			// All six flags on the copy are replaced, so any restraint not passed as true is
			// released.
			var mod = new Node(n)
			{
				Support =
				{
					FixDX = fixDX,
					FixDY = fixDY,
					FixDZ = fixDZ,
					FixRX = fixRX,
					FixRY = fixRY,
					FixRZ = fixRZ
				}
			};
			return !VA.Controller.ModifyNode(n, mod) ? "Modify failed." : "Modified " + node + ".";
		}

		#endregion

		#region === Members ===

		public List<string> Members() => List(Project.Model.Members);

		public string AddMember()
		{
			CheckCancel();

			// Exactly two nodes must be selected. They are used in model order, so the member
			// starts at whichever selected node comes first in the node list.
			var nodes = Project.Model.Nodes.Where(n => n.IsSelected).ToArray();
			if (nodes.Length != 2)
				return "Please select two nodes first.";

			return AddMember(nodes[0].Name, nodes[1].Name);
		}

		public string AddMember(string n1, string n2)
		{
			CheckCancel();

			var node1 = FindNode(n1);
			if (node1 == null)
				return CouldntFind(n1);

			var node2 = FindNode(n2);
			if (node2 == null)
				return CouldntFind(n2);

			return AddMemberMsg(VA.Controller.AddMember(node1, node2, true));
		}

		public string AddMember(string name, string n1, string n2, string section, string material)
			=> AddMember(name, n1, n2, section, material, true, 0.0, null);

		public string AddMember(string name, string n1, string n2, string section, string material,
			bool connectCrossing, double betaAngle, string action)
			=> AddMember(name, n1, n2, section, material, connectCrossing, betaAngle, action, null, null);

		public string AddMember(string name, string n1, string n2, string section, string material,
			bool connectCrossing, double betaAngle, string action, bool[] r1, bool[] r2)
		{
			CheckCancel();

			var node1 = FindNode(n1);
			if (node1 == null)
				return CouldntFind(n1);

			var node2 = FindNode(n2);
			if (node2 == null)
				return CouldntFind(n2);

			// Section text is parsed against an empty list of existing sections; a null result
			// means the text was not understood.
			var ms = TextImport.ParseSection(section, Enumerable.Empty<MemberSection>());
			if (ms == null)
				return CouldntFind(section);

			var mat = MaterialDatabase.DB.FindMaterial(material);
			if (mat == null)
				return CouldntFind(material);

			// The member gets copies of both nodes, not the model instances. Beta is converted
			// from the angle unit, and a null or unparsed action falls back to the enum's default
			// value.
			var mem = new Member(name, new Node(node1), new Node(node2), ms)
			{
				Material = mat,
				ConnectCrossings = connectCrossing,
				Beta = Conv(ETUnit.ANGLE_UNIT, betaAngle),
				Action = TextImport.ParseAction(action).GetValueOrDefault()
			};

			// Each release array is read by index 0 to 5 as Fx, Fy, Fz, Mx, My, Mz for that end. A
			// null array leaves that end as constructed; an array shorter than six elements
			// throws.
			if (r1 != null)
			{
				mem.ReleaseFx1 = r1[0];
				mem.ReleaseFy1 = r1[1];
				mem.ReleaseFz1 = r1[2];
				mem.ReleaseMx1 = r1[3];
				mem.ReleaseMy1 = r1[4];
				mem.ReleaseMz1 = r1[5];
			}

			if (r2 != null)
			{
				mem.ReleaseFx2 = r2[0];
				mem.ReleaseFy2 = r2[1];
				mem.ReleaseFz2 = r2[2];
				mem.ReleaseMx2 = r2[3];
				mem.ReleaseMy2 = r2[4];
				mem.ReleaseMz2 = r2[5];
			}

			// The member is wrapped in a data-only project and merged with AddProject instead of
			// being added directly.
			var proj = new DataOnlyProject();
			proj.Add(mem);
			return AddMemberMsg(VA.Controller.AddProject(proj));
		}

		public string Node(string member, bool start)
		{
			var mem = FindMember(member);
			if (mem == null)
				return CouldntFind(member);

			// start set to true returns the first node's name, false the second; no cancellation
			// check is made here.
			return start ? mem.Node1.Name : mem.Node2.Name;
		}

		private static string AddMemberMsg(bool added) => AddMessage(added, Project.Model.Members);

		/// <summary>
		/// RigidConnect clears all end releases; the next three apply the named release patterns to
		/// a copy.
		/// </summary>
		public string RigidConnect(string member) => ModReleases(member, EndReleases.None);

		public string SimpleConnect(string member) => ModReleases(member, EndReleases.SimpleConnect);

		public string SimpleRigid(string member) => ModReleases(member, EndReleases.Simple_Rigid);

		public string RigidSimple(string member) => ModReleases(member, EndReleases.Rigid_Simple);

		private string ModReleases(string member, EndReleases r)
		{
			CheckCancel();

			var original = FindMember(member);
			if (original == null)
				return "Could not find " + member + ".";

			var mod = new Member(original) { Releases = r };
			return !VA.Controller.ModifyMember(original, mod) ? "Modify failed." : "Modified " + member + ".";
		}

		private static Member FindMember(string name) => Find(name, Project.Model.Members);

		#endregion

		#region === Plates ===

		public List<string> Plates() => List(Project.Model.Plates);

		public string AddPlate()
		{
			CheckCancel();

			// Three or four selected nodes are required, taken in model order; three makes a
			// triangular plate.
			var nodes = Project.Model.Nodes.Where(n => n.IsSelected).ToArray();
			if (nodes.Length != 3 && nodes.Length != 4)
				return "Please select three or four nodes first.";

			return nodes.Length == 3 ? AddPlate(nodes[0].Name, nodes[1].Name, nodes[2].Name) : AddPlate(nodes[0].Name, nodes[1].Name, nodes[2].Name, nodes[3].Name);
		}

		/// <summary>
		/// A null fourth name makes GetPlateNodes return three nodes.
		/// </summary>
		public string AddPlate(string n1, string n2, string n3) => AddPlate(n1, n2, n3, null);

		public string AddPlate(string n1, string n2, string n3, string n4)
		{
			CheckCancel();

			var res = GetPlateNodes(n1, n2, n3, n4);
			if (res.Error != null)
				return res.Error;

			return AddPlateMsg(VA.Controller.AddPlate(res.Item));
		}

		public string AddPlate(string name, string n1, string n2, string n3, string material, double thickness, bool membraneOnly)
			=> AddPlate(name, n1, n2, n3, null, material, thickness, membraneOnly);

		public string AddPlate(string name, string n1, string n2, string n3, string n4, string material, double thickness, bool membraneOnly)
		{
			CheckCancel();

			var res = GetPlateNodes(n1, n2, n3, n4);
			if (res.Error != null)
				return res.Error;

			var mat = MaterialDatabase.DB.FindMaterial(material);
			if (mat == null)
				return CouldntFind(material);

			// Thickness is read in the small length unit. The membrane flag and material are
			// passed through, and the last argument is fixed at 1.0.
			var plate = new Plate(name, res.Item, Conv(ETUnit.LENGTH_SMALL_UNIT, thickness), membraneOnly, mat, 1.0);
			return AddPlateMsg(VA.Controller.AddPlate(plate));
		}

		private static string AddPlateMsg(bool added) => AddMessage(added, Project.Model.Plates);

		/// <summary>
		/// Looks up the names in order and stops at the first missing one. Both the message string
		/// and the node list convert implicitly to Return, so callers check Error before using
		/// Item.
		/// </summary>
		private static Return<IEnumerable<Node>> GetPlateNodes(string n1, string n2, string n3, string n4)
		{
			var ns = new List<Node>();
			ns.Add(FindNode(n1));
			if (ns[0] == null)
				return CouldntFind(n1);

			ns.Add(FindNode(n2));
			if (ns[1] == null)
				return CouldntFind(n2);

			ns.Add(FindNode(n3));
			if (ns[2] == null)
				return CouldntFind(n3);

			// A null or blank fourth name leaves the plate with three nodes.
			if (!string.IsNullOrWhiteSpace(n4))
			{
				ns.Add(FindNode(n4));
				if (ns[3] == null)
					return CouldntFind(n4);
			}

			return ns;
		}

		public string Node(string plate, int index)
		{
			// Searches AllPlates, whereas the other plate commands search Plates.
			var p = Find(plate, Project.Model.AllPlates);
			if (p == null)
				return CouldntFind(plate);

			var cnt = p.NodeCount;
			// Valid indices run from 0 to NodeCount - 1. For a four-node plate, index 4 returns
			// "Index must be [0:3]."
			if (index < 0 || index >= cnt)
				return string.Format("Index must be [0:{0}].", cnt - 1);

			var node = p.ReferencedNode(index);
			return node.Name;
		}

		#endregion

		#region === Springs ===

		public List<string> Springs() => List(Project.Model.Springs);

		public string AddSpring(string node, double k, double dx, double dy, double dz, bool isRotational, string action)
			=> AddSpring(Project.Model.NextName<Spring>(), node, k, dx, dy, dz, isRotational, action);

		public string AddSpring(string name, string node, double k, double dx, double dy, double dz, bool isRotational, string action)
		{
			CheckCancel();

			var n = FindNode(node);
			if (n == null)
				return CouldntFind(node);

			// The stiffness unit depends on isRotational: torque per angle for rotational springs,
			// force per length for translational ones. The direction components are passed without
			// unit conversion.
			var spring = new Spring(name, n, new Vector3D(dx, dy, dz), Conv(isRotational ? ETUnit.TORQUE_PER_ANGLE_UNIT : ETUnit.FORCE_PER_LENGTH_UNIT, k),
				isRotational ? DOFType.Rotational : DOFType.Translational, false, TextImport.ParseAction(action).GetValueOrDefault());

			// Adds a one-element sequence and reports the name of the last spring in the model.
			return AddMessage(VA.Controller.AddSprings(MoreLinq.SequenceOne(spring)), Project.Model.Springs);
		}

		#endregion

		#region === Vertices ===

		public List<string> Vertices() => List(Project.Model.Vertices);

		public string AddVertex(double x, double y) => AddVertex(x, y, 0.0);

		public string AddVertex(double x, double y, double z) => AddVertex(null, x, y, z);

		public string AddVertex(string name, double x, double y, double z)
		{
			CheckCancel();

			// A null name takes the next free vertex name; coordinates use the large length unit.
			var added = VA.Controller.AddVertex(name ?? Project.Model.NextName<Vertex>(), ConvLL(x), ConvLL(y), ConvLL(z));
			return AddMessage(added, Project.Model.Vertices);
		}

		#endregion

		#region === Areas & Holes ===

		public List<string> Areas() => List(Project.Model.Areas);

		public string AddArea()
		{
			CheckCancel();

			// Records every area and sub-region before generation, so the new boundary can be
			// identified afterwards.
			var existing = GetBoundaries();

			// Generates areas from the current selection.
			if (!VA.Controller.GenerateAreas(GenerateArea.Selected))
				return "Add Failed";

			// Returns the first boundary missing from the snapshot, or null when none appeared.
			return NewByRef(existing)?.Name;
		}

		public string AddArea(params string[] vertices)
		{
			CheckCancel();

			// ParseVerts gives either an Error message or the vertices in Item.
			var parse = ParseVerts(vertices);
			if (parse.Error != null)
				return parse.Error;

			if (!VA.Controller.AddArea(parse.Item))
				return "Add Failed.";

			// AddArea only reports success, so the created boundary is found again by its vertex
			// sequence; a null match makes the whole expression null.
			var a = FindBoundary(parse.Item);
			return a?.Map(x => x as BaseData).Name;
		}

		public string AddHole()
		{
			CheckCancel();

			var existing = GetBoundaries();

			if (!VA.Controller.GenerateAreas(GenerateArea.Selected))
				return "Add Failed.";

			// The newly generated boundary must be a sub-region of an existing area; a new
			// top-level area gives this message.
			if (!(NewByRef(existing) is AreaEmbed orig))
				return "Hole must be contained in an area";

			// The hole is made by changing the type on a copy and submitting the original and
			// modified pair.
			var mod = new AreaEmbed(orig) { Type = AreaEmbedType.Hole };
			if (!VA.Controller.ModifyEmbeds(ModificationSet.Create(orig, mod)))
				return "Could not create hole.";

			return orig.Name;
		}

		public string AddHole(params string[] vertices)
		{
			CheckCancel();

			var parse = ParseVerts(vertices);
			if (parse.Error != null)
				return parse.Error;

			if (!VA.Controller.AddArea(parse.Item))
				return "Add Failed.";

			// Only sub-regions are searched, so vertices that form a standalone area are rejected
			// here.
			var orig = FindBoundary(parse.Item, GetEmbeds());
			if (orig == null)
				return "Hole must be contained in an area";

			var mod = new AreaEmbed(orig) { Type = AreaEmbedType.Hole };
			if (!VA.Controller.ModifyEmbeds(ModificationSet.Create(orig, mod)))
				return "Could not create hole.";

			return orig.Name;
		}

		public string ToggleMesh(string name)
		{
			CheckCancel();

			// Only top-level areas are searched; the command flips the auto-mesh flag on a copy.
			var area = Find(name, GetAreas());
			if (area != null)
			{
				var mod = new Area(area) { AutoMeshPlates = !area.AutoMeshPlates };
				return !VA.Controller.ModifyAreas(ModificationSet.Create(area, mod)) ? "Modify Failed" : "Mesh Set";
			}

			return CouldntFind(name);
		}

		public string Mesh(string name, double thickness, string material, double elementArea)
		{
			CheckCancel();

			// The material is checked before the name, so an unknown material is reported even
			// when the name is also unknown.
			var mat = MaterialDatabase.DB.FindMaterial(material);
			if (mat == null)
				return CouldntFind(material);

			var area = Find(name, GetAreas());
			if (area != null)
			{
				var mod = new Area(area) { AutoMeshPlates = true };
				mod.Mesh = Mod(mod.Mesh);
				return Work(VA.Controller.ModifyAreas(ModificationSet.Create(area, mod)));
			}

			var hole = Find(name, GetEmbeds());
			if (hole != null)
			{
				var mod = new AreaEmbed(hole);
				// An embed that already loads and meshes keeps that type; any other type becomes
				// mesh-only.
				if (mod.Type != AreaEmbedType.LoadAndMesh)
					mod.Type = AreaEmbedType.Mesh;

				mod.Mesh = Mod(mod.Mesh);
				return Work(VA.Controller.ModifyEmbeds(ModificationSet.Create(hole, mod)));
			}

			return CouldntFind(name);

			// Turns on the size override and sets thickness (small length unit), material and
			// element area (small area unit), all converted to internal units.
			MeshSettings Mod(MeshSettings init)
				=> init.WithOverrideSize(true)
					.WithThickness(Conv(ETUnit.LENGTH_SMALL_UNIT, thickness))
					.WithMaterial(mat)
					.WithElementArea(Conv(ETUnit.AREA_SMALL_UNIT, elementArea));

			string Work(bool worked) => !worked ? "Modify Failed" : "Mesh Set";
		}

		/// <summary>
		/// Areas are searched before sub-regions; the cast lets the two result types share one
		/// expression.
		/// </summary>
		private static IVertexBoundary FindBoundary(IEnumerable<IPoint3D> verts)
			=> FindBoundary(verts, GetAreas()) ?? (IVertexBoundary)FindBoundary(verts, GetEmbeds());

		private static T FindBoundary<T>(IEnumerable<IPoint3D> verts, IEnumerable<T> existing) where T : IVertexBoundary
		{
			// Points within the project's nodal tolerance compare as equal.
			var comp = Project.Criteria.NodalTolerance.GetComparer<IPoint3D>();
			var reverse = verts.Reverse().ToArray();
			// A boundary matches in the given order or exactly reversed. For example, V1, V2, V3
			// matches a boundary stored as V3, V2, V1, but not one stored as V2, V3, V1.
			return existing.FirstOrDefault(x => x.SequenceEqual(verts, comp) || x.SequenceEqual(reverse, comp));
		}

		private static IEnumerable<Area> GetAreas() => Project.Model.Areas;

		private static IEnumerable<AreaEmbed> GetEmbeds() => GetAreas().SelectMany(a => a.SubRegions);

		/// <summary>
		/// Copied to an array so the snapshot stays fixed while the model changes.
		/// </summary>
		private static IReadOnlyList<IVertexBoundary> GetBoundaries() => GetAreas().Concat<IVertexBoundary>(GetEmbeds()).ToArray();

		/// <summary>
		/// Except keeps the boundaries absent from the snapshot, and OfType keeps those that are
		/// BaseData so a name can be read.
		/// </summary>
		private static BaseData NewByRef(IEnumerable<IVertexBoundary> existing)
			=> GetBoundaries().Except(existing).OfType<BaseData>().FirstOrDefault();

		#endregion

		#region === Area Sides ===

		public List<string> AreaSides() => List(Project.Model.AreaSides);

		public string FindSide(double x, double y, double z)
		{
			CheckCancel();

			// The point is converted from display units, like coordinates elsewhere.
			var pt = new Point3D(ConvLL(x), ConvLL(y), ConvLL(z));
			// Every side whose segment contains the point; zero matches or more than one both
			// return a message instead of a name.
			var sides = Project.Model.AreaSides.Where(s => s.IsOnSegment(pt)).ToArray();
			if (!sides.Any())
				return "The specified point is not on an area side.";

			if (sides.Length > 1)
				return "The specified point is on more than one area side.";

			return sides[0].Name;
		}

		public string SupportSide(string side, bool fixDX, bool fixDY, bool fixDZ, bool fixRX, bool fixRY, bool fixRZ)
		{
			CheckCancel();

			var original = Find(side, Project.Model.AreaSides);
			if (original == null)
				return CouldntFind(side);

			// Sets all six flags on a copy and turns on OverrideUserNodeSupports together with
			// them.
			var mod = new AreaSide(original)
			{
				Support =
				{
					FixDX = fixDX,
					FixDY = fixDY,
					FixDZ = fixDZ,
					FixRX = fixRX,
					FixRY = fixRY,
					FixRZ = fixRZ
				},
				OverrideUserNodeSupports = true
			};

			return !VA.Controller.ModifySides(ModificationSet.Create(original, mod)) ? "Modify failed." : "Modified " + side + ".";
		}

		#endregion

		#region === Loads ===

		#region === Service Cases ===

		public List<string> ServiceCases() => List(Project.LoadManager.ServiceCases);

		public string AddServiceCase(string name, string source)
			=> AddServiceCase(name, source, true, true, 0);

		public string AddServiceCase(string name, string source, bool includeInAnalysis, bool includeInCombos, int pattern)
		{
			CheckCancel();

			// The source is matched by name. On failure, the long names of all sources are listed,
			// separated by commas.
			var src = LoadUtilities.FindLoadSourceFromName(source);
			if (src == null)
			{
				var options = Print(LoadUtilities.Sources.Select(LoadUtilities.LoadSourceNameLong));
				return CouldntFind(source) + " Use one of the following:\n" + options;
			}

			// The pattern is stored as LoadPattern. The short overload passes true for analysis
			// and combinations and 0 for the pattern.
			var sc = new ServiceCase(name, src.Value, includeInAnalysis, includeInCombos, true){LoadPattern = pattern};
			return !VA.Controller.AddServiceCase(sc) ? "Add Failed." : name;
		}

		public string VerticalSelfWeight(string name)
		{
			CheckCancel();

			var sc = FindCase(name);
			if (sc == null)
				return CouldntFind(name);

			var mod = new ServiceCase(sc) { SelfWeightType = ServiceCase.SelfWeight.VerticalDirection };
			return !VA.Controller.ModifyServiceCase(sc, mod) ? "Modify Failed." : "Self weight set to vertical.";
		}

		public string NoSelfWeight(string name)
		{
			CheckCancel();

			var sc = FindCase(name);
			if (sc == null)
				return CouldntFind(name);

			var mod = new ServiceCase(sc) { SelfWeightType = ServiceCase.SelfWeight.Exclude };
			return !VA.Controller.ModifyServiceCase(sc, mod) ? "Modify Failed." : "Self weight turned off.";
		}

		public string CustomSelfWeight(string name, double x, double y, double z)
		{
			CheckCancel();

			var sc = FindCase(name);
			if (sc == null)
				return CouldntFind(name);

			// The three factors are stored as given, with no unit conversion, and the message
			// echoes them.
			var mod = new ServiceCase(sc);
			mod.SelfWeightFactor(x, Cartesian.X);
			mod.SelfWeightFactor(y, Cartesian.Y);
			mod.SelfWeightFactor(z, Cartesian.Z);

			return !VA.Controller.ModifyServiceCase(sc, mod) ? "Modify Failed." : string.Format("Self weight set to <{0}, {1}, {2}>.", x, y, z);
		}

		/// <summary>
		/// Case names match case-insensitively, like every Find lookup.
		/// </summary>
		private static ServiceCase FindCase(string name) => Find(name, VA.Controller.Project.LoadManager.ServiceCases);

		#endregion

		#region === Nodal Loads ===

		/// <summary>
		/// The unnamed FX to MZ forms load every selected node in the service case currently
		/// visible in the UI; the named forms load one node.
		/// </summary>
		public string FX(double magnitude) => LoadSelected(magnitude, NodeLoadType.ForceX);

		public string FY(double magnitude) => LoadSelected(magnitude, NodeLoadType.ForceY);

		public string FZ(double magnitude) => LoadSelected(magnitude, NodeLoadType.ForceZ);

		public string MX(double magnitude) => LoadSelected(magnitude, NodeLoadType.MomentX);

		public string MY(double magnitude) => LoadSelected(magnitude, NodeLoadType.MomentY);

		public string MZ(double magnitude) => LoadSelected(magnitude, NodeLoadType.MomentZ);

		public string FX(string node, double magnitude) => LoadNamed(node, magnitude, NodeLoadType.ForceX);

		public string FY(string node, double magnitude) => LoadNamed(node, magnitude, NodeLoadType.ForceY);

		public string FZ(string node, double magnitude) => LoadNamed(node, magnitude, NodeLoadType.ForceZ);

		public string MX(string node, double magnitude) => LoadNamed(node, magnitude, NodeLoadType.MomentX);

		public string MY(string node, double magnitude) => LoadNamed(node, magnitude, NodeLoadType.MomentY);

		public string MZ(string node, double magnitude) => LoadNamed(node, magnitude, NodeLoadType.MomentZ);

		private string LoadSelected(double mag, NodeLoadType type)
		{
			var ns = VA.Controller.Project.Model.Nodes.Where(n => n.IsSelected).ToArray();
			// At least one node must be selected.
			return ns.Length == 0 ? "Select at least one node to load." : Load(ns, mag, type);
		}

		private string LoadNamed(string name, double magnitude, NodeLoadType type)
		{
			var node = FindNode(name);
			return node == null ? CouldntFind(name) : Load(MoreLinq.SequenceOne(node), magnitude, type);
		}

		private string Load(IEnumerable<Node> ns, double mag, NodeLoadType type)
		{
			var sc = mUI.VisibleCase();
			if (sc == null) return "Must have a visible service case.";

			// The visible case is resolved once for all nodes; the success flag is not needed
			// here.
			return Load(ns, sc, mag, type, out var _);
		}

		public string NodeForce(string @case, string node, double fx, double fy, double fz)
			=> NodeForce(@case, node, fx, fy, fz, NodeLoadType.ForceX, NodeLoadType.ForceY, NodeLoadType.ForceZ);

		public string NodeMoment(string @case, string node, double mx, double my, double mz)
			=> NodeForce(@case, node, mx, my, mz, NodeLoadType.MomentX, NodeLoadType.MomentY, NodeLoadType.MomentZ);

		public string NodeSettlement(string @case, string node, double dx, double dy, double dz)
			=> NodeForce(@case, node, dx, dy, dz, NodeLoadType.SettlementX, NodeLoadType.SettlementY, NodeLoadType.SettlementZ);

		public string NodeRotation(string @case, string node, double rx, double ry, double rz)
			=> NodeForce(@case, node, rx, ry, rz, NodeLoadType.RotationX, NodeLoadType.RotationY, NodeLoadType.RotationZ);

		/// <summary>
		/// Each non-zero component becomes its own load, added in order. L returns null when it
		/// skips or succeeds, so ?? moves on and stops at the first failure. Components added
		/// before a failure stay added. NodeForce("D", "N1", 0, -5, 0) adds only the second-axis
		/// load and returns "Loaded N1.".
		/// </summary>
		private string NodeForce(string @case, string node, double m1, double m2, double m3, NodeLoadType t1, NodeLoadType t2, NodeLoadType t3)
		{
			var sc = FindCase(@case);
			if (sc == null) return CouldntFind(@case);

			var n = FindNode(node);
			if (n == null) return CouldntFind(node);

			string L(double mag, NodeLoadType type)
			{
				if (!mag.IsZero())
				{
					var r = Load(MoreLinq.SequenceOne(n), sc, mag, type, out var worked);
					if (!worked)
						return r;
				}

				return null;
			}

			return L(m1, t1) ?? L(m2, t2) ?? L(m3, t3) ?? "Loaded " + node + ".";
		}

		private string Load(IEnumerable<Node> ns, LoadCase sc, double mag, NodeLoadType type, out bool worked)
		{
			CheckCancel();

			// Each magnitude is converted in the unit tied to its load type, so forces, moments,
			// settlements and rotations each use their own unit.
			var nls = ns.Select(n => new NodeLoad(n, sc) { Type = type, Magnitude = Conv(BaseNodeLoad<Node>.Unit(type), mag) }).ToArray();
			worked = VA.Controller.AddLoads(nls, sc);
			if (!worked)
				return "Add Failed.";

			// Callers always pass at least one node, so nls[0] exists.
			return nls.Length > 1 ? string.Format("Loaded {0} nodes.", nls.Length) : "Loaded " + nls[0].Node.Name + ".";
		}

		#endregion

		#region === Member Loads ===

		/// <summary>
		/// Overloads without offsets pass a null end offset, which means full length. The
		/// LoadMemberPt forms pass the same offset twice, which gives a concentrated load.
		/// </summary>
		public string LoadMember(double magnitude, string direction)
			=> LoadSelected(magnitude, magnitude, 0.0, null, direction);

		public string LoadMember(double magnitude, double startOffset, double endOffset, string direction)
			=> LoadSelected(magnitude, magnitude, startOffset, endOffset, direction);

		public string LoadMember(double startMagnitude, double endMagnitude, string direction)
			=> LoadSelected(startMagnitude, endMagnitude, 0.0, null, direction);

		public string LoadMember(double startMagnitude, double endMagnitude,
			double startOffset, double endOffset, string direction)
			=> LoadSelected(startMagnitude, endMagnitude, startOffset, endOffset, direction);

		public string LoadMemberPt(double magnitude, double offset, string direction)
			=> LoadSelected(magnitude, magnitude, offset, offset, direction);

		public string LoadMember(string member, double magnitude, string direction)
			=> LoadNamed(member, magnitude, magnitude, 0.0, null, direction);

		public string LoadMember(string member, double magnitude, double startOffset,
			double endOffset, string direction)
			=> LoadNamed(member, magnitude, magnitude, startOffset, endOffset, direction);

		public string LoadMember(string member, double startMagnitude, double endMagnitude,
			string direction)
			=> LoadNamed(member, startMagnitude, endMagnitude, 0.0, null, direction);

		public string LoadMember(string member, double startMagnitude, double endMagnitude,
			double startOffset, double endOffset, string direction)
			=> LoadNamed(member, startMagnitude, endMagnitude, startOffset, endOffset, direction);

		public string LoadMemberPt(string member, double magnitude, double offset, string direction)
			=> LoadNamed(member, magnitude, magnitude, offset, offset, direction);

		public string LoadMember(string @case, string member, double magnitude, string direction)
			=> LoadNamed(member, magnitude, magnitude, 0.0, null, direction, @case);

		public string LoadMember(string @case, string member, double magnitude, double startOffset,
			double endOffset, string direction)
			=> LoadNamed(member, magnitude, magnitude, startOffset, endOffset, direction, @case);

		public string LoadMember(string @case, string member, double startMagnitude, double endMagnitude, string direction)
			=> LoadNamed(member, startMagnitude, endMagnitude, 0.0, null, direction, @case);

		public string LoadMember(string @case, string member, double startMagnitude, double endMagnitude, double startOffset,
			double endOffset, string direction)
			=> LoadNamed(member, startMagnitude, endMagnitude, startOffset, endOffset, direction, @case);

		public string LoadMemberPt(string @case, string member, double magnitude, double offset, string direction)
			=> LoadNamed(member, magnitude, magnitude, offset, offset, direction, @case);

		private string LoadSelected(double startMagnitude, double endMagnitude, double startOffset, double? endOffset,
			string direction)
		{
			// At least one member must be selected.
			var members = VA.Controller.Project.Model.Members.Where(m => m.IsSelected).ToArray();
			return members.Length == 0
				? "Select at least one member to load."
				: Load(members, startMagnitude, endMagnitude, startOffset, endOffset, direction);
		}

		private string LoadNamed(string name, double startMagnitude, double endMagnitude, double startOffset, double? endOffset, string direction, string @case = null)
		{
			var m = Find(name, Project.Model.Members);
			return m == null
				? CouldntFind(name)
				: Load(MoreLinq.SequenceOne(m), startMagnitude, endMagnitude, startOffset, endOffset, direction, @case);
		}

		private string Load(IEnumerable<Member> members, double startMagnitude, double endMagnitude, double startOffset,
			double? endOffset, string direction, string @case = null)
		{
			// An explicit case name is looked up; without one, the case visible in the UI is used.
			LoadCase sc;
			if (@case == null)
			{
				sc = mUI.VisibleCase();
				if (sc == null) return "Must have a visible service case.";
			}
			else
			{
				sc = FindCase(@case);
				if (sc == null) return CouldntFind(@case);
			}

			return Load(members, sc, startMagnitude, endMagnitude, startOffset, endOffset, direction);
		}

		private string Load(IEnumerable<Member> members, LoadCase sc,
			double startMagnitude, double endMagnitude, double startOffset, double? endOffset, string direction)
		{
			CheckCancel();

			// An unknown direction returns the list of all direction names.
			var dir = MemberLoadExtensions.Parse(direction);
			if (dir == null)
			{
				var s = Print(MemberLoadExtensions.Directions.Select(MemberLoadExtensions.Name));
				return "Unrecognized direction '" + direction + "'. Please enter one of the following: " + s + ".";
			}

			var mls = members.Select(m =>
			{
				// The load type is chosen in order. Equal start and end offsets give a
				// concentrated load. Otherwise, different magnitudes give a trapezoidal load, and
				// equal ones a uniform load. LoadMember(2, 5, d) has offsets 0 and null and
				// differing magnitudes, so it is trapezoidal over the full length.
				var ml = new MemberLoad(m)
				{
					Parent = sc,
					Direction = dir.Value,
					LoadType = IsConcentrated() ? MemberLoadType.Concentrated : (IsTriangular() ? MemberLoadType.Trapezoidal : MemberLoadType.Uniform),
					StartOffset = Conv(ETUnit.LENGTH_SMALL_UNIT, startOffset)
				};

				// A null end offset marks the load full length and leaves EndOffset unset.
				if (endOffset == null)
				{
					ml.IsFullLength = true;
				}
				else
				{
					ml.IsFullLength = false;
					ml.EndOffset = Conv(ETUnit.LENGTH_SMALL_UNIT, endOffset.Value);
				}

				// A concentrated load uses only the start magnitude. Both magnitudes are converted
				// in the unit the load reports after its type and direction are set.
				if (ml.LoadType == MemberLoadType.Concentrated)
				{
					ml.StartMagnitude = Conv(ml.Unit, startMagnitude);
				}
				else
				{
					ml.StartMagnitude = Conv(ml.Unit, startMagnitude);
					ml.EndMagnitude = Conv(ml.Unit, endMagnitude);
				}

				return ml;
			}).ToArray();

			// If start & end offset are the same
			bool IsConcentrated() => DoubleUtility.Equals(startOffset, endOffset);

			// If start & end magnitudes are different
			bool IsTriangular() => !DoubleUtility.Equals(startMagnitude, endMagnitude);

			return VA.Controller.AddLoads(mls, sc) != true ? "Add Failed." : mls.Length > 1 ? $"Loaded {mls.Length} members." : "Loaded " + mls[0].Member.Name + ".";
		}

		#endregion

		#region === Plate Loads ===

		/// <summary>
		/// One pressure is repeated at all four corners; the three-pressure forms pass 0.0 as the
		/// fourth.
		/// </summary>
		public string LoadPlate(double pressure)
			=> LoadSelected(pressure, pressure, pressure, pressure);

		public string LoadPlate(double p1, double p2, double p3)
			=> LoadSelected(p1, p2, p3, 0.0);

		public string LoadPlate(double p1, double p2, double p3, double p4)
			=> LoadSelected(p1, p2, p3, p4);

		public string LoadPlate(string plate, double pressure)
			=> LoadNamed(plate, pressure, pressure, pressure, pressure);

		public string LoadPlate(string plate, double p1, double p2, double p3)
			=> LoadNamed(plate, p1, p2, p3, 0.0);

		public string LoadPlate(string plate, double p1, double p2, double p3, double p4)
			=> LoadNamed(plate, p1, p2, p3, p4);

		public string LoadPlate(string @case, string plate, double pressure)
			=> LoadPlate(@case, plate, pressure, pressure, pressure, pressure);

		public string LoadPlate(string @case, string plate, double p1, double p2, double p3)
			=> LoadPlate(@case, plate, p1, p2, p3, 0.0);

		public string LoadPlate(string @case, string plate, double p1, double p2, double p3, double p4)
		{
			var sc = FindCase(@case);
			if (sc == null)
				return CouldntFind(@case);

			var p = Find(plate, Project.Model.Plates);
			return p == null ? CouldntFind(plate) : Load(MoreLinq.SequenceOne(p), sc, p1, p2, p3, p4);
		}

		private string LoadSelected(double p1, double p2, double p3, double p4)
		{
			var plates = VA.Controller.Project.Model.Plates.Where(p => p.IsSelected).ToArray();
			return plates.Length == 0 ? "Select at least one plate to load." : Load(plates, p1, p2, p3, p4);
		}

		private string LoadNamed(string name, double p1, double p2, double p3, double p4)
		{
			var p = Find(name, Project.Model.Plates);
			return p == null ? CouldntFind(name) : Load(MoreLinq.SequenceOne(p), p1, p2, p3, p4);
		}

		private string Load(IEnumerable<Plate> ps, double p1, double p2, double p3, double p4)
		{
			var sc = mUI.VisibleCase();
			if (sc == null)
				return "Must have a visible service case.";

			return Load(ps, sc, p1, p2, p3, p4);
		}

		private string Load(IEnumerable<Plate> ps, LoadCase sc, double p1, double p2, double p3, double p4)
		{
			// Pressures are converted in the pressure unit; a plate with three nodes ignores p4.
			CheckCancel();

			double P(double p) => Conv(ETUnit.PRESSURE_UNIT, p);

			bool Is3(Plate plate) => plate.NodeCount == 3;

			var loads = ps.Select(p =>
			{
				// Every load starts as linear with node 0's pressure set; it is switched to
				// uniform when the corners agree.
				var pl = new PlateLoad(p, sc) { LoadType = PlateLoadType.Linear };

				pl.SetNodePressure(0, P(p1));

				// Uniform when every remaining corner value equals p1, comparing raw inputs.
				// LoadPlate(2, 2, 2) on a four-node plate passes p4 = 0.0, so it is not uniform
				// and node 3 gets pressure 0.
				bool IsUniform(Plate plate) => Rotated(plate).Skip(1).All(x => DoubleUtility.Equals(x, p1));

				if (IsUniform(p))
				{
					pl.LoadType = PlateLoadType.Uniform;
					return pl;
				}

				// Only non-uniform loads get per-node pressures beyond node 0.
				pl.SetNodePressure(1, P(p2));
				pl.SetNodePressure(2, P(p3));

				if (!Is3(p))
					pl.SetNodePressure(3, P(p4));

				return pl;

				IEnumerable<double> Rotated(Plate plate)
				{
					yield return p1;
					yield return p2;
					yield return p3;
					if (!Is3(plate))
						yield return p4;
				}
			}).ToArray();

			// A single plate is named in the message; several are counted.
			return VA.Controller.AddLoads(loads, sc) != true ? "Add Failed." : loads.Length > 1 ? string.Format("Loaded {0} plates.", loads.Length) : "Loaded " + loads[0].Plate.Name + ".";
		}

		#endregion

		#region === Side Loads ===

		public string SideForce(string @case, string side, double fx, double fy, double fz)
			=> SideForce(@case, side, fx, fy, fz, NodeLoadType.ForceX, NodeLoadType.ForceY, NodeLoadType.ForceZ);

		public string SideMoment(string @case, string side, double mx, double my, double mz)
			=> SideForce(@case, side, mx, my, mz, NodeLoadType.MomentX, NodeLoadType.MomentY, NodeLoadType.MomentZ);

		/// <summary>
		/// Same pattern as node loads: each non-zero component is a separate side load, stopping at
		/// the first failure.
		/// </summary>
		private string SideForce(string @case, string side, double m1, double m2, double m3,
			NodeLoadType t1, NodeLoadType t2, NodeLoadType t3)
		{
			var sc = FindCase(@case);
			if (sc == null) return CouldntFind(@case);

			var s = Find(side, Project.Model.AreaSides);
			if (s == null) return CouldntFind(side);

			string L(double mag, NodeLoadType type)
			{
				if (!mag.IsZero())
				{
					var r = Load(s, sc, mag, type, out var worked);
					if (!worked)
						return r;
				}

				return null;
			}

			return L(m1, t1) ?? L(m2, t2) ?? L(m3, t3) ?? "Loaded " + side + ".";
		}

		private string Load(AreaSide side, LoadCase sc, double mag, NodeLoadType type, out bool worked)
		{
			CheckCancel();

			// The magnitude is converted in the unit tied to the load type for area sides.
			var l = new AreaSideLoad(side, sc)
			{
				Type = type,
				Magnitude = Conv(BaseNodeLoad<AreaSide>.Unit(type), mag)
			};

			worked = VA.Controller.AddLoads(MoreLinq.SequenceOne(l), sc);
			return !worked ? "Add Failed." : "Loaded " + side.Name + ".";
		}

		#endregion

		#region === Area Loads ===

		public string LoadArea(string area, double magnitude, bool loadMembers)
			=> LoadArea(null, area, magnitude, loadMembers);

		public string LoadArea(double magnitude, bool loadMembers)
			=> LoadArea(null, null, magnitude, loadMembers);

		/// <summary>
		/// A null case uses the visible case, and a null area name loads every selected area.
		/// </summary>
		public string LoadArea(string @case, string area, double magnitude, bool loadMembers)
		{
			LoadCase sc;
			if (@case == null)
			{
				sc = mUI.VisibleCase();
				if (sc == null) return "Must have a visible service case.";
			}
			else
			{
				sc = FindCase(@case);
				if (sc == null) return CouldntFind(@case);
			}

			List<Area> areas;
			if (area == null)
			{
				areas = VA.Controller.Project.Model.Areas.Where(a => a.IsSelected).ToList();
				if (areas.Count == 0)
					return "Select at least one area to load.";
			}
			else
			{
				var a = Find(area, Project.Model.Areas);
				if (a == null) return CouldntFind(area);

				areas = new List<Area>{a};
			}

			// Converted to internal pressure before the zero check, so a value that is zero after
			// conversion is rejected.
			var mag = Conv(ETUnit.PRESSURE_UNIT, magnitude);
			if (mag.IsZero()) return "Magnitude cannot be zero.";

			// One uniform magnitude object is shared by every load. loadMembers set to true sets
			// LoadPlates to false.
			var magData = AreaLoad.Uniform.Default.WithFieldMagnitude(mag);
			var loads = areas.Select(a => new AreaLoad(a)).TeeSequence(load =>
			{
				load.MagnitudeData = magData;
				load.LoadPlates = !loadMembers;
			}).ToList();

			var added = VA.Controller.AddLoads(loads, sc);
			return added != true ? "Load Failed." : "Loaded.";
		}

		#endregion

		#region === Combinations ===

		/// <summary>
		/// Pairs are (factor, case name) tuples, such as AddCustomCombo("C1", type, (1.2, "D"),
		/// (1.6, "L")). Each pair is checked as it is added; the first bad pair returns, and the
		/// combination never reaches the controller.
		/// </summary>
		public string AddCustomCombo(string name, string type, params (double, string)[] pairs)
		{
			CheckCancel();

			// An unknown type returns the list of combination type names.
			var ct = LoadUtilities.Parse(type);
			if (ct == null)
				return "Unrecognized combination type '" + type + "'. Please enter one of the following: " +
					   Print(LoadUtilities.ComboTypes.Select(LoadUtilities.CombinationTypeName)) + ".";

			var combo = new FactoredCombination(name, "Custom", ct.Value, false, true, false);

			foreach (var (f, n) in pairs)
			{
				// Zero and negative factors are rejected.
				if (f <= 0.0)
					return "Load case factors must be positive.";

				if (string.IsNullOrWhiteSpace(n))
					return "Case names must be defined.";

				var sc = FindCase(n);
				if (sc == null)
					return "Couldn't find case '" + n + "'";

				combo.AddServiceCase(sc, f);
			}

			return !VA.Controller.AddCustomCombination(combo) ? "Add combination failed" : "Added combination '" + name + "'";
		}

		#endregion

		#endregion

		#region === Analysis & Results ===

		/// <summary>
		/// Full names of every result case; throws when there are no results.
		/// </summary>
		public List<string> Results() => GetResults().Select(x => x.FullName).ToList();

		/// <summary>
		/// Does not start an analysis. It waits until AnalysisInfo is set, then reports success if
		/// any results exist.
		/// </summary>
		public Task<string> Analysis() => Analyze(() => VA.Controller.Project.AnalysisInfo, () => VA.Controller.Project.Results?.Any() == true);

		/// <summary>
		/// Polls once per second. The CheckCancel on each pass lets Quit end the wait, noticed
		/// within about a second because the delay itself takes no token.
		/// </summary>
		private async Task<string> Analyze(Func<TaskInfo> getInfo, Func<bool> getResult)
		{
			while (true)
			{
				CheckCancel();

				if (getInfo() != null)
					return getResult() ? "Finished" : "Failed";

				await Task.Delay(1_000);
			}
		}

		/// <summary>
		/// Takes each result case's extreme for the DOF, then the maximum or minimum across cases,
		/// converted to the current displacement unit.
		/// </summary>
		public double MaxDisplacement(string dof)
			=> ProjectDisplacement(dof, x => x.Max(), (r, d) => r.MaximumDisplacement(d));

		public double MinDisplacement(string dof)
			=> ProjectDisplacement(dof, x => x.Min(), (r, d) => r.MinimumDisplacement(d));

		public double MaxDisplacement(string dof, string resultCase)
			=> CaseDisplacement(dof, resultCase, (r, d) => r.MaximumDisplacement(d));

		public double MinDisplacement(string dof, string resultCase)
			=> CaseDisplacement(dof, resultCase, (r, d) => r.MinimumDisplacement(d));

		/// <summary>
		/// wantMax picks the largest value for that node across all cases, otherwise the smallest.
		/// </summary>
		public double Displacement(string dof, string node, bool wantMax)
			=> ProjNodeResult(dof, node, wantMax, (r, d) => r.Displacement(d), ExternalDisp);

		public double Reaction(string dof, string node, bool wantMax)
			=> ProjNodeResult(dof, node, wantMax, (r, d) => r.Reaction(d), ExternalReac);

		/// <summary>
		/// The single-case forms throw on an unknown node, an unknown case or a missing node
		/// result.
		/// </summary>
		public double Displacement(string dof, string node, string resultCase)
		{
			var degree = ParseDOF(dof);
			var res = GetResult(resultCase, node);
			return ExternalDisp(res.Displacement(degree), degree);
		}

		public double Reaction(string dof, string node, string resultCase)
		{
			var degree = ParseDOF(dof);
			var res = GetResult(resultCase, node);
			return ExternalReac(res.Reaction(degree), degree);
		}

		private double ProjectDisplacement(string dof, Func<IEnumerable<double>, double> selector, Func<ResultCase, GlobalDOF, double> func)
		{
			var degree = ParseDOF(dof);
			var seq = GetResults().Select(r => func(r, degree));
			return ExternalDisp(selector(seq), degree);
		}

		private double CaseDisplacement(string dof, string resultCase, Func<ResultCase, GlobalDOF, double> func)
		{
			var degree = ParseDOF(dof);
			var c = GetResultCase(resultCase);
			return c == null ? throw new ArgumentException(CouldntFind(resultCase)) : ExternalDisp(func(c, degree), degree);
		}

		private double ProjNodeResult(string dof, string node, bool wantMax,
			Func<NodeResult, GlobalDOF, double> func, Func<double, GlobalDOF, double> conv)
		{
			var degree = ParseDOF(dof);

			var n = FindNode(node);
			if (n == null)
				throw new ArgumentException(CouldntFind(node));

			// Cases without a result for this node are skipped; if no case has one, an exception
			// is thrown.
			var seq = GetResults().Select(x => x.NodeResults.FirstOrDefault(xx => xx.NodeName == n.Name)).Where(x => x != null);
			if (!seq.Any())
				throw new InvalidOperationException("No results found for '" + node + "'");

			var ns = seq.Select(x => func(x, degree));
			var res = wantMax ? ns.Max() : ns.Min();

			return conv(res, degree);
		}

		private NodeResult GetResult(string resultCase, string node)
		{
			var n = FindNode(node);
			if (n == null)
				throw new ArgumentException(CouldntFind(node));

			var c = GetResultCase(resultCase);
			if (c == null)
				throw new ArgumentException(CouldntFind(resultCase));

			var res = c.NodeResults.FirstOrDefault(xx => xx.NodeName == n.Name);
			return res ?? throw new InvalidOperationException("No results found for '" + node + "'");
		}

		/// <summary>
		/// Throws instead of returning a message because callers return a double; Evaluate shows
		/// the message.
		/// </summary>
		private GlobalDOF ParseDOF(string dofName)
		{
			var dof = DegreesOfFreedom.Parse(dofName);
			if (dof == null)
			{
				var s = Print(DegreesOfFreedom.DOFs.Select(d => d.ToString()));
				throw new ArgumentException("Unrecognized degree of freedom '" + dofName + "'. Please enter one of the following: " + s + ".");
			}

			return dof.Value;
		}

		private ResultCase GetResultCase(string name)
			=> GetResults().MatchOneOrDefault(c => c.FullName == name);

		/// <summary>
		/// Throws when results are null or empty, so every query below works on at least one case.
		/// </summary>
		private IEnumerable<ResultCase> GetResults()
		{
			CheckCancel();

			var rs = VA.Controller.Project.Results;
			if (rs == null || !rs.Any())
				throw new InvalidOperationException("No results are available.");

			return rs;
		}

		/// <summary>
		/// Converts from internal units to current units using the DOF's displacement unit;
		/// ExternalReac uses the reaction unit.
		/// </summary>
		private double ExternalDisp(double disp, GlobalDOF dof)
			=> Unit.ConvertToCurrent(disp, dof.DisplacementUnit());

		private double ExternalReac(double disp, GlobalDOF dof)
			=> Unit.ConvertToCurrent(disp, dof.ReactionUnit());

		#endregion

		#region === Design ===

		/// <summary>
		/// Design, grouping and meshing reuse the analysis polling, each with its own info property
		/// and success test.
		/// </summary>
		public Task<string> Design() => Analyze(() => Project.DesignInfo, () => Project.Design.HaveMemberChecks || Project.Design.HavePlateChecks);

		public Task<string> DesignGrouping() => Analyze(() => Project.AGMembersInfo, () => Project.Design.DesignGroups?.Any() == true);

		public Task<string> DesignMeshing() => Analyze(() => Project.AGPlatesInfo, () => Project.Design.DesignMeshes?.Any() == true);

		/// <summary>
		/// Lookup order is members, plates, groups, meshes; the first name match decides the
		/// result.
		/// </summary>
		public double Unity(string element)
		{
			CheckCancel();

			var d = Project.Design;

			var mem = Find(element, d.DesignMembers);
			if (mem != null)
				return mem.Check?.WorstUnity ?? double.NaN;

			var pl = Find(element, d.DesignPlates);
			if (pl != null)
				return pl.Check?.WorstUnity ?? double.NaN;

			var group = Find(element, d.DesignGroups);
			// A group needs at least one member and checks on all of them; it returns the worst
			// value, so 0.4 and 0.9 give 0.9. Otherwise the lookup falls through.
			if (group != null && group.Any() && group.All(m => m.Check != null))
				return group.Max(m => m.Check.WorstUnity);

			var mesh = Find(element, d.DesignMeshes);
			if (mesh != null && mesh.Any() && mesh.All(m => m.Check != null))
				return mesh.Max(m => m.Check.WorstUnity);

			// NaN covers unknown names and groups or meshes whose checks are incomplete.
			return double.NaN;
		}

		#region === Grouping ===

		public List<string> DesignGroups() => List(Project.Design.DesignGroups);

		public string FindGroup(string member)
		{
			CheckCancel();

			var m = FindMember(member);
			// Null when the member belongs to no group.
			return m == null ? CouldntFind(member) : Project.Design.FindGroup(m)?.Name;
		}

		public string ModifyDesignGroup(string group, string parameter, string value)
			=> ModifyDesignGroup(group, null, parameter, value);

		public string ModifyDesignGroup(string group, string category, string parameter, string value)
		{
			CheckCancel();

			var dg = Find(group, Project.Design.DesignGroups);
			if (dg == null)
				return CouldntFind(group);

			// Editable wrapper whose property changes build a template the controller can apply.
			var ui = new UIDesignGroup(dg, Project.LoadManager.LiveLoadReductions);

			var err = ModifyDesign(ui, category, parameter, value);
			if (err != null) return err;

			return ModifyGroup(dg, ui.Template, VA.Controller.ModifyDesignGroups);
		}

		#endregion

		#region === Meshing

		public List<string> DesignMeshes() => List(Project.Design.DesignMeshes);

		public string FindMesh(string plate)
		{
			CheckCancel();

			var p = Find(plate, Project.Design.DesignPlates);
			return p == null ? CouldntFind(plate) : Project.Design.FindMesh(p)?.Name;
		}

		public string ModifyDesignMesh(string mesh, string parameter, string value)
			=> ModifyDesignMesh(mesh, null, parameter, value);

		public string ModifyDesignMesh(string mesh, string category, string parameter, string value)
		{
			CheckCancel();

			var m = Find(mesh, Project.Design.DesignMeshes);
			if (m == null)
				return CouldntFind(mesh);

			var ui = new UIDesignMesh(m);

			var err = ModifyDesign(ui, category, parameter, value);
			if (err != null) return err;

			return ModifyGroup(m, ui.Template, VA.Controller.ModifyDesignMeshes);
		}

		#endregion

		#region Design Utilities

		/// <summary>
		/// A null template means the edits produced nothing to apply.
		/// </summary>
		private static string ModifyGroup<T>(T original, T template, Func<ModificationSet<T>, bool> mod) where T : BaseData
		{
			if (template != null)
			{
				return !mod(ModificationSet.Create(original, template)) ? "Modification Failed" : "Modified " + original.Name;
			}

			return "No change made.";
		}

		private static string ModifyDesign(UIObject ui, string category, string parameter, string value)
		{
			// Keeps visible properties whose display name equals the parameter after trimming,
			// compared case-sensitively; a null category matches any category.
			var props = ui.BrowsableProperties().Where(p => p.IsVisible && (category == null || p.Category == category) && SameTrimmed(p.DisplayName, parameter)).ToList();

			if (!props.Any())
				return CouldntFind(parameter);

			// Every matching property is set. The first parse error is returned, and the caller
			// then applies nothing.
			foreach (var prop in props)
			{
				var v = FromString(prop, value, out var error);

				if (error != null)
					return error;

				prop.SetValue(v);
			}

			return null;

			bool SameTrimmed(string a, string b) => a?.Trim() == b?.Trim();
		}

		private static object FromString(IXRARIXPropertyInfo prop, string value, out string error)
		{
			error = null;

			// Enum values are looked up in the property's drop-down options using the text as key.
			if (prop.PropertyType.BaseType == typeof(Enum) || prop.PropertyType == typeof(Enum))
				return prop.DropDownOptions[value];

			if (prop.HasUnits)
			{
				// Unit-bearing values are parsed by the property; an empty error string is
				// normalised to null.
				var u = prop.Parse(value, out error);
				if (!string.IsNullOrEmpty(error))
					return null;

				error = null;
				return u;
			}

			if (prop.PropertyType == typeof(int))
			{
				// Parsed as a double and truncated toward zero, so "7.9" becomes 7, then checked
				// against IntRange when one is given.
				if (!double.TryParse(value, out var u))
				{
					error = "Unrecognized integer";
					return null;
				}

				var i = (int)u;
				var r = prop.IntRange;
				if (r != null)
				{
					if (i > r.Maximum)
					{
						error = string.Format("Integer cannot be greater than {0}", r.Maximum);
						return null;
					}

					if (i < r.Minimum)
					{
						error = string.Format("Integer cannot be less than {0}", r.Minimum);
						return null;
					}
				}

				return i;
			}

			if (prop.PropertyType == typeof(bool))
			{
				// Accepts yes or no in any letter case; anything else goes to bool.Parse, which
				// accepts true or false in any case and throws on other text.
				if (sEqual(value, "yes")) return true;
				if (sEqual(value, "no")) return false;

				return bool.Parse(value);
			}

			// Other property types receive the raw string.
			return value;
		}

		#endregion

		#endregion

		#region === Report Writer ===

		public string AddTable(string title)
		{
			CheckCancel();

			// Titles match case-insensitively against the available tables.
			var table = VA.Controller.ActiveTextReport.AvailableTables.FirstOrDefault(t => string.Equals(t.Title, title, StringComparison.InvariantCultureIgnoreCase));
			if (table == null)
				return CouldntFind(title);

			// A table with the same title already in the report is removed first, so it appears
			// only once after the add.
			var old = VA.Controller.ActiveTextReport.IncludedTables.FirstOrDefault(t => t.Title == table.Title);
			if (old != null)
				VA.Controller.ActiveReportRemoveTable(old);

			return !VA.Controller.ActiveReportAddTable(table, -1) ? "Failed to add " + title + " to report." : title + " added to report.";
		}

		public string ExportReport(string path)
		{
			CheckCancel();
			// The UI writes the report to the given path and supplies the message.
			return mUI.ExportReport(path);
		}

		#endregion

		#region === Utilities ===

		/// <summary>
		/// Converts from the current large length unit to internal units; Conv does the same for
		/// any unit.
		/// </summary>
		private static double ConvLL(double a) => Conv(ETUnit.LENGTH_LARGE_UNIT, a);
		private static double Conv(ETUnit u, double a) => Unit.ToInternal(u, a);

		private static bool SameName(BaseData a, string b) => sEqual(a.Name, b);

		private static bool sEqual(string a, string b) => string.Equals(a, b, StringComparison.InvariantCultureIgnoreCase);

		private static Node FindNode(string name) => Find(name, Project.Model.Nodes);
		private static Vertex FindVertex(string name) => Find(name, Project.Model.Vertices);

		/// <summary>
		/// Returns the first item whose name matches case-insensitively, or null.
		/// </summary>
		private static T Find<T>(string name, IEnumerable<T> items) where T : BaseData => items.FirstOrDefault(x => SameName(x, name));

		private static List<string> List(IReadOnlyList<BaseData> items) => items.Select(x => x.Name).ToList();

		private static string CouldntFind(string name) => "Could not find " + name + ".";

		/// <summary>
		/// On success, returns the name of the last item, taken as the one just added.
		/// </summary>
		private static string AddMessage<T>(bool added, IEnumerable<T> items) where T : BaseData => added ? items.Last().Name : "Add Failed";

		/// <summary>
		/// Throws OperationCanceledException once cancellation is requested; this is a no-op
		/// outside Evaluate.
		/// </summary>
		private void CheckCancel() => mCancel?.Token.ThrowIfCancellationRequested();

		/// <summary>
		/// Read afresh on every access, so commands always see the controller's current project.
		/// </summary>
		private static IReadOnlyVAProject Project => VA.Controller.Project;

		#endregion

	}

}
