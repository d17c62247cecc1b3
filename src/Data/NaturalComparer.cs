using System.Collections.Generic;
using IXRARIX.Data.Report;

namespace IXRARIX.Data
{
    /// <summary>
    /// Orders names the way people read them: runs of digits compare as numbers ("CP2" before
    /// "CP10"), letters without regard to case. Null sorts first.
    /// </summary>
    public class NaturalComparer : IComparer<string>
    {
        public int Compare(string x, string y)
        {
            if (x == null || y == null)
                return x == null ? (y == null ? 0 : -1) : 1;
            return ReportTable.NaturalCompare(x, y);
        }
    }
}
