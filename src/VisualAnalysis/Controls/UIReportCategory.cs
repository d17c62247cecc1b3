using System.Collections.ObjectModel;
using IXRARIX.Data.Report;
using IXRARIX.Data.UI;

namespace IXRARIX.VisualAnalysis.Controls
{
    /// <summary>
    /// A group of reports in the report tree (project reports, the user's styles, built-in styles).
    /// </summary>
    public class UIReportCategory : TreeViewItemBase
    {
        public UIReportCategory(string name, string description)
        {
            mName = name;
            mDescription = description;
            mChildren = new ObservableCollection<UIReport>();
        }

        /// <summary>The group's heading.</summary>
        public string Name { get { return mName; } }

        /// <summary>The group's tool tip.</summary>
        public string Description { get { return mDescription; } }

        /// <summary>The reports of the group, in the order they were added.</summary>
        public ObservableCollection<UIReport> Children { get { return mChildren; } }

        /// <summary>
        /// Adds a report or style to the group.
        /// </summary>
        public void AddStyle(ITextReport report, Category category)
        {
            mChildren.Add(new UIReport(report, category));
        }

        string mName;
        string mDescription;
        ObservableCollection<UIReport> mChildren;
    }
}
