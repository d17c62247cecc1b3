using System.Windows;
using System.Windows.Media.Media3D;
using IXRARIX.Core.Interfaces;

namespace IXRARIX.UI.Graphics
{
    /// <summary>
    /// A label drawn over the 3-D view: its lines of text (Paragraph) placed at a point of the model. The text runs
    /// along Vector when given (AbsoluteDirection keeps that direction even when it points backwards), is moved by
    /// PixelOffset on the screen and its lines are LineSpacing apart.
    /// </summary>
    public class GraphicText
    {
        public GraphicText()
        {
        }

        /// <summary>
        /// The model point the text is placed at; a field, so that callers can move one coordinate
        /// (text.Location3D.X += ...).
        /// </summary>
        public Point3D Location3D;

        /// <summary>The lines of the text.</summary>
        public string[] Paragraph { get; set; }

        /// <summary>Direction the text runs along (null = horizontal on the screen).</summary>
        public IVector3D Vector { get; set; }

        /// <summary>Direction the text runs along even where it would read upside down (null = use Vector).</summary>
        public IVector3D AbsoluteDirection { get; set; }

        /// <summary>Screen shift of the text from its point, in pixels.</summary>
        public Point PixelOffset { get; set; }

        /// <summary>Distance between the lines (0 = the font's own line height).</summary>
        public double LineSpacing { get; set; }
    }
}
