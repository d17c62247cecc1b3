using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;

namespace IXRARIX.Data.Shapes.Parametric
{
    /// <summary>
    /// The kinds of parametric shape the library has, known by their display names (the
    /// DisplayName of each shape class), and the pictures that show their dimensions.
    /// </summary>
    public static class ParametricShapeManager
    {
        /// <summary>
        /// Where the pictures named by the shapes' ShapeImage attributes are kept.
        /// </summary>
        private const string kImageFolder = "pack://application:,,,/VisualAnalysis;component/Resources/Parametric/";

        private static readonly Lazy<IReadOnlyList<Type>> mShapeTypes = new Lazy<IReadOnlyList<Type>>(() =>
            typeof(BaseParametricShape).Assembly.GetTypes()
                .Where(t => t.IsSubclassOf(typeof(BaseParametricShape)) && !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null)
                .OrderBy(DisplayName)
                .ToList());

        /// <summary>
        /// Every kind of parametric shape that can be made with default dimensions, in the order
        /// of their display names.
        /// </summary>
        public static IReadOnlyList<Type> ShapeTypes => mShapeTypes.Value;

        /// <summary>
        /// The name of a kind of shape as the user sees it, such as "Bent Channel w/ Lips".
        /// </summary>
        public static string DisplayName(Type shapeType)
        {
            if (shapeType == null)
                return string.Empty;
            return shapeType.GetCustomAttribute<DisplayNameAttribute>()?.DisplayName ?? shapeType.Name;
        }

        /// <summary>
        /// The kind of shape with the display name; null when no kind has it.
        /// </summary>
        public static Type FromDisplayName(string displayName)
        {
            return ShapeTypes.FirstOrDefault(t => DisplayName(t) == displayName);
        }

        /// <summary>
        /// A new shape of the kind with its default dimensions.
        /// </summary>
        public static BaseParametricShape CreateDefault(Type shapeType)
        {
            return (BaseParametricShape)Activator.CreateInstance(shapeType);
        }

        /// <summary>
        /// The location of the picture of the shape with the display name (the large one when
        /// <paramref name="large"/>); null when no kind has the name or it has no picture.
        /// </summary>
        public static string Image(string displayName, bool large)
        {
            var image = FromDisplayName(displayName)?.GetCustomAttribute<ShapeImageAttribute>();
            if (image == null)
                return null;
            return kImageFolder + (large ? image.LargeImage : image.Image);
        }
    }
}
