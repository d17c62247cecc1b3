using IXRARIX.Data.Report;

namespace IXRARIX.VisualAnalysis.Controls
{
    /// <summary>
    /// One report or report style in the report tree.
    /// </summary>
    public class UIReport
    {
        public UIReport(ITextReport report, Category category)
        {
            mReport = report;
            mCategory = category;
        }

        /// <summary>The report or style shown.</summary>
        public ITextReport Report { get { return mReport; } }

        /// <summary>Where the report comes from.</summary>
        public Category Category { get { return mCategory; } }

        /// <summary>
        /// True for a report style (saved on this machine or built in); false for a report saved in
        /// the project.
        /// </summary>
        public bool IsStyle { get { return mCategory != Category.ProjectType; } }

        ITextReport mReport;
        Category mCategory;
    }
}
