using System.Collections.Generic;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.Data;

namespace IXRARIX.VisualAnalysis.Data.Loads
{
    /// <summary>
    /// An axis load on one kind of object T: a node (<see cref="NodeLoad"/>) or an area side
    /// (<see cref="AreaSideLoad"/>). Holds what the inspectors and scripts ask of the node load
    /// types for either kind: their names, units and the totals of a selection.
    /// </summary>
    public abstract class BaseNodeLoad<T> : AxisLoad where T : BaseData
    {
        protected BaseNodeLoad()
        {
        }

        /// <summary>
        /// A copy with the same ID, case and values.
        /// </summary>
        protected BaseNodeLoad(BaseNodeLoad<T> other)
            : base(other)
        {
        }

        /// <summary>
        /// The text of a load type, e.g. "Force X" or "Settlement Z".
        /// </summary>
        public static string NodeLoadTypeDisplay(NodeLoadType type)
        {
            string axis = ((Cartesian)((int)type % 3)).ToString();
            switch ((int)type / 3)
            {
                case 0: return "Force " + axis;
                case 1: return "Moment " + axis;
                case 2: return "Settlement " + axis;
                default: return "Rotation " + axis;
            }
        }

        /// <summary>
        /// The unit of a load type's magnitude: force, moment, small length for settlements,
        /// angle for rotations.
        /// </summary>
        public static ETUnit Unit(NodeLoadType type)
        {
            switch ((int)type / 3)
            {
                case 0: return ETUnit.FORCE_UNIT;
                case 1: return ETUnit.MOMENT_UNIT;
                case 2: return ETUnit.LENGTH_SMALL_UNIT;
                default: return ETUnit.ANGLE_UNIT;
            }
        }

        /// <summary>
        /// Adds each load's magnitude to the total of its type; totals holds only the types the
        /// loads have (a type absent from it totals zero).
        /// </summary>
        public static void Superimpose(IEnumerable<BaseNodeLoad<T>> loads, IDictionary<NodeLoadType, double> totals)
        {
            foreach (var load in loads)
            {
                totals.TryGetValue(load.Type, out double total);
                totals[load.Type] = total + load.Magnitude;
            }
        }
    }
}
