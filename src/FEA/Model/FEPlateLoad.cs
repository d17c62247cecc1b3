using System.Collections.Generic;
using System.Linq;

namespace IXRARIX.FEA.Model
{
    /// <summary>
    /// A pressure on a plate, normal to it: positive along the plate's local +z. One value per
    /// plate node (linear over each triangle); Uniform gives every node the same value.
    /// </summary>
    public class FEPlateLoad
    {
        public FEPlateLoad(FEPlate plate, IReadOnlyList<double> pressures)
        {
            Plate = plate;
            Pressures = pressures;
        }

        public FEPlate Plate { get; set; }

        /// <summary>Pressure at each plate node (force per area).</summary>
        public IReadOnlyList<double> Pressures { get; set; }

        public static FEPlateLoad Uniform(FEPlate plate, double pressure)
            => new FEPlateLoad(plate, Enumerable.Repeat(pressure, plate.Nodes.Count).ToArray());
    }
}
