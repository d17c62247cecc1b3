/*
 * Holds the model view's display options as one shared instance, created on first access. The
 * options are shown as rows in a property grid, and the class decides which rows the grid offers
 * for the open project and the active view. Each setter stores a new value only when it differs
 * from the current one, then raises filter changes, including changes for the load options that
 * depend on it. Load getters combine their own flag with the master load switch and with whether
 * the loaded object type is shown. The instance also keeps the list of selectable load cases,
 * rebuilt on data changes, and writes and reads all options in a fixed, versioned binary order.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Linq;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using Reflection = IXRARIX.Core.Utility.Reflection;
using MemberAction = IXRARIX.Core.Engineering.OneWayAction;
using IXRARIX.VisualAnalysis.Data;
using IXRARIX.VisualAnalysis.Data.Loads;
using IXRARIX.VisualAnalysis.Data.Structure;
using IXRARIX.VisualAnalysis.Management;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Licensing;
using IXRARIX.Data;
using IXRARIX.Data.Load;
using IXRARIX.FEA.Load;
using IXRARIX.UI.Graphics;
using IXRARIX.VisualAnalysis.Data.Meshing;


namespace IXRARIX.VisualAnalysis
{
    /// <summary>
    /// Shared model-view filter. Its public properties are the grid rows, and the load getters
    /// merge several flags into one value for callers. Visible, CategoryStartsExpanded and
    /// StringDropDownOptions control how the grid presents those rows.
    /// </summary>
    public class VAModelFilter : VAFilter
    {
        /// <summary>
        /// Names of the load options whose getters depend on mShowLoads. All of them except
        /// ShowGeneratedLoads also depend on mLoadsOnHiddenObjects. When either of those two flags
        /// changes, a filter change is raised for every name here so each derived load option is
        /// read again. ShowLoadValues and LoadsOnHiddenObjects are not listed because their getters
        /// return their own flag unchanged.
        /// </summary>
        public static string[] LoadFilters = new string[] { "ShowNodalLoads", "ShowSettlements", "ShowMemberPoint", "ShowMemberUniform",
            "ShowMemberLinear", "ShowMemberThermal", "ShowMemberIceWind", "ShowPlatePressure", "ShowPlateThermal", "ShowAreaLoads",
            "ShowAreaSideLoads", "ShowMovingLoads", "ShowGeneratedLoads" };

        #region Fields

        //--------- Model View Structure Display Options

        #region Members

        private bool mShowMembers;

        /// <summary>
        /// Member detail flags. The constructor takes the name, shape, local axes, end release and
        /// crossing connection flags from preferences or saved settings. Material, orientation,
        /// length, weight and shrink start false.
        /// </summary>
        private bool mShowMemberName;
        /// <summary>
        /// Holds the parsed member name filter. MemberNameFilter reads and replaces its
        /// FilterString, and PassesNameFilter asks it whether a member name matches. The cable,
        /// plate, node, spring, area and foundation filters below are paired with their properties
        /// and with PassesNameFilter in the same way.
        /// </summary>
        private NameFilter mMemberNameFilter;
        private bool mShowMemberShape;
        private bool mShowMemberMaterial;
        private bool mShowMemberOrientation;
        private bool mShowMemberLocalAxes;
        private bool mShowMemberEndReleases;
        private bool mShowMemberIntermediateConnections;
        private bool mShowMemberLength;
        private bool mShowMemberWeight;
        private bool mShowMemberShrink;

        /// <summary>
        /// Rigid links, rigid ends and end zones start shown. The other member overlays (one way
        /// actions, tapers, centerline offsets, stiffness factors) start hidden until the user
        /// turns them on or a saved filter is read.
        /// </summary>
        private bool mShowRigidLinks;
        private bool mShowRigidEnds;
        private bool mShowMemberEndZones;
        private bool mShowMemberOneWayActions;
        private bool mShowMemberTapers;
        private bool mShowMemberCenterlineOffsets;
        private bool mShowMemberStiffnessFactors;

        #endregion

        #region Cables

        /// <summary>
        /// Master switch for cables. Unlike the member, plate, node and area switches, its setter
        /// raises no load option change, because none of the load getters read it.
        /// </summary>
        private bool mShowCables;

        private bool mShowCableName;
        private NameFilter mCableNameFilter;
        private bool mShowCableShape;
        private bool mShowCableMaterial;
        private bool mShowCableLocalAxes;
        private bool mShowCableCatenaryLength;
        private bool mShowCableStraightLength;
        private bool mShowCableWeight;

        #endregion

        #region Plates

        private bool mShowPlates;

        private bool mShowPlateName;
        private NameFilter mPlateNameFilter;
        private bool mShowPlateThickness;
        private bool mShowPlateMaterial;
        private bool mShowPlateLocalAxes;
        private bool mShowPlateArea;
        private bool mShowPlateWeight;
        private bool mShowPlateShrink;
        private bool mShowPlateReleases;
        private bool mShowPlateBoundaries;

        #endregion

        #region Nodes

        /// <summary>
        /// Read by the nodal load and settlement getters and by HaveLoadInformation, so changing it
        /// must also refresh those two load options, which the ShowNodes setter does.
        /// </summary>
        private bool mShowNodes;

        private bool mShowNodeScissors;
        private bool mShowNodeNames;
        private NameFilter mNodeNameFilter;
        private bool mShowNodeLocation;
        private bool mShowNodeMass;

        #endregion

        #region Supports

        private bool mShowSupports;
        private bool mShowSpringSupports;
        private bool mShowSpringName;
        private NameFilter mSpringNameFilter;
        private bool mShowSpringStiffness;

        #endregion

        #region Plates, Areas

        /// <summary>
        /// Read by the area load and area side load getters, so its setter refreshes both load
        /// options along with the area change.
        /// </summary>
        private bool mShowAreas;

        private bool mShowAreaName;
        private NameFilter mAreaNameFilter;
        private bool mShowAreaThickness;
        private bool mShowAreaMaterial;
        private bool mShowAreaSpanAxes;
        private bool mShowAreaNormal;

        private bool mShowAreaArea;
        private bool mShowAreaWeight;
        private bool mShowAreaShrink;
        /// <summary>
        /// Besides drawing sides, this flag gates ShowAreaSideLoads. In Visible it also gates the
        /// ShowAreaSideDirection row and the area side load row.
        /// </summary>
        private bool mShowAreaSides;
        private bool mShowAreaSideDirection;
        private bool mShowAreaVertices;
        private bool mShowAreaVertexNames;
        private bool mShowMeshedPlates;

        #endregion

        #region Loads

        /// <summary>
        /// Master load switch. Every load getter except ShowLoadValues and LoadsOnHiddenObjects
        /// returns false while it is off, whatever its own flag holds.
        /// </summary>
        private bool mShowLoads;

        private bool mShowNodalLoads;
        private bool mShowSettlements;
        private bool mShowMemberPoint;
        private bool mShowMemberUniform;
        private bool mShowMemberLinear;
        private bool mShowMemberThermal;
        private bool mShowMemberIceWind;
        private bool mShowPlatePressure;
        private bool mShowPlateThermal;
        private bool mShowAreaLoads;
        private bool mShowMovingLoads;
        private bool mShowGeneratedLoads;
        private bool mShowAreaSideLoads;
        private bool mShowLoadValues;
        /// <summary>
        /// When true, the load getters stop requiring that the loaded object type is shown.
        /// PassesNameFilter then also lets every load through whatever its element's name is.
        /// </summary>
        private bool mLoadsOnHiddenObjects;

        #endregion

        #region Foundations

        private bool mShowFoundations;

        private bool mShowFoundationName;
        private NameFilter mFoundationNameFilter;
        private bool mShowFoundationThickness;
        private bool mShowFoundationArea;

        #endregion

        #region Snap Points

        /// <summary>
        /// Snap point counts for members, plate sides and area sides. They are stored as integers
        /// although the grid properties expose them as doubles. The constructor seeds all three
        /// from the MemberSnapPoints preference.
        /// </summary>
        private int mPlateSnaps;
        private int mMemberSnaps;
        private int mAreaSnaps;

        #endregion

        #endregion

        #region Service Case Loads
        /// <summary>
        /// ID of the load case chosen for display. The class stores -2 when no case is selected.
        /// VisibleServiceCase resolves this ID against mServiceCases each time it is read instead
        /// of holding a case reference.
        /// </summary>
        private int mVisibleServiceCase;
        /// <summary>
        /// Cases offered for display, filled by SetupCases. Being readonly, the collection object
        /// is created once and then only cleared and refilled, so anything bound through
        /// VisibleLoadCaseOptions keeps the same instance.
        /// </summary>
        private readonly ObservableCollection<LoadCase> mServiceCases;
        #endregion

        #region DrawMode
        /// <summary>
        /// Current drawing mode. Read restores it from the stream and may force it back to
        /// DRAW_MEMBERS depending on the licensee product level.
        /// </summary>
        private DrawMode mDrawMode;
        #endregion

        #region Window Options

        private bool mSketchLabels;

        #endregion

        #region Instance

        /// <summary>
        /// Backing store for the shared instance. It is null until Filter is first read, and null
        /// again after ResetInstance.
        /// </summary>
        private static VAModelFilter mInstance;

        #endregion

        #region Constructors

        /// <summary>
        /// Private, so within this class only the Filter getter builds an instance. Options not
        /// assigned here keep the bool default of false. Several flags come from user preferences
        /// or saved settings, so a fresh instance starts from the user's earlier choices.
        /// </summary>
        private VAModelFilter()
            : base()
        {
            this.mShowMembers = true;
            // Name labels for every element type follow the single ShowElementNames preference.
            // The block at the end of the constructor applies it to all eight name flags,
            // including nodes, vertices, foundations and springs.
            this.mShowMemberName = VAPreferences.ShowElementNames.BoolValue;
            this.mMemberNameFilter = new NameFilter();
            // These four member flags, the two area flags set below and the load values flag are
            // the seven that SaveUserFilterSettings writes back to VASettings. That is why the
            // next instance built here sees the same values.
            this.mShowMemberShape = VASettings.ShowMemberShape.BoolValue;
            this.mShowMemberLocalAxes = VASettings.ShowMemberLocalAxes.BoolValue;
            this.mShowMemberEndReleases = VASettings.ShowMemberEndReleases.BoolValue;
            this.mShowMemberIntermediateConnections = VASettings.ShowMemberIntermediate.BoolValue;
            this.mShowRigidLinks = true;
            this.mShowRigidEnds = true;
            this.mShowMemberEndZones = true;

            this.mShowCables = true;
            this.mShowCableName = VAPreferences.ShowElementNames.BoolValue;
            this.mCableNameFilter = new NameFilter();

            this.mShowPlates = true;
            this.mShowPlateName = VAPreferences.ShowElementNames.BoolValue;
            this.mPlateNameFilter = new NameFilter();

            this.mShowNodes = true;
            this.mNodeNameFilter = new NameFilter();

            this.mShowSupports = true;
            this.mShowSpringSupports = true;
            this.mSpringNameFilter = new NameFilter();

            this.mShowAreas = true;
            this.mShowAreaName = VAPreferences.ShowElementNames.BoolValue;
            this.mAreaNameFilter = new NameFilter();
            this.mShowAreaSpanAxes = VASettings.ShowAreaSpanAxes.BoolValue;
            this.mShowAreaSides = VASettings.ShowAreaSides.BoolValue;
            this.mShowAreaVertices = true;
            this.mShowMeshedPlates = true;

            this.mShowLoads = true;
            this.mShowNodalLoads = true;
            this.mShowSettlements = true;
            this.mShowMemberPoint = true;
            this.mShowMemberUniform = true;
            this.mShowMemberLinear = true;
            this.mShowMemberThermal = true;
            this.mShowMemberIceWind = true;
            this.mShowPlatePressure = true;
            this.mShowPlateThermal = true;
            this.mShowAreaLoads = true;
            this.mShowMovingLoads = true;
            this.mShowAreaSideLoads = true;
            this.mShowLoadValues = VASettings.ShowLoadValues.BoolValue;

            this.mShowFoundations = true;
            this.mFoundationNameFilter = new NameFilter();

            this.mMemberSnaps = VAPreferences.MemberSnapPoints.IntValue;

            // No load case is selected yet. OnChange picks the first listed case once project data
            // arrives and the list is built.
            this.mVisibleServiceCase = -2;
            this.mServiceCases = new ObservableCollection<LoadCase>();

            this.mDrawMode = DrawMode.DRAW_MEMBERS;

            this.mSketchLabels = false;

            this.mShowAreaName = VAPreferences.ShowElementNames.BoolValue;
            this.mShowAreaVertexNames = VAPreferences.ShowElementNames.BoolValue;
            this.mShowCableName = VAPreferences.ShowElementNames.BoolValue;
            this.mShowFoundationName = VAPreferences.ShowElementNames.BoolValue;
            this.mShowMemberName = VAPreferences.ShowElementNames.BoolValue;
            this.mShowNodeNames = VAPreferences.ShowElementNames.BoolValue;
            this.mShowPlateName = VAPreferences.ShowElementNames.BoolValue;
            this.mShowSpringName = VAPreferences.ShowElementNames.BoolValue;
            // All three snap counts start from the member snap preference, so plates and areas use
            // the same count as members until changed.
            this.mMemberSnaps = VAPreferences.MemberSnapPoints.IntValue;
            this.mAreaSnaps = VAPreferences.MemberSnapPoints.IntValue;
            this.mPlateSnaps = VAPreferences.MemberSnapPoints.IntValue;
        }

        #endregion

        #region Instance

        /// <summary>
        /// Creates the shared instance on first access and returns that same object until
        /// ResetInstance clears it. Browsable(false) keeps this property out of the property grid.
        /// </summary>
        [Browsable(false)]
        public static VAModelFilter Filter
        {
            get
            {
                if (mInstance == null)
                    mInstance = new VAModelFilter();
                return mInstance;
            }
        }

        /// <summary>
        /// Saves the settings-backed flags before dropping the instance, so the next Filter access
        /// builds a new one from those values. Reversing the two steps would lose the choices,
        /// because SaveUserFilterSettings does nothing once mInstance is null.
        /// </summary>
        public static void ResetInstance()
        {
            SaveUserFilterSettings();
            mInstance = null;
        }

        /// <summary>
        /// Does nothing when no instance exists. Otherwise copies the seven flags that the
        /// constructor reads from VASettings back into those settings. Name filters, load flags,
        /// snap counts and the other options are not saved here.
        /// </summary>
        public static void SaveUserFilterSettings()
        {
            if (mInstance != null)
            {
                VASettings.ShowMemberShape.BoolValue = Filter.mShowMemberShape;
                VASettings.ShowMemberLocalAxes.BoolValue = Filter.mShowMemberLocalAxes;
                VASettings.ShowMemberEndReleases.BoolValue = Filter.mShowMemberEndReleases;
                VASettings.ShowMemberIntermediate.BoolValue = Filter.mShowMemberIntermediateConnections;
                VASettings.ShowAreaSpanAxes.BoolValue = Filter.mShowAreaSpanAxes;
                VASettings.ShowAreaSides.BoolValue = Filter.mShowAreaSides;
                VASettings.ShowLoadValues.BoolValue = Filter.mShowLoadValues;
            }
        }

        /// <summary>
        /// Clears the selection to the no-case marker without raising a change. The next OnChange
        /// for a data change then selects the first listed case, unless a listed case has that ID.
        /// </summary>
        public void ResetVisibleCase()
        {
            this.mVisibleServiceCase = -2;
        }

        #endregion

        #region Properties

        //------------------ Model View Structure Display Options



        #region Members

        [Description("Show or hide members in the graphic view.  Shift+Click to only \r\nshow members.")]
        [DisplayName("Members")]
        [Reflection.BooleanText("Shown", "Hidden")]
        [Category("Show or Hide")]
        public bool ShowMembers
        {
            get { return this.mShowMembers; }
            set
            {
                // Besides the member change, raises a change for each of the six member-based load
                // options, since their getters read mShowMembers. Without these, member loads
                // would keep their old visibility after members are hidden or shown.
                if (this.mShowMembers != value)
                {
                    this.mShowMembers = value;
                    this.OnFilterPropertyChanged("ShowMembers", typeof(Member));
                    this.OnFilterPropertyChanged("ShowMemberUniform", typeof(Load));
                    this.OnFilterPropertyChanged("ShowMemberPoint", typeof(Load));
                    this.OnFilterPropertyChanged("ShowMemberLinear", typeof(Load));
                    this.OnFilterPropertyChanged("ShowMemberThermal", typeof(Load));
                    this.OnFilterPropertyChanged("ShowMemberIceWind", typeof(Load));
                    this.OnFilterPropertyChanged("ShowMovingLoads", typeof(Load));
                }
            }
        }

        #endregion

        #region Cables

        [Description("Show or hide cables in the graphic view.  Shift+Click to only \r\nshow cables.")]
        [DisplayName("Cables")]
        [Reflection.BooleanText("Shown", "Hidden")]
        [Category("Show or Hide")]
        public bool ShowCables
        {
            get { return this.mShowCables; }
            set
            {
                if (this.mShowCables != value)
                {
                    this.mShowCables = value;
                    this.OnFilterPropertyChanged("ShowCables");
                }
            }
        }

        #endregion

        #region Plates

        [Description("Show or hide plates in the graphic view.  Shift+Click to \r\nonly show plates.")]
        [DisplayName("Plates")]
        [Reflection.BooleanText("Shown", "Hidden")]
        [Category("Show or Hide")]
        public bool ShowPlates
        {
            get { return this.mShowPlates; }
            set
            {
                if (this.mShowPlates != value)
                {
                    this.mShowPlates = value;
                    // The plate pressure and plate thermal getters read mShowPlates, so both are
                    // refreshed together with the plate change.
                    this.OnFilterPropertyChanged("ShowPlates", typeof(Plate));
                    this.OnFilterPropertyChanged("ShowPlatePressure", typeof(Load));
                    this.OnFilterPropertyChanged("ShowPlateThermal", typeof(Load));
                }
            }
        }

        #endregion

        #region Nodes

        [Description("Show or hide nodes in the graphic view.  Shift+Click to only \r\nshow nodes.")]
        [DisplayName("Nodes")]
        [Reflection.BooleanText("Shown", "Hidden")]
        [Category("Show or Hide")]
        public bool ShowNodes
        {
            get { return this.mShowNodes; }
            set
            {
                if (this.mShowNodes != value)
                {
                    this.mShowNodes = value;
                    this.OnFilterPropertyChanged("ShowNodes", typeof(Node));
                    // Nodal loads and settlements depend on mShowNodes, so both are refreshed with
                    // the node change. Supports have their own flag, which no load getter reads.
                    this.OnFilterPropertyChanged("ShowNodalLoads", typeof(Load));
                    this.OnFilterPropertyChanged("ShowSettlements", typeof(Load));
                }
            }
        }

        #endregion

        #region Supports

        [Description("Show or hide nodal support blocks or arrows in the graphic view.")]
        [DisplayName("Supports")]
        [Reflection.BooleanText("Shown", "Hidden")]
        [Category("Show or Hide")]
        public bool ShowSupports
        {
            get { return this.mShowSupports; }
            set
            {
                if (this.mShowSupports != value)
                {
                    this.mShowSupports = value;
                    this.OnFilterPropertyChanged("ShowSupports", typeof(Node));
                }
            }
        }

        [Description("Show or hide spring supports in the graphic view.  Shift+Click to \r\nonly show spring supports.")]
        [DisplayName("Spring Supports")]
        [Reflection.BooleanText("Shown", "Hidden")]
        [Category("Show or Hide")]
        public bool ShowSpringSupports
        {
            get { return this.mShowSpringSupports; }
            set
            {
                if (this.mShowSpringSupports != value)
                {
                    this.mShowSpringSupports = value;
                    this.OnFilterPropertyChanged("ShowSpringSupports");
                }
            }
        }

        #endregion

        #region Areas

        [Description("Show or hide areas in the graphic view.  Shift+Click to only \r\nshow areas.")]
        [DisplayName("Areas")]
        [Reflection.BooleanText("Shown", "Hidden")]
        [Category("Show or Hide")]
        public bool ShowAreas
        {
            get { return this.mShowAreas; }
            set
            {
                if (this.mShowAreas != value)
                {
                    this.mShowAreas = value;
                    this.OnFilterPropertyChanged("ShowAreas", typeof(Area));
                    // Area loads and area side loads both read mShowAreas. Area side loads also
                    // read mShowAreaSides, whose own setter raises the same load change.
                    this.OnFilterPropertyChanged("ShowAreaLoads", typeof(Load));
                    this.OnFilterPropertyChanged("ShowAreaSideLoads", typeof(Load));
                }
            }
        }

        #endregion

        #region Meshed Plates

        [Description("Show or hide meshed plates in the graphic view.")]
        [DisplayName("Meshed Plates")]
        [Reflection.BooleanText("Shown", "Hidden")]
        [Category("Show or Hide")]
        public bool ShowMeshedPlates
        {
            get { return this.mShowMeshedPlates; }
            set
            {
                if (this.mShowMeshedPlates != value)
                {
                    this.mShowMeshedPlates = value;
                    // Visible offers this row only when the project has a mesh containing data
                    // plates.
                    this.OnFilterPropertyChanged("ShowMeshedPlates", typeof(Plate));
                }
            }
        }

        #endregion

        #region Loads

        [Description("Show or hide loads in the graphic view and filter options for loads.")]
        [DisplayName("Loads")]
        [Reflection.BooleanText("Shown", "Hidden")]
        [Category("Show or Hide")]
        public bool ShowLoads
        {
            get { return this.mShowLoads; }
            set
            {
                if (this.mShowLoads != value)
                {
                    this.mShowLoads = value;
                    // Each name in LoadFilters is raised first, then ShowLoads itself, so every
                    // derived load option is re-read after the master switch flips.
                    foreach (string s in LoadFilters)
                        this.OnFilterPropertyChanged(s, typeof(Load));

                    this.OnFilterPropertyChanged("ShowLoads", typeof(Load));
                }
            }
        }

        #endregion

        #region Foundations

        [Description("Toggles the display of foundations (used by external design \r\nsoftware and for graphic display).")]
        [DisplayName("Foundations")]
        [Reflection.BooleanText("Shown", "Hidden")]
        [Category("Show or Hide")]
        public bool ShowFoundations
        {
            get { return this.mShowFoundations; }
            set
            {
                if (this.mShowFoundations != value)
                {
                    this.mShowFoundations = value;
                    this.OnFilterPropertyChanged("ShowFoundations");
                }
            }
        }

        #endregion

        //---------- Model View Structure Details

        #region Member Details

        [Description("Displays member names.  Hint: Good names make it easier to keep \r\ntrack of results.  There are also powerful name filtering options available.")]
        [DisplayName("Name")]
        [Reflection.BooleanText("Shown", "Hidden")]
        [Category("Member Details")]
        public bool ShowMemberName
        {
            get { return this.mShowMemberName; }
            set
            {
                if (this.mShowMemberName != value)
                {
                    this.mShowMemberName = value;
                    this.OnFilterPropertyChanged("ShowMemberName", typeof(Member));
                }
            }
        }

        [Description("Enter a list of names or prefix values to show only those items \r\nmatching the prefix. Examples:\r\n     A, B = Show if name starts with A or B\r\n     !C, D = Hide if name starts with C or D\r\nFor full 'regular expression syntax' prefix with @")]
        [DisplayName("  Name Filter")]
        [Category("Member Details")]
        public string MemberNameFilter
        {
            get { return this.mMemberNameFilter.FilterString; }
            set
            {
                // The grid edits the raw filter text. The comparison is against the stored
                // FilterString, so entering the same text again raises nothing. Any other text is
                // passed to SetFilter before the member change is raised.
                if (this.mMemberNameFilter.FilterString != value)
                {
                    this.mMemberNameFilter.SetFilter(value);
                    this.OnFilterPropertyChanged("MemberNameFilter", typeof(Member));
                }
            }
        }

        [Description("Displays the name of the member shape.  For example, W12x14 or SS2x4.")]
        [DisplayName("Shape")]
        [Reflection.BooleanText("Shown", "Hidden")]
        [Category("Member Details")]
        public bool ShowMemberShape
        {
            get { return this.mShowMemberShape; }
            set
            {
                if (this.mShowMemberShape != value)
                {
                    this.mShowMemberShape = value;
                    this.OnFilterPropertyChanged("ShowMemberShape", typeof(Member));
                }
            }
        }

        [Description("Displays the material name.  Steel, Wood, Concrete, \r\nAluminum, Masonry, or Other.")]
        [DisplayName("Material")]
        [Reflection.BooleanText("Shown", "Hidden")]
        [Category("Member Details")]
        public bool ShowMemberMaterial
        {
            get { return this.mShowMemberMaterial; }
            set
            {
                if (this.mShowMemberMaterial != value)
                {
                    this.mShowMemberMaterial = value;
                    this.OnFilterPropertyChanged("ShowMemberMaterial", typeof(Member));
                }
            }
        }

        [Description("Displays the beta angle value to show how the shape or local \r\naxes are rotated, respectively.")]
        [DisplayName("Orientation")]
        [Reflection.BooleanText("Shown", "Hidden")]
        [Category("Member Details")]
        public bool ShowMemberOrientation
        {
            get { return this.mShowMemberOrientation; }
            set
            {
                if (this.mShowMemberOrientation != value)
                {
                    this.mShowMemberOrientation = value;
                    this.OnFilterPropertyChanged("ShowMemberOrientation", typeof(Member));
                }
            }
        }

        [Description("Displays the local axes drawn on each member to show member orientation.  \r\nDirection of local axes is important for determining orientation of member shape,\r\nmember end releases, and for interpreting member local results.")]
        [DisplayName("Local Axes")]
        [Reflection.BooleanText("Shown", "Hidden")]
        [Category("Member Details")]
        public bool ShowMemberLocalAxes
        {
            get { return this.mShowMemberLocalAxes; }
            set
            {
                if (this.mShowMemberLocalAxes != value)
                {
                    this.mShowMemberLocalAxes = value;
                    this.OnFilterPropertyChanged("ShowMemberLocalAxes", typeof(Member));
                }
            }
        }

        [Description("Displays end releases as small circles or lines near the released end.  \r\nMoment releases are shown as a circle oriented in the direction of rotation that is allowed.")]
        [DisplayName("End Releases")]
        [Reflection.BooleanText("Shown", "Hidden")]
        [Category("Member Details")]
        public bool ShowMemberEndReleases
        {
            get { return this.mShowMemberEndReleases; }
            set
            {
                if (this.mShowMemberEndReleases != value)
                {
                    this.mShowMemberEndReleases = value;
                    this.OnFilterPropertyChanged("ShowMemberEndReleases", typeof(Member));
                }
            }
        }

        [Description("Displays auto-nodes that will split and connect your member elements in the FEA model. You control these in member properties, connections.")]
        [DisplayName("Crossing Connections")]
        [Reflection.BooleanText("Shown", "Hidden")]
        [Category("Member Details")]
        public bool ShowMemberIntermediateConnections
        {
            get { return this.mShowMemberIntermediateConnections; }
            set
            {
                if (this.mShowMemberIntermediateConnections != value)
                {
                    this.mShowMemberIntermediateConnections = value;
                    this.OnFilterPropertyChanged("ShowMemberIntermediateConnections", typeof(Member));
                }
            }
        }

        [Description("Displays the length of each member as a numeric label.")]
        [DisplayName("Length")]
        [Reflection.BooleanText("Shown", "Hidden")]
        [Category("Member Details")]
        public bool ShowMemberLength
        {
            get { return this.mShowMemberLength; }
            set
            {
                if (this.mShowMemberLength != value)
                {
                    this.mShowMemberLength = value;
                    this.OnFilterPropertyChanged("ShowMemberLength", typeof(Member));
                }
            }
        }

        [Description("Displays a weight value on each member.")]
        [DisplayName("Weight")]
        [Reflection.BooleanText("Shown", "Hidden")]
        [Category("Member Details")]
        public bool ShowMemberWeight
        {
            get { return this.mShowMemberWeight; }
            set
            {
                if (this.mShowMemberWeight != value)
                {
                    this.mShowMemberWeight = value;
                    this.OnFilterPropertyChanged("ShowMemberWeight", typeof(Member));
                }
            }
        }

        [Description("Pulls members back to show nodes")]
        [DisplayName("Shrink")]
        [Reflection.BooleanText("Yes", "No")]
        [Category("Member Details")]
        public bool ShowMemberShrink
        {
            get { return this.mShowMemberShrink; }
            set
            {
                if (this.mShowMemberShrink != value)
                {
                    this.mShowMemberShrink = value;
                    this.OnFilterPropertyChanged("ShowMemberShrink", typeof(Member));
                }
            }
        }

        [Description("Toggles the display of rigid link members.")]
        [DisplayName("Rigid Links")]
        [Reflection.BooleanText("Shown", "Hidden")]
        [Category("Member Details")]
        public bool ShowRigidLinks
        {
            get { return this.mShowRigidLinks; }
            set
            {
                if (this.mShowRigidLinks != value)
                {
                    this.mShowRigidLinks = value;
                    this.OnFilterPropertyChanged("ShowRigidLinks", typeof(Member));
                }
            }
        }

        [Description("Toggles the display of member endzones and semi-rigid connections.")]
        [DisplayName("SemiRigid & End Zones")]
        [Reflection.BooleanText("Shown", "Hidden")]
        [Category("Member Details")]
        public bool ShowEndZones
        {
            get { return this.mShowMemberEndZones; }
            set
            {
                if (this.mShowMemberEndZones != value)
                {
                    this.mShowMemberEndZones = value;
                    this.OnFilterPropertyChanged("ShowEndZones", typeof(Member));
                }
            }
        }

        [Description("Toggles the display of member one way status.")]
        [DisplayName("One Way Actions")]
        [Reflection.BooleanText("Shown", "Hidden")]
        [Category("Member Details")]
        public bool ShowMemberOneWayActions
        {
            get { return this.mShowMemberOneWayActions; }
            set
            {
                if (this.mShowMemberOneWayActions != value)
                {
                    this.mShowMemberOneWayActions = value;
                    this.OnFilterPropertyChanged("ShowMemberOneWayActions", typeof(Member));
                }
            }
        }


        [Description("Toggles the display of member taper information.")]
        [DisplayName("Tapers")]
        [Reflection.BooleanText("Shown", "Hidden")]
        [Category("Member Details")]
        public bool ShowMemberTapers
        {
            get { return this.mShowMemberTapers; }
            set
            {
                if (this.mShowMemberTapers != value)
                {
                    this.mShowMemberTapers = value;
                    this.OnFilterPropertyChanged("ShowMemberTapers", typeof(Member));
                }
            }
        }

        [Description("Toggles the display of member centerline offset information.")]
        [DisplayName("Centerline Offsets")]
        [Reflection.BooleanText("Shown", "Hidden")]
        [Category("Member Details")]
        public bool ShowMemberCenterlineOffsets
        {
            get { return this.mShowMemberCenterlineOffsets; }
            set
            {
                if (this.mShowMemberCenterlineOffsets != value)
                {
                    this.mShowMemberCenterlineOffsets = value;
                    this.OnFilterPropertyChanged("ShowMemberCenterlineOffsets", typeof(Member));
                }
            }
        }

        [Description("Toggles the display of member stiffness factor information.")]
        [DisplayName("Stiffness Factors")]
        [Reflection.BooleanText("Shown", "Hidden")]
        [Category("Member Details")]
        public bool ShowMemberStiffnessFactors
        {
            get { return this.mShowMemberStiffnessFactors; }
            set
            {
                if (this.mShowMemberStiffnessFactors != value)
                {
                    this.mShowMemberStiffnessFactors = value;
                    this.OnFilterPropertyChanged("ShowMemberStiffnessFactors", typeof(Member));
                }
            }
        }

        #endregion

        #region Snaps

        [Description("The count of evenly spaced internal points that may be snapped to.")]
        [DisplayName("Snap Points")]
        [Category("Member Details")]
        [Units(ETUnit.UNITLESS_UNIT, ETUnitRange.SPECIFIED_RANGE, 0, 10)]
        public double MemberSnapPoints
        {
            get { return this.mMemberSnaps; }
            set
            {
                // The comparison and the stored value both cast to int, which truncates toward
                // zero. Setting 3.9 stores 3; setting 3.2 afterwards counts as unchanged and
                // raises nothing.
                if (this.mMemberSnaps != (int)value)
                {
                    this.mMemberSnaps = (int)value;
                    this.OnFilterPropertyChanged("MemberSnapPoints", typeof(Member));
                }
            }
        }

        #endregion

        #region Cable Details

        [Description("Displays cable names.  Hint: Good names make it \r\neasier to keep track of results.  There are also powerful name filtering options available.")]
        [DisplayName("Name")]
        [Reflection.BooleanText("Shown", "Hidden")]
        [Category("Cable Details")]
        public bool ShowCableName
        {
            get { return this.mShowCableName; }
            set
            {
                if (this.mShowCableName != value)
                {
                    this.mShowCableName = value;
                    // Cable options raise their change without a data type argument, unlike most
                    // member, plate, node and area options, which pass the element type.
                    this.OnFilterPropertyChanged("ShowCableName");
                }
            }
        }

        [Description("Enter a list of names or prefix values to show only those items \r\nmatching the prefix. Examples:\r\n     A, B = Show if name starts with A or B\r\n     !C, D = Hide if name starts with C or D\r\nFor full 'regular expression syntax' prefix with @")]
        [DisplayName("  Name Filter")]
        [Category("Cable Details")]
        public string CableNameFilter
        {
            get { return this.mCableNameFilter.FilterString; }
            set
            {
                if (this.mCableNameFilter.FilterString != value)
                {
                    this.mCableNameFilter.SetFilter(value);
                    this.OnFilterPropertyChanged("CableNameFilter");
                }
            }
        }

        [Description("Displays the name of the cable shape.")]
        [DisplayName("Shape")]
        [Reflection.BooleanText("Shown", "Hidden")]
        [Category("Cable Details")]
        public bool ShowCableShape
        {
            get { return this.mShowCableShape; }
            set
            {
                if (this.mShowCableShape != value)
                {
                    this.mShowCableShape = value;
                    this.OnFilterPropertyChanged("ShowCableShape");
                }
            }
        }

        [Description("Displays the material name.  Steel, Aluminum, or Other.")]
        [DisplayName("Material")]
        [Reflection.BooleanText("Shown", "Hidden")]
        [Category("Cable Details")]
        public bool ShowCableMaterial
        {
            get { return this.mShowCableMaterial; }
            set
            {
                if (this.mShowCableMaterial != value)
                {
                    this.mShowCableMaterial = value;
                    this.OnFilterPropertyChanged("ShowCableMaterial");
                }
            }
        }

        [Description("Displays the local axes drawn on each cable to show orientation.")]
        [DisplayName("Local Axes")]
        [Reflection.BooleanText("Shown", "Hidden")]
        [Category("Cable Details")]
        public bool ShowCableLocalAxes
        {
            get { return this.mShowCableLocalAxes; }
            set
            {
                if (this.mShowCableLocalAxes != value)
                {
                    this.mShowCableLocalAxes = value;
                    this.OnFilterPropertyChanged("ShowCableLocalAxes");
                }
            }
        }


        [Description("Displays the catenary length of each cable as a numeric label.")]
        [DisplayName("Catenary Length")]
        [Reflection.BooleanText("Shown", "Hidden")]
        [Category("Cable Details")]
        public bool ShowCableCatenaryLength
        {
            get { return this.mShowCableCatenaryLength; }
            set
            {
                if (this.mShowCableCatenaryLength != value)
                {
                    this.mShowCableCatenaryLength = value;
                    this.OnFilterPropertyChanged("ShowCableCatenaryLength");
                }
            }
        }

        [Description("Displays the straight length of each cable as a numeric label.")]
        [DisplayName("Straight Length")]
        [Reflection.BooleanText("Shown", "Hidden")]
        [Category("Cable Details")]
        public bool ShowCableStraightLength
        {
            get { return this.mShowCableStraightLength; }
            set
            {
                if (this.mShowCableStraightLength != value)
                {
                    this.mShowCableStraightLength = value;
                    this.OnFilterPropertyChanged("ShowCableStraightLength");
                }
            }
        }

        [Description("Displays a weight value on each cable.")]
        [DisplayName("Weight")]
        [Reflection.BooleanText("Shown", "Hidden")]
        [Category("Cable Details")]
        public bool ShowCableWeight
        {
            get { return this.mShowCableWeight; }
            set
            {
                if (this.mShowCableWeight != value)
                {
                    this.mShowCableWeight = value;
                    this.OnFilterPropertyChanged("ShowCableWeight");
                }
            }
        }

        #endregion

        #region Plate Details

        [Description("Displays plate names on each and every plate.  This can get \r\nugly very quickly if you have a lot of plates.  Hint: With plates it is very good to use the Model | Rename \r\nfunction to name plates systematically.  Select plates and name them in groups, such as W for wall, B for base, \r\netc.  This will help you filter the display and locate results.")]
        [DisplayName("Name")]
        [Reflection.BooleanText("Shown", "Hidden")]
        [Category("Plate Details")]
        public bool ShowPlateName
        {
            get { return this.mShowPlateName; }
            set
            {
                if (this.mShowPlateName != value)
                {
                    this.mShowPlateName = value;
                    this.OnFilterPropertyChanged("ShowPlateName", typeof(Plate));
                }
            }
        }

        [Description("Enter a list of names or prefix values to show only those items \r\nmatching the prefix. Examples:\r\n     A, B = Show if name starts with A or B\r\n     !C, D = Hide if name starts with C or D\r\nFor full 'regular expression syntax' prefix with @")]
        [DisplayName("  Name Filter")]
        [Category("Plate Details")]
        public string PlateNameFilter
        {
            get { return this.mPlateNameFilter.FilterString; }
            set
            {
                if (this.mPlateNameFilter.FilterString != value)
                {
                    this.mPlateNameFilter.SetFilter(value);
                    this.OnFilterPropertyChanged("PlateNameFilter", typeof(Plate));
                }
            }
        }

        [Description("Displays the plate thickness value in the Model view.")]
        [DisplayName("Thickness")]
        [Reflection.BooleanText("Shown", "Hidden")]
        [Category("Plate Details")]
        public bool ShowPlateThickness
        {
            get { return this.mShowPlateThickness; }
            set
            {
                if (this.mShowPlateThickness != value)
                {
                    this.mShowPlateThickness = value;
                    this.OnFilterPropertyChanged("ShowPlateThickness", typeof(Plate));
                }
            }
        }

        [Description("Displays the material of plate elements.  Steel, Wood, \r\nConcrete, Aluminum, Masonry, or Other.")]
        [DisplayName("Material")]
        [Reflection.BooleanText("Shown", "Hidden")]
        [Category("Plate Details")]
        public bool ShowPlateMaterial
        {
            get { return this.mShowPlateMaterial; }
            set
            {
                if (this.mShowPlateMaterial != value)
                {
                    this.mShowPlateMaterial = value;
                    this.OnFilterPropertyChanged("ShowPlateMaterial", typeof(Plate));
                }
            }
        }

        [Description("Displays the local axes drawn on each plate element to show \r\nplate orientaton.  This is important for applying pressure loads in the correct direction, and for interpreting \r\nresults.  Use this to check for consistent orientation of plate elements.")]
        [DisplayName("Local Axes")]
        [Reflection.BooleanText("Shown", "Hidden")]
        [Category("Plate Details")]
        public bool ShowPlateLocalAxes
        {
            get { return this.mShowPlateLocalAxes; }
            set
            {
                if (this.mShowPlateLocalAxes != value)
                {
                    this.mShowPlateLocalAxes = value;
                    this.OnFilterPropertyChanged("ShowPlateLocalAxes", typeof(Plate));
                }
            }
        }

        [Description("Displays labels showing the surface area of each plate element.")]
        [DisplayName("Area")]
        [Reflection.BooleanText("Shown", "Hidden")]
        [Category("Plate Details")]
        public bool ShowPlateArea
        {
            get { return this.mShowPlateArea; }
            set
            {
                if (this.mShowPlateArea != value)
                {
                    this.mShowPlateArea = value;
                    this.OnFilterPropertyChanged("ShowPlateArea", typeof(Plate));
                }
            }
        }

        [Description("Displays the weight of each plate element in the Model view.")]
        [DisplayName("Weight")]
        [Reflection.BooleanText("Shown", "Hidden")]
        [Category("Plate Details")]
        public bool ShowPlateWeight
        {
            get { return this.mShowPlateWeight; }
            set
            {
                if (this.mShowPlateWeight != value)
                {
                    this.mShowPlateWeight = value;
                    this.OnFilterPropertyChanged("ShowPlateWeight", typeof(Plate));
                }
            }
        }

        [Description("Draws plate elements slightly smaller so that you can see \r\nall sides of the plate.  This may help you to see holes in the mesh more easily, or to work with nodes without \r\nselecting plates.")]
        [DisplayName("Shrink")]
        [Reflection.BooleanText("Yes", "No")]
        [Category("Plate Details")]
        public bool ShowPlateShrink
        {
            get { return this.mShowPlateShrink; }
            set
            {
                if (this.mShowPlateShrink != value)
                {
                    this.mShowPlateShrink = value;
                    this.OnFilterPropertyChanged("ShowPlateShrink", typeof(Plate));
                }
            }
        }

        [Description("The count of evenly spaced internal points that may be snapped to along the plate edges.")]
        [DisplayName("Side Snap Points")]
        [Category("Plate Details")]
        [Units(ETUnit.UNITLESS_UNIT, ETUnitRange.SPECIFIED_RANGE, 0, 10)]
        public double PlateSnapPoints
        {
            get { return this.mPlateSnaps; }
            set
            {
                // Same truncation as MemberSnapPoints, so fractional grid input is dropped. The
                // change is raised with the Plate type.
                if (this.mPlateSnaps != (int)value)
                {
                    this.mPlateSnaps = (int)value;
                    this.OnFilterPropertyChanged("PlateSnapPoints", typeof(Plate));
                }
            }
        }

        [Description("Displays releases as small circles or lines near the released node.  \r\nMoment releases are shown as a circle oriented in the direction of rotation that is allowed.  Plate releases\r\nare in local plate coordinates.")]
        [DisplayName("Releases")]
        [Reflection.BooleanText("Shown", "Hidden")]
        [Category("Plate Details")]
        public bool ShowPlateReleases
        {
            get { return this.mShowPlateReleases; }
            set
            {
                if (this.mShowPlateReleases != value)
                {
                    this.mShowPlateReleases = value;
                    this.OnFilterPropertyChanged("ShowPlateReleases", typeof(Plate));
                }
            }
        }

        [Description("Displays the plate boundary lines.")]
        [DisplayName("Boundary Lines")]
        [Reflection.BooleanText("Shown", "Hidden")]
        [Category("Plate Details")]
        public bool ShowPlateBoundaries
        {
            get { return this.mShowPlateBoundaries; }
            set
            {
                if (this.mShowPlateBoundaries != value)
                {
                    this.mShowPlateBoundaries = value;
                    this.OnFilterPropertyChanged("ShowPlateBoundaries", typeof(Plate));
                }
            }
        }

        #endregion

        #region Node Details

        [Description("Displays node names.  Hint: Use the Model | Rename command \r\nto change the names of nodes to improve node name filtering.")]
        [DisplayName("Name")]
        [Reflection.BooleanText("Shown", "Hidden")]
        [Category("Node Details")]
        public bool ShowNodeNames
        {
            get { return this.mShowNodeNames; }
            set
            {
                if (this.mShowNodeNames != value)
                {
                    this.mShowNodeNames = value;
                    this.OnFilterPropertyChanged("ShowNodeNames", typeof(Node));
                }
            }
        }

        [Description("Enter a list of names or prefix values to show only those items \r\nmatching the prefix. Examples:\r\n     A, B = Show if name starts with A or B\r\n     !C, D = Hide if name starts with C or D\r\nFor full 'regular expression syntax' prefix with @")]
        [DisplayName("  Name Filter")]
        [Category("Node Details")]
        public string NodeNameFilter
        {
            get { return this.mNodeNameFilter.FilterString; }
            set
            {
                if (this.mNodeNameFilter.FilterString != value)
                {
                    this.mNodeNameFilter.SetFilter(value);
                    this.OnFilterPropertyChanged("NodeNameFilter", typeof(Node));
                }
            }
        }

        [Description("Displays nodal coordinates alongside the node.  The values \r\nare shown as (X,Y) or (X,Y,Z).")]
        [DisplayName("Location")]
        [Reflection.BooleanText("Shown", "Hidden")]
        [Category("Node Details")]
        public bool ShowNodeLocation
        {
            get { return this.mShowNodeLocation; }
            set
            {
                if (this.mShowNodeLocation != value)
                {
                    this.mShowNodeLocation = value;
                    this.OnFilterPropertyChanged("ShowNodeLocation", typeof(Node));
                }
            }
        }

        [Description("Displays the values of dynamic nodal masses assigned to nodes.  \r\nBoth translational mass and rotational mass are shown.")]
        [DisplayName("Mass")]
        [Reflection.BooleanText("Shown", "Hidden")]
        [Category("Node Details")]
        public bool ShowNodeMass
        {
            get { return this.mShowNodeMass; }
            set
            {
                if (this.mShowNodeMass != value)
                {
                    this.mShowNodeMass = value;
                    this.OnFilterPropertyChanged("ShowNodeMass", typeof(Node));
                }
            }
        }

        [Description("Displays the scissor (circle) indicator if this node \r\nhas a scissor degree of freedom.")]
        [DisplayName("Scissors")]
        [Reflection.BooleanText("Shown", "Hidden")]
        [Category("Node Details")]
        public bool ShowNodeScissors
        {
            get { return this.mShowNodeScissors; }
            set
            {
                if (this.mShowNodeScissors != value)
                {
                    this.mShowNodeScissors = value;
                    this.OnFilterPropertyChanged("ShowNodeScissors", typeof(Node));
                }
            }
        }

        #endregion

        #region Springs

        [Description("Displays spring names.")]
        [DisplayName("Name")]
        [Reflection.BooleanText("Shown", "Hidden")]
        [Category("Spring Details")]
        public bool ShowSpringName
        {
            get { return this.mShowSpringName; }
            set
            {
                if (this.mShowSpringName != value)
                {
                    this.mShowSpringName = value;
                    this.OnFilterPropertyChanged("ShowSpringName");
                }
            }
        }

        [Description("Enter a list of names or prefix values to show only those items \r\nmatching the prefix. Examples:\r\n     A, B = Show if name starts with A or B\r\n     !C, D = Hide if name starts with C or D\r\nFor full 'regular expression syntax' prefix with @")]
        [DisplayName("  Name Filter")]
        [Category("Spring Details")]
        public string SpringNameFilter
        {
            get { return this.mSpringNameFilter.FilterString; }
            set
            {
                if (this.mSpringNameFilter.FilterString != value)
                {
                    this.mSpringNameFilter.SetFilter(value);
                    this.OnFilterPropertyChanged("SpringNameFilter");
                }
            }
        }

        [Description("Displays the spring stiffness in the Model view.")]
        [DisplayName("Stiffness")]
        [Reflection.BooleanText("Shown", "Hidden")]
        [Category("Spring Details")]
        public bool ShowSpringStiffness
        {
            get { return this.mShowSpringStiffness; }
            set
            {
                if (this.mShowSpringStiffness != value)
                {
                    this.mShowSpringStiffness = value;
                    this.OnFilterPropertyChanged("ShowSpringStiffness");
                }
            }
        }

        #endregion

        #region Area Details

        [Description("Displays area names on each area.")]
        [DisplayName("Name")]
        [Reflection.BooleanText("Shown", "Hidden")]
        [Category("Area Details")]
        public bool ShowAreaName
        {
            get { return this.mShowAreaName; }
            set
            {
                if (this.mShowAreaName != value)
                {
                    this.mShowAreaName = value;
                    this.OnFilterPropertyChanged("ShowAreaName", typeof(Area));
                }
            }
        }

        [Description("Enter a list of names or prefix values to show only those items \r\nmatching the prefix. Examples:\r\n     A, B = Show if name starts with A or B\r\n     !C, D = Hide if name starts with C or D\r\nFor full 'regular expression syntax' prefix with @")]
        [DisplayName("  Name Filter")]
        [Category("Area Details")]
        public string AreaNameFilter
        {
            get { return this.mAreaNameFilter.FilterString; }
            set
            {
                if (this.mAreaNameFilter.FilterString != value)
                {
                    this.mAreaNameFilter.SetFilter(value);
                    this.OnFilterPropertyChanged("AreaNameFilter", typeof(Area));
                }
            }
        }

        [Description("Displays area thickness values in the Model view.")]
        [DisplayName("Thickness")]
        [Reflection.BooleanText("Shown", "Hidden")]
        [Category("Area Details")]
        public bool ShowAreaThickness
        {
            get { return this.mShowAreaThickness; }
            set
            {
                if (this.mShowAreaThickness != value)
                {
                    this.mShowAreaThickness = value;
                    this.OnFilterPropertyChanged("ShowAreaThickness", typeof(Area));
                }
            }
        }

        [Description("Displays material of area elements.  Steel, Wood, Concrete, \r\nAluminum, Masonry, or Other.")]
        [DisplayName("Material")]
        [Reflection.BooleanText("Shown", "Hidden")]
        [Category("Area Details")]
        public bool ShowAreaMaterial
        {
            get { return this.mShowAreaMaterial; }
            set
            {
                if (this.mShowAreaMaterial != value)
                {
                    this.mShowAreaMaterial = value;
                    this.OnFilterPropertyChanged("ShowAreaMaterial", typeof(Area));
                }
            }
        }

        [Description("Displays axes drawn on each area to show orientaton of the span.  \r\nThis is important for applying pressure loads which are distributed to the proper beam elements.")]
        [DisplayName("Span Axes")]
        [Reflection.BooleanText("Shown", "Hidden")]
        [Category("Area Details")]
        public bool ShowAreaSpanAxes
        {
            get { return this.mShowAreaSpanAxes; }
            set
            {
                if (this.mShowAreaSpanAxes != value)
                {
                    this.mShowAreaSpanAxes = value;
                    this.OnFilterPropertyChanged("ShowAreaSpanAxes", typeof(Area));
                }
            }
        }

        [Description("Displays an arrow illustrating the area's normal direction.")]
        [DisplayName("Normal")]
        [Reflection.BooleanText("Shown", "Hidden")]
        [Category("Area Details")]
        public bool ShowAreaNormal
        {
            get => this.mShowAreaNormal;
            set
            {
                // Compares against the getter, which returns mShowAreaNormal unchanged, so this
                // setter behaves like the others.
                if (this.ShowAreaNormal != value)
                {
                    this.mShowAreaNormal = value;
                    this.OnFilterPropertyChanged("ShowAreaNormal", typeof(Area));
                }
            }
        }

        [Description("Displays labels showing the surface area of each area.")]
        [DisplayName("Area")]
        [Reflection.BooleanText("Shown", "Hidden")]
        [Category("Area Details")]
        public bool ShowAreaArea
        {
            get { return this.mShowAreaArea; }
            set
            {
                if (this.mShowAreaArea != value)
                {
                    this.mShowAreaArea = value;
                    this.OnFilterPropertyChanged("ShowAreaArea", typeof(Area));
                }
            }
        }

        [Description("Displays the weight of each area in the Model view.")]
        [DisplayName("Weight")]
        [Reflection.BooleanText("Shown", "Hidden")]
        [Category("Area Details")]
        public bool ShowAreaWeight
        {
            get { return this.mShowAreaWeight; }
            set
            {
                if (this.mShowAreaWeight != value)
                {
                    this.mShowAreaWeight = value;
                    this.OnFilterPropertyChanged("ShowAreaWeight", typeof(Area));
                }
            }
        }

        [Description("Draws areas slightly smaller so that you can see all sides of \r\nthe area.  This may help you to see holes in the mesh more easily, or to work with nodes without selecting areas.")]
        [DisplayName("Shrink")]
        [Reflection.BooleanText("Yes", "No")]
        [Category("Area Details")]
        public bool ShowAreaShrink
        {
            get { return this.mShowAreaShrink; }
            set
            {
                if (this.mShowAreaShrink != value)
                {
                    this.mShowAreaShrink = value;
                    this.OnFilterPropertyChanged("ShowAreaShrink", typeof(Area));
                }
            }
        }

        [Description("Draws area sides.")]
        [DisplayName("Sides")]
        [Reflection.BooleanText("Yes", "No")]
        [Category("Area Details")]
        public bool ShowAreaSides
        {
            get { return this.mShowAreaSides; }
            set
            {
                if (this.mShowAreaSides != value)
                {
                    this.mShowAreaSides
                        = value;
                    // Area side loads are refreshed too, because ShowAreaSideLoads requires area
                    // sides to be shown unless loads on hidden objects are enabled.
                    this.OnFilterPropertyChanged("ShowAreaSides", typeof(Area));
                    this.OnFilterPropertyChanged("ShowAreaSideLoads", typeof(Load));
                }
            }
        }

        [Description("Draws area side direction arrows.")]
        [DisplayName("  Side Direction")]
        [Reflection.BooleanText("Yes", "No")]
        [Category("Area Details")]
        public bool ShowAreaSideDirection
        {
            get { return this.mShowAreaSideDirection; }
            set
            {
                if (this.mShowAreaSideDirection != value)
                {
                    this.mShowAreaSideDirection = value;
                    this.OnFilterPropertyChanged("ShowAreaSideDirection", typeof(Area));
                }
            }
        }

        [Description("Draws area vertices.")]
        [DisplayName("Vertices")]
        [Reflection.BooleanText("Yes", "No")]
        [Category("Area Details")]
        public bool ShowAreaVertices
        {
            get { return this.mShowAreaVertices; }
            set
            {
                if (this.mShowAreaVertices != value)
                {
                    this.mShowAreaVertices = value;
                    this.OnFilterPropertyChanged("ShowAreaVertices", typeof(Area));
                }
            }
        }

        [Description("Shows area vertex names.")]
        [DisplayName("  Vertex Names")]
        [Reflection.BooleanText("Yes", "No")]
        [Category("Area Details")]
        public bool ShowAreaVertexNames
        {
            get { return this.mShowAreaVertexNames; }
            set
            {
                if (this.mShowAreaVertexNames != value)
                {
                    this.mShowAreaVertexNames = value;
                    this.OnFilterPropertyChanged("ShowAreaVertexNames", typeof(Area));
                }
            }
        }

        [Description("The count of evenly spaced internal points along each side that may be snapped to.")]
        [DisplayName("Snap Points")]
        [Category("Area Details")]
        [Units(ETUnit.UNITLESS_UNIT, ETUnitRange.SPECIFIED_RANGE, 0, 10)]
        public double AreaSnapPoints
        {
            get { return this.mAreaSnaps; }
            set
            {
                if (this.mAreaSnaps != (int)value)
                {
                    this.mAreaSnaps = (int)value;
                    // Truncates like the other snap counts. The change is raised with the Area
                    // type.
                    this.OnFilterPropertyChanged("AreaSnapPoints", typeof(Area));
                }
            }
        }

        #endregion

        #region Foundation Details

        [Description("Displays foundation names on each foundation.")]
        [DisplayName("Name")]
        [Reflection.BooleanText("Shown", "Hidden")]
        [Category("Foundation Details")]
        public bool ShowFoundationName
        {
            get { return this.mShowFoundationName; }
            set
            {
                if (this.mShowFoundationName != value)
                {
                    this.mShowFoundationName = value;
                    this.OnFilterPropertyChanged("ShowFoundationName", typeof(Area));
                }
            }
        }

        [Description("Enter a list of names or prefix values to show only those items \r\nmatching the prefix. Examples:\r\n     A, B = Show if name starts with A or B\r\n     !C, D = Hide if name starts with C or D\r\nFor full 'regular expression syntax' prefix with @")]
        [DisplayName("  Name Filter")]
        [Category("Foundation Details")]
        public string FoundationNameFilter
        {
            get { return this.mFoundationNameFilter.FilterString; }
            set
            {
                if (this.mFoundationNameFilter.FilterString != value)
                {
                    this.mFoundationNameFilter.SetFilter(value);
                    this.OnFilterPropertyChanged("FoundationNameFilter", typeof(Foundation));
                }
            }
        }

        [Description("Displays foundation thickness values in the Model view.")]
        [DisplayName("Thickness")]
        [Reflection.BooleanText("Shown", "Hidden")]
        [Category("Foundation Details")]
        public bool ShowFoundationThickness
        {
            get { return this.mShowFoundationThickness; }
            set
            {
                if (this.mShowFoundationThickness != value)
                {
                    this.mShowFoundationThickness = value;
                    this.OnFilterPropertyChanged("ShowFoundationThickness", typeof(Area));
                }
            }
        }

        [Description("Displays labels showing the surface area of each foundation.")]
        [DisplayName("Area")]
        [Reflection.BooleanText("Shown", "Hidden")]
        [Category("Foundation Details")]
        public bool ShowFoundationArea
        {
            get { return this.mShowFoundationArea; }
            set
            {
                if (this.mShowFoundationArea != value)
                {
                    this.mShowFoundationArea = value;
                    this.OnFilterPropertyChanged("ShowFoundationArea", typeof(Area));
                }
            }
        }

        #endregion


        #region Loads

        [Description("Displays nodal forces and moments in the Model view.")]
        [DisplayName("Nodal Loads")]
        [Reflection.BooleanText("Shown", "Hidden")]
        [Category("Load Details")]
        public bool ShowNodalLoads
        {
            get
            {
                // True only when this option's flag, the master load switch, and either shown
                // nodes or loads on hidden objects are all true. Example: flag true, loads shown,
                // nodes hidden and hidden-object loads off gives false. The stored flag stays true
                // and takes effect again once nodes are shown.
                return mShowNodalLoads && mShowLoads
                    && (mShowNodes || mLoadsOnHiddenObjects);
            }
            set
            {
                // The setter compares and stores the raw flag, not the combined getter value, so
                // the flag can be changed while the option reads false. The same holds for every
                // load option below.
                if (this.mShowNodalLoads != value)
                {
                    this.mShowNodalLoads = value;
                    this.OnFilterPropertyChanged("ShowNodalLoads", typeof(Load));
                }
            }
        }

        [Description("Displays nodal settlement loads in the Model view.")]
        [DisplayName("Settlements")]
        [Reflection.BooleanText("Shown", "Hidden")]
        [Category("Load Details")]
        public bool ShowSettlements
        {
            get
            {
                return mShowSettlements && mShowLoads
                    && (mShowNodes || mLoadsOnHiddenObjects);
            }
            set
            {
                if (this.mShowSettlements != value)
                {
                    this.mShowSettlements = value;
                    this.OnFilterPropertyChanged("ShowSettlements", typeof(Load));
                }
            }
        }

        [Description("Displays member point loads in the Model view.")]
        [DisplayName("Member Point")]
        [Reflection.BooleanText("Shown", "Hidden")]
        [Category("Load Details")]
        public bool ShowMemberPoint
        {
            get
            {
                // The member-based load options (point, uniform, linear, thermal, ice and wind,
                // moving) are gated by mShowMembers. This is why the ShowMembers setter refreshes
                // all six.
                return mShowMemberPoint && mShowLoads
                    && (mShowMembers || mLoadsOnHiddenObjects);
            }
            set
            {
                if (this.mShowMemberPoint != value)
                {
                    this.mShowMemberPoint = value;
                    this.OnFilterPropertyChanged("ShowMemberPoint", typeof(Load));
                }
            }
        }

        [Description("Displays member uniform loads in the Model view.  Note that \r\nlinear loads are treated separately.")]
        [DisplayName("Member Uniform")]
        [Reflection.BooleanText("Shown", "Hidden")]
        [Category("Load Details")]
        public bool ShowMemberUniform
        {
            get
            {
                return mShowMemberUniform && mShowLoads
                    && (mShowMembers || mLoadsOnHiddenObjects);
            }
            set
            {
                if (this.mShowMemberUniform != value)
                {
                    this.mShowMemberUniform = value;
                    this.OnFilterPropertyChanged("ShowMemberUniform", typeof(Load));
                }
            }
        }

        [Description("Displays member linear loads in the Model view.  Note that \r\nuniform loads are treated separately.")]
        [DisplayName("Member Linear")]
        [Reflection.BooleanText("Shown", "Hidden")]
        [Category("Load Details")]
        public bool ShowMemberLinear
        {
            get
            {
                return mShowMemberLinear && mShowLoads
                    && (mShowMembers || mLoadsOnHiddenObjects);
            }
            set
            {
                if (this.mShowMemberLinear != value)
                {
                    this.mShowMemberLinear = value;
                    this.OnFilterPropertyChanged("ShowMemberLinear", typeof(Load));
                }
            }
        }

        [Description("Displays member thermal loads in the Model view.")]
        [DisplayName("Member Thermal")]
        [Reflection.BooleanText("Shown", "Hidden")]
        [Category("Load Details")]
        public bool ShowMemberThermal
        {
            get
            {
                return mShowMemberThermal && mShowLoads
                    && (mShowMembers || mLoadsOnHiddenObjects);
            }
            set
            {
                if (this.mShowMemberThermal != value)
                {
                    this.mShowMemberThermal = value;
                    this.OnFilterPropertyChanged("ShowMemberThermal", typeof(Load));
                }
            }
        }

        [Description("Displays member ice and wind loads in the Model view.")]
        [DisplayName("Member Ice + Wind")]
        [Reflection.BooleanText("Shown", "Hidden")]
        [Category("Load Details")]
        public bool ShowMemberIceWind
        {
            get
            {
                return mShowMemberIceWind && mShowLoads
                    && (mShowMembers || mLoadsOnHiddenObjects);
            }
            set
            {
                if (this.mShowMemberIceWind != value)
                {
                    this.mShowMemberIceWind = value;
                    this.OnFilterPropertyChanged("ShowMemberIceWind", typeof(Load));
                }
            }
        }

        [Description("Displays plate pressure loads (uniform, linear, or hydrostatic) \r\nin the Model view.")]
        [DisplayName("Plate Pressure")]
        [Reflection.BooleanText("Shown", "Hidden")]
        [Category("Load Details")]
        public bool ShowPlatePressure
        {
            get
            {
                // The plate pressure and plate thermal options follow mShowPlates in the same way
                // that member loads follow mShowMembers.
                return mShowPlatePressure && mShowLoads
                    && (mShowPlates || mLoadsOnHiddenObjects);
            }
            set
            {
                if (this.mShowPlatePressure != value)
                {
                    this.mShowPlatePressure = value;
                    this.OnFilterPropertyChanged("ShowPlatePressure", typeof(Load));
                }
            }
        }

        [Description("Displays plate thermal loads in the Model view.")]
        [DisplayName("Plate Thermal")]
        [Reflection.BooleanText("Shown", "Hidden")]
        [Category("Load Details")]
        public bool ShowPlateThermal
        {
            get
            {
                return mShowPlateThermal && mShowLoads
                    && (mShowPlates || mLoadsOnHiddenObjects);
            }
            set
            {
                if (this.mShowPlateThermal != value)
                {
                    this.mShowPlateThermal = value;
                    this.OnFilterPropertyChanged("ShowPlateThermal", typeof(Load));
                }
            }
        }

        [Description("Displays area loads in the Model view.")]
        [DisplayName("Area Loads")]
        [Reflection.BooleanText("Shown", "Hidden")]
        [Category("Load Details")]
        public bool ShowAreaLoads
        {
            get
            {
                return mShowAreaLoads && mShowLoads
                    && (mShowAreas || mLoadsOnHiddenObjects);
            }
            set
            {
                if (this.mShowAreaLoads != value)
                {
                    this.mShowAreaLoads = value;
                    this.OnFilterPropertyChanged("ShowAreaLoads", typeof(Load));
                }
            }
        }

        [Description("Displays area side loads in the Model view.")]
        [DisplayName("Area Side Loads")]
        [Reflection.BooleanText("Shown", "Hidden")]
        [Category("Load Details")]
        public bool ShowAreaSideLoads
        {
            get
            {
                // Needs both area sides and areas to be shown, and each of these two tests is
                // waived by loads on hidden objects. Example: sides hidden, areas shown,
                // hidden-object loads off gives false. With hidden-object loads on, only this
                // option's flag and the master switch matter.
                return mShowAreaSideLoads && mShowLoads
                    && (mShowAreaSides || mLoadsOnHiddenObjects)
                    && (mShowAreas || mLoadsOnHiddenObjects);
            }
            set
            {
                if (this.mShowAreaSideLoads != value)
                {
                    this.mShowAreaSideLoads = value;
                    this.OnFilterPropertyChanged("ShowAreaSideLoads", typeof(Load));
                }
            }
        }

        [Description("Displays moving loads in the Model view.")]
        [DisplayName("Moving Loads")]
        [Reflection.BooleanText("Shown", "Hidden")]
        [Category("Load Details")]
        public bool ShowMovingLoads
        {
            get
            {
                return mShowMovingLoads && mShowLoads
                    && (mShowMembers || mLoadsOnHiddenObjects);
            }
            set
            {
                if (this.mShowMovingLoads != value)
                {
                    this.mShowMovingLoads = value;
                    this.OnFilterPropertyChanged("ShowMovingLoads", typeof(Load));
                }
            }
        }

        [Description("Displays loads generated on plates or members inside an area \r\nfrom an area load.")]
        [DisplayName("  Generated Loads")]
        [Reflection.BooleanText("Shown", "Hidden")]
        [Category("Load Details")]
        public bool ShowGeneratedLoads
        {
            // Ignores object visibility and loads on hidden objects, so generated loads depend
            // only on this flag and the master switch. The constructor does not set this flag, so
            // it starts false.
            get { return mShowGeneratedLoads && mShowLoads; }
            set
            {
                if (this.mShowGeneratedLoads != value)
                {
                    this.mShowGeneratedLoads = value;
                    this.OnFilterPropertyChanged("ShowGeneratedLoads", typeof(Load));
                }
            }
        }

        [Description("Controls whether or not load magnitudes are shown along with \r\nthe load arrows in the Model view.  By turning this option off, you can unclutter a view with many loads in it, \r\nwhile still being able to select and edit the loads graphically.")]
        [DisplayName("Show Values")]
        [Reflection.BooleanText("Yes", "No")]
        [Category("Load Details")]
        public bool ShowLoadValues
        {
            // Returns the raw flag without the master switch. HaveAnyText combines it with
            // mShowLoads itself.
            get { return mShowLoadValues; }
            set
            {
                if (this.mShowLoadValues != value)
                {
                    this.mShowLoadValues = value;
                    this.OnFilterPropertyChanged("ShowLoadValues", typeof(Load));
                }
            }
        }

        [Description("Select this option if you want to see all the loads in a load \r\ncase, even if the loaded objects (nodes, members, or plates) are not visible.  The default option is to show only \r\nloads on visible objects.")]
        [DisplayName("On Hidden Objects")]
        [Reflection.BooleanText("Yes", "No")]
        [Category("Load Details")]
        public bool LoadsOnHiddenObjects
        {
            get { return this.mLoadsOnHiddenObjects; }
            set
            {
                if (this.mLoadsOnHiddenObjects != value)
                {
                    this.mLoadsOnHiddenObjects = value;
                    // Most derived load getters read this flag, so every name in LoadFilters is
                    // refreshed. No change is raised for ShowLoads, whose value does not depend on
                    // this flag.
                    foreach (string s in LoadFilters)
                        this.OnFilterPropertyChanged(s, typeof(Load));
                }
            }
        }

        #endregion

        #region Draw Mode

        [Browsable(false)]
        public DrawMode DrawMode
        {
            // Hidden from the grid. Read restores it and may reset it to DRAW_MEMBERS depending on
            // the licensee product level.
            get { return this.mDrawMode; }
            set
            {
                if (this.mDrawMode != value)
                {
                    this.mDrawMode = value;
                    this.OnFilterPropertyChanged("DrawMode");
                }
            }
        }

        #endregion

        #region Window Options

        [Category("Window Options")]
        [Description("Show labels when sketching members (length) and areas/plates (area)?")]
        [DisplayName("Sketch Labels")]
        [Reflection.BooleanText("Yes", "No")]
        public bool SketchLabels
        {
            get { return this.mSketchLabels; }
            set
            {
                // Compares against the getter, which returns mSketchLabels directly, so the check
                // matches the other setters.
                if (this.SketchLabels != value)
                {
                    this.mSketchLabels = value;
                    this.OnFilterPropertyChanged("SketchLabels");
                }
            }
        }

        #endregion

        #endregion Properties

        #region Service Case Loads

        /// <summary>
        /// Keeps the case list and the selection in step with project data. For a Data or All
        /// change the list is rebuilt. The stored selection is kept if its ID is still listed;
        /// otherwise the first listed case is chosen, or the marker stays when the list is empty.
        /// Other change types leave both untouched, and no filter change is raised here.
        /// </summary>
        public void OnChange(Change change)
        {
            // For a new project it seems that if the user first creates a node load we start adding service cases before the root node gets created.
            if (!VA.Controller.IsProjectOpen)
            {
                // Clearing leaves no cases from a closed project in the list. The stored selection
                // ID is left as it is.
                this.mServiceCases.Clear();
                return;
            }

            // Updates the available service cases when you add a load
            if (change.Type == ChangeType.Data || change.Type == ChangeType.All)
            {
                // The rebuild comes before the lookup so the selection is checked against the
                // current cases, not the previous ones.
                this.SetupCases();
                // Example: the selected ID is 7 and the rebuilt list still holds a case with ID 7,
                // so the selection stays. If that case was deleted, vis is null and the first case
                // in the rebuilt order becomes selected; that is a time history case if one
                // exists.
                LoadCase vis = this.mServiceCases.FirstOrDefault((LoadCase c) => c != null && c.ID == this.mVisibleServiceCase);
                if (vis == null)
                {
                    // Resetting before picking means an empty list leaves the no-case marker in
                    // place rather than a stale ID.
                    this.mVisibleServiceCase = -2;
                    vis = this.mServiceCases.FirstOrDefault();
                    if (vis != null)
                        this.mVisibleServiceCase = vis.ID;
                }
            }
        }

        /// <summary>
        /// Rebuilds the list in display order: time history cases, then moving load cases, then
        /// service cases holding loads sorted by name, then empty service cases sorted by name.
        /// Example: service cases C (loaded), A (empty) and B (loaded), with no other cases, give
        /// B, C, A. With no open project the list is left empty.
        /// </summary>
        private void SetupCases()
        {
            // Clearing first ensures the list reflects only the current project. Each Clear and
            // Add raises a CollectionChanged notification on the observable collection, so bound
            // views follow every step of the rebuild.
            mServiceCases.Clear();
            if (!VA.Controller.IsProjectOpen)
                return;

            foreach (TimeHistoryCase c in VA.Controller.Project.LoadManager.TimeHistoryCases)
                mServiceCases.Add(c);
            foreach (MovingLoadCase c in VA.Controller.Project.LoadManager.MovingLoadCases)
                mServiceCases.Add(c);

            // Two passes over the same service cases put the loaded ones ahead of the empty ones.
            // OrderBy is a stable sort, so cases with equal names keep their load manager order
            // within each group.
            List<ServiceCase> nonEmpty = new List<ServiceCase>();
            foreach (ServiceCase c in VA.Controller.Project.LoadManager.ServiceCases)
            {
                if (!c.IsEmpty)
                    nonEmpty.Add(c);
            }
            foreach (ServiceCase sc in nonEmpty.OrderBy(sc => sc.Name))
                mServiceCases.Add(sc);

            List<ServiceCase> empty = new List<ServiceCase>();
            foreach (ServiceCase c in VA.Controller.Project.LoadManager.ServiceCases)
            {
                if (c.IsEmpty)
                    empty.Add(c);
            }
            foreach (ServiceCase sc in empty.OrderBy(sc => sc.Name))
                mServiceCases.Add(sc);

        }

        #region Properties

        /// <summary>
        /// Exposes the live collection, not a copy, so callers see the new contents after every
        /// SetupCases.
        /// </summary>
        [Browsable(false)]
        public ObservableCollection<LoadCase> VisibleLoadCaseOptions
        {
            get => mServiceCases;
        }

        [Browsable(false)]
        public LoadCase VisibleServiceCase
        {
            // Looks up the stored ID in the current list on every read. It returns null when
            // nothing is selected or the selected case is no longer listed, for example after Read
            // restores an ID the rebuilt list lacks.
            get
            {
                return this.mServiceCases.FirstOrDefault((LoadCase c) => c != null && c.ID == this.mVisibleServiceCase);
            }
            set
            {
                // Ignores null, cases not in the current list, and the case already selected. Only
                // a real change stores the new ID and raises a load filter change.
                if (value != null && mServiceCases.Contains(value) && this.mVisibleServiceCase != value.ID)
                {
                    this.mVisibleServiceCase = value.ID;
                    this.OnFilterPropertyChanged("VisibleServiceCase", typeof(Load));
                }
            }
        }

        /// <summary>
        /// Called to determine whether or not a given property of the owner should be displayed in the property grid by default.
        /// </summary>
        public override bool Visible(string propertyName, string categoryName)
        {
            // With no project open, every row is hidden.
            if (!VA.Controller.IsProjectOpen)
                return false;

            // Tested by name before any category test, so the boundary row depends only on plates
            // being shown and present.
            if (propertyName == "ShowPlateBoundaries")
            {
                return mShowPlates && VA.Controller.Project.Model.Plates.Any();
            }

            if (categoryName == "Member Details")
            {
                // Every member detail row, snap points included, is hidden unless the model has
                // members and members are shown. Rows for optional features then appear only when
                // at least one member uses that feature.
                bool hasMembers = VA.Controller.Project.Model.Members.Count() > 0 && mShowMembers;

                if (!hasMembers)
                {
                    return false;
                }

                switch (propertyName)
                {
                    case ("ShowRigidLinks"):
                        {
                            return VA.Controller.Project.Model.Members.Any((Member m) => m.IsARigidLink);
                        }
                    case ("ShowRigidEnds"):
                        {
                            return VA.Controller.Project.Model.Members.Any((Member m) => m.SemiRigidEnds.Any);
                        }
                    case ("ShowMemberOneWayActions"):
                        {
                            return VA.Controller.Project.Model.Members.Any((Member m) => m.Action != MemberAction.Normal);
                        }
                    case ("ShowMemberTapers"):
                        {
                            return VA.Controller.Project.Model.Members.Any((Member m) => m.IsTapered);
                        }
                    case ("ShowMemberCenterlineOffsets"):
                        {
                            // Either offset being non-zero is enough, so a member offset only in Z
                            // still shows the row.
                            return VA.Controller.Project.Model.Members.Any((Member m) => m.OffsetY.NotZero() || m.OffsetZ.NotZero());
                        }
                    case ("ShowEndZones"):
                        {
                            return VA.Controller.Project.Model.Members.Any((Member m) => m.EndZone1 != MemberEndZone.None || m.EndZone2 != MemberEndZone.None || m.SemiRigidEnds.Any);
                        }
                    // The other member rows are visible here because hasMembers has already
                    // passed.
                    default:
                        {
                            return hasMembers;
                        }
                }
            }

            if (categoryName == "Cable Details")
            {
                bool hasCables = VA.Controller.Project.Model.Cables.Count() > 0 && mShowCables;

                return hasCables;
            }

            if (categoryName == "Plate Details")
            {
                bool hasPlates = VA.Controller.Project.Model.Plates.Count() > 0 && mShowPlates;

                return hasPlates;
            }
            if (categoryName == "Node Details")
            {
                // The scissors row depends only on some node being a scissor node. Unlike the
                // other node rows, it ignores whether nodes are shown.
                if (propertyName == "ShowNodeScissors")
                    return VA.Controller.Project.Model.Nodes.Any((Node n) => n.IsScissor);
                else
                    return VA.Controller.Project.Model.Nodes.Count() > 0 && mShowNodes;
            }

            if (categoryName == "Spring Details")
            {
                bool hasSprings = VA.Controller.Project.Model.Springs.Count() > 0 && mShowSpringSupports;

                return hasSprings;
            }

            if (categoryName == "Foundation Details")
            {
                return VA.Controller.Project.Model.Foundations.Count() > 0 && mShowFoundations;
            }

            if (categoryName == "Area Details")
            {
                // Sub-options hide with their parent: vertex names need vertices shown, and side
                // direction needs sides shown.
                if (propertyName == "ShowAreaVertexNames" && !mShowAreaVertices)
                    return false;
                if (propertyName == "ShowAreaSideDirection" && !mShowAreaSides)
                    return false;
                // The thickness, material and weight rows need at least one area that auto-meshes
                // plates. This test runs before the general area test.
                if (!VA.Controller.Project.Model.Areas.Any((Area a) => a.AutoMeshPlates)
                    && (propertyName == "ShowAreaThickness" || propertyName == "ShowAreaMaterial" || propertyName == "ShowAreaWeight"))
                    return false;

                bool hasAreas = VA.Controller.Project.Model.Areas.Count() > 0 && mShowAreas;

                return hasAreas;
            }

            // This block only rejects rows. When it passes, the property name falls through to the
            // switch below, which decides. In Results view, rows need loads shown and a result
            // case with loads. In any other view they need a selected case with loads, loads shown
            // and the Model view, so views other than Model and Results hide these rows.
            if (categoryName == "Load Details")
            {
                // Load Details
                if (IXRARIX.UI.Graphics.BaseGraphics.ActiveViewType == IXRARIX.UI.Graphics.GraphicMode.Results)
                {
                    if (!mShowLoads || this.HaveResultCaseLoads == false)
                        return false;
                }
                else
                {
                    if (this.VisibleServiceCase == null || this.VisibleServiceCase.LoadCount == 0 || !mShowLoads
                        || IXRARIX.UI.Graphics.BaseGraphics.ActiveViewType != GraphicMode.Model)
                        return false;
                }
            }

            // Top-level show and hide rows appear only when the model has something of that kind.
            // Names not handled here fall back to the base class.
            switch (propertyName)
            {
                case ("ShowMembers"):
                    {
                        return VA.Controller.Project.Model.Members.Count() > 0;
                    }
                case ("ShowCables"):
                    {
                        return VA.Controller.Project.Model.Cables.Count() > 0;
                    }
                case "ShowPlates":
                    {
                        return VA.Controller.Project.Model.Plates.Count() > 0;
                    }
                case ("ShowNodes"):
                case ("ShowSupports"):
                    {
                        // && binds tighter than ||, so this is true when any node exists, or when
                        // some area side has a non-free support and some area also auto-meshes
                        // plates. Example: no nodes, one supported side, but no auto-meshed area
                        // gives false.
                        return VA.Controller.Project.Model.Nodes.Count() > 0 || VA.Controller.Project.Model.AreaSides.Any((AreaSide s) => !s.Support.IsFree) && VA.Controller.Project.Model.Areas.Any((Area a) => a.AutoMeshPlates);
                    }
                case ("ShowSpringSupports"):
                    {
                        return VA.Controller.Project.Model.Springs.Count() > 0;
                    }
                case ("ShowAreas"):
                    {
                        return VA.Controller.Project.Model.Areas.Count() > 0;
                    }
                case "ShowMeshedPlates":
                    {
                        // The mesh is checked for null first, so its plates are counted only when
                        // a mesh exists.
                        return VA.Controller.Project.Mesh != null && VA.Controller.Project.Mesh.DataPlates.Count() > 0;
                    }

                //------ Loads
                case "ShowLoads":
                // The master ShowLoads row shares this path, so it too is offered only when the
                // case in use holds at least one load.
                case "ShowAreaSideLoads":
                case "ShowNodalLoads":
                case "ShowSettlements":
                case "ShowMemberPoint":
                case "ShowMemberUniform":
                case "ShowMemberLinear":
                case "ShowMemberThermal":
                case "ShowMemberIceWind":
                case "ShowPlatePressure":
                case "ShowPlateThermal":
                case "ShowAreaLoads":
                case "ShowMovingLoads":
                case "ShowGeneratedLoads":
                case "ShowLoadValues":
                case "LoadsOnHiddenObjects":
                    {
                        // Load procedure category
                        if (IXRARIX.UI.Graphics.BaseGraphics.ActiveViewType == GraphicMode.Model)
                            return this.HaveLoadInformation(propertyName, this.VisibleServiceCase);
                        else if (IXRARIX.UI.Graphics.BaseGraphics.ActiveViewType == GraphicMode.Results)
                        {
                            // visible result cases can contain load information
                            if (HaveResultCaseLoads && VAResultFilter.Filter.ShowUnDisplaced)
                                return this.HaveLoadInformation(propertyName, VAResultFilter.Filter.VisibleResultCase?.Loads);
                            // Reached in Results view when the result case has no loads or
                            // undisplaced display is off. When no result case is set, the
                            // null-conditional above would pass null, which HaveLoadInformation
                            // rejects.
                            return false;
                        }
                        // Views other than Model and Results offer no load rows.
                        return false;
                    }

                case ("ShowFoundations"):
                    {
                        return VA.Controller.Project.Model.Foundations.Count() > 0;
                    }
                default:
                    {
                        return base.Visible(propertyName, categoryName);
                    }
            }
        }

        /// <summary>
        /// Reports whether any text label would be drawn. For each element type that is shown and
        /// present in the model, any of its label options counts. The checks run in order and
        /// return on the first hit; false means none qualified.
        /// </summary>
        [Browsable(false)]
        public override bool HaveAnyText
        {
            get
            {
                if (!VA.Controller.IsProjectOpen)
                    return false;

                // Check for structure
                if (this.mShowMembers && VA.Controller.Project.Model.Members.Any())
                {
                    // Local axes count as text for members, cables and plates. Shrink, end
                    // releases, crossing connections, rigid links and end zones do not.
                    if (this.mShowMemberShape || this.mShowMemberMaterial || this.mShowMemberOrientation || this.mShowMemberOneWayActions || this.mShowMemberLength
                        || this.mShowMemberWeight || this.mShowMemberTapers || this.mShowMemberCenterlineOffsets || this.mShowMemberStiffnessFactors || this.mShowMemberName
                        || this.mShowMemberLocalAxes)
                        return true;
                }

                if (this.mShowCables && VA.Controller.Project.Model.Cables.Any())
                {
                    if (this.mShowCableName || this.mShowCableShape || this.mShowCableMaterial || this.mShowCableCatenaryLength || this.mShowCableStraightLength
                        || this.mShowCableWeight || this.mShowCableLocalAxes)
                        return true;
                }

                if (this.mShowPlates && VA.Controller.Project.Model.Plates.Any())
                {
                    if (this.mShowPlateName || this.mShowPlateThickness || this.mShowPlateMaterial || this.mShowPlateArea || this.mShowPlateWeight || this.mShowPlateLocalAxes)
                        return true;
                }

                // Node labels are checked without testing whether the model has any nodes, unlike
                // the other element types here.
                if (this.mShowNodes)
                {
                    if (this.mShowNodeNames || this.mShowNodeLocation || this.mShowNodeMass)
                        return true;
                }

                if (this.mShowSpringSupports && VA.Controller.Project.Model.Springs.Any())
                {
                    if (this.mShowSpringName || this.mShowSpringStiffness)
                        return true;
                }

                if (this.mShowAreas && VA.Controller.Project.Model.Areas.Any())
                {
                    // Vertex names count only when vertices are also drawn, matching the rule
                    // Visible uses for that row.
                    if (this.mShowAreaName || this.mShowAreaThickness || this.mShowAreaMaterial || this.mShowAreaArea || this.mShowAreaWeight || (this.mShowAreaVertices && this.mShowAreaVertexNames))
                        return true;
                }

                // Check for loads
                if (this.mShowLoads && this.mShowLoadValues && this.VisibleServiceCase != null)
                {
                    // Load labels need loads and values shown and a selected case; only then is
                    // the case asked whether it holds any load.
                    if (this.VisibleServiceCase.Loads.Any())
                        return true;
                }

                // Foundations count only through their name label. The thickness and area labels
                // are not checked here.
                if (this.mShowFoundations && this.mShowFoundationName && VA.Controller.Project.Model.Foundations.Any())
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// True only in Results view, when the result filter has a visible result case that reports
        /// loads. A missing result case gives false through the null-coalescing default.
        /// </summary>
        private bool HaveResultCaseLoads
        {
            get
            {
                if (IXRARIX.UI.Graphics.BaseGraphics.ActiveViewType == IXRARIX.UI.Graphics.GraphicMode.Results)
                {
                    return VAResultFilter.Filter.VisibleResultCase?.HasLoads ?? false;
                }
                return false;
            }
        }

        /// <summary>
        /// Decides whether a load row has anything to control in the given case. No case, or a load
        /// count of zero or less, gives false. The master row is then true. Each type row needs its
        /// object type shown and at least one load of that kind in the case. Names not listed give
        /// false.
        /// </summary>
        private bool HaveLoadInformation(string propertyName, LoadCase visibleServiceCase)
        {
            if (visibleServiceCase == null)
                return false;
            if (visibleServiceCase.LoadCount <= 0)
                return false;
            // The master row needs only a case with loads, whatever kinds they are.
            if (propertyName == "ShowLoads")
                return true;
            switch (propertyName)
            {
                //------ Loads
                case "ShowNodalLoads":
                    {
                        // Force or moment loads make the nodal row. Settlement or rotation loads
                        // make the settlements row, so one node load list feeds both.
                        if (mShowNodes)
                            return visibleServiceCase.NodeLoads.Any((NodeLoad l) => l.IsForce || l.IsMoment);
                        return false;
                    }
                case "ShowSettlements":
                    {
                        if (mShowNodes)
                            return visibleServiceCase.NodeLoads.Any((NodeLoad l) => l.IsSettlement || l.IsRotation);
                        return false;
                    }
                case "ShowMemberPoint":
                    {
                        if (mShowMembers)
                            return visibleServiceCase.MemberLoads.Any((MemberLoad l) => l.LoadType == MemberLoadType.SinglePoint);
                        return false;
                    }
                case "ShowMemberUniform":
                    {
                        if (mShowMembers)
                            return visibleServiceCase.MemberLoads.Any((MemberLoad l) => l.LoadType == MemberLoadType.Uniform);
                        return false;
                    }
                case "ShowMemberLinear":
                    {
                        if (mShowMembers)
                            return visibleServiceCase.MemberLoads.Any((MemberLoad l) => l.LoadType == MemberLoadType.Linear);
                        return false;
                    }
                case "ShowMemberThermal":
                    {
                        // Thermal covers both temperature change and temperature gradient member
                        // loads.
                        if (mShowMembers)
                            return visibleServiceCase.MemberLoads.Any((MemberLoad l) => l.LoadType == MemberLoadType.TempChange || l.LoadType == MemberLoadType.TempGradient);
                        return false;
                    }
                case "ShowMemberIceWind":
                    {
                        // Ice and wind are recognised by the case's load source, not by its loads.
                        // Only a ServiceCase whose source is ice weight or one of the six
                        // wind-on-ice directions qualifies; other case types give false.
                        if (!mShowMembers)
                            return false;
                        if (visibleServiceCase is ServiceCase sc)
                            return (sc.LoadSource == LoadSource.Ice_Weight_Loads || sc.LoadSource == LoadSource.Wind_On_Ice_NegX_Loads || sc.LoadSource == LoadSource.Wind_On_Ice_NegY_Loads
                                || sc.LoadSource == LoadSource.Wind_On_Ice_NegZ_Loads || sc.LoadSource == LoadSource.Wind_On_Ice_PosX_Loads || sc.LoadSource == LoadSource.Wind_On_Ice_PosY_Loads
                                || sc.LoadSource == LoadSource.Wind_On_Ice_PosZ_Loads);
                        else
                            return false;
                    }
                case "ShowPlatePressure":
                    {
                        // Pressure covers hydrostatic, linear, linear mesh and uniform plate
                        // loads. The thermal plate types are handled by the next case.
                        if (mShowPlates)
                            return visibleServiceCase.PlateLoads.Any((PlateLoad l) => l.LoadType == PlateLoadType.Hydrostatic || l.LoadType == PlateLoadType.Linear || l.LoadType == PlateLoadType.LinearMesh || l.LoadType == PlateLoadType.Uniform);
                        return false;
                    }
                case "ShowPlateThermal":
                    {
                        if (mShowPlates)
                            return visibleServiceCase.PlateLoads.Any((PlateLoad l) => l.LoadType == PlateLoadType.ThermalGradient || l.LoadType == PlateLoadType.TemperatureChange);
                        return false;
                    }
                case "ShowAreaLoads":
                    {
                        if (!mShowAreas)
                            return false;
                        return visibleServiceCase.AreaLoads.Count() > 0;
                    }
                // Generated loads ignore object visibility. Either generated member loads or
                // generated plate loads are enough.
                case "ShowGeneratedLoads":
                    {
                        return visibleServiceCase.GeneratedMemberLoads.Count() > 0 || visibleServiceCase.GeneratedPlateLoads.Count() > 0;
                    }
                case "ShowMovingLoads":
                    {
                        if (!mShowMembers)
                            return false;
                        // Moving loads are recognised by case type alone once members are shown.
                        return visibleServiceCase is MovingLoadCase;
                    }
                case "ShowAreaSideLoads":
                    {
                        // Area side loads check the sides flag here, not mShowAreas.
                        if (!mShowAreaSides)
                            return false;
                        return visibleServiceCase.AreaSideLoads.Count() > 0;
                    }
                case "ShowLoadValues":
                    {
                        // True in the Model and Results views, false in any other view.
                        if (IXRARIX.UI.Graphics.BaseGraphics.ActiveViewType == GraphicMode.Model)
                            return true;
                        else if (IXRARIX.UI.Graphics.BaseGraphics.ActiveViewType == GraphicMode.Results)
                            return true;
                        return false;
                    }
                case "LoadsOnHiddenObjects":
                    {
                        // Always offered once the case holds loads.
                        return true;
                    }
                default:
                    {
                        return false;
                    }
            }
        }

        /// <summary>
        /// The seven detail categories tested here start collapsed. Foundation Details is not
        /// tested, so it follows the base class like every other category.
        /// </summary>
        public override bool CategoryStartsExpanded(string categoryName)
        {
            if (categoryName == "Member Details")
                return false;
            if (categoryName == "Cable Details")
                return false;
            if (categoryName == "Plate Details")
                return false;
            if (categoryName == "Node Details")
                return false;
            if (categoryName == "Spring Details")
                return false;
            if (categoryName == "Area Details")
                return false;
            if (categoryName == "Load Details")
                return false;

            return base.CategoryStartsExpanded(categoryName);
        }

        /// <summary>
        /// Called to generate the list of values for a drop down property that has some String options.  By default this will just return an empty list,
        /// i.e. an editable combo box.  If you want a drop down list without the ability to type in new values, override this function to return a list of
        /// strings, or override the DropDownStringOptions property to return one drop down list for all drop down values in the filter.
        /// </summary>
        /// <param name="propertyName">Property name of the filter property being edited (the drop down selector is currently displayed)</param>
        /// <returns>List of allowable string values to display in the list (and to compare to the current value)</returns>
        public override IReadOnlyList<string> StringDropDownOptions(string propertyName)
        {
            // Only the VisibleServiceCaseName row gets a fixed list: every service case name in
            // load manager order, empty cases included, but no time history or moving load cases.
            // Any other row, or no open project, gets an empty list.
            if (VA.Controller.IsProjectOpen)
            {
                if (propertyName == "VisibleServiceCaseName")
                    return VA.Controller.Project.LoadManager.ServiceCases.Select(sc => sc.Name).ToList();
            }
            return new List<string>();
        }

        #endregion

        /// <summary>
        /// Sends each data object to the name filter for its type. The type tests run in order, and
        /// the first match decides. Types not tested here pass.
        /// </summary>
        public override bool PassesNameFilter(IXRARIX.Data.IBaseData data)
        {
            // A load passes when the element it is applied to passes its own filter, checked by a
            // recursive call, or when loads on hidden objects are enabled. Example: member filter
            // B rejects member A1, so a load on A1 fails unless that option is on.
            if (data is Load)
                return this.PassesNameFilter(((Load)data).DataElement) || this.mLoadsOnHiddenObjects;
            if (data is Node)
                return this.mNodeNameFilter.IsMatch(data.Name);
            if (data is Member)
                return this.mMemberNameFilter.IsMatch(data.Name);
            if (data is Plate)
                return this.mPlateNameFilter.IsMatch(data.Name);
            if (data is Area)
                return this.mAreaNameFilter.IsMatch(data.Name);
            if (data is Spring)
                return this.mSpringNameFilter.IsMatch(data.Name);
            if (data is Cable)
                return this.mCableNameFilter.IsMatch(data.Name);
            // An area side passes when any area using it matches the area filter. A side with no
            // areas fails, because Any is false on an empty sequence.
            if (data is AreaSide s)
                return s.Areas.Any(a => this.mAreaNameFilter.IsMatch(a.Name));
            // Embeds are judged by their parent area's name.
            if (data is AreaEmbed e)
                return this.mAreaNameFilter.IsMatch(e.Parent.Name);
            if (data is Vertex v)
            {
                // Scans every area in the model for each vertex tested, so the cost grows with the
                // area count. When some areas use the vertex, at least one of them must match the
                // area filter.
                var areas = VA.Controller.Project.Model.Areas.Where((Area a) => a.UsesVertex(v as Vertex));
                if (areas.Count() == 0)
                    return true;   // this is either the 1st or 2nd vertex for an area.
                return areas.Any(a => this.mAreaNameFilter.IsMatch(a.Name));
            }
            if (data is Foundation f)
                return this.mFoundationNameFilter.IsMatch(data.Name);

            return true;
        }

        #region Read and Write Methods

        /// <summary>
        /// Writes every option in a fixed order that Read must mirror exactly. The record is a
        /// leading version number, then the base class data, then the flags, name filters, counts
        /// and selection, and finally the same version number again. Inserting or reordering a
        /// field here without the matching change in Read shifts every later value.
        /// </summary>
        public override void Write(System.IO.BinaryWriter stream)
        {
            // This is the number Read compares against to decide which optional blocks are
            // present. A new field has to be appended after the last field and guarded by a
            // matching version test in Read.
            stream.Write(20230427);

            base.Write(stream);

            stream.Write(this.mShowMembers);

            stream.Write(this.mShowMemberName);
            // Each name filter writes its own record, which sits inline between the member flags.
            this.mMemberNameFilter.Write(stream);
            stream.Write(this.mShowMemberShape);
            stream.Write(this.mShowMemberMaterial);
            stream.Write(this.mShowMemberOrientation);
            stream.Write(this.mShowMemberLocalAxes);
            stream.Write(this.mShowMemberEndReleases);
            stream.Write(this.mShowMemberLength);
            stream.Write(this.mShowMemberWeight);
            stream.Write(this.mShowMemberShrink);

            stream.Write(this.mShowRigidLinks);
            stream.Write(this.mShowRigidEnds);
            stream.Write(this.mShowMemberEndZones);
            stream.Write(this.mShowMemberOneWayActions);
            stream.Write(this.mShowMemberTapers);
            stream.Write(this.mShowMemberCenterlineOffsets);
            stream.Write(this.mShowMemberStiffnessFactors);

            stream.Write(this.mShowCables);
            stream.Write(this.mShowCableName);
            this.mCableNameFilter.Write(stream);
            stream.Write(this.mShowCableShape);
            stream.Write(this.mShowCableMaterial);
            stream.Write(this.mShowCableLocalAxes);
            stream.Write(this.mShowCableCatenaryLength);
            stream.Write(this.mShowCableStraightLength);
            stream.Write(this.mShowCableWeight);

            stream.Write(this.mShowPlates);
            stream.Write(this.mShowPlateName);
            this.mPlateNameFilter.Write(stream);
            stream.Write(this.mShowPlateThickness);
            stream.Write(this.mShowPlateMaterial);
            stream.Write(this.mShowPlateLocalAxes);
            stream.Write(this.mShowPlateArea);
            stream.Write(this.mShowPlateWeight);
            stream.Write(this.mShowPlateShrink);

            stream.Write(this.mShowNodes);
            stream.Write(this.mShowNodeNames);
            this.mNodeNameFilter.Write(stream);
            stream.Write(this.mShowNodeLocation);
            stream.Write(this.mShowNodeMass);

            stream.Write(this.mShowSupports);

            stream.Write(this.mShowSpringSupports);
            stream.Write(this.mShowSpringName);
            this.mSpringNameFilter.Write(stream);
            stream.Write(this.mShowSpringStiffness);

            stream.Write(this.mShowAreas);
            stream.Write(this.mShowAreaName);
            this.mAreaNameFilter.Write(stream);
            stream.Write(this.mShowAreaThickness);
            stream.Write(this.mShowAreaMaterial);
            stream.Write(this.mShowAreaSpanAxes);

            stream.Write(this.mShowAreaArea);
            stream.Write(this.mShowAreaWeight);
            stream.Write(this.mShowAreaShrink);
            stream.Write(this.mShowAreaSides);
            stream.Write(this.mShowAreaSideDirection);
            stream.Write(this.mShowAreaVertices);
            stream.Write(this.mShowAreaVertexNames);

            stream.Write(this.mShowLoads);
            stream.Write(this.mShowNodalLoads);
            stream.Write(this.mShowSettlements);
            stream.Write(this.mShowMemberPoint);
            stream.Write(this.mShowMemberUniform);
            stream.Write(this.mShowMemberLinear);
            stream.Write(this.mShowMemberThermal);
            stream.Write(this.mShowMemberIceWind);
            stream.Write(this.mShowPlatePressure);
            stream.Write(this.mShowPlateThermal);
            stream.Write(this.mShowAreaLoads);
            stream.Write(this.mShowMovingLoads);
            stream.Write(this.mShowGeneratedLoads);
            stream.Write(this.mShowAreaSideLoads);
            stream.Write(this.mShowLoadValues);
            stream.Write(this.mLoadsOnHiddenObjects);

            // The foundations flag is written here and again in the foundation block below. Read
            // consumes both, and the second value overwrites the first for streams new enough to
            // carry that block.
            stream.Write(this.mShowFoundations);

            // The snap counts are also written twice: here in member, plate, area order, and later
            // in plate, member, area order. Read follows both orders.
            stream.Write(this.mMemberSnaps);
            stream.Write(this.mPlateSnaps);
            stream.Write(this.mAreaSnaps);

            stream.Write(this.mShowFoundations);
            stream.Write(this.mShowFoundationName);
            this.mFoundationNameFilter.Write(stream);
            stream.Write(this.mShowFoundationThickness);
            stream.Write(this.mShowFoundationArea);

            stream.Write(this.mPlateSnaps);
            stream.Write(this.mMemberSnaps);
            stream.Write(this.mAreaSnaps);

            // The selected case ID is stored raw. After Read, it is resolved against the rebuilt
            // case list.
            stream.Write(this.mVisibleServiceCase);

            // The enum is stored as its integer value, and Read casts it back.
            stream.Write((int)this.mDrawMode); // VERSION 20150513

            stream.Write(this.mShowMemberIntermediateConnections);

            stream.Write(this.mShowPlateReleases);

            stream.Write(this.mShowNodeScissors);

            stream.Write(this.mShowMeshedPlates);

            stream.Write(this.mShowPlateBoundaries);

            stream.Write(this.mSketchLabels);

            stream.Write(this.mShowAreaNormal);
            // The version number is repeated at the end of the record. Read passes the stream and
            // its version to DoubleCheckVersion at the same point.
            stream.Write(20230427);
        }

        /// <summary>
        /// Read the object from the given file stream
        /// </summary>
        /// <param name="stream"></param>
        public override void Read(System.IO.BinaryReader stream)
        {
            // Reads the fields in the same order Write writes them. CheckVersion returns the
            // stream's version, which decides which later blocks are present. The foundation block
            // and the block holding the case and draw mode have no fallback, so older streams
            // leave those fields at the values the instance already held.
            int version = IXRARIX.Core.Interfaces.ReadFile.CheckVersion(stream, "VAModelFilter", 20230427);

            // The base data follows directly after the leading version, as in Write.
            base.Read(stream);

            this.mShowMembers = stream.ReadBoolean();

            this.mShowMemberName = stream.ReadBoolean();
            this.mMemberNameFilter.Read(stream);
            this.mShowMemberShape = stream.ReadBoolean();
            this.mShowMemberMaterial = stream.ReadBoolean();
            this.mShowMemberOrientation = stream.ReadBoolean();
            this.mShowMemberLocalAxes = stream.ReadBoolean();
            this.mShowMemberEndReleases = stream.ReadBoolean();
            this.mShowMemberLength = stream.ReadBoolean();
            this.mShowMemberWeight = stream.ReadBoolean();
            this.mShowMemberShrink = stream.ReadBoolean();

            this.mShowRigidLinks = stream.ReadBoolean();
            this.mShowRigidEnds = stream.ReadBoolean();
            this.mShowMemberEndZones = stream.ReadBoolean();
            this.mShowMemberOneWayActions = stream.ReadBoolean();
            this.mShowMemberTapers = stream.ReadBoolean();
            this.mShowMemberCenterlineOffsets = stream.ReadBoolean();
            this.mShowMemberStiffnessFactors = stream.ReadBoolean();

            this.mShowCables = stream.ReadBoolean();
            this.mShowCableName = stream.ReadBoolean();
            this.mCableNameFilter.Read(stream);
            this.mShowCableShape = stream.ReadBoolean();
            this.mShowCableMaterial = stream.ReadBoolean();
            this.mShowCableLocalAxes = stream.ReadBoolean();
            this.mShowCableCatenaryLength = stream.ReadBoolean();
            this.mShowCableStraightLength = stream.ReadBoolean();
            this.mShowCableWeight = stream.ReadBoolean();

            this.mShowPlates = stream.ReadBoolean();
            this.mShowPlateName = stream.ReadBoolean();
            this.mPlateNameFilter.Read(stream);
            this.mShowPlateThickness = stream.ReadBoolean();
            this.mShowPlateMaterial = stream.ReadBoolean();
            this.mShowPlateLocalAxes = stream.ReadBoolean();
            this.mShowPlateArea = stream.ReadBoolean();
            this.mShowPlateWeight = stream.ReadBoolean();
            this.mShowPlateShrink = stream.ReadBoolean();

            this.mShowNodes = stream.ReadBoolean();
            this.mShowNodeNames = stream.ReadBoolean();
            this.mNodeNameFilter.Read(stream);
            this.mShowNodeLocation = stream.ReadBoolean();
            this.mShowNodeMass = stream.ReadBoolean();

            this.mShowSupports = stream.ReadBoolean();

            this.mShowSpringSupports = stream.ReadBoolean();
            this.mShowSpringName = stream.ReadBoolean();
            this.mSpringNameFilter.Read(stream);
            this.mShowSpringStiffness = stream.ReadBoolean();

            this.mShowAreas = stream.ReadBoolean();

            this.mShowAreaName = stream.ReadBoolean();
            this.mAreaNameFilter.Read(stream);
            this.mShowAreaThickness = stream.ReadBoolean();
            this.mShowAreaMaterial = stream.ReadBoolean();
            this.mShowAreaSpanAxes = stream.ReadBoolean();
            this.mShowAreaArea = stream.ReadBoolean();
            this.mShowAreaWeight = stream.ReadBoolean();
            this.mShowAreaShrink = stream.ReadBoolean();
            this.mShowAreaSides = stream.ReadBoolean();
            this.mShowAreaSideDirection = stream.ReadBoolean();
            this.mShowAreaVertices = stream.ReadBoolean();
            this.mShowAreaVertexNames = stream.ReadBoolean();

            this.mShowLoads = stream.ReadBoolean();
            this.mShowNodalLoads = stream.ReadBoolean();
            this.mShowSettlements = stream.ReadBoolean();
            this.mShowMemberPoint = stream.ReadBoolean();
            this.mShowMemberUniform = stream.ReadBoolean();
            this.mShowMemberLinear = stream.ReadBoolean();
            this.mShowMemberThermal = stream.ReadBoolean();
            this.mShowMemberIceWind = stream.ReadBoolean();
            this.mShowPlatePressure = stream.ReadBoolean();
            this.mShowPlateThermal = stream.ReadBoolean();
            this.mShowAreaLoads = stream.ReadBoolean();
            this.mShowMovingLoads = stream.ReadBoolean();
            this.mShowGeneratedLoads = stream.ReadBoolean();
            this.mShowAreaSideLoads = stream.ReadBoolean();
            this.mShowLoadValues = stream.ReadBoolean();
            this.mLoadsOnHiddenObjects = stream.ReadBoolean();

            // For streams older than the foundation block, this single flag is the only foundation
            // setting read. Newer streams overwrite it from that block.
            this.mShowFoundations = stream.ReadBoolean();

            // First snap trio, in member, plate, area order. For newer streams these values are
            // replaced by the second trio below.
            this.mMemberSnaps = stream.ReadInt32();
            this.mPlateSnaps = stream.ReadInt32();
            this.mAreaSnaps = stream.ReadInt32();

            // Streams at or past this version carry the foundation block written after the first
            // snap trio.
            if (version >= 20150311)
            {
                this.mShowFoundations = stream.ReadBoolean();
                this.mShowFoundationName = stream.ReadBoolean();
                this.mFoundationNameFilter.Read(stream);
                this.mShowFoundationThickness = stream.ReadBoolean();
                this.mShowFoundationArea = stream.ReadBoolean();
            }

            // Holds the second snap trio in plate, member, area order, then the selected case ID
            // and the draw mode. For older streams the first trio's counts stand.
            if (version >= 20150513)
            {
                this.mPlateSnaps = stream.ReadInt32();
                this.mMemberSnaps = stream.ReadInt32();
                this.mAreaSnaps = stream.ReadInt32();

                this.mVisibleServiceCase = stream.ReadInt32();

                this.mDrawMode = (DrawMode)stream.ReadInt32();

                // If the licensee product level is TwoDDesign, any restored mode other than
                // DRAW_MEMBERS is replaced with DRAW_MEMBERS, so a file saved at another level
                // cannot leave that mode active.
                if (this.mDrawMode != DrawMode.DRAW_MEMBERS && LicenseeInformation.VALevel == ProductLevel.TwoDDesign)
                    this.mDrawMode = DrawMode.DRAW_MEMBERS;
            }
            // The later optional fields fall back explicitly when absent. All of them default to
            // false except meshed plates, which defaults to shown.
            if (version >= 20150710)
                this.mShowMemberIntermediateConnections = stream.ReadBoolean();
            else
                this.mShowMemberIntermediateConnections = false;

            if (version >= 20151013)
                this.mShowPlateReleases = stream.ReadBoolean();
            else
                this.mShowPlateReleases = false;

            if (version >= 20151021)
                this.mShowNodeScissors = stream.ReadBoolean();
            else
                this.mShowNodeScissors = false;

            if (version >= 20160627)
                this.mShowMeshedPlates = stream.ReadBoolean();
            else
                this.mShowMeshedPlates = true;

            if (version >= 20170124)
                this.mShowPlateBoundaries = stream.ReadBoolean();
            else
                this.mShowPlateBoundaries = false;

            if (version >= 20190415)
                this.mSketchLabels = stream.ReadBoolean();
            else
                this.mSketchLabels = false;

            // The && short-circuits, so ReadBoolean runs only when the stream's version is new
            // enough. An older stream gives false without consuming a byte, which keeps the
            // following version check at the right position.
            mShowAreaNormal = version >= 20230427 && stream.ReadBoolean();
            IXRARIX.Core.Interfaces.ReadFile.DoubleCheckVersion(stream, version);
            #endregion

            // Rebuilds the case list after loading so that VisibleServiceCase can resolve the
            // restored ID. If that ID is not in the list, the getter returns null.
            this.SetupCases();
            // Called with an empty name, the PropertyChanged convention for every property at
            // once, so all grid rows refresh. The load filter change for the selected case
            // follows, so load display updates as well.
            this.OnPropertyChanged("");
            this.OnFilterPropertyChanged("VisibleServiceCase", typeof(Load));
        }

        #endregion
    }
}
