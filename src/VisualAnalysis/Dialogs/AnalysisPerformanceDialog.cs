/*
 * Lets the user choose how many sections member results use for each kind of member loading,
 * through a property inspector. When the dialog loads, PerformanceDialog wraps the open project's
 * performance option and custom section set in a UIPerformance and shows it in a single-object
 * inspector. On OK it builds new criteria with the edited option and custom set and passes them to
 * the controller. UIPerformance shows the stored custom counts only when the option is Custom, and
 * otherwise shows counts computed from the option and the member count. It also decides which rows
 * are visible, editable or offered as a drop-down.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.ComponentModel;
using IXRARIX.Data;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.FEA;
using IXRARIX.VisualAnalysis.Data.Structure;
using IXRARIX.VisualAnalysis.Data;
using IXRARIX.VisualAnalysis.Management;

namespace IXRARIX.VisualAnalysis.Dialogs
{
    public partial class PerformanceDialog
    {
        /// <summary>
        /// Created in OnLoaded, so OKClick depends on Loaded having fired before OK can be pressed.
        /// </summary>
        private UIPerformance mData;

        public PerformanceDialog(Window owner)
        {
            // Set before InitializeComponent so that bindings created while the markup loads
            // already use the dialog as their source.
            DataContext = this;
            InitializeComponent();
            Owner = owner;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            mData = new UIPerformance(VA.Controller.Project.Criteria.Performance, VA.Controller.Project.Criteria.CustomPerformance);
            mInspector.Inspector = new IXRARIX.UI.Inspector.SingleInspector(mData);
        }

        private void OKClick(object sender, RoutedEventArgs e)
        {
            // Starts from criteria built from the current ones and changes only the two
            // performance fields. The result is then submitted through ModifyCriteria rather than
            // by editing the project's criteria directly.
            VACriteria newCriteria = new VACriteria(VA.Controller.Project.Criteria);
            newCriteria.Performance = mData.Option;
            newCriteria.CustomPerformance = mData.CustomPerformance;

            VA.Controller.ModifyCriteria(newCriteria);

            DialogResult = true;
            Close();
        }

        private void CancelClick(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }
    }

    /// <summary>
    /// Holds the option and the custom set separately, so switching away from Custom and back keeps
    /// the custom counts.
    /// </summary>
    public class UIPerformance : UIObject
    {
        private AnalysisPerformance mPerformance;
        private PerformanceOption mOption;

        public UIPerformance(PerformanceOption option, AnalysisPerformance perf)
        {
            mOption = option;
            mPerformance = perf;
        }

        [Browsable(false)]
        public AnalysisPerformance CustomPerformance { get { return mPerformance; } }

        [Browsable(false)]
        public PerformanceOption Option { get { return mOption; } }

        [DisplayName("Setting"), Category("Member Results: Speed vs. Accuracy"), Description("The name for this criteria setting."), StringComboBox]
        public string Name
        {
            get { return AnalysisCriteria.PerformanceOptionNames[mOption]; }
            set
            {
                // Finds the option by display name. If two options share a name, the first key
                // found wins. A name with no match makes First throw InvalidOperationException.
                mOption = AnalysisCriteria.PerformanceOptionNames.Where(d => d.Value == value).First().Key;
            }
        }

        [IntValueRange(201, 3), Description("The number of sections for members with no member loads. Varies for automatic setting.")]
        [DisplayName("No Loads"), Category("Member Results: Speed vs. Accuracy")]
        public int NoLoads
        {
            // Under a preset option this is the built-in count for unloaded members, derived from
            // the option and the model's current member count, so the same preset can show
            // different numbers in different projects.
            get
            {
                if (mOption == PerformanceOption.Custom)
                    return mPerformance.NoLoads;

                return AnalysisCriteria.BuiltInMemberSections(
                    mOption, 
                    ETMemberType.NOLOAD_MEMBERTYPE, 
                    VA.Controller.Project.Model.Members.Count());
            }
            // Compares against the stored custom value, not the displayed one, and replaces the
            // set only when it differs. For example, with NoLoads stored as 5, setting 5 keeps the
            // same object. IsPropertyReadOnly marks this row editable only under Custom.
            set
            {
                if (mPerformance.NoLoads != value)
                    mPerformance = mPerformance.WithNoLoads(value);
            }
        }

        [IntValueRange(201, 3), Description("The number of sections for members with full span distributed member loads. Varies for automatic setting.")]
        [DisplayName("Full-span Loads"), Category("Member Results: Speed vs. Accuracy")]
        public int FullSpanLoads
        {
            // Same pattern as NoLoads, but for members with full-span distributed loads.
            get
            {
                if (mOption == PerformanceOption.Custom)
                    return mPerformance.FullSpanLoads;

                return AnalysisCriteria.BuiltInMemberSections(
                    mOption, 
                    ETMemberType.UNIFORM_MEMBERTYPE, 
                    VA.Controller.Project.Model.Members.Count());
            }
            set
            {
                if (mPerformance.FullSpanLoads != value)
                    mPerformance = mPerformance.WithFullSpanLoads(value);
            }
        }

        [IntValueRange(201, 3), Description("The number of sections for members with partial span distributed loads. Varies for automatic setting.")]
        [DisplayName("Partial-span Loads"), Category("Member Results: Speed vs. Accuracy")]
        public int PartialSpanLoads
        {
            // Same pattern, but for partial-span distributed loads.
            get
            {
                if (mOption == PerformanceOption.Custom)
                    return mPerformance.PartialSpanLoads;

                return AnalysisCriteria.BuiltInMemberSections(
                    mOption, 
                    ETMemberType.PARTIAL_MEMBERTYPE, 
                    VA.Controller.Project.Model.Members.Count());
            }
            set
            {
                if (mPerformance.PartialSpanLoads != value)
                    mPerformance = mPerformance.WithPartialSpanLoads(value);
            }
        }

        [IntValueRange(201, 3), Description("The number of sections for members with concentrated loads. Varies for automatic setting.")]
        [DisplayName("Concentrated Loads"), Category("Member Results: Speed vs. Accuracy")]
        public int ConcentratedLoads
        {
            // Same pattern, but for concentrated loads.
            get
            {
                if (mOption == PerformanceOption.Custom)
                    return mPerformance.ConcentratedLoads;

                return AnalysisCriteria.BuiltInMemberSections(
                    mOption, 
                    ETMemberType.POINT_MEMBERTYPE, 
                    VA.Controller.Project.Model.Members.Count());
            }
            set
            {
                if (mPerformance.ConcentratedLoads != value)
                    mPerformance = mPerformance.WithConcentratedLoads(value);
            }
        }

        [IntValueRange(201, 3), Description("The number of sections for members when performing time history analysis.")]
        [DisplayName("Time Step Analysis"), Category("Member Results: Speed vs. Accuracy")]
        public int TimeHistory
        {
            // Uses the time-step member type for the built-in count and the custom set's
            // TimeHistoryAnalysis value.
            get
            {
                if (mOption == PerformanceOption.Custom)
                    return mPerformance.TimeHistoryAnalysis;

                return AnalysisCriteria.BuiltInMemberSections(
                    mOption, 
                    ETMemberType.TIMESTEP_MEMBERTYPE, 
                    VA.Controller.Project.Model.Members.Count());
            }
            set
            {
                if (mPerformance.TimeHistoryAnalysis != value)
                    mPerformance = mPerformance.WithTimeHistory(value);
            }
        }

        /// <summary>
        /// Hides all five section-count rows while the option is Undefined. Other properties follow
        /// the base rules.
        /// </summary>
        public override bool Visible(string propertyName, string categoryName)
        {
            switch (propertyName)
            {
                case "NoLoads":
                case "FullSpanLoads":
                case "PartialSpanLoads":
                case "ConcentratedLoads":
                case "TimeHistory":
                    return mOption != PerformanceOption.Undefined;
                default:
                    return base.Visible(propertyName, categoryName);
            }
        }

        /// <summary>
        /// Name is always editable. Every other property is editable only under Custom, so with a
        /// preset option NoLoads is read-only and shows its computed count.
        /// </summary>
        public override bool IsPropertyReadOnly(string propertyName)
        {
            if (propertyName == "Name") return false;

            return mOption != PerformanceOption.Custom;
        }

        /// <summary>
        /// Only Name gets a drop-down, listing every option's display name in the dictionary's
        /// enumeration order. Any other property gets an empty list.
        /// </summary>
        public override System.Collections.Generic.IReadOnlyList<string> StringDropDownOptions(string propertyName)
        {
            System.Collections.Generic.List<string> ret = new List<string>();

            if (propertyName == "Name")
            {
                foreach (string str in AnalysisCriteria.PerformanceOptionNames.Values)
                    ret.Add(str);
                return ret;
            }
            return new List<string>();
        }
    }
}
