/*
 * An empty subclass of GraphicObjectLayer that gives this layer its own type, with all behaviour
 * coming from the base class.
 */
using System.Windows.Media.Media3D;

using Ab3d.Common;
using Ab3d.DirectX;

using IXRARIX.UI.Graphics;
using IXRARIX.UI.Utilities;
using IXRARIX.VisualAnalysis.Data.Structure;
using VA = IXRARIX.VisualAnalysis.Management.VA;
using static IXRARIX.VisualAnalysis.Management.VA;


namespace IXRARIX.VisualAnalysis.Graphics
{
    public class SupportLayer : GraphicObjectLayer
    {
    }
}
