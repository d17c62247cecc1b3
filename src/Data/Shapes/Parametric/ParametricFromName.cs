using System;

namespace IXRARIX.Data.Shapes.Parametric
{
    /// <summary>
    /// How the names of parametric shapes are made: the kind's name followed by the dimensions
    /// its DetailedName lists, in the small length unit.
    /// </summary>
    public static class ParametricFromName
    {
        /// <summary>
        /// The pattern of the names of a kind of shape, such as "Bent Channel Depth x Width x
        /// Thickness"; empty for no kind.
        /// </summary>
        public static string NameFormat(Type shapeType)
        {
            if (shapeType == null)
                return string.Empty;
            string name = ParametricShapeManager.CreateDefault(shapeType).Name;
            // A hat names its opening between the width and the thickness.
            if (shapeType == typeof(BentHatShape))
                return name + " Depth x Width x Opening x Thickness";
            return name + " Depth x Width x Thickness";
        }
    }
}
