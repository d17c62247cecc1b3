/*
 * Builds the grouped list of creation commands for a tree view: UICreator fills eight
 * UICreateGroup objects with UICreateItem entries, and each item later opens the dialog that does
 * the creating. The constructor adds seven fixed single-item commands and the built-in plate
 * meshes, then each generator mesh whose structure-type flag matches the open project and whose
 * title lookup succeeds, filed by its mesh category. Several static tables line up by position
 * (names, tips, cursors) or by key order (group titles), so adding or reordering an entry means
 * editing them together. Items work out their display name, icon, tooltip picture and action on
 * demand from the current project and the shared StandardGenerater instance.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Collections.Generic;
using System.Linq;
using System;
using System.Windows.Media;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;
using IXRARIX.Data.UI;
using IXRARIX.VisualAnalysis.Dialogs;
using IXRARIX.VisualAnalysis.Management;
using VA = IXRARIX.VisualAnalysis.Management.VA;



namespace IXRARIX.VisualAnalysis
    {
    /// <summary>
    /// Owns the eight groups and the static lookup tables; a new instance must be built after a
    /// project opens to get any content.
    /// </summary>
    public class UICreator
            {
            /// <summary>
            /// Stays empty when no project is open, because the constructor returns before any
            /// group is added.
            /// </summary>
            private List<UICreateGroup> mCreateGroups;

            /// <summary>
            /// Shared by every instance and filled only on the first constructor call; entry k is
            /// the cursor for the k-th key of SingleItemNames.
            /// </summary>
            public static Cursor[] SingleItemCursors;

            /// <summary>
            /// The keys are both the visible item names and the lookup keys Create uses to choose a
            /// dialog, so renaming one key changes both; their order also pairs them with
            /// SingleItemTips and SingleItemCursors.
            /// </summary>
            public static Dictionary<string, ETSingleItem> SingleItemNames = new Dictionary<string, ETSingleItem>()
                {
        { "Add Nodes, Singly", ETSingleItem.SINGLE_NODE },
        { "Locate Multiple Nodes", ETSingleItem.MULTIPLE_NODES },
        { "Add Members", ETSingleItem.SINGLE_MEMBER },
        { "Add a Plate", ETSingleItem.SINGLE_PLATE },
        { "Add a Cable", ETSingleItem.SINGLE_CABLE },
        { "Add Spring Supports", ETSingleItem.SINGLE_SPRING},
        {"Generate Soil Springs", ETSingleItem.SOIL_SPRINGS}
                };
            /// <summary>
            /// Parallel to SingleItemNames by position: the constructor passes SingleItemTips[i]
            /// with the i-th name, so all three tables must keep seven entries in the same order.
            /// </summary>
            private string[] SingleItemTips =
                {
                "Creates nodes one a a time, with optional support and mass.\n\n" +
                "(FYI: Nodes are also created automatically when you sketch, copy, or otherwise generate elements!)",
                
                "Create new nodes at locations you specify in list format or paste from the clipboard.\n" +
                "Optional control over names.",
                
                "Add members one at a time, by coordinates or existing nodes, or by length and orientation angle.\n" +
                "Similar to sketching graphically.",
                
                "Add a plate element from existing nodes. Useful for creating a large element before splitting into a mesh.",
                
                "Creates a cable between two previously selected nodes.",
                
                "Create identical spring supports at all previously selected nodes.",
                
                "Locate compression-only supports under a plate mesh, where stiffness is a function of plate areas.\n" +
                "Pre-select the plates."
                };
            /// <summary>
            /// Gives the group each generator mesh category belongs to; all eight categories
            /// handled in the constructor's switch have an entry, so UserItems[type] does not throw
            /// there.
            /// </summary>
            public static Dictionary<StandardGenerater.ETMeshCategory, ETGroup> UserItems = new Dictionary<StandardGenerater.ETMeshCategory, ETGroup>()
                {
        { StandardGenerater.ETMeshCategory.FLOOR_CATEGORY, ETGroup.FLOORS_AND_BEAMS },
        { StandardGenerater.ETMeshCategory.FOOTING_CATEGORY, ETGroup.FOOTINGS },
        { StandardGenerater.ETMeshCategory.FRAME_CATEGORY, ETGroup.FRAMES },
        { StandardGenerater.ETMeshCategory.GENERAL_CATEGORY, ETGroup.MODEL_OBJECTS },
        { StandardGenerater.ETMeshCategory.ROOF_SYSTEM_CATEGORY, ETGroup.ROOF_SYSTEMS },
        { StandardGenerater.ETMeshCategory.TANK_CATEGORY, ETGroup.PLATES_AND_TANKS },
        { StandardGenerater.ETMeshCategory.TRUSS_CATEGORY, ETGroup.TRUSSES },
        { StandardGenerater.ETMeshCategory.WALL_CATEGORY, ETGroup.WALLS },
                };
            /// <summary>
            /// The first eight keys are group titles read by position in the constructor; the last
            /// seven reuse the single-item names so ImageOffset returns the model-objects icon for
            /// them. Static initializers run in textual order, so SingleItemNames must stay
            /// declared above this field or it would still be null here, and a single-item name
            /// equal to a group title would make the initializer throw on the duplicate key.
            /// </summary>
            private static Dictionary<string, ETGroup> GroupNames =
                new Dictionary<string, ETGroup>()
                {
        { "Add Model Objects", ETGroup.MODEL_OBJECTS },
        { "Trusses", ETGroup.TRUSSES },
        { "Frames", ETGroup.FRAMES },
        { "Plates & Tanks", ETGroup.PLATES_AND_TANKS},
        { "Floors & Beams", ETGroup.FLOORS_AND_BEAMS },
        { "Walls", ETGroup.WALLS },
        { "Footings", ETGroup.FOOTINGS },
        { "Roof Systems", ETGroup.ROOF_SYSTEMS },
        { SingleItemNames.Keys.ToList()[0], ETGroup.MODEL_OBJECTS },
        { SingleItemNames.Keys.ToList()[1], ETGroup.MODEL_OBJECTS },
        { SingleItemNames.Keys.ToList()[2], ETGroup.MODEL_OBJECTS },
        { SingleItemNames.Keys.ToList()[3], ETGroup.MODEL_OBJECTS },
        { SingleItemNames.Keys.ToList()[4], ETGroup.MODEL_OBJECTS },
        { SingleItemNames.Keys.ToList()[5], ETGroup.MODEL_OBJECTS},
        { SingleItemNames.Keys.ToList()[6], ETGroup.MODEL_OBJECTS} 
                };

            /// <summary>
            /// One field per group, so mesh items can be filed directly; they reach CreateGroups
            /// only at the end of a successful constructor run.
            /// </summary>
            private UICreateGroup modelObjects;
            private UICreateGroup trusses;
            private UICreateGroup frames;
            private UICreateGroup platesTanks;
            private UICreateGroup floorsBeams;
            private UICreateGroup walls;
            private UICreateGroup footings;
            private UICreateGroup roofs;

            /// <summary>
            /// Used as item names here and as case labels in ToolTipImage and Create, which keeps
            /// the three places matched.
            /// </summary>
            public const string QuadrilateralMeshName = "Quadrilateral Mesh";
            public const string CircularDiskMeshName = "Circular Disk Mesh";
            public const string CylindricalMeshName = "Cylindrical Mesh";

            public UICreator(Window owner)
                {
                mCreateGroups = new List<UICreateGroup>();
                // Index k takes the k-th GroupNames key as enumerated, relying on the keys coming
                // back in the order they are listed; true starts the group expanded, as for plates
                // and tanks.
                modelObjects = new UICreateGroup(GroupNames.Keys.ToList()[0], true);
                trusses = new UICreateGroup(GroupNames.Keys.ToList()[1]);
                frames = new UICreateGroup(GroupNames.Keys.ToList()[2]);
                platesTanks = new UICreateGroup(GroupNames.Keys.ToList()[3], true);
                floorsBeams = new UICreateGroup(GroupNames.Keys.ToList()[4]);
                walls = new UICreateGroup(GroupNames.Keys.ToList()[5]);
                footings = new UICreateGroup(GroupNames.Keys.ToList()[6]);
                roofs = new UICreateGroup(GroupNames.Keys.ToList()[7]);

                // The cursor array is built once; later instances reuse it, so two node items and
                // two spring items share the same cursor objects.
                if (SingleItemCursors == null)
                    SingleItemCursors = new Cursor[]
                        {
                            SmartCursors.Get("NodeCursor"),
                            SmartCursors.Get("NodeCursor"),
                            SmartCursors.Get("MemberCursor"),
                            SmartCursors.Get("PlateCursor"),
                            SmartCursors.Get("CableCursor"),
                            SmartCursors.Get("SpringCursor"),
                            SmartCursors.Get("SpringCursor"),
                        };
                // Returns before anything reads Project.Criteria; the groups exist but are never
                // added, so CreateGroups is an empty list.
                if (!VA.Controller.IsProjectOpen)
                    return;
                int i = 0;
                // i walks the keys in order, so the first key gets tip 0 and cursor 0 and the
                // seventh gets index 6; GroupNames[s] is MODEL_OBJECTS for every one of them.
                foreach (string s in SingleItemNames.Keys)
                    {
                    modelObjects.Add(new UICreateItem(s, GroupNames[s], SingleItemCursors[i], owner, SingleItemTips[i]));
                    ++i;
                    }
                Cursor meshCursor = SmartCursors.Get("MeshCursor");
                Cursor wallCursor = SmartCursors.Get("WallCursor");
                Cursor trussCursor = SmartCursors.Get("TrussCursor");
                Cursor floorCursor = SmartCursors.Get("FloorCursor");
                Cursor footingCursor = SmartCursors.Get("FootingCursor");
                Cursor frameCursor = SmartCursors.Get("FrameCursor");
                Cursor roofCursor = SmartCursors.Get("RoofCursor");
                platesTanks.Add(new UICreateItem(QuadrilateralMeshName, ETGroup.PLATES_AND_TANKS, meshCursor, owner));
                platesTanks.Add(new UICreateItem(CircularDiskMeshName, ETGroup.PLATES_AND_TANKS, meshCursor, owner));

                // A cylinder is not offered for plane structures, so those projects show two
                // built-in meshes in this group instead of three.
                if (!VA.Controller.Project.Criteria.IsPlaneStructure)
                    platesTanks.Add(new UICreateItem(CylindricalMeshName, ETGroup.PLATES_AND_TANKS, meshCursor, owner));

                // Generator mesh numbers are 1-based and the upper bound is inclusive: with 5
                // meshes the loop asks for 1 through 5.
                for (int iMesh = 1; iMesh <= StandardGenerater.theStandardGenerator.umGetNumberOfMeshes(); iMesh++)
                    {
                    bool[] appliesToStructureType;
                    StandardGenerater.theStandardGenerator.umGetMeshStructureTypes(iMesh, out appliesToStructureType);
                    // The project's structure type, cast to int, indexes the mesh's flag array; a
                    // value of 2 is decided by the third flag.
                    int typeIndex = (int)VA.Controller.Project.Criteria.StructureType;
                    if (appliesToStructureType[typeIndex])
                        {
                        StandardGenerater.ETMeshCategory type;
                        StandardGenerater.theStandardGenerator.umGetMeshGroupType(iMesh, out type);
                        string title;
                        // A mesh is added only when its title lookup returns GENERATION_OK;
                        // otherwise it is skipped, as is any category not listed below.
                        if (StandardGenerater.theStandardGenerator.umGetMeshTitle(iMesh, out title) == StandardGenerater.ETMeshError.GENERATION_OK)
                            switch (type)
                                {
                                case StandardGenerater.ETMeshCategory.WALL_CATEGORY:
                                    walls.Add(new UICreateItem(title, UserItems[type], wallCursor, owner));
                                    break;
                                case StandardGenerater.ETMeshCategory.FLOOR_CATEGORY:
                                    floorsBeams.Add(new UICreateItem(title, UserItems[type], floorCursor, owner));
                                    break;
                                case StandardGenerater.ETMeshCategory.FOOTING_CATEGORY:
                                    footings.Add(new UICreateItem(title, UserItems[type], footingCursor, owner));
                                    break;
                                case StandardGenerater.ETMeshCategory.ROOF_SYSTEM_CATEGORY:
                                    roofs.Add(new UICreateItem(title, UserItems[type], roofCursor, owner));
                                    break;
                                case StandardGenerater.ETMeshCategory.TANK_CATEGORY:
                                    platesTanks.Add(new UICreateItem(title, UserItems[type], meshCursor, owner));
                                    break;
                                case StandardGenerater.ETMeshCategory.TRUSS_CATEGORY:
                                    trusses.Add(new UICreateItem(title, UserItems[type], trussCursor, owner));
                                    break;
                                // General meshes join the model objects group with group
                                // MODEL_OBJECTS, but their titles are not SingleItemNames keys, so
                                // Create sends them down the generator-mesh path.
                                case StandardGenerater.ETMeshCategory.GENERAL_CATEGORY:
                                    modelObjects.Add(new UICreateItem(title, UserItems[type], meshCursor, owner));
                                    break;
                                case StandardGenerater.ETMeshCategory.FRAME_CATEGORY:
                                    frames.Add(new UICreateItem(title, UserItems[type], frameCursor, owner));
                                    break;
                                }
                        }
                    }

                // Groups are added in the same order as the group titles in GroupNames, which is
                // the order the tree shows them.
                mCreateGroups.Add(modelObjects);
                mCreateGroups.Add(trusses);
                mCreateGroups.Add(frames);
                mCreateGroups.Add(platesTanks);
                mCreateGroups.Add(floorsBeams);
                mCreateGroups.Add(walls);
                mCreateGroups.Add(footings);
                mCreateGroups.Add(roofs);
                }

            public List<UICreateGroup> CreateGroups { get { return mCreateGroups; } }
            public string Name { get { return "Creator"; } }

            /// <summary>
            /// Returns the group's enum value for a known title or single-item name, and -1 for any
            /// other name, such as a generator mesh title.
            /// </summary>
            public static int ImageOffset(string name)
                {
                int r = -1;
                if (GroupNames.Keys.Contains(name))
                    r = (int)GroupNames[name];
                return r;
                }
            /// <summary>
            /// The icon index is simply the enum's numeric value.
            /// </summary>
            public static int ImageOffset(ETGroup group)
                {
                return (int)group;
                }
            }

        /// <summary>
        /// A tree node holding items in insertion order; its icon comes from its title through
        /// UICreator.ImageOffset.
        /// </summary>
        public class UICreateGroup : TreeViewItemBase
            {
            private string mName;
            private List<UICreateItem> mItems;

            public UICreateGroup(string name, bool expand = false)
                {
                mItems = new List<UICreateItem>();
                mName = name;
                // IsExpanded comes from the TreeViewItemBase base and sets whether the node opens
                // already expanded.
                IsExpanded = expand;

                ToolTipText = "Double-click to expand or collapse.";
                }
            public string Name { get { return mName; } }

            public string ToolTipText { get; private set; }

            /// <summary>
            /// Loaded on each read; every group title is a GroupNames key, so the offset is never
            /// -1 here.
            /// </summary>
            public BitmapSource Image { get { return CreateTreeView.loadBitmap(UICreator.ImageOffset(Name)); } }

            public List<UICreateItem> CreateItems { get { return mItems; } }

            public void Add(UICreateItem obj)
                {
                mItems.Add(obj);
                }
            }

        /// <summary>
        /// One double-clickable command: it keeps the raw name, cursor, group and owner window, and
        /// Create opens the matching dialog.
        /// </summary>
        public class UICreateItem : TreeViewItemBase
            {
            private string mName;
            private Cursor mCursor;
            private ETGroup mGroup;
            private Window mOwner;

            /// <summary>
            /// The tooltip always starts with the usage hint; with the default empty tip it is just
            /// that hint followed by a newline.
            /// </summary>
            public UICreateItem(string s, ETGroup group, Cursor cursor, Window owner, string toolTip = "")
                {
                mName = s;
                mCursor = cursor;
                mGroup = group;
                mOwner = owner;
                ToolTipText = "Double-click to use.\n" + toolTip;
                }
            /// <summary>
            /// Swaps the placeholder tokens for axes based on the project's vertical direction;
            /// with Z vertical, "Beam XXX-YYY" becomes "Beam Y-Z". Each token turns into one
            /// letter, so later replacements cannot act on earlier results.
            /// </summary>
            public string Name
                {
                get
                    {
                    // Left empty for any vertical direction not handled below, so the item would
                    // show a blank name.
                    string s = "";
                    switch (VA.Controller.Project.Criteria.VerticalDirection)
                        {
                        case Cartesian.X:
                            s = mName.Replace("XXX", "Z");
                            s = s.Replace("YYY", "X");
                            s = s.Replace("ZZZ", "Y");
                            s = s.Replace("Girders (XZ)", "Girders (YZ)");
                            break;
                        case Cartesian.Y:
                            s = mName.Replace("XXX", "X");
                            s = s.Replace("YYY", "Y");
                            s = s.Replace("ZZZ", "Z");
                            break;
                        case Cartesian.Z:
                            s = mName.Replace("XXX", "Y");
                            s = s.Replace("YYY", "Z");
                            s = s.Replace("ZZZ", "X");
                            s = s.Replace("Girders (XZ)", "Girders (XY)");
                            break;
                        }
                    return s;
                    }
                }

            public string ToolTipText { get; private set; }

            /// <summary>
            /// Uses the display Name, so single-item names get their GroupNames value while mesh
            /// titles (offset -1) fall back to the item's own group; an offset of 0 also falls back
            /// to mGroup.
            /// </summary>
            public BitmapSource Image
                {
                get
                    {
                    int i = UICreator.ImageOffset(Name);
                    return CreateTreeView.loadBitmap((int)(i > 0 ? (ETGroup)i : mGroup));
                    }
                }

            /// <summary>
            /// Asks the generator for the mesh's bitmap file, drops ".bmp" to get the resource
            /// name, and returns null if the lookup fails or the resource is missing.
            /// </summary>
            public System.Windows.Controls.Image GenerateStandardBitmap(int iMesh)
                {
                System.Windows.Controls.Image image = null;
                string imageFile;
                if (StandardGenerater.theStandardGenerator.umGetMeshBitmap(iMesh, out imageFile) == StandardGenerater.ETMeshError.GENERATION_OK)
                    {
                    string imageName = imageFile.Replace(".bmp", "");
                    image = LoadImage(imageName);
                    }
                return image;
                }

            /// <summary>
            /// Reads a bitmap from the assembly resources by name; the as-cast makes a missing or
            /// non-bitmap resource give null, not an exception.
            /// </summary>
            private System.Windows.Controls.Image LoadImage(string imageName)
                {
                System.Windows.Controls.Image image = null;
                System.Drawing.Bitmap bitmap = Properties.Resources.ResourceManager.GetObject(imageName) as System.Drawing.Bitmap;
                if (bitmap != null)
                    {
                    // Only the 150 by 200 region from the top-left corner is used for the tooltip
                    // picture.
                    System.Drawing.Rectangle rect = new System.Drawing.Rectangle(0, 0, 150, 200);
                    BitmapSource source = Win32.CroppedBitmapSource(bitmap, rect);
                    image = new System.Windows.Controls.Image { Source = source };
                    }
                return image;
                }

            public Cursor Cursor { get { return mCursor; } }

            /// <summary>
            /// Looks up the raw mName, not the axis-substituted Name, so generator titles match as
            /// registered; single-item commands get null.
            /// </summary>
            public System.Windows.Controls.Image ToolTipImage
                {
                get
                    {
                    int i = StandardGenerater.theStandardGenerator.umGetMeshNumber(mName);
                    System.Windows.Controls.Image image = null;
                    if (i > 0)
                        {
                        image = GenerateStandardBitmap(i);
                        }
                    else
                        {
                        switch (mName)
                            {
                            case UICreator.QuadrilateralMeshName:
                                return LoadImage("elemgrid");
                            case UICreator.CircularDiskMeshName:
                                return LoadImage("elemdisk");
                            case UICreator.CylindricalMeshName:
                                return LoadImage("elempipe");
                            }
                        }
                    return image;
                    }
                }

            /// <summary>
            /// Each dialog is modal, so this returns only after the user closes it; the optional
            /// point is not read.
            /// </summary>
            public void Create(Point? p = null)
                {
                // The group check alone is not enough, because general generator meshes also carry
                // MODEL_OBJECTS; the key lookup separates the seven fixed commands from them.
                if (mGroup == ETGroup.MODEL_OBJECTS && UICreator.SingleItemNames.ContainsKey(mName))
                    {
                    switch (UICreator.SingleItemNames[mName])
                        {
                        case ETSingleItem.SINGLE_NODE:
                            {
                            CreateSingleNodeDialog dialog = new CreateSingleNodeDialog(mOwner);
                            dialog.ShowDialog();
                            break;
                            }
                        case ETSingleItem.MULTIPLE_NODES:
                            {
                            MultipleNodeView dlg = new MultipleNodeView(mOwner);
                            dlg.ShowDialog();
                            break;
                            }
                        case ETSingleItem.SINGLE_MEMBER:
                            {
                            CreateMembersDialog dlg = new CreateMembersDialog(mOwner);
                            dlg.ShowDialog();
                            break;
                            }
                        case ETSingleItem.SINGLE_PLATE:
                            {
                            CreatePlateDialog dlg = new CreatePlateDialog(mOwner);
                            dlg.ShowDialog();
                            break;
                            }
                        case ETSingleItem.SINGLE_SPRING:
                            {
                            SpringDialog dlg = new SpringDialog(mOwner);
                            dlg.ShowDialog();
                            break;
                            }
                        case ETSingleItem.SINGLE_CABLE:
                            {
                            CreateCableDialog dlg = new CreateCableDialog(mOwner);
                            dlg.ShowDialog();
                            break;
                            }
                        case ETSingleItem.SOIL_SPRINGS:
                            {
                            SoilSpringGenDialog dlg = new SoilSpringGenDialog(mOwner);
                            dlg.ShowDialog();
                            break;
                            }

                        default:
                            break;
                        }
                    }
                else // must be user created object
                    {
                    // A positive number means a generator mesh; otherwise the name must be one of
                    // the three built-in plate meshes.
                    int iMesh = StandardGenerater.theStandardGenerator.umGetMeshNumber(mName);
                    if (iMesh > 0)
                        {
                        // This dialog is owned by the application's main window, not by mOwner as
                        // in the other branches.
                        GenerateStandardDialog dlg = new GenerateStandardDialog(Application.Current.MainWindow, iMesh);
                        dlg.ShowDialog();
                        }
                    else
                        {
                        switch (mName)
                            {
                            case UICreator.QuadrilateralMeshName:
                                {
                                GenerateStandardDialog dlg = new GenerateStandardDialog(mOwner, GenerateStandardDialog.PlateMeshType.QuadrilateralMesh);
                                dlg.ShowDialog();
                                break;
                                }
                            case UICreator.CylindricalMeshName:
                                {
                                GenerateStandardDialog dlg = new GenerateStandardDialog(mOwner, GenerateStandardDialog.PlateMeshType.CylindiricalMesh);
                                dlg.ShowDialog();
                                break;
                                }
                            case UICreator.CircularDiskMeshName:
                                {
                                GenerateStandardDialog dlg = new GenerateStandardDialog(mOwner, GenerateStandardDialog.PlateMeshType.CircularDiskMesh);
                                dlg.ShowDialog();
                                break;
                                }

                            // No built-in mesh name matched, so nothing is created and the
                            // debugging assertion reports it.
                            default:
                                Debugging.AssertCondition(false, "create failed");
                                break;
                            }
                        }
                    }
                }
            }// UICreateItem

        }
