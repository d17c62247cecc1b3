using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.Data.Preferences;

namespace IXRARIX.Data.Grids
{
    /// <summary>
    /// Keeps the drawing grids of a project and the preferences they are drawn with. A grid is
    /// given by the positions of its lines along X, Y and Z; the lines run between the first and
    /// last position of the other two directions, and where they cross are the grid points the
    /// cursor snaps to. A direction without positions lies at 0.
    /// </summary>
    [DisplayName("Grid")]
    public class GridManager : UIObject
    {
        /// <summary>
        /// Size in pixels of the marker drawn at the grid point nearest the cursor. The graphic
        /// size preference sets it (VAGraphicSizes), as text like every preference.
        /// </summary>
        public static readonly IntPreference GridHighlightSize = new IntPreference("Grid Highlight Size", 4, 1, 64);

        private const int cVersion = 20151111;
        private const string cCategory = "Grid Lines";

        private static GridManager mInstance;

        private readonly List<double> mX = new List<double>();
        private readonly List<double> mY = new List<double>();
        private readonly List<double> mZ = new List<double>();
        private bool mShow = true;

        private GridManager()
        {
        }

        /// <summary>
        /// The grids of the open project; one for the program, emptied by <see cref="Reset"/>.
        /// </summary>
        public static GridManager Manager
        {
            get
            {
                if (mInstance == null)
                    mInstance = new GridManager();
                return mInstance;
            }
        }

        #region Grid lines

        /// <summary>Whether the grids are drawn and snapped to.</summary>
        [Category(cCategory), DisplayName("Show Grids"), Description("Draw the grid lines and snap to their crossings.")]
        public bool Show
        {
            get { return mShow; }
            set { mShow = value; }
        }

        /// <summary>Positions along X of the grid lines, as a list such as "0, 20, 40".</summary>
        [Category(cCategory), DisplayName("X Positions"), Description("Positions along X of the grid lines, separated by commas.")]
        public string XPositions
        {
            get { return ShowPositions(mX); }
            set { ParsePositions(value, mX); }
        }

        /// <summary>Positions along Y of the grid lines, as a list such as "0, 20, 40".</summary>
        [Category(cCategory), DisplayName("Y Positions"), Description("Positions along Y of the grid lines, separated by commas.")]
        public string YPositions
        {
            get { return ShowPositions(mY); }
            set { ParsePositions(value, mY); }
        }

        /// <summary>Positions along Z of the grid lines (the levels), as a list such as "0, 12".</summary>
        [Category(cCategory), DisplayName("Z Positions"), Description("Positions along Z of the grid lines, separated by commas.")]
        public string ZPositions
        {
            get { return ShowPositions(mZ); }
            set { ParsePositions(value, mZ); }
        }

        /// <summary>True when any position is given.</summary>
        [Browsable(false)]
        public bool HasGrids => mX.Count + mY.Count + mZ.Count > 0;

        /// <summary>
        /// The grid lines as pairs of end points, in model units: along each direction one line
        /// for each crossing of the other two directions' positions. None while hidden or empty;
        /// a direction whose positions span no length gets no lines along it.
        /// </summary>
        [Browsable(false)]
        public IEnumerable<(Point3D Start, Point3D End)> Lines
        {
            get
            {
                if (!mShow || !HasGrids)
                    yield break;
                List<double> xs = Positions(mX), ys = Positions(mY), zs = Positions(mZ);
                if (xs.First() < xs.Last())
                {
                    foreach (double y in ys)
                        foreach (double z in zs)
                            yield return (new Point3D(xs.First(), y, z), new Point3D(xs.Last(), y, z));
                }
                if (ys.First() < ys.Last())
                {
                    foreach (double x in xs)
                        foreach (double z in zs)
                            yield return (new Point3D(x, ys.First(), z), new Point3D(x, ys.Last(), z));
                }
                if (zs.First() < zs.Last())
                {
                    foreach (double x in xs)
                        foreach (double y in ys)
                            yield return (new Point3D(x, y, zs.First()), new Point3D(x, y, zs.Last()));
                }
            }
        }

        /// <summary>
        /// The grid points (every crossing of the positions), in model units; none while hidden
        /// or empty.
        /// </summary>
        [Browsable(false)]
        public IEnumerable<Point3D> Points
        {
            get
            {
                if (!mShow || !HasGrids)
                    yield break;
                List<double> ys = Positions(mY), zs = Positions(mZ);
                foreach (double x in Positions(mX))
                    foreach (double y in ys)
                        foreach (double z in zs)
                            yield return new Point3D(x, y, z);
            }
        }

        #endregion

        #region Project file

        /// <summary>
        /// Removes every grid line and shows grids again, for a new or closed project.
        /// </summary>
        public void Reset()
        {
            mX.Clear();
            mY.Clear();
            mZ.Clear();
            mShow = true;
        }

        /// <summary>
        /// Writes the grids into the layout block of a project file.
        /// </summary>
        public void Write(BinaryWriter stream)
        {
            stream.Write(cVersion);
            stream.Write(mShow);
            stream.WriteSeq(mX);
            stream.WriteSeq(mY);
            stream.WriteSeq(mZ);
            stream.Write(cVersion);
        }

        /// <summary>
        /// Reads the grids written by <see cref="Write"/>, replacing the present ones.
        /// </summary>
        public void Read(BinaryReader stream)
        {
            int version = ReadFile.CheckVersion(stream, "GridManager", cVersion);
            mShow = stream.ReadBoolean();
            stream.ReadSeq(mX);
            stream.ReadSeq(mY);
            stream.ReadSeq(mZ);
            ReadFile.DoubleCheckVersion(stream, version);
        }

        #endregion

        /// <summary>The positions of one direction, or 0 alone when it has none.</summary>
        private static List<double> Positions(List<double> positions)
            => positions.Count == 0 ? new List<double> { 0 } : positions;

        /// <summary>The positions in the display length unit, separated by commas.</summary>
        private static string ShowPositions(List<double> positions)
            => string.Join(", ", positions.Select(p => Unit.show(ETUnit.LENGTH_LARGE_UNIT, p)));

        /// <summary>
        /// Reads positions separated by commas or semicolons (each may carry its unit), sorted
        /// and without repeats. Text with an unreadable position leaves the positions as they are.
        /// </summary>
        private static void ParsePositions(string text, List<double> positions)
        {
            var parsed = new List<double>();
            foreach (string part in (text ?? string.Empty).Split(',', ';'))
            {
                if (string.IsNullOrWhiteSpace(part))
                    continue;
                var error = ETUnitError.NO_UNIT_ERROR;
                double value = Unit.parse(ETUnit.LENGTH_LARGE_UNIT, part.Trim(), ref error);
                if (error != ETUnitError.NO_UNIT_ERROR)
                    return;
                parsed.Add(value);
            }
            positions.Clear();
            positions.AddRange(parsed.Distinct().OrderBy(p => p));
        }
    }
}
