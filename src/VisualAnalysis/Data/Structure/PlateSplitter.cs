using System.Collections.Generic;
using System.Linq;

namespace IXRARIX.VisualAnalysis.Data.Structure
{
    /// <summary>
    /// Plates to split into a grid of smaller plates (Divisions1 along the first side,
    /// Divisions2 along the second), or each quadrilateral into triangles.
    /// </summary>
    public class PlateSplitter
    {
        private readonly List<Plate> mPlates;

        public PlateSplitter(List<Plate> plates, bool intoTriangles)
        {
            mPlates = plates?.ToList() ?? new List<Plate>();
            IntoTriangles = intoTriangles;
            Divisions1 = 2;
            Divisions2 = 2;
        }

        public IReadOnlyList<Plate> Plates => mPlates;

        public bool IntoTriangles { get; set; }

        public int Divisions1 { get; set; }

        public int Divisions2 { get; set; }

        public void AddPlate(Plate plate)
        {
            if (!mPlates.Contains(plate))
                mPlates.Add(plate);
        }

        public void ClearPlates() => mPlates.Clear();

        /// <summary>
        /// Null when the plates can be split, otherwise why not.
        /// </summary>
        public string IsValid()
        {
            if (mPlates.Count == 0)
                return "Select the plates to split.";
            if (IntoTriangles)
                return mPlates.Any(p => p.IsATriangle) ? "Only quadrilateral plates can be split into triangles." : null;
            if (Divisions1 < 1 || Divisions2 < 1 || Divisions1 * Divisions2 < 2)
                return "Please specify the number of divisions (at least two plates).";
            return null;
        }
    }
}
