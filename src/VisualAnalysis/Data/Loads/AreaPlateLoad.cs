using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Geometry;
using IXRARIX.VisualAnalysis.Data.Structure;

namespace IXRARIX.VisualAnalysis.Data.Loads
{
    /// <summary>
    /// A plate load the load generation made from an area load: a pressure at each corner of a
    /// plate, acting along a global direction. Immutable.
    /// </summary>
    public class AreaPlateLoad
    {
        private readonly IReadOnlyList<double> mCornerPressures;

        public AreaPlateLoad(Plate plate, ImmutableVector loadDirection, IEnumerable<double> cornerPressures)
        {
            Plate = plate;
            LoadDirection = loadDirection;
            mCornerPressures = cornerPressures.ToList();
        }

        public Plate Plate { get; }

        public ImmutableVector LoadDirection { get; }

        /// <summary>
        /// The pressure at a corner of the plate.
        /// </summary>
        public double Magnitude(int corner) => mCornerPressures[corner];
    }
}
