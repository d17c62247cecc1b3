/*
 * Holds the display settings that decide which design elements and labels a design view draws, and
 * exposes them as attributed properties for a property grid. One shared instance is created lazily
 * through Filter and discarded by ResetInstance. Each property setter changes its backing field
 * only when the value differs and then calls OnFilterPropertyChanged, so assigning an unchanged
 * value sends no notification. Visible, CategoryStartsExpanded and EnumConverter tell the grid
 * which rows to show, how categories open and how enum choices are labelled. HaveAnyText and
 * PassesNameFilter answer drawing code from the open project's contents, the show flags and the
 * name filters. Write and Read save and load the settings in a fixed field order tagged with a
 * version number, so files from older versions can still be loaded.
 */
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.VisualAnalysis.Data;
using IXRARIX.VisualAnalysis.Data.Design;
using IXRARIX.VisualAnalysis.Data.Design.Connections;
using IXRARIX.VisualAnalysis.Data.Structure;
using IXRARIX.VisualAnalysis.Management;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;

namespace IXRARIX.VisualAnalysis
{
    /**
     * @brief This class determines which elements of the design are shown in a view.
     */
    public class VADesignFilter : VAFilter
    {
        #region Nested Types

        /// <summary>
        /// Display choices for unity values; Write stores the numeric value as an int and Read
        /// casts it back, so renumbering these members changes how saved files load.
        /// </summary>
        public enum ETUnityDisplayType
        {
            ShowAll = 0,
            MaxInGroup = 1,
            None = 2,
        }

        /// <summary>
        /// Choices for the Selection property; its value lives only in memory because Write and
        /// Read do not include it.
        /// </summary>
        public enum SelectionMode
        {
            Group = 0,
            Individual = 1,
        }

        #endregion

        /// <summary>
        /// Version tag written before and after the settings in Write; Read compares the file's
        /// version against earlier thresholds to decide which fields exist, so any change to the
        /// written layout needs a new, larger value and a matching guard in Read.
        /// </summary>
        const int CurrentVersion = 20170604;

        /// <summary>
        /// Top-level show switches; besides drawing, Visible and HaveAnyText use them to hide whole
        /// detail categories and to skip label checks for hidden element kinds.
        /// </summary>
        bool mShowMembers;
        bool mShowPlates;
        bool mShowConnections;
        bool mShowFoundations;
        bool mShowModel;
        bool mShowDesignShape;
        /// <summary>
        /// Unity label mode; any value other than None counts as text for both members and plates
        /// in HaveAnyText.
        /// </summary>
        ETUnityDisplayType mUnityDisplayType;
        bool mShowUnityLegend;

        bool mShowMeshLocalAxes;

        bool mShowMemberName;
        /// <summary>
        /// Each NameFilter pairs with a show flag; the filters are created once in the constructor
        /// and afterwards changed in place by SetFilter and Read, never reassigned, so the objects
        /// returned by the FilterXxxNames properties are the ones this instance keeps using.
        /// </summary>
        NameFilter mMemberNameFilter;
        bool mShowDesignGroupNames;
        NameFilter mDesignGroupNameFilter;
        bool mShowShape;
        bool mShowMemberMaterial;
        bool mShowBraceLocations;
        bool mShrinkMembers;

        bool mShowPlateName;
        NameFilter mPlateNameFilter;
        bool mShowDesignMeshNames;
        NameFilter mDesignMeshNameFilter;
        bool mShowThickness;
        bool mShrinkPlates;

        bool mShowConnectionName;
        NameFilter mConnectionNameFilter;
        bool mShowConnectionGroupNames;

        bool mShowFoundationName;
        NameFilter mFoundationNameFilter;



        /// <summary>
        /// Maps the text shown in the property grid to each unity display value; EnumConverter
        /// returns it for the UnityDisplayType property.
        /// </summary>
        static readonly Dictionary<string, System.Enum> mETUnityDisplayTypeConverter = new Dictionary<string, System.Enum>
                                                                                           {
                                                                                               {"Show All", ETUnityDisplayType.ShowAll},
                                                                                               {"Max in Group", ETUnityDisplayType.MaxInGroup},
                                                                                               {"None", ETUnityDisplayType.None},
                                                                                           };

        /// <summary>
        /// Same kind of mapping for the Selection property, also returned by EnumConverter.
        /// </summary>
        static readonly Dictionary<string, System.Enum> mSelectioNModeTypeConvert = new Dictionary<string, System.Enum>
                                                                                               {
                                                                                                   {"All in Group", SelectionMode.Group},
                                                                                                   {"Individual Element", SelectionMode.Individual},
                                                                                               };

        #region Constructor / Factory Method

        /**
         * @brief This constructor is private, so the factory method must be used.
         */
        private VADesignFilter()
        {
            // The filters must exist before the ResetFilter calls further down, which run on these
            // objects.
            mMemberNameFilter = new NameFilter();
            mDesignGroupNameFilter = new NameFilter();

            mPlateNameFilter = new NameFilter();
            mDesignMeshNameFilter = new NameFilter();

            mConnectionNameFilter = new NameFilter();

            mFoundationNameFilter = new NameFilter();

            // Defaults.
            mShowMembers = true;
            // These defaults are what a fresh instance starts with, including the one built by the
            // first Filter read after ResetInstance; Read leaves any field that an older file
            // lacks at the value it already holds.
            mShowPlates = true;
            mShowConnections = true;
            mShowFoundations = true;
            mShowModel = false;

            mShowDesignShape = false;
            // With ShowAll as the default, HaveAnyText reports text whenever members or plates are
            // shown and present.
            mUnityDisplayType = ETUnityDisplayType.ShowAll;
            mShowUnityLegend = true;

            // Element Options.
            mShowMeshLocalAxes = false;

            // Member Options.
            mShowConnections = true;
            mShowMemberName = false;
            mMemberNameFilter.ResetFilter();
            mShowDesignGroupNames = true;
            mDesignGroupNameFilter.ResetFilter();
            mShowShape = false;
            mShowMemberMaterial = false;
            // Brace locations are the only member detail switched on by default apart from design
            // group names.
            mShowBraceLocations = true;
            mShrinkMembers = false;

            // Plate Details.
            mShowPlateName = false;
            mPlateNameFilter.ResetFilter();
            mShowDesignMeshNames = false;
            mDesignMeshNameFilter.ResetFilter();
            mShowThickness = false;
            mShrinkPlates = false;

            // Connection Details.
            mShowConnections = true;
            mConnectionNameFilter.ResetFilter();
            mShowConnectionName = false;
            mShowConnectionGroupNames = false;

            // Foundation Details.
            mShowFoundationName = false;
            mFoundationNameFilter.ResetFilter();
        }

        /// <summary>
        /// The single shared instance; null until Filter is first read and again after
        /// ResetInstance.
        /// </summary>
        static VADesignFilter mInstance;

        [Browsable(false)]
        /**
         * @brief This property is the factory method.
         */
        public static VADesignFilter Filter
        {
            get
            {
                // Created on first access; a caller that kept a reference from before
                // ResetInstance still holds the old object, while later reads of Filter get a new
                // one with constructor defaults.
                if (mInstance == null)
                    mInstance = new VADesignFilter();
                return mInstance;
            }
        }

        /**
         * @brief This method resets the singleton instance of this class.
         */
        public static void ResetInstance()
        {
            // Dropping the reference makes the next Filter read build a fresh instance, so every
            // setting returns to its constructor default.
            mInstance = null;
        }
        #endregion

        #region Event Handlers and Overrides

        /**
         * @brief This method is called when an object that might be used by this robot changes.
        */
        public void OnChange(IXRARIX.VisualAnalysis.Data.Change change)
        {
        }
        /// <summary>
        /// Backing field for Selection; it starts at Group because that is the enum's zero value.
        /// </summary>
        SelectionMode selection;



        [DisplayName("Members")]
        [BooleanText("Shown", "Hidden")]
        [Description("Show or hide members in the graphic view. Shift+Click to show just members.")]
        [Category("Show or Hide")]
        public bool ShowMembers
        {
            get { return mShowMembers; }
            set
            {
                // The equality check keeps repeated assignments of the same value from raising a
                // change notification; every boolean setter below follows this pattern.
                if (mShowMembers != value)
                {
                    // Turning members off also hides the Member Details category and the Designed
                    // Shape row, because Visible checks this flag.
                    mShowMembers = value;
                    OnFilterPropertyChanged("ShowMembers", typeof(VADesignFilter));
                }
            }
        }

        [DisplayName("Plates")]
        [Category("Show or Hide")]
        [Description("Show or hide plates in the graphic view. Shift+Click to show just plates.")]
        [BooleanText("Shown", "Hidden")]
        public bool ShowPlates
        {
            get { return mShowPlates; }
            set
            {
                if (mShowPlates != value)
                {
                    // Turning plates off hides the Plate Details category through Visible.
                    mShowPlates = value;
                    OnFilterPropertyChanged("ShowPlates", typeof(VADesignFilter));
                }
            }
        }

        [Description("Show or hide steel connections in the graphic view. Shift+Click to show just members.")]
        [BooleanText("Shown", "Hidden")]
        [DisplayName("Connections")]
        [Category("Show or Hide")]
        public bool ShowConnections
        {
            get { return mShowConnections; }
            set
            {
                if (mShowConnections != value)
                {
                    // This flag also gates the Connection Details category in Visible and
                    // connection labels in HaveAnyText.
                    mShowConnections = value;
                    OnFilterPropertyChanged("ShowConnections", typeof(VADesignFilter));
                }
            }
        }

        [Description("Show or hide foundations in the graphic view. Shift+Click to show just members.")]
        [DisplayName("Foundations")]
        [BooleanText("Shown", "Hidden")]
        [Category("Show or Hide")]
        public bool ShowFoundations
        {
            get { return mShowFoundations; }
            set
            {
                if (mShowFoundations != value)
                {
                    // This flag gates the Foundation Details category in Visible and foundation
                    // name labels in HaveAnyText.
                    mShowFoundations = value;
                    OnFilterPropertyChanged("ShowFoundations", typeof(VADesignFilter));
                }
            }
        }

        [Description("Show or hide model objects in the design view.")]
        [Category("Show or Hide")]
        [DisplayName("Overlay Model")]
        [BooleanText("Shown", "Hidden")]
        public bool OverlayModel
        {
            // The backing field is mShowModel; Write and Read store it last, and Visible shows the
            // ShowLoads row only while it is true.
            get { return mShowModel; }
            set
            {
                if (mShowModel != value)
                {
                    mShowModel = value;
                    OnFilterPropertyChanged("OverlayModel", typeof(VADesignFilter));
                }
            }
        }

        [BooleanText("Shown", "Hidden")]
        [DisplayName("Designed Shape")]
        [Description("Selects from showing unity checks or deflection span ratios in the Design View.")]
        [Category("Design Display")]
        public bool ShowDesignShape
        {
            get { return mShowDesignShape; }
            set
            {
                if (mShowDesignShape != value)
                {
                    // Counts as member text in HaveAnyText when members are shown and the design
                    // has at least one.
                    mShowDesignShape = value;
                    OnFilterPropertyChanged("ShowDesignShape", typeof(VADesignFilter));
                }
            }
        }


        [Category("Design Display")]
        [Description("Shows all unity values or just the value on the controlling element in each group.")]
        [DisplayName("Unity Values")]
        public ETUnityDisplayType UnityDisplayType
        {
            get { return mUnityDisplayType; }
            set
            {
                if (mUnityDisplayType != value)
                {
                    mUnityDisplayType = value;
                    // Unlike most setters here, this one passes null rather than the type as the
                    // second argument.
                    OnFilterPropertyChanged("UnityDisplayType", null);
                }
            }
        }

        [BooleanText("Yes", "No")]
        [Description("Toggles the floating legend in the Design View. The legend helps you interpret Unity Check colors.")]
        [Category("Design Display")]
        [DisplayName("Unity Legend")]
        public bool ShowUnityLegend
        {
            get { return mShowUnityLegend; }
            set
            {
                if (mShowUnityLegend != value)
                {
                    mShowUnityLegend = value;
                    OnFilterPropertyChanged("ShowUnityLegend", null);
                }
            }
        }


        [DisplayName("Selection Mode")]
        [Category("Design Display")]
        [Description("Selecting individual elements is useful when adding or removing them from groups or meshes.\r\nTo temporarily override this setting hold down the 'I' key for individual or 'G' for group.")]
        public SelectionMode Selection
        { get { return selection; }
            // Assigned without an equality check and without calling OnFilterPropertyChanged, and
            // Write and Read do not include it.
            set { selection = value; }
        }



        [DisplayName("Mesh Local Axes")]
        [Category("Design Display")]
        [Description("Displays the coordinate system used for this mesh's Design Group.")]
        [BooleanText("Yes", "No")]
        public bool ShowMeshLocalAxes
        {
            // Visible offers this row only when the design has plates; like the unity settings,
            // its setter passes null as the second argument.
            get { return mShowMeshLocalAxes; }
            set
            {
                if (mShowMeshLocalAxes != value)
                {
                    mShowMeshLocalAxes = value;
                    OnFilterPropertyChanged("ShowMeshLocalAxes", null);
                }
            }
        }



        [BooleanText("Shown", "Hidden")]
        [Category("Member Details")]
        [DisplayName("Member Name")]
        [Description("Displays member names. Hint: Good names make it easier to keep track \r\nof results. There are also powerful name filtering options available.")]
        public bool ShowMemberName
        {
            get { return mShowMemberName; }
            set
            {
                if (mShowMemberName != value)
                {
                    mShowMemberName = value;
                    OnFilterPropertyChanged("ShowMemberName", typeof(VADesignFilter));
                }
            }
        }

        [Category("Member Details")]
        [DisplayName("  Name Filter")]
        [Description("Enter a list of names or prefix values to show only those items \r\nmatching the prefix. Examples:\r\n     A, B = Show if name starts with A or B\r\n     !C, D = Hide if name starts with C or D\r\nFor full 'regular expression syntax' prefix with @")]
        public string MemberNameFilter
        {
            // Both accessors go through the NameFilter object, so the text shown is whatever
            // FilterString holds after SetFilter.
            get { return mMemberNameFilter.FilterString; }
            set
            {
                // Comparing against the current filter text skips SetFilter and the notification
                // when the grid reassigns the same string; every filter-string property below
                // works the same way.
                if (mMemberNameFilter.FilterString != value)
                {
                    mMemberNameFilter.SetFilter(value);
                    OnFilterPropertyChanged("MemberNameFilter", typeof(VADesignFilter));
                }
            }
        }

        [DisplayName("Group Name")]
        [BooleanText("Shown", "Hidden")]
        [Description("Toggles the design group name to which each member belongs. Available only in a Design View window.")]
        [Category("Member Details")]
        public bool ShowDesignGroupNames
        {
            get { return mShowDesignGroupNames; }
            set
            {
                if (mShowDesignGroupNames != value)
                {
                    // Design group names count as member text in HaveAnyText, and this flag is on
                    // by default.
                    mShowDesignGroupNames = value;
                    OnFilterPropertyChanged("ShowDesignGroupNames", typeof(VADesignFilter));
                }
            }
        }

        [DisplayName("  Name Filter")]
        [Description("Enter a list of names or prefix values to show only those items \r\nmatching the prefix. Examples:\r\n     A, B = Show if name starts with A or B\r\n     !C, D = Hide if name starts with C or D\r\nFor full 'regular expression syntax' prefix with @")]
        [Category("Member Details")]
        public string DesignGroupNameFilter
        {
            get { return mDesignGroupNameFilter.FilterString; }
            set
            {
                if (mDesignGroupNameFilter.FilterString != value)
                {
                    // PassesNameFilter also applies this filter to members, so narrowing it hides
                    // members whose group fails it as well as the groups themselves.
                    mDesignGroupNameFilter.SetFilter(value);
                    OnFilterPropertyChanged("DesignGroupNameFilter", typeof(VADesignFilter));
                }
            }
        }

        [Description("Toggles the name of the member shape. For example, W12x14 or SS2x4. \r\nThe '~' symbol indicates that the checked shape and modeled shape differ.")]
        [Category("Member Details")]
        [BooleanText("Shown", "Hidden")]
        [DisplayName("Shape")]
        public bool ShowShape
        {
            get { return mShowShape; }
            set
            {
                if (mShowShape != value)
                {
                    mShowShape = value;
                    OnFilterPropertyChanged("ShowShape", typeof(VADesignFilter));
                }
            }
        }

        [Description("Toggles the material name. Steel, Wood, Concrete, Aluminum, Masonry, or Other.")]
        [BooleanText("Shown", "Hidden")]
        [DisplayName("Material")]
        [Category("Member Details")]
        public bool ShowMemberMaterial
        {
            get { return mShowMemberMaterial; }
            set
            {
                if (mShowMemberMaterial != value)
                {
                    mShowMemberMaterial = value;
                    OnFilterPropertyChanged("ShowMemberMaterial", typeof(VADesignFilter));
                }
            }
        }

        [BooleanText("Shown", "Hidden")]
        [Category("Member Details")]
        [Description("Displays the brace locations on members with bracing.")]
        [DisplayName("Brace Locations")]
        public bool ShowBraceLocations
        {
            get { return mShowBraceLocations; }
            set
            {
                if (mShowBraceLocations != value)
                {
                    // Unlike the label flags, this one is not consulted by HaveAnyText.
                    mShowBraceLocations = value;
                    OnFilterPropertyChanged("ShowBraceLocations", typeof(VADesignFilter));
                }
            }
        }

        [Category("Member Details")]
        [Description("Draws member elements sightly smaller so that you can see the node location better. This may \r\nhelp you see connections, or to work with nodes without selecting members.")]
        [BooleanText("Yes", "No")]
        [DisplayName("Shrink")]
        public bool ShrinkMembers
        {
            get { return mShrinkMembers; }
            set
            {
                if (mShrinkMembers != value)
                {
                    // The shrink settings are not consulted by HaveAnyText either.
                    mShrinkMembers = value;
                    OnFilterPropertyChanged("ShrinkMembers", typeof(VADesignFilter));
                }
            }
        }

        [Category("Plate Details")]
        [Description("Displays plate names on each and every plate. This can get ugly very quickly if you \r\nhave a lot of plates. Hint: With plates it is very good to use the Model | Rename \r\nfunction to name plates systematically. Select plates and name them in groups, such as \r\nW for wall, B for base, etc. This will help you to filter the display and locate results.")]
        [BooleanText("Shown", "Hidden")]
        [DisplayName("Name")]
        public bool ShowPlateName
        {
            get { return mShowPlateName; }
            set
            {
                if (mShowPlateName != value)
                {
                    mShowPlateName = value;
                    OnFilterPropertyChanged("ShowPlateName", typeof(VADesignFilter));
                }
            }
        }

        [Category("Plate Details")]
        [Description("Enter a list of names or prefix values to show only those items \r\nmatching the prefix. Examples:\r\n     A, B = Show if name starts with A or B\r\n     !C, D = Hide if name starts with C or D\r\nFor full 'regular expression syntax' prefix with @")]
        [DisplayName("  Name Filter")]
        public string PlateNameFilter
        {
            get { return mPlateNameFilter.FilterString; }
            set
            {
                if (mPlateNameFilter.FilterString != value)
                {
                    // A plate's name is tested against this filter only after the plate's mesh, if
                    // it has one, passes the mesh filter.
                    mPlateNameFilter.SetFilter(value);
                    OnFilterPropertyChanged("PlateNameFilter", typeof(VADesignFilter));
                }
            }
        }

        [Category("Plate Details")]
        [Description("Displays the design mesh name associated with each plate. Usually it is more effective \r\nto use the name filter for mesh names to show one mesh while hiding others.")]
        [BooleanText("Shown", "Hidden")]
        [DisplayName("Design Mesh Names")]
        public bool ShowDesignMeshNames
        {
            get { return mShowDesignMeshNames; }
            set
            {
                if (mShowDesignMeshNames != value)
                {
                    mShowDesignMeshNames = value;
                    OnFilterPropertyChanged("ShowDesignMeshNames", typeof(VADesignFilter));
                }
            }
        }

        [Description("Enter a list of names or prefix values to show only those items \r\nmatching the prefix. Examples:\r\n     A, B = Show if name starts with A or B\r\n     !C, D = Hide if name starts with C or D\r\nFor full 'regular expression syntax' prefix with @")]
        [Category("Plate Details")]
        [DisplayName("  Mesh Filter")]
        public string DesignMeshNameFilter
        {
            get { return mDesignMeshNameFilter.FilterString; }
            set
            {
                if (mDesignMeshNameFilter.FilterString != value)
                {
                    // Narrowing the mesh filter hides plates of non-matching meshes as well as the
                    // meshes themselves.
                    mDesignMeshNameFilter.SetFilter(value);
                    OnFilterPropertyChanged("DesignMeshNameFilter", typeof(VADesignFilter));
                }
            }
        }

        [Category("Plate Details")]
        [BooleanText("Shown", "Hidden")]
        [DisplayName("Thickness")]
        [Description("Toggles the plate thickness value in the Design View.")]
        public bool ShowThickness
        {
            get { return mShowThickness; }
            set
            {
                if (mShowThickness != value)
                {
                    // Thickness counts as plate text in HaveAnyText.
                    mShowThickness = value;
                    OnFilterPropertyChanged("ShowThickness", typeof(VADesignFilter));
                }
            }
        }

        [BooleanText("Yes", "No")]
        [DisplayName("Shrink")]
        [Description("Draws plate elements sightly smaller so that you can see all sides of the plate. This may \r\nhelp you see holes in the mesh more easily, or to work with nodes without selecting plates.")]
        [Category("Plate Details")]
        public bool ShrinkPlates
        {
            get { return mShrinkPlates; }
            set
            {
                if (mShrinkPlates != value)
                {
                    mShrinkPlates = value;
                    OnFilterPropertyChanged("ShrinkPlates", typeof(VADesignFilter));
                }
            }
        }

        [Category("Connection Details")]
        [BooleanText("Shown", "Hidden")]
        [Description("Displays connection names. Hint: Good names make it easier to keep track \r\nof results. There are also powerful name filtering options available.")]
        [DisplayName("Connection Name")]
        public bool ShowConnectionName
        {
            get { return mShowConnectionName; }
            set
            {
                if (mShowConnectionName != value)
                {
                    // Connection names count as connection text in HaveAnyText when connections
                    // are shown and present.
                    mShowConnectionName = value;
                    OnFilterPropertyChanged("ShowConnectionName", typeof(VADesignFilter));
                }
            }
        }

        [DisplayName("  Name Filter")]
        [Description("Enter a list of names or prefix values to show only those items \r\nmatching the prefix. Examples:\r\n     A, B = Show if name starts with A or B\r\n     !C, D = Hide if name starts with C or D\r\nFor full 'regular expression syntax' prefix with @")]
        [Category("Connection Details")]
        public string ConnectionNameFilter
        {
            get { return mConnectionNameFilter.FilterString; }
            set
            {
                if (mConnectionNameFilter.FilterString != value)
                {
                    // Applied directly to connection names; PassesNameFilter makes no group-level
                    // check for connections.
                    mConnectionNameFilter.SetFilter(value);
                    OnFilterPropertyChanged("ConnectionNameFilter", typeof(VADesignFilter));
                }
            }
        }

        [BooleanText("Shown", "Hidden")]
        [Category("Connection Details")]
        [Description("Toggles the connection group name to which each connection belongs. Available only in a Design View window.")]
        [DisplayName("Group Name")]
        public bool ShowConnectionGroupNames
        {
            get { return mShowConnectionGroupNames; }
            set
            {
                if (mShowConnectionGroupNames != value)
                {
                    // The category holding this row is hidden unless the design has connection
                    // groups and connections are shown.
                    mShowConnectionGroupNames = value;
                    OnFilterPropertyChanged("ShowConnectionGroupNames", typeof(VADesignFilter));
                }
            }
        }

        [DisplayName("Foundation Name")]
        [Description("Displays foundation names. Hint: Good names make it easier to keep track \r\nof results. There are also powerful name filtering options available.")]
        [Category("Foundation Details")]
        [BooleanText("Shown", "Hidden")]
        public bool ShowFoundationName
        {
            get { return mShowFoundationName; }
            set
            {
                if (mShowFoundationName != value)
                {
                    // Foundation labels count as text only when this flag and mShowFoundations are
                    // both on and the model has at least one foundation.
                    mShowFoundationName = value;
                    OnFilterPropertyChanged("ShowFoundationName", typeof(VADesignFilter));
                }
            }
        }

        [Description("Enter a list of names or prefix values to show only those items \r\nmatching the prefix. Examples:\r\n     A, B = Show if name starts with A or B\r\n     !C, D = Hide if name starts with C or D\r\nFor full 'regular expression syntax' prefix with @")]
        [Category("Foundation Details")]
        [DisplayName("  Name Filter")]
        public string FoundationNameFilter
        {
            get { return mFoundationNameFilter.FilterString; }
            set
            {
                if (mFoundationNameFilter.FilterString != value)
                {
                    // Foundations are matched by their own name only.
                    mFoundationNameFilter.SetFilter(value);
                    OnFilterPropertyChanged("FoundationNameFilter", typeof(VADesignFilter));
                }
            }
        }

        /**
         * @brief This method determines if the property should be shown in the property grid.
         */
        public override bool Visible(string propertyName, string categoryName)
        {
            // With no open project every property and category is hidden, and the project
            // accessors below are not touched.
            if (VA.Controller.IsProjectOpen)
            {

                // Sub Category Visible. If sub-category does not contain
                //  data then return false.
                if (categoryName == "Member Details")
                    return VA.Controller.Project.Design.DesignMembers.Count() > 0 && mShowMembers;
                // A category is shown only when its element kind exists and its top-level switch
                // is on; for example, with plates present but ShowPlates false, Plate Details is
                // hidden.
                if (categoryName == "Plate Details")
                    return VA.Controller.Project.Design.DesignPlates.Count() > 0 && mShowPlates;
                // The category test counts ConnectionGroups, while the ShowConnections row below
                // counts Connections.
                if (categoryName == "Connection Details")
                    return VA.Controller.Project.Design.ConnectionGroups.Count() > 0 && mShowConnections;
                if (categoryName == "Foundation Details")
                    return VA.Controller.Project.Model.Foundations.Count() > 0 && mShowFoundations;

                // Category names return before this switch, so it only decides individual rows; a
                // name not listed here, or WireFrameOverlay when it is allowed, falls through to
                // the base class.
                switch (propertyName)
                {
                    case "ShowMembers":
                        return VA.Controller.Project.Design.DesignMembers.Count() > 0;
                    case "ShowPlates":
                        return VA.Controller.Project.Design.DesignPlates.Count() > 0;
                    case "ShowConnections":
                        return VA.Controller.Project.Design.Connections.Count() > 0;
                    case "ShowFoundations":
                        return VA.Controller.Project.Model.Foundations.Count() > 0;
                    case "ShowDesignShape":
                        return VA.Controller.Project.Design.DesignMembers.Count() > 0 && mShowMembers;
                    case "ShowMeshLocalAxes":
                        return VA.Controller.Project.Design.DesignPlates.Count() > 0;
                    case "WireFrameOverlay":
                        // mPictureView belongs to the base class; when it is false the row is
                        // hidden, otherwise the break hands the decision to base.Visible.
                        if (!mPictureView)
                            return false;
                        break;
                    case "ShowLoads":
                        return mShowModel;
                    case "ModelObjectColors":
                        // This row is always hidden for this filter.
                        return false;
                }
                return base.Visible(propertyName, categoryName);
            }
            return false;
        }

        /**
         * @brief This property determines if any objects are visible that show text.
         */
        [Browsable(false)]
        public override bool HaveAnyText
        {
            get
            {
                // Without an open project nothing can carry text.
                if (!VA.Controller.IsProjectOpen)
                    return false;

                // Each element kind counts only when it is switched on and the design has at least
                // one; Any stops at the first element instead of counting them all.
                if (mShowMembers && VA.Controller.Project.Design.DesignMembers.Any())
                {
                    // Example: members shown, every member label off, but UnityDisplayType at its
                    // default ShowAll, gives true here.
                    if (mShowMemberName || mShowDesignShape || mShowDesignGroupNames || mShowShape || mShowMemberMaterial || mUnityDisplayType != ETUnityDisplayType.None)
                        return true;
                }

                if (mShowPlates && VA.Controller.Project.Design.DesignPlates.Any())
                {
                    // Plates share the unity mode test, so with UnityDisplayType None and no plate
                    // labels on, shown plates add no text.
                    if (mShowPlateName || mShowDesignMeshNames || mShowThickness || mUnityDisplayType != ETUnityDisplayType.None)
                        return true;
                }

                if (mShowConnections && VA.Controller.Project.Design.Connections.Any())
                {
                    // Connections add text only through their name or group name labels.
                    if (mShowConnectionName || mShowConnectionGroupNames)
                        return true;
                }

                // Foundation names are the only foundation text considered, and all three
                // conditions must hold.
                if (mShowFoundations && mShowFoundationName && VA.Controller.Project.Model.Foundations.Any())
                    return true;

                // Reached when no shown element kind has a label turned on.
                return false;
            }
        }

        public override IReadOnlyDictionary<string, Enum> EnumConverter(string propertyName)
        {
            // Only these two properties get custom display text; other names defer to the base
            // class.
            if (propertyName == "UnityDisplayType") return mETUnityDisplayTypeConverter;
            if (propertyName == "Selection") return mSelectioNModeTypeConvert;
            return base.EnumConverter(propertyName);
        }

        public override bool CategoryStartsExpanded(string categoryName)
        {
            // General categories open expanded and the per-element detail categories start
            // collapsed; unknown names go to the base class.
            if (categoryName == "Show or Hide") return true;
            if (categoryName == "Design Display") return true;
            if (categoryName == "Member Details") return false;
            if (categoryName == "Plate Details") return false;
            // None of the properties declared in this class uses Window Options, but it is still
            // listed as expanded.
            if (categoryName == "Window Options") return true;
            if (categoryName == "Connection Details") return false;
            if (categoryName == "Foundation Details") return false;
            return base.CategoryStartsExpanded(categoryName);
        }

        /**
         * @brief This method determines if the given object passes the name filter.
         */
        public override bool PassesNameFilter(IXRARIX.Data.IBaseData dataObject)
        {
            // Each branch tests one data type; an object of any other type reaches the final
            // return and passes.
            if (dataObject is DesignMember)
            {
                DesignMember member = dataObject as DesignMember;

                // A member must pass its design group's filter before its own name is checked; a
                // member with no group found skips that test.
                DesignGroup group = VA.Controller.Project.Design.FindGroup(member);
                if (group != null && mDesignGroupNameFilter.IsMatch(group.Name) == false) return false;

                // The member's name is taken from its underlying Member object, not from
                // dataObject.Name as for groups.
                return mMemberNameFilter.IsMatch(member.Member.Name);
            }
            else if (dataObject is DesignGroup)
            {
                // A group itself is judged only by the group filter.
                return mDesignGroupNameFilter.IsMatch(dataObject.Name);
            }
            else if (dataObject is DesignPlate)
            {
                DesignPlate plate = dataObject as DesignPlate;

                // Plates follow the member pattern: the containing mesh's filter first, skipped
                // when no mesh is found, then the plate's own name.
                DesignMesh mesh = VA.Controller.Project.Design.FindMesh(plate);
                if (mesh != null && mDesignMeshNameFilter.IsMatch(mesh.Name) == false) return false;

                // The plate's name comes from its underlying Plate object.
                return mPlateNameFilter.IsMatch(plate.Plate.Name);
            }
            else if (dataObject is DesignMesh)
            {
                return mDesignMeshNameFilter.IsMatch(dataObject.Name);
            }
            else if (dataObject is IXRARIX.VisualAnalysis.Data.Design.Connections.Connection)
            {
                // Connections are checked by their own name against the connection filter.
                return mConnectionNameFilter.IsMatch(dataObject.Name);
            }
            else if (dataObject is IXRARIX.VisualAnalysis.Data.Structure.Foundation)
            {
                return mFoundationNameFilter.IsMatch(dataObject.Name);
            }
            // Objects of other types are never hidden by name.
            return true;
        }

        /**
         * @brief This property returns the object used as a filter for the name.
         */
        [Browsable(false)]
        public NameFilter FilterMemberNames
        {
            // Returns the live filter object, not a copy, so changes made through it do not go
            // through MemberNameFilter's equality check or change notification.
            get { return mMemberNameFilter; }
        }

        /**
         * @brief This property returns the object used as a filter for the name.
         */
        [Browsable(false)]
        public NameFilter FilterDesignGroupNames
        {
            // Same live object that DesignGroupNameFilter reads and sets.
            get { return mDesignGroupNameFilter; }
        }

        /**
         * @brief This property returns the object used as a filter for the name.
         */
        [Browsable(false)]
        public NameFilter FilterPlateNames
        {
            // Same live object that PlateNameFilter reads and sets.
            get { return mPlateNameFilter; }
        }

        /**
         * @brief This property returns the object used as a filter for the name.
         */
        [Browsable(false)]
        public NameFilter FilterDesignMeshNames
        {
            // Same live object that DesignMeshNameFilter reads and sets.
            get { return mDesignMeshNameFilter; }
        }

        /**
         * @brief This property returns the object used as a filter for the name.
         */
        [Browsable(false)]
        public NameFilter FilterFoundationNames
        {
            // Same live object that FoundationNameFilter reads and sets.
            get { return mFoundationNameFilter; }
        }
        #endregion

        #region File Operations

        /**
         * @brief This method writes the object state the given BinaryWriter.
         */
        public override void Write(BinaryWriter stream)
        {
            // The version goes first so Read can tell which optional fields follow; the base class
            // state comes next, and Read consumes both in the same order.
            stream.Write(CurrentVersion);
            base.Write(stream);

            // The field order here is the file format: Read reads the fields back in exactly this
            // sequence, so inserting or moving a field needs a new CurrentVersion and a version
            // guard in Read.
            stream.Write(mShowMembers);
            stream.Write(mShowPlates);
            stream.Write(mShowDesignShape);
            stream.Write(mShowUnityLegend);

            stream.Write(mShowMeshLocalAxes);

            // mShowConnections is stored here in the member block, not beside the other show
            // switches, and Read mirrors that position.
            stream.Write(mShowConnections);
            stream.Write(mShowMemberName);
            mMemberNameFilter.Write(stream);
            stream.Write(mShowDesignGroupNames);
            mDesignGroupNameFilter.Write(stream);
            stream.Write(mShowShape);
            stream.Write(mShowMemberMaterial);
            stream.Write(mShowBraceLocations);
            // Always written; Read takes it only from files at version 20170604 or later.
            stream.Write(mShrinkMembers);

            stream.Write(mShowPlateName);
            mPlateNameFilter.Write(stream);
            stream.Write(mShowDesignMeshNames);
            mDesignMeshNameFilter.Write(stream);
            stream.Write(mShowThickness);
            stream.Write(mShrinkPlates);

            // The foundation, unity/connection and model fields come last because Read treats them
            // as optional blocks depending on the file version.
            stream.Write(mShowFoundations);
            stream.Write(mShowFoundationName);
            mFoundationNameFilter.Write(stream);

            // The enum is stored as its int value, so the numbers in ETUnityDisplayType are part
            // of the format.
            stream.Write((int)mUnityDisplayType);
            stream.Write(mShowConnectionName);
            mConnectionNameFilter.Write(stream);
            stream.Write(mShowConnectionGroupNames);

            stream.Write(mShowModel);

            // A second copy of the version closes the record; after its last field, Read passes
            // the version it read at the start to DoubleCheckVersion.
            stream.Write(CurrentVersion);
        }

        /**
         * @brief This method reads the object state from the given BinaryReader.
         */
        public override void Read(BinaryReader stream)
        {
            // CheckVersion is given the class name and current version and returns the version
            // found in the stream, which drives every guard below.
            int version = IXRARIX.Core.Interfaces.ReadFile.CheckVersion(stream, "VADesignFilter", CurrentVersion);
            base.Read(stream);

            // Fields without a version guard are read from every file; guarded ones keep their
            // current value when absent, which for a fresh instance is the constructor default.
            mShowMembers = stream.ReadBoolean();
            mShowPlates = stream.ReadBoolean();
            mShowDesignShape = stream.ReadBoolean();
            mShowUnityLegend = stream.ReadBoolean();

            mShowMeshLocalAxes = stream.ReadBoolean();

            mShowConnections = stream.ReadBoolean();
            mShowMemberName = stream.ReadBoolean();
            mMemberNameFilter.Read(stream);
            mShowDesignGroupNames = stream.ReadBoolean();
            mDesignGroupNameFilter.Read(stream);
            mShowShape = stream.ReadBoolean();
            mShowMemberMaterial = stream.ReadBoolean();
            mShowBraceLocations = stream.ReadBoolean();
            // Example: a file at version 20160524 fails this test, so mShrinkMembers is left
            // unchanged and the next boolean read is the plate name flag.
            if (version >= 20170604) mShrinkMembers = stream.ReadBoolean();

            mShowPlateName = stream.ReadBoolean();
            mPlateNameFilter.Read(stream);
            mShowDesignMeshNames = stream.ReadBoolean();
            mDesignMeshNameFilter.Read(stream);
            mShowThickness = stream.ReadBoolean();
            // Files older than 20160822 carry two extra booleans at this spot; reading and
            // discarding them keeps the stream aligned for mShrinkPlates.
            if (version < 20160822) { stream.ReadBoolean(); stream.ReadBoolean(); }// Removed showFlatThickness and mShowMemberThickness.
            mShrinkPlates = stream.ReadBoolean();

            // Example for a file at version 20150513: it takes the two discarded booleans above,
            // reads this foundation block and the unity/connection block, and skips mShowModel.
            if (version >= 20150311)
            {
                mShowFoundations = stream.ReadBoolean();
                mShowFoundationName = stream.ReadBoolean();
                mFoundationNameFilter.Read(stream);
            }

            if (version >= 20150513)
            {
                // Read as an int to match the cast in Write.
                mUnityDisplayType = (ETUnityDisplayType)stream.ReadInt32();
                mShowConnectionName = stream.ReadBoolean();
                mConnectionNameFilter.Read(stream);
                mShowConnectionGroupNames = stream.ReadBoolean();
            }

            // Only files at version 20160524 or later contain the overlay model flag.
            if (version >= 20160524) mShowModel = stream.ReadBoolean();

            // Runs after the last optional field, so every guard above must match what Write
            // produced for that version.
            IXRARIX.Core.Interfaces.ReadFile.DoubleCheckVersion(stream, version);

            // Fields were assigned directly, so no per-field notifications were sent; this single
            // call follows once everything is loaded.
            OnPropertyChanged("");
        }

        #endregion
    }
}
