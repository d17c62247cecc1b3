using System.Collections.Generic;
using System.Linq;
using IXRARIX.Data;

namespace IXRARIX.VisualAnalysis.Data.Structure
{
    /// <summary>
    /// Settings to renumber model objects: the prefix of each kind, the first number, and whether
    /// only selected objects are renamed.
    /// </summary>
    public class RenameData
    {
        public RenameData(VAModel model)
        {
            NodePrefix = model.CurrentPrefix<Node>();
            MemberPrefix = model.CurrentPrefix<Member>();
            PlatePrefix = model.CurrentPrefix<Plate>();
            SpringPrefix = model.CurrentPrefix<Spring>();
            CablePrefix = model.CurrentPrefix<Cable>();
            VertexPrefix = model.CurrentPrefix<Vertex>();
            AreaPrefix = model.CurrentPrefix<Area>();
            StartNumber = 1;
        }

        public string NodePrefix { get; set; }

        public string MemberPrefix { get; set; }

        public string PlatePrefix { get; set; }

        public string SpringPrefix { get; set; }

        public string CablePrefix { get; set; }

        public string VertexPrefix { get; set; }

        public string AreaPrefix { get; set; }

        public int StartNumber { get; set; }

        public bool SelectedOnly { get; set; }

        /// <summary>
        /// The new names of the objects, in their order: prefix and consecutive numbers from
        /// StartNumber (objects left out by SelectedOnly keep their names).
        /// </summary>
        public List<KeyValuePair<T, string>> NewNames<T>(IEnumerable<T> objects, string prefix) where T : BaseData
        {
            int n = StartNumber;
            return objects.Where(o => !SelectedOnly || o.IsSelected).Select(o => new KeyValuePair<T, string>(o, prefix + n++)).ToList();
        }
    }
}
