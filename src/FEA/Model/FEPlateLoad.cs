using System.Collections.Generic;
using System.Linq;

namespace IXRARIX.FEA.Model
{
    /// <summary>
    /// A pressure on a plate, normal to it: positive along the plate's local +z. One value per
    /// plate node (linear over each triangle); Uniform gives every node the same value. A thermal
    /// load (Thermal) carries instead a free in-plane strain (α·ΔT, the same in every in-plane
    /// direction) and a free curvature (α times the temperature gradient through the thickness,
    /// positive when the +z face expands).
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

        /// <summary>Free in-plane strain (α·ΔT), positive expanding.</summary>
        public double Strain { get; set; }

        /// <summary>Free curvature (α·dT/dz), positive when the +z face expands.</summary>
        public double Curvature { get; set; }

        public static FEPlateLoad Uniform(FEPlate plate, double pressure)
            => new FEPlateLoad(plate, Enumerable.Repeat(pressure, plate.Nodes.Count).ToArray());

        public static FEPlateLoad Thermal(FEPlate plate, double strain, double curvature)
            => new FEPlateLoad(plate, new double[plate.Nodes.Count]) { Strain = strain, Curvature = curvature };
    }
}
