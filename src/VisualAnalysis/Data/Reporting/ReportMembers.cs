using System.Collections.Generic;
using System.Linq;
using IXRARIX.VisualAnalysis.Data.Structure;

namespace IXRARIX.VisualAnalysis.Data.Reporting
{
    /// <summary>
    /// The row kind (<see cref="IXRARIX.Data.Report.IReportTable.DataType"/>) of tables that
    /// summarise each member over all result cases, and the members such tables list.
    /// </summary>
    public static class ReportMembers
    {
        /// <summary>
        /// The report's filtered members that carry results of their own (rigid links do not).
        /// </summary>
        public static IEnumerable<Member> Reportable(IVATextReport report)
        {
            return report.Members.Where(m => !m.IsARigidLink);
        }
    }
}
