/*
 * Provides display helpers for the NorthAxis enum: a cached read-only list of its values and a
 * Name extension that turns each value into a short signed-axis label such as "+X" or "-Z".
 */
using System;
using System.Collections.Generic;
using IXRARIX.Core.Properties;
using IXRARIX.Core.Utility;

namespace IXRARIX.Data.UI
{
    public static class GraphicEnums
    {
        /// <summary>
        /// Lazy builds the list only when NorthAxisDirections is first read, and every later read
        /// returns that same instance.
        /// </summary>
        private static readonly Lazy<IReadOnlyList<NorthAxis>> axesCache = EnumHelpers.BuildLazyCollection<NorthAxis>();

        public static IReadOnlyList<NorthAxis> NorthAxisDirections => axesCache.Value;

        public static string Name( this NorthAxis north )
        {
            switch (north)
            {
                case NorthAxis.PlusX:
                    return "+X";
                case NorthAxis.MinusX:
                    return "-X";
                case NorthAxis.PlusY:
                    return "+Y";
                case NorthAxis.MinusY:
                    return "-Y";
                case NorthAxis.PlusZ:
                    return "+Z";
                case NorthAxis.MinusZ:
                    return "-Z";
                default:
                    // Reached only for a value outside the six named cases, such as an integer
                    // cast to NorthAxis.
                    throw new ArgumentOutOfRangeException(nameof(north), north, Resources.AddedANewEnumValue);
            }
        }
    }
}
