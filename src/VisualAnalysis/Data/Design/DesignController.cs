using System;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Licensing;
using IXRARIX.Design.Members;
using IXRARIX.Design.Plates.Concrete;

namespace IXRARIX.VisualAnalysis.Data.Design
{
    /// <summary>
    /// What the design runs can do: which member design types a group may have, and whether a
    /// slab can be checked with given parameters.
    /// </summary>
    public static class DesignController
    {
        /// <summary>
        /// The smallest share of the rebar X vector that must lie in a plate's plane for the bars
        /// to have a direction on it (about 0.06 degrees off the normal).
        /// </summary>
        private const double InPlaneTolerance = 1e-3;

        /// <summary>
        /// True for the design types a group may be made with under this licence: steel and generic
        /// design always, the others (concrete, cold-formed steel, wood, aluminum) at the Advanced
        /// level, as <see cref="AutoGroup.BestType"/> picks them; never Unknown.
        /// </summary>
        public static bool IsSupported(MemberDesignType type)
        {
            switch (type)
            {
                case MemberDesignType.Steel:
                case MemberDesignType.Generic:
                    return true;
                case MemberDesignType.ConcreteBeam:
                case MemberDesignType.ConcreteColumn:
                case MemberDesignType.ColdForm:
                case MemberDesignType.Wood:
                case MemberDesignType.Aluminum:
                    return LicenseeInformation.VAHasAdvanced;
                default:
                    return false;
            }
        }

        /// <summary>
        /// True when the slab check can run on the plate with the parameters: the rebar X vector is
        /// given and does not run along the plate's normal, so its projection on the plate's plane
        /// gives the x-bars a direction there (false for a plate with no area, which has no plane).
        /// </summary>
        public static bool CouldCheckPlate(ConcreteSlabParameterBuilder parameters, DesignPlate plate)
        {
            var bars = parameters?.RebarXVector;
            if (bars == null || plate?.Plate == null || bars.Length <= 0)
                return false;
            IVector3D normal = plate.Plate.Normal;
            if (double.IsNaN(normal.X) || normal.X * normal.X + normal.Y * normal.Y + normal.Z * normal.Z < 0.5)
                return false;
            double along = (bars.X * normal.X + bars.Y * normal.Y + bars.Z * normal.Z) / bars.Length;
            return Math.Sqrt(Math.Max(0, 1 - along * along)) > InPlaneTolerance;
        }
    }
}
