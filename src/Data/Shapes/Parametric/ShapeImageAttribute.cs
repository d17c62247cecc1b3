using System;

namespace IXRARIX.Data.Shapes.Parametric
{
    /// <summary>
    /// Names the picture files that show a parametric shape and its dimensions: a small one and a
    /// large one.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class ShapeImageAttribute : Attribute
    {
        public ShapeImageAttribute(string image, string largeImage)
        {
            Image = image;
            LargeImage = largeImage;
        }

        public string Image { get; }

        public string LargeImage { get; }
    }
}
