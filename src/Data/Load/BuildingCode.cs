using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace IXRARIX.Data.Load
{
    /// <summary>
    /// A building code: its name and its combination equations.
    /// </summary>
    public class BuildingCode
    {
        public BuildingCode(string name, IEnumerable<CodeEquation> equations)
        {
            Name = name;
            Equations = equations.ToList();
        }

        public string Name { get; }

        public IReadOnlyList<CodeEquation> Equations { get; }
    }
}
