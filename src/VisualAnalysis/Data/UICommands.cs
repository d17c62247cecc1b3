/*
 * Declares every command of the program once, as a static field built by Make from its field name,
 * menu text, tool tip and optional key gestures. The field name is also the command's name through
 * nameof, so renaming a field renames the command, and MainWindow.xaml must be changed to match.
 * No two commands here share a key gesture, so a new gesture has to be checked against all of
 * them.
 */
using System.Windows.Input;
using IXRARIX.UI.Utilities;

namespace IXRARIX.VisualAnalysis.Data
{
    /// <summary>
    /// The program's commands. Each is a <see cref="FullCommand"/> (text, tool tip and key gestures);
    /// MainWindow.xaml binds every one of them to its On* handler and Can* predicate, so the ribbon,
    /// the views' context menus and the status bar links run them by routing to the main window.
    /// </summary>
    /// <remarks>
    /// The handlers live in the MainWindow partials. MouseLocationChanged and OpenRecent take a string
    /// parameter (the mouse location text, the recent file's path).
    /// </remarks>
    public static class UICommands
    {
        /// <summary>
        /// Make passes typeof(UICommands) as the owner type with the name, and hands the gestures
        /// straight on; a command given no gesture has no keyboard shortcut.
        /// </summary>
        static FullCommand Make(string name, string text, string toolTip, params InputGesture[] gestures)
        {
            return new FullCommand(text, name, typeof(UICommands), toolTip, gestures);
        }

        /// <summary>
        /// Ctrl+N, Ctrl+O and Ctrl+S follow the common file shortcuts; among the file commands only
        /// these and Print have gestures.
        /// </summary>
        public static readonly FullCommand NewProject = Make(nameof(NewProject), "New", "Start a new project.", new KeyGesture(Key.N, ModifierKeys.Control));
        public static readonly FullCommand OpenProject = Make(nameof(OpenProject), "Open...", "Open a project file (.vap).", new KeyGesture(Key.O, ModifierKeys.Control));
        public static readonly FullCommand OpenRecent = Make(nameof(OpenRecent), "Open Recent", "Open a recently used project.");
        public static readonly FullCommand OpenExample = Make(nameof(OpenExample), "Open Example...", "Open one of the example projects.");
        public static readonly FullCommand SaveProject = Make(nameof(SaveProject), "Save", "Save the project.", new KeyGesture(Key.S, ModifierKeys.Control));
        public static readonly FullCommand SaveProjectAs = Make(nameof(SaveProjectAs), "Save As...", "Save the project under a new name.");
        /// <summary>
        /// CloseProject, SaveProjectAs and MergeVAP have no gesture and are reached from the ribbon
        /// or a menu.
        /// </summary>
        public static readonly FullCommand CloseProject = Make(nameof(CloseProject), "Close", "Close the project.");
        public static readonly FullCommand MergeVAP = Make(nameof(MergeVAP), "Merge Project...", "Merge another project file into this one.");
        /// <summary>
        /// Print takes Ctrl+P; Print Preview and Page Setup have no shortcut.
        /// </summary>
        public static readonly FullCommand Print = Make(nameof(Print), "Print...", "Print the current view or report.", new KeyGesture(Key.P, ModifierKeys.Control));
        public static readonly FullCommand PrintPreview = Make(nameof(PrintPreview), "Print Preview", "Preview the printout of the current view.");
        public static readonly FullCommand PageSetup = Make(nameof(PageSetup), "Page Setup...", "Choose the printer, paper and margins.");
        public static readonly FullCommand Preferences = Make(nameof(Preferences), "Preferences...", "Change the program preferences.");
        /// <summary>
        /// Exit's Alt+F4 is the only gesture in this class that uses Alt; every other modified
        /// shortcut uses Ctrl or Shift.
        /// </summary>
        public static readonly FullCommand ExitApplication = Make(nameof(ExitApplication), "Exit", "Close the program.", new KeyGesture(Key.F4, ModifierKeys.Alt));
        /// <summary>
        /// None of the exchange commands from here through ClipboardExchangeImport has a key
        /// gesture.
        /// </summary>
        public static readonly FullCommand ImportDXFDWG = Make(nameof(ImportDXFDWG), "Import DXF/DWG...", "Import the geometry of a DXF or DWG drawing.");
        public static readonly FullCommand ImportSDNF = Make(nameof(ImportSDNF), "Import SDNF...", "Import a Steel Detailing Neutral File.");
        public static readonly FullCommand ImportCFS = Make(nameof(ImportCFS), "Import CFS Library...", "Import a cold-formed steel shape library.");
        public static readonly FullCommand ImportRevit = Make(nameof(ImportRevit), "Import Revit...", "Import a model exchanged with Revit.");
        public static readonly FullCommand ExportDXFDWG = Make(nameof(ExportDXFDWG), "Export DXF/DWG...", "Export the model to a DXF or DWG drawing.");
        public static readonly FullCommand ExportSDNF = Make(nameof(ExportSDNF), "Export SDNF...", "Export the model to a Steel Detailing Neutral File.");
        public static readonly FullCommand ExportRevit = Make(nameof(ExportRevit), "Export Revit...", "Export the model for Revit.");
        public static readonly FullCommand ExportSketchUp = Make(nameof(ExportSketchUp), "Export SketchUp...", "Export the model for SketchUp.");
        public static readonly FullCommand ExportToQuickFooting = Make(nameof(ExportToQuickFooting), "Export to QuickFooting", "Send the selected foundation to QuickFooting.");
        /// <summary>
        /// The text exchange pair is separate from Copy and Paste below: these move the model as
        /// tab-delimited text, while Copy puts the view image or the report text on the clipboard.
        /// </summary>
        public static readonly FullCommand ClipboardExchangeExport = Make(nameof(ClipboardExchangeExport), "Copy Model as Text", "Copy the model as tab-delimited text to the clipboard.");
        public static readonly FullCommand ClipboardExchangeImport = Make(nameof(ClipboardExchangeImport), "Paste Model from Text", "Add the model held as text on the clipboard.");
        /// <summary>
        /// Undo and Redo take Ctrl+Z and Ctrl+Y; Redo has no second gesture.
        /// </summary>
        public static readonly FullCommand Undo = Make(nameof(Undo), "Undo", "Undo the last change.", new KeyGesture(Key.Z, ModifierKeys.Control));
        public static readonly FullCommand Redo = Make(nameof(Redo), "Redo", "Redo the last undone change.", new KeyGesture(Key.Y, ModifierKeys.Control));
        public static readonly FullCommand Copy = Make(nameof(Copy), "Copy", "Copy the view image or the report text to the clipboard.", new KeyGesture(Key.C, ModifierKeys.Control));
        /// <summary>
        /// Ctrl+V serves both targets, the report and the selection, through this one command.
        /// </summary>
        public static readonly FullCommand Paste = Make(nameof(Paste), "Paste", "Paste into the report, or paste the clipboard onto the selection.", new KeyGesture(Key.V, ModifierKeys.Control));
        /// <summary>
        /// Delete and Rename (F2) use ModifierKeys.None; WPF's KeyGesture rejects that for letter
        /// and digit keys, so a bare-letter shortcut here would throw when the class is first used.
        /// </summary>
        public static readonly FullCommand Delete = Make(nameof(Delete), "Delete", "Delete the selected items.", new KeyGesture(Key.Delete, ModifierKeys.None));
        public static readonly FullCommand Find = Make(nameof(Find), "Find...", "Find items by name or value.", new KeyGesture(Key.F, ModifierKeys.Control));
        public static readonly FullCommand Rename = Make(nameof(Rename), "Rename...", "Rename the selected items.", new KeyGesture(Key.F2, ModifierKeys.None));
        /// <summary>
        /// The Ctrl+letter shortcuts taken in this class are N, O, S, P, Z, Y, C, V, F, I, B, M, R
        /// and L.
        /// </summary>
        public static readonly FullCommand InvertSelection = Make(nameof(InvertSelection), "Invert Selection", "Select what is not selected, and unselect what is.", new KeyGesture(Key.I, ModifierKeys.Control));
        /// <summary>
        /// Ctrl+Home fits the whole model.
        /// </summary>
        public static readonly FullCommand ZoomToFit = Make(nameof(ZoomToFit), "Zoom to Fit", "Zoom to show the whole model.", new KeyGesture(Key.Home, ModifierKeys.Control));
        /// <summary>
        /// ZoomIn and ZoomOut each have two gestures, the numeric keypad key (Add, Subtract) and
        /// the main keyboard key (OemPlus, OemMinus), so Ctrl with either plus or minus key works.
        /// </summary>
        public static readonly FullCommand ZoomIn = Make(nameof(ZoomIn), "Zoom In", "Zoom in on the view.", new KeyGesture(Key.Add, ModifierKeys.Control), new KeyGesture(Key.OemPlus, ModifierKeys.Control));
        public static readonly FullCommand ZoomOut = Make(nameof(ZoomOut), "Zoom Out", "Zoom out of the view.", new KeyGesture(Key.Subtract, ModifierKeys.Control), new KeyGesture(Key.OemMinus, ModifierKeys.Control));
        public static readonly FullCommand ZoomArea = Make(nameof(ZoomArea), "Zoom Box", "Drag a box to zoom to.", new KeyGesture(Key.B, ModifierKeys.Control));
        /// <summary>
        /// Shift with an arrow pans, while Ctrl with an arrow rotates below; each pan direction is
        /// its own command with one gesture.
        /// </summary>
        public static readonly FullCommand PanLeft = Make(nameof(PanLeft), "Pan Left", "Pan the view left.", new KeyGesture(Key.Left, ModifierKeys.Shift));
        public static readonly FullCommand PanRight = Make(nameof(PanRight), "Pan Right", "Pan the view right.", new KeyGesture(Key.Right, ModifierKeys.Shift));
        public static readonly FullCommand PanUp = Make(nameof(PanUp), "Pan Up", "Pan the view up.", new KeyGesture(Key.Up, ModifierKeys.Shift));
        public static readonly FullCommand PanDown = Make(nameof(PanDown), "Pan Down", "Pan the view down.", new KeyGesture(Key.Down, ModifierKeys.Shift));
        /// <summary>
        /// Each rotate command takes both arrows of its axis, Ctrl+Up and Ctrl+Down for the
        /// horizontal, Ctrl+Left and Ctrl+Right for the vertical, and both keys run the same
        /// command.
        /// </summary>
        public static readonly FullCommand RotateAboutHoriz = Make(nameof(RotateAboutHoriz), "Rotate About Horizontal", "Rotate the view about the screen's horizontal axis.", new KeyGesture(Key.Up, ModifierKeys.Control), new KeyGesture(Key.Down, ModifierKeys.Control));
        public static readonly FullCommand RotateAboutVert = Make(nameof(RotateAboutVert), "Rotate About Vertical", "Rotate the view about the screen's vertical axis.", new KeyGesture(Key.Left, ModifierKeys.Control), new KeyGesture(Key.Right, ModifierKeys.Control));
        /// <summary>
        /// ResetRotationPoint, the cut view commands and the mode toggles that follow have no
        /// gestures.
        /// </summary>
        public static readonly FullCommand ResetRotationPoint = Make(nameof(ResetRotationPoint), "Reset Rotation Point", "Rotate the view about the centre of the visible model again.");
        public static readonly FullCommand ToggleCutViews = Make(nameof(ToggleCutViews), "Toggle Cut Views", "Turn the cut views on or off.");
        public static readonly FullCommand CutViewFromSelected = Make(nameof(CutViewFromSelected), "Cut View from Selection", "Make a cut view that holds the selected items.");
        /// <summary>
        /// PictureViewMode and HighlightMode switch a view mode on or off rather than run a
        /// one-shot action.
        /// </summary>
        public static readonly FullCommand PictureViewMode = Make(nameof(PictureViewMode), "Picture View", "Draw members and plates as solids (on) or as lines (off).");
        public static readonly FullCommand HighlightMode = Make(nameof(HighlightMode), "Highlight", "Highlight the selection and fade the rest.");
        /// <summary>
        /// ToggleFindTool has no shortcut; Ctrl+F belongs to the Find command.
        /// </summary>
        public static readonly FullCommand ToggleProjectManager = Make(nameof(ToggleProjectManager), "Project Manager", "Show or hide the Project Manager.");
        public static readonly FullCommand ToggleFindTool = Make(nameof(ToggleFindTool), "Find Tool", "Show or hide the Find Tool.");
        public static readonly FullCommand ChangeUnits = Make(nameof(ChangeUnits), "Units...", "Change the units shown.");
        /// <summary>
        /// IncreasePrecision only adds a decimal place and wraps to the fewest, so no decrease
        /// command exists.
        /// </summary>
        public static readonly FullCommand IncreasePrecision = Make(nameof(IncreasePrecision), "Precision", "Show one more decimal place (cycles back to the fewest).");
        public static readonly FullCommand GridManager = Make(nameof(GridManager), "Grids", "Add or remove drawing grids.");
        /// <summary>
        /// MouseLocationChanged carries the status bar text rather than a user action, and has no
        /// gesture.
        /// </summary>
        public static readonly FullCommand MouseLocationChanged = Make(nameof(MouseLocationChanged), "Mouse Location", "Shows the mouse location in the status bar.");
        public static readonly FullCommand ShowBackgroundProgress = Make(nameof(ShowBackgroundProgress), "Show Progress", "Show the progress of the analysis and design running in the background.");
        /// <summary>
        /// The Draw commands choose what a drag in the model view does, and DrawNothing returns
        /// dragging to box selection; none of them has a gesture.
        /// </summary>
        public static readonly FullCommand DrawMembers = Make(nameof(DrawMembers), "Members", "Drag in the model view to draw members.");
        public static readonly FullCommand DrawCables = Make(nameof(DrawCables), "Cables", "Drag in the model view to draw cables.");
        public static readonly FullCommand DrawPlates = Make(nameof(DrawPlates), "Plates", "Drag in the model view to draw plates.");
        public static readonly FullCommand DrawAreas = Make(nameof(DrawAreas), "Areas", "Drag in the model view to draw areas.");
        public static readonly FullCommand DrawNothing = Make(nameof(DrawNothing), "Select", "Dragging in the model view draws a selection box.");
        /// <summary>
        /// CreateNodes and CreateMembers work from typed coordinates or nodes, so they need no drag
        /// in the view.
        /// </summary>
        public static readonly FullCommand CreateNodes = Make(nameof(CreateNodes), "Create Nodes...", "Create nodes at given coordinates.");
        public static readonly FullCommand CreateMembers = Make(nameof(CreateMembers), "Create Members...", "Create members between nodes or coordinates.");
        /// <summary>
        /// These area commands act on the current selection and have no gestures.
        /// </summary>
        public static readonly FullCommand CreateAreaThroughSelected = Make(nameof(CreateAreaThroughSelected), "Area Through Selection", "Create an area through the selected items, which lie in a plane.");
        public static readonly FullCommand CreateAreasAutomatically = Make(nameof(CreateAreasAutomatically), "Create Areas Automatically", "Create areas in the closed outlines of members.");
        public static readonly FullCommand MergeSelectedAreas = Make(nameof(MergeSelectedAreas), "Merge Areas", "Merge the selected areas into one.");
        public static readonly FullCommand AddAreaSides = Make(nameof(AddAreaSides), "Add Area Sides", "Give the selected areas and embeds their sides.");
        public static readonly FullCommand InsertVertex = Make(nameof(InsertVertex), "Insert Vertex", "Insert a vertex in the selected area side.");
        public static readonly FullCommand AutomeshToPlate = Make(nameof(AutomeshToPlate), "Mesh to Plates", "Turn the areas' automatic mesh into plates.");
        /// <summary>
        /// Foundations and spring supports start from the selected supports or nodes, while
        /// SoilSpringGenerator starts from the plates.
        /// </summary>
        public static readonly FullCommand CreateFoundation = Make(nameof(CreateFoundation), "Create Foundation", "Put a foundation under the selected supports.");
        public static readonly FullCommand GenerateSpringSupports = Make(nameof(GenerateSpringSupports), "Spring Supports", "Generate spring supports at the selected nodes.");
        public static readonly FullCommand SoilSpringGenerator = Make(nameof(SoilSpringGenerator), "Soil Springs...", "Generate soil springs under the plates.");
        public static readonly FullCommand AdjustSpringStiffness = Make(nameof(AdjustSpringStiffness), "Spring Stiffness...", "Change the stiffness of the selected springs.");
        /// <summary>
        /// Move and Rotate are the only editing commands with shortcuts, Ctrl+M and Ctrl+R.
        /// </summary>
        public static readonly FullCommand Move = Make(nameof(Move), "Move...", "Move the selected items.", new KeyGesture(Key.M, ModifierKeys.Control));
        public static readonly FullCommand Rotate = Make(nameof(Rotate), "Rotate...", "Rotate the selected items.", new KeyGesture(Key.R, ModifierKeys.Control));
        /// <summary>
        /// From GenerateCopies through ConsolidateCloseNodes the commands reshape the selection or
        /// the model and have no gestures.
        /// </summary>
        public static readonly FullCommand GenerateCopies = Make(nameof(GenerateCopies), "Generate Copies...", "Copy the selected items in a pattern.");
        public static readonly FullCommand SplitMember = Make(nameof(SplitMember), "Split Members...", "Split members at nodes or points.");
        public static readonly FullCommand ExtendMembers = Make(nameof(ExtendMembers), "Extend Members...", "Extend or shorten members to other members.");
        public static readonly FullCommand TrimMember = Make(nameof(TrimMember), "Trim Members", "Trim the selected members where they cross others.");
        public static readonly FullCommand MergeMemberElements = Make(nameof(MergeMemberElements), "Merge Members", "Combine the selected members into one.");
        public static readonly FullCommand ReverseLocalAxes = Make(nameof(ReverseLocalAxes), "Reverse Local Axes", "Reverse the local axes of the selected members, plates and areas.");
        public static readonly FullCommand FormatPainter = Make(nameof(FormatPainter), "Format Painter", "Copy the properties of one member or design group onto others.");
        public static readonly FullCommand SplitPlate = Make(nameof(SplitPlate), "Split Plates...", "Split the selected plates into smaller plates.");
        public static readonly FullCommand SplitCable = Make(nameof(SplitCable), "Split Cable...", "Split the selected cable.");
        public static readonly FullCommand SnapNodes = Make(nameof(SnapNodes), "Snap Nodes to Area", "Snap the selected nodes onto an area.");
        /// <summary>
        /// ConsolidateCloseNodes merges vertices as well as nodes.
        /// </summary>
        public static readonly FullCommand ConsolidateCloseNodes = Make(nameof(ConsolidateCloseNodes), "Consolidate Nodes...", "Merge nodes and vertices that lie close together.");
        /// <summary>
        /// FixModelProblems works on what CheckModelForErrors found, so it follows a check.
        /// </summary>
        public static readonly FullCommand CheckModelForErrors = Make(nameof(CheckModelForErrors), "Check Model", "Check the model for errors and warnings.");
        public static readonly FullCommand FixModelProblems = Make(nameof(FixModelProblems), "Fix Model", "Fix the problems the model check found.");
        /// <summary>
        /// The manager commands edit case-level data, while EditLoadCase and ScaleLoads act on the
        /// case shown rather than on a selection.
        /// </summary>
        public static readonly FullCommand LoadCaseManager = Make(nameof(LoadCaseManager), "Load Cases", "Manage service cases, combinations and dynamic cases.");
        public static readonly FullCommand ResponseSpectrumManager = Make(nameof(ResponseSpectrumManager), "Response Spectra", "Manage the response spectra.");
        public static readonly FullCommand TruckManager = Make(nameof(TruckManager), "Trucks", "Manage the trucks of moving loads.");
        public static readonly FullCommand EditLoadCase = Make(nameof(EditLoadCase), "Edit Load Case", "Edit the load case shown.");
        public static readonly FullCommand LoadHelper = Make(nameof(LoadHelper), "Load Helper", "Work out dead, live and seismic loads.");
        /// <summary>
        /// Of the create-load commands only CreateNodeLoad has a shortcut, Ctrl+L; each loads
        /// selected objects of its own kind.
        /// </summary>
        public static readonly FullCommand CreateNodeLoad = Make(nameof(CreateNodeLoad), "Node Load", "Load the selected nodes.", new KeyGesture(Key.L, ModifierKeys.Control));
        public static readonly FullCommand CreateMemberLoad = Make(nameof(CreateMemberLoad), "Member Load", "Load the selected members.");
        public static readonly FullCommand CreatePlateLoad = Make(nameof(CreatePlateLoad), "Plate Load", "Load the selected plates.");
        public static readonly FullCommand CreateAreaLoad = Make(nameof(CreateAreaLoad), "Area Load", "Load the selected areas.");
        public static readonly FullCommand CreateAreaSideLoad = Make(nameof(CreateAreaSideLoad), "Area Side Load", "Load the selected area sides.");
        public static readonly FullCommand ScaleLoads = Make(nameof(ScaleLoads), "Scale Loads...", "Scale or increment the loads of the case shown.");
        /// <summary>
        /// Both copy-load commands start from the selected loads; the second copies only onto
        /// objects of the same kind.
        /// </summary>
        public static readonly FullCommand CopySelectedLoadsToOtherCases = Make(nameof(CopySelectedLoadsToOtherCases), "Copy Loads to Cases...", "Copy the selected loads to other load cases.");
        public static readonly FullCommand CopySelectedLoadsToOtherObjects = Make(nameof(CopySelectedLoadsToOtherObjects), "Copy Loads to Objects...", "Copy the selected loads to other objects of the same kind.");
        /// <summary>
        /// None of the result commands has a gesture; the graph commands take the selected node or
        /// members.
        /// </summary>
        public static readonly FullCommand ResultValidation = Make(nameof(ResultValidation), "Validate Results", "Check the results (statics and model checks).");
        public static readonly FullCommand AnimateResultsView = Make(nameof(AnimateResultsView), "Animate", "Animate the deflected shape.");
        public static readonly FullCommand CreateNodePlot = Make(nameof(CreateNodePlot), "Node Graph", "Graph the selected node's results over time.");
        public static readonly FullCommand CreateMemberPlot = Make(nameof(CreateMemberPlot), "Member Graph", "Graph the selected members' results along their length.");
        public static readonly FullCommand CreateInfluenceDiagram = Make(nameof(CreateInfluenceDiagram), "Influence Diagram", "Show the influence diagram of a moving load.");
        public static readonly FullCommand ShowPlateResultDiagrams = Make(nameof(ShowPlateResultDiagrams), "Plate Diagrams", "Graph plate results along a line.");
        /// <summary>
        /// Member design runs from group creation through optimizing one group or all of them to
        /// SyncMemberDesignChanges, which gives the model the chosen shapes.
        /// </summary>
        public static readonly FullCommand CreateMemberDG = Make(nameof(CreateMemberDG), "Create Design Group...", "Make a design group of the selected members.");
        public static readonly FullCommand GroupAllUngrouped = Make(nameof(GroupAllUngrouped), "Group Ungrouped", "Put every ungrouped member in a design group.");
        public static readonly FullCommand AddMemberToDG = Make(nameof(AddMemberToDG), "Add to Design Group...", "Add the selected members to a design group.");
        public static readonly FullCommand DesignMemberGroup = Make(nameof(DesignMemberGroup), "Optimize Group...", "Find the best shape for the selected design group.");
        public static readonly FullCommand QuickDesignAllMembers = Make(nameof(QuickDesignAllMembers), "Quick Design", "Optimize every design group.");
        public static readonly FullCommand SyncMemberDesignChanges = Make(nameof(SyncMemberDesignChanges), "Sync Design Changes", "Give the model the shapes the design chose.");
        /// <summary>
        /// The design mesh commands do for plates what the group commands above do for members.
        /// </summary>
        public static readonly FullCommand CreatePlateDM = Make(nameof(CreatePlateDM), "Create Design Mesh...", "Make a design mesh of the selected plates.");
        public static readonly FullCommand AddPlateToDM = Make(nameof(AddPlateToDM), "Add to Design Mesh...", "Add the selected plates to a design mesh.");
        public static readonly FullCommand DesignPlateMesh = Make(nameof(DesignPlateMesh), "Optimize Slab Rebar...", "Find the rebar of the selected design mesh.");
        /// <summary>
        /// The connection group commands follow the same create, add and design pattern for
        /// connections.
        /// </summary>
        public static readonly FullCommand CreateConnectionDG = Make(nameof(CreateConnectionDG), "Create Connection Group...", "Make a connection group of the selected connections.");
        public static readonly FullCommand AddConnectionToDG = Make(nameof(AddConnectionToDG), "Add to Connection Group...", "Add the selected connections to a connection group.");
        public static readonly FullCommand DesignWithVAConnect = Make(nameof(DesignWithVAConnect), "Design Connections", "Design the connection group in the connection program.");
        public static readonly FullCommand RemoveFromDesignGroup = Make(nameof(RemoveFromDesignGroup), "Remove from Group", "Take the selection out of its design groups.");
        public static readonly FullCommand DesignFoundation = Make(nameof(DesignFoundation), "Design Foundations", "Design the foundations.");
        /// <summary>
        /// The report commands have no gestures.
        /// </summary>
        public static readonly FullCommand ReportWizard = Make(nameof(ReportWizard), "New Report", "Start a new report.");
        public static readonly FullCommand ReportSelectedItems = Make(nameof(ReportSelectedItems), "Report Selection", "Report on the selected items.");
        public static readonly FullCommand CreateGraphicReport = Make(nameof(CreateGraphicReport), "Graphic Report", "Put an image of the view into a report.");
        /// <summary>
        /// F1 for Help and F2 for Rename are the only function keys bound with no modifier.
        /// </summary>
        public static readonly FullCommand Help = Make(nameof(Help), "Help", "Open the help.", new KeyGesture(Key.F1, ModifierKeys.None));
        public static readonly FullCommand HelpForMouse = Make(nameof(HelpForMouse), "Mouse & Keyboard Help", "The mouse and keyboard commands of the views.");
        /// <summary>
        /// The remaining help and information commands have no gestures.
        /// </summary>
        public static readonly FullCommand FAQ = Make(nameof(FAQ), "FAQ", "Open the frequently asked questions.");
        public static readonly FullCommand ViewTraining = Make(nameof(ViewTraining), "Training", "Open the training videos.");
        public static readonly FullCommand TechnicalSupport = Make(nameof(TechnicalSupport), "Technical Support", "Contact technical support.");
        public static readonly FullCommand SoftwareLicense = Make(nameof(SoftwareLicense), "License...", "Show the license information.");
        public static readonly FullCommand OpenCustomData = Make(nameof(OpenCustomData), "Custom Data Folder", "Open the folder of your custom data.");
        public static readonly FullCommand AboutVA = Make(nameof(AboutVA), "About", "Version and copyright.");
    }
}
