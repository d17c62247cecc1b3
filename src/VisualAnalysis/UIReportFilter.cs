/*
 * Exposes the active text report's filter settings as editable grid properties and passes every
 * change back through the controller. Getters read the controller's active report on each access,
 * and setters only forward a value when it differs from what the getter returns, so the report is
 * never changed here directly. The service case and result case selections are the exception: they
 * are cached in two lists that only OnChange refreshes. The list dialogs send new selections to
 * the controller, and the cached summaries update on the next OnChange. EnumConverter supplies the
 * dropdown choices for the filter enums, and Visible hides filters for object types the open
 * project does not contain.
 */
using IXRARIX.Data.Report;

using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.UI.Dialogs;
using IXRARIX.VisualAnalysis.Data.Structure;
using IXRARIX.VisualAnalysis.Data.Loads;
using IXRARIX.VisualAnalysis.Management;
using IXRARIX.VisualAnalysis.Dialogs;
using IXRARIX.VisualAnalysis.Data.Reporting;
using System;
using System.Windows;

namespace IXRARIX.VisualAnalysis
{
    /// <summary>
    /// Properties are grouped by their Category attribute into report settings, model filters and
    /// load filters, and DisplayName and Description give the text shown for each.
    /// </summary>
    public class UIReportFilter: IXRARIX.Data.UIObject
    {
        #region Fields

        /// <summary>
        /// Service case names taken from the report at the last OnChange; an empty list means no
        /// restriction, shown as "All". The same instance is passed to the dialog as the current
        /// selection and returned by SelectedServiceCases.
        /// </summary>
        List<string> mServiceCaseList;

        /// <summary>
        /// Result case names cached the same way as mServiceCaseList; an empty list is likewise
        /// shown as "All".
        /// </summary>
        List<string> mResultCaseList;

        #endregion

        #region Constructors

        /// <summary>
        /// Filling both lists here keeps them non-null before any getter runs, so an active report
        /// must already exist when an instance is created.
        /// </summary>
        public UIReportFilter()
        {
            OnChange();
        }

        /// <summary>
        /// Method used to update UIState when the Active Report changes.
        /// </summary>
        public void OnChange()
        {
            // ToList builds new lists, so later changes to the report's name filters are not seen
            // here until OnChange runs again.
            mServiceCaseList = Report.ServiceCaseNameFilter.ToList();
            mResultCaseList = Report.ResultCaseNameFilter.ToList();
        }

        #endregion

        #region Private Properties

        /// <summary>
        /// Resolved on every access, so all filter properties follow whichever report the
        /// controller currently holds as active.
        /// </summary>
        private IVATextReport Report
        {
            get { return VA.Controller.ActiveTextReport; }
        }

        #endregion

        #region Public Properties: General

        [Category("Report Settings")]
        [DisplayName("Name")]
        [Description("Use the Reports tab to name and save your report for use later or in other projects.")]
        public string Name
        {
            // There is no setter, so the name is read-only here.
            get { return Report.Name; }
        }

        [Category("Report Settings")]
        [DisplayName("Service Cases")]
        [Description("Which non-empty service cases should be included? Affects load tables. Select none to insure 'All' are reported.")]
        [DialogControl]
        public string ServiceCaseList
        {   get
            {
                // Summarises the selection for the grid: no names gives "All", one name gives that
                // name, and three names give "3 Service Cases".
                if (mServiceCaseList.Count == 0) return "All";
                if (mServiceCaseList.Count == 1) return mServiceCaseList[0];
                return (mServiceCaseList.Count()).ToString() + " Service Cases";
            }
        }

        /// <summary>
        /// Hidden from the grid; it hands out the cached list itself rather than a copy, so a
        /// caller that changes it also changes the summary above.
        /// </summary>
        [Browsable(false)]
        public List<string> SelectedServiceCases { get { return mServiceCaseList; } }

        [Category("Report Settings")]
        [DisplayName("Result Cases")]
        [DialogControl] 
        [Description("Which result cases should be included? Sort to help with selection in dialog. Select none to insure that 'All' are reported.")]
        public string ResultCaseList
        {
            get
            {
                // Same summary rule as ServiceCaseList: for example, two selected results display
                // as "2 Result Cases".
                if (mResultCaseList.Count == 0) return "All";
                if (mResultCaseList.Count == 1) return mResultCaseList[0];
                return (mResultCaseList.Count()).ToString() + " Result Cases";
            }
        }

        [Browsable(false)]
        public List<string> SelectedResultCases { get { return mResultCaseList; } }
        #endregion

        #region Public Properties: Nodes

        [Category("Model Filters")]
        [DisplayName("Node Filter")]
        [Description("Choose whether to show all, selected, or name-matched Nodes in the report.")]
        public ModelObjectFilter NodeFilter
        {   get { return Report.Filter<Node>(); }
            // Comparing with the getter skips the controller call when the same value is assigned
            // again; the new value only appears in the getter once the controller has applied it
            // to the active report.
            set { if (NodeFilter != value) VA.Controller.ActiveReportChangeFilter<Node>(value); }
        }

        [Category("Model Filters")]
        [DisplayName("Node Prefix")]
        [Description("Name filter is case-sensitive.")]
        public string NodePrefix
        {   get { return Report.NameFilterString<Node>(); }
            // String inequality here compares by value, so assigning an identical prefix string
            // does not trigger a controller update.
            set { if (NodePrefix != value) VA.Controller.ActiveReportChangePrefix<Node>(value); }
        }
        #endregion


        #region Public Properties: Members

        /// <summary>
        /// Members follow the same pattern as Nodes: the getter reads the report's filter and the
        /// setter forwards only a changed value.
        /// </summary>
        [Category("Model Filters")]
        [DisplayName("Member Filter")]
        [Description("Choose whether to show all, selected, or name-matched Members in the report.")]
        public ModelObjectFilter MemberFilter
        {   get { return Report.Filter<Member>(); }
            set { if (MemberFilter != value) VA.Controller.ActiveReportChangeFilter<Member>(value); }
        }

        [Category("Model Filters")]
        [DisplayName("Member Prefix")]
        [Description("Name filter is case-sensitive.")]
        public string MemberPrefix
        {   get { return Report.NameFilterString<Member>(); }
            set { if (MemberPrefix != value) VA.Controller.ActiveReportChangePrefix<Member>(value); }
        }

        #endregion

        #region Public Properties: Springs

        [Category("Model Filters")]
        [DisplayName("Spring Filter")]
        [Description("Choose whether to show all, selected, or name-matched Springs in the report.")]
        public ModelObjectFilter SpringFilter
        {   get { return Report.Filter<Spring>(); }
            // Springs use the same pattern: the setter only calls ActiveReportChangeFilter when
            // the value changes.
            set { if (SpringFilter != value) VA.Controller.ActiveReportChangeFilter<Spring>(value); }
        }

        [Category("Model Filters")]
        [DisplayName("Spring Prefix")]
        [Description("Specify prefix characters. Start with ! for 'Not' or @ for 'Contains', filters are case-sensitive.")]
        public string SpringPrefix
        {   get { return Report.NameFilterString<Spring>(); }
            // The prefix string is stored as entered; the prefix characters described above are
            // not checked or parsed here.
            set { if (SpringPrefix != value) VA.Controller.ActiveReportChangePrefix<Spring>(value); }
        }

        #endregion

        #region Public Properties: Plates

        [Category("Model Filters")]
        [DisplayName("Plate Filter")]
        [Description("Choose whether to show all, selected, or name-matched Plates in the report.")]
        public ModelObjectFilter PlateFilter
        {   get { return Report.Filter<Plate>(); }
            set { if (PlateFilter != value) VA.Controller.ActiveReportChangeFilter<Plate>(value); }
        }

        [Category("Model Filters")]
        [DisplayName("Plate Prefix")]
        [Description("Specify prefix characters. Start with ! for 'Not' or @ for 'Contains', filters are case-sensitive.")]
        public string PlatePrefix
        {   get { return Report.NameFilterString<Plate>(); }
            set { if (PlatePrefix != value) VA.Controller.ActiveReportChangePrefix<Plate>(value); }
        }

        #endregion

        #region Public Properties: Areas

        [Category("Model Filters")]
        [DisplayName("Area Filter")]
        [Description("Choose whether to show all, selected, or name-matched Areas in the report.")]
        public ModelObjectFilter AreaFilter
        {   get { return Report.Filter<Area>(); }
            set { if (AreaFilter != value) VA.Controller.ActiveReportChangeFilter<Area>(value); }
        }

        [Category("Model Filters")]
        [DisplayName("Area Prefix")]
        [Description("Specify prefix characters. Start with ! for 'Not' or @ for 'Contains', filters are case-sensitive.")]
        public string AreaPrefix
        {   get { return Report.NameFilterString<Area>(); }
            set { if (AreaPrefix != value) VA.Controller.ActiveReportChangePrefix<Area>(value); }
        }

        #endregion

        #region Public Properties: Area Sides

        [Category("Model Filters")]
        [DisplayName("Area Side Filter")]
        [Description("Choose whether to show all, selected, or name-matched Area Sides in the report.")]
        public ModelObjectFilter AreaSideFilter
        {   get { return Report.Filter<AreaSide>(); }
            set { if (AreaSideFilter != value) VA.Controller.ActiveReportChangeFilter<AreaSide>(value); }
        }

        [Category("Model Filters")]
        [DisplayName("Area Side Prefix")]
        [Description("Specify prefix characters. Start with ! for 'Not' or @ for 'Contains', filters are case-sensitive.")]
        public string AreaSidePrefix
        {   get { return Report.NameFilterString<AreaSide>(); }
            set { if (AreaSidePrefix != value) VA.Controller.ActiveReportChangePrefix<AreaSide>(value); }
        }
        #endregion

        #region Public Properties: Cables

        [Category("Model Filters")]
        [DisplayName("Cable Filter")]
        [Description("Choose whether to show all, selected, or name-matched Cables in the report.")]
        public ModelObjectFilter CableFilter
        {   get { return Report.Filter<Cable>(); }
            set { if (CableFilter != value) VA.Controller.ActiveReportChangeFilter<Cable>(value); }
        }

        [Category("Model Filters")]
        [DisplayName("Cable Prefix")]
        [Description("Specify prefix characters. Start with ! for 'Not' or @ for 'Contains', filters are case-sensitive.")]
        public string CablePrefix
        {   get { return Report.NameFilterString<Cable>(); }
            set { if (CablePrefix != value) VA.Controller.ActiveReportChangePrefix<Cable>(value); }
        }

        #endregion

        #region Public Properties: Design Groups

        [Category("Model Filters")]
        [DisplayName("Design Group Filter")]
        [Description("Choose whether to show all, selected, or name-matched Design Groups in the report.")]
        public ModelObjectFilter DesignGroupFilter
        {   get { return Report.Filter<Data.Design.DesignGroup>(); }
            // Design groups, meshes and connection groups use namespace-qualified types but follow
            // the same get-compare-forward pattern as the structural objects.
            set { if (DesignGroupFilter != value) VA.Controller.ActiveReportChangeFilter<Data.Design.DesignGroup>(value); }
        }

        [Category("Model Filters")]
        [DisplayName("Design Group Prefix")]
        [Description("Name filter is case-sensitive.")]
        public string DesignGroupPrefix
        {   get { return Report.NameFilterString<Data.Design.DesignGroup>(); }
            set { if (DesignGroupPrefix != value) VA.Controller.ActiveReportChangePrefix<Data.Design.DesignGroup>(value); }
        }
        #endregion

        #region Public Properties: Design Meshes

        [Category("Model Filters")]
        [DisplayName("Design Mesh Filter")]
        [Description("Choose whether to show all, selected, or name-matched Design Meshes in the report.")]
        public ModelObjectFilter DesignMeshFilter
        {   get { return Report.Filter<Data.Design.DesignMesh>(); }
            set { if (DesignMeshFilter != value) VA.Controller.ActiveReportChangeFilter<Data.Design.DesignMesh>(value); }
        }

        [Category("Model Filters")]
        [DisplayName("Design Mesh Prefix")]
        [Description("Name filter is case-sensitive.")]
        public string DesignMeshPrefix
        {   get { return Report.NameFilterString<Data.Design.DesignMesh>(); }
            set { if (DesignMeshPrefix != value) VA.Controller.ActiveReportChangePrefix<Data.Design.DesignMesh>(value); }
        }
        #endregion

        #region Public Properties: Connection Groups

        [Category("Model Filters")]
        [DisplayName("Connection Group Filter")]
        [Description("Choose whether to show all, selected, or name-matched Connection Groups in the report.")]
        public ModelObjectFilter ConnectionGroupFilter
        {   get { return Report.Filter<Data.Design.Connections.ConnectionGroup>(); }
            set { if (ConnectionGroupFilter != value) VA.Controller.ActiveReportChangeFilter<Data.Design.Connections.ConnectionGroup>(value); }
        }

        [Category("Model Filters")]
        [DisplayName("Connection Group Prefix")]
        [Description("Name filter is case-sensitive.")]
        public string ConnectionGroupPrefix
        {   get { return Report.NameFilterString<Data.Design.Connections.ConnectionGroup>(); }
            set { if (ConnectionGroupPrefix != value) VA.Controller.ActiveReportChangePrefix<Data.Design.Connections.ConnectionGroup>(value); }
        }

        #endregion

        #region Public Properties: Node Loads

        /// <summary>
        /// Load setters go through the same controller call as model filters, which takes a
        /// ModelObjectFilter. ShowSelected maps across, and every other value maps to ShowAll, so a
        /// load filter can never be set to name matching.
        /// </summary>
        private ModelObjectFilter Convert(UnnamedObjectFilter filter)
        {
            if (filter == UnnamedObjectFilter.ShowSelected)
                return ModelObjectFilter.ShowSelected;
            else
                return ModelObjectFilter.ShowAll;
        }
        [Category("Load Filters")]
        [DisplayName("Node Load Filter")]
        [Description("Choose whether to show all, selected, or Nodal Loads for filtered nodes.")]
        public UnnamedObjectFilter NodeLoadFilter
        {   get { return Report.UnnamedFilter<NodeLoad>(); }
            // The getter reads the load filter as an UnnamedObjectFilter, while the setter
            // converts it first. For example, choosing "Selected" gives
            // UnnamedObjectFilter.ShowSelected, which becomes ModelObjectFilter.ShowSelected
            // before it reaches the controller.
            set { if (NodeLoadFilter != value) VA.Controller.ActiveReportChangeFilter<NodeLoad>(Convert(value)); }
        }
        #endregion

        #region Public Properties: Member Loads

        [Category("Load Filters")]
        [DisplayName("Member Load Filter")]
        [Description("Choose whether to show all, selected, or Nodal Loads for filtered Members.")]
        public UnnamedObjectFilter MemberLoadFilter
        {   get { return Report.UnnamedFilter<MemberLoad>(); }
            // Member, plate, area and area side loads repeat the node load pattern with their own
            // load types.
            set { if (MemberLoadFilter != value) VA.Controller.ActiveReportChangeFilter<MemberLoad>(Convert(value)); }
        }

        #endregion

        #region Public Properties: Plate Loads

        [Category("Load Filters")]
        [DisplayName("Plate Load Filter")]
        [Description("Choose whether to show all, selected, or Nodal Loads for filtered Plates.")]
        public UnnamedObjectFilter PlateLoadFilter
        {   get { return Report.UnnamedFilter<PlateLoad>(); }
            set { if (PlateLoadFilter != value) VA.Controller.ActiveReportChangeFilter<PlateLoad>(Convert(value)); }
        }

        #endregion

        #region Public Properties: Area Loads

        [Category("Load Filters")]
        [DisplayName("Area Load Filter")]
        [Description("Choose whether to show all, selected, or Area Loads for filtered areas.")]
        public UnnamedObjectFilter AreaLoadFilter
        {   get { return Report.UnnamedFilter<AreaLoad>(); }
            set { if (AreaLoadFilter != value) VA.Controller.ActiveReportChangeFilter<AreaLoad>(Convert(value)); }
        }

        #endregion

        #region Public Properties: Area Side Loads

        [Category("Load Filters")]
        [DisplayName("Area Side Load Filter")]
        [Description("Choose whether to show all, or selected Area Side Loads (Named option is ignored)")]
        public UnnamedObjectFilter AreaSideLoadFilter
        {   get { return Report.UnnamedFilter<AreaSideLoad>(); }
            // Because Convert only distinguishes ShowSelected, this filter can only hold the two
            // values offered by mUnnamedFilterMap.
            set { if (AreaSideLoadFilter != value) VA.Controller.ActiveReportChangeFilter<AreaSideLoad>(Convert(value)); }
        }

        #endregion
        
        #region Public Methods
        /// <summary>
        /// Returns the display-name-to-enum map for a dropdown property. The case labels must match
        /// the property names exactly; a renamed property that is not updated here falls through to
        /// the base converter.
        /// </summary>
        public override IReadOnlyDictionary<string, System.Enum> EnumConverter(string propertyName)
        {
            switch (propertyName)
            {
                case "NodeFilter":
                case "MemberFilter":
                case "SpringFilter":
                case "CableFilter":
                case "AreaFilter":
                case "PlateFilter":
                case "AreaSideFilter":
                case "DesignGroupFilter":
                case "DesignMeshFilter":
                case "ConnectionGroupFilter":
                    // Model object filters offer three choices, including "Named".
                    return mDataFilterMap;
                case "NodeLoadFilter":
                case "MemberLoadFilter":
                case "PlateLoadFilter":
                case "AreaLoadFilter":
                case "AreaSideLoadFilter":
                    // Load filters get the two-entry map, so "Named" is never offered for them.
                    return mUnnamedFilterMap;
                default:
                    return base.EnumConverter(propertyName);
            }
        }

        /// <summary>
        /// Return true for Filters if there are objects of that type in Project, that can be effectively filtered here, else false.
        /// Return true if propertyName does not require filtering of objects, Design Case, Service Cases, etc.
        /// </summary>
        public override bool Visible(string propertyName, string categoryName)
        {
            // With no project open, this returns false for every property, including Name and the
            // case lists.
            if (VA.Controller.IsProjectOpen)
                switch (propertyName)
                {   
                    // Each model filter is shown only when the project holds at least one object
                    // of that type.
                    case "NodeFilter": return VA.Controller.Project.Model.AllNodes.Any();
                    case "MemberFilter": return VA.Controller.Project.Model.Members.Any();
                    case "PlateFilter": return VA.Controller.Project.Model.AllPlates.Any();
                    case "SpringFilter": return VA.Controller.Project.Model.Springs.Any();
                    case "CableFilter": return VA.Controller.Project.Model.Cables.Any();
                    case "AreaFilter": return VA.Controller.Project.Model.Areas.Any();
                    case "AreaSideFilter": return VA.Controller.Project.Model.AreaSides.Any();
                    case "DesignGroupFilter": return VA.Controller.Project.Design.DesignGroups.Any();
                    case "DesignMeshFilter": return VA.Controller.Project.Design.DesignMeshes.Any();
                    case "ConnectionGroupFilter": return VA.Controller.Project.Design.ConnectionGroups.Any();
                    // A prefix is shown only when its type has objects and its filter is
                    // ShowNameMatch. For example, with members present and MemberFilter set to
                    // ShowSelected, MemberPrefix is hidden.
                    case "NodePrefix": return VA.Controller.Project.Model.Nodes.Any() ? ModelObjectFilter.ShowNameMatch == Report.Filter<Node>() : false;
                    case "MemberPrefix": return VA.Controller.Project.Model.Members.Any() ? ModelObjectFilter.ShowNameMatch == Report.Filter<Member>() : false;
                    case "PlatePrefix": return VA.Controller.Project.Model.AllPlates.Any() ? ModelObjectFilter.ShowNameMatch == Report.Filter<Plate>() : false;
                    case "SpringPrefix": return VA.Controller.Project.Model.Springs.Any() ? ModelObjectFilter.ShowNameMatch == Report.Filter<Spring>() : false;
                    case "CablePrefix": return VA.Controller.Project.Model.Cables.Any() ? ModelObjectFilter.ShowNameMatch == Report.Filter<Cable>() : false;
                    case "AreaPrefix": return VA.Controller.Project.Model.Areas.Any() ? ModelObjectFilter.ShowNameMatch == Report.Filter<Area>() : false;
                    case "AreaSidePrefix": return VA.Controller.Project.Model.AreaSides.Any() ? ModelObjectFilter.ShowNameMatch == Report.Filter<AreaSide>() : false;
                    case "DesignGroupPrefix": return VA.Controller.Project.Design.DesignGroups.Any() ? ModelObjectFilter.ShowNameMatch == Report.Filter<Data.Design.DesignGroup>() : false;
                    case "DesignMeshPrefix": return VA.Controller.Project.Design.DesignMeshes.Any() ? ModelObjectFilter.ShowNameMatch == Report.Filter<Data.Design.DesignMesh>() : false;
                    case "ConnectionGroupPrefix": return VA.Controller.Project.Design.ConnectionGroups.Any() ? ModelObjectFilter.ShowNameMatch == Report.Filter<Data.Design.Connections.ConnectionGroup>() : false;
                    // Load filter visibility depends on whether the active report contains that
                    // load type, not on what the project contains.
                    case "NodeLoadFilter": return Report.ContainsFilterableType(typeof(NodeLoad));
                    case "MemberLoadFilter": return Report.ContainsFilterableType(typeof(MemberLoad));
                    case "PlateLoadFilter": return Report.ContainsFilterableType(typeof(PlateLoad));
                    case "AreaLoadFilter": return Report.ContainsFilterableType(typeof(AreaLoad));
                    case "AreaSideLoadFilter": return Report.ContainsFilterableType(typeof(AreaSideLoad));
                    // Shown when any service case is loaded, even an empty one, although the
                    // dialog only lists non-empty cases.
                    case "ServiceCaseList": return VA.Controller.Project.LoadManager.LoadedCases.Any();
                    case "ResultCaseList": return VA.Controller.Project.Results.Any();
                    // Properties not named above, such as Name, are always shown while a project
                    // is open.
                    default: return true;
                }
            return false;
        }

        /// <summary>
        /// Opens a selection dialog for ServiceCaseList or ResultCaseList; any other property name
        /// does nothing.
        /// </summary>
        public override void ShowDialog(string propertyName)
        {
            if (propertyName == "ServiceCaseList")
            {
                // The choices are the names of non-empty loaded cases only, which is why the
                // description speaks of non-empty service cases.
                List<string> serviceCaseList = VA.Controller.Project.LoadManager.LoadedCases.Where(x => !x.IsEmpty).Select(x => x.Name).ToList();
                // The cached list is passed in as the current selection, and the main window is
                // the owner.
                MultipleSelectDialog dialog = new MultipleSelectDialog(System.Windows.Application.Current.MainWindow, "Service Cases to Report", serviceCaseList, mServiceCaseList);
                // ShowDialog returns a nullable bool, so the filter is only changed when the
                // result is exactly true. If nothing was selected, an empty list is sent, which
                // the summary reads as "All".
                if (dialog.ShowDialog() == true)
                {   if (dialog.HaveSelection)
                        VA.Controller.ActiveReportServiceCaseFilter(dialog.SelectedItems);
                    else
                        VA.Controller.ActiveReportServiceCaseFilter(new List<string>());
                }
            }
            else if (propertyName == "ResultCaseList")
            {
                // Receives all project results and the current cached selection, then applies its
                // result through the same confirm-or-empty rule as the service case dialog.
                ResultCaseSelectionDialog dialog = new ResultCaseSelectionDialog(VA.Controller.Project.Results, SelectedResultCases);
                if (dialog.ShowDialog() == true)
                {   if (dialog.HaveSelection)
                        VA.Controller.ActiveReportResultCaseFilter(dialog.SelectedItems);
                    else
                        VA.Controller.ActiveReportResultCaseFilter(new List<string>());
                }
            }
        }

        #endregion

        #region Type Converter Settings

        /// <summary>
        /// Shared by all instances and returned through EnumConverter; each key is the text shown
        /// in the dropdown, and each value is the enum it selects.
        /// </summary>
        static Dictionary<string, System.Enum> mDataFilterMap = new Dictionary<string, System.Enum>
            {   {"All", ModelObjectFilter.ShowAll},
                {"Selected", ModelObjectFilter.ShowSelected },
                {"Named", ModelObjectFilter.ShowNameMatch } };

        /// <summary>
        /// Only two entries, matching the two values that Convert passes through to the controller.
        /// </summary>
        static Dictionary<string, System.Enum> mUnnamedFilterMap = new Dictionary<string, System.Enum>
            {   {"All", UnnamedObjectFilter.ShowAll},
                {"Selected", UnnamedObjectFilter.ShowSelected } };

        #endregion
    }
}
