/*
 * Generates standard structures from a built-in library of parametric meshes and from plate
 * primitives. ReadData fills the singleton's list once, and every query goes through Find, which
 * fills the list on demand and turns a 1-based mesh number into a Mesh or null. umGenerate checks
 * the dialog data, creates a new VAModel and runs the mesh's Build lambda against a Builder. The
 * Builder turns each local point about the axis, moves it to the origin, and shares the nodes and
 * vertices that land on the same rounded spot. The plane, disk and cylinder methods use the same
 * Builder on a model the caller supplies, and Step applies SetProgress and SetCancel between rows
 * of plates.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;
using IXRARIX.VisualAnalysis.Data;
using IXRARIX.VisualAnalysis.Data.Structure;
using IXRARIX.VisualAnalysis.Management;

namespace IXRARIX.VisualAnalysis
{
    /// <summary>
    /// The generator of standard structures: a library of parametric meshes (frames, trusses,
    /// floors, walls, footings, roof systems, tanks), numbered from 1, each with up to nine
    /// dimensions (parameters) and nine counts (gradations), and the plate meshes of a
    /// quadrilateral, a disk and a cylinder. Generated objects go into a new model, placed at an
    /// origin and turned about an axis; members and plates copy the templates given.
    /// </summary>
    public class StandardGenerater
    {
        /// <summary>
        /// Lets callers tell an unknown mesh number apart from data that fails the checks.
        /// </summary>
        public enum ETMeshError
        {
            GENERATION_OK,
            BAD_MESH_NUMBER,
            BAD_DATA
        }

        public enum ETMeshCategory
        {
            FLOOR_CATEGORY,
            FOOTING_CATEGORY,
            FRAME_CATEGORY,
            GENERAL_CATEGORY,
            ROOF_SYSTEM_CATEGORY,
            TANK_CATEGORY,
            TRUSS_CATEGORY,
            WALL_CATEGORY
        }

        /// <summary>The dimensions of a mesh: how many are used, their names and titles, values (in).</summary>
        public class MeshParameterInfo
        {
            /// <summary>
            /// The arrays always have nine slots, but only the first number entries are read,
            /// through Take and the check loops.
            /// </summary>
            public int number;
            public string[] paramName = new string[9];
            public string[] paramTitles = new string[9];
            public double[] value = new double[9];
        }

        /// <summary>The counts of a mesh (bays, panels, divisions): titles and values.</summary>
        public class MeshGradationInfo
        {
            /// <summary>
            /// Only the first number entries of value and gradeTitles are read.
            /// </summary>
            public int number;
            public string[] gradeTitles = new string[9];
            public int[] value = new int[9];
        }

        /// <summary>The one generator of the program.</summary>
        public static StandardGenerater theStandardGenerator { get; } = new StandardGenerater();

        /// <summary>
        /// Keeps the values of a mesh's dialog as that mesh's defaults for the rest of the session.
        /// </summary>
        public static void UpdateDefaults(MeshParameterInfo paramInfo, MeshGradationInfo gradeInfo)
        {
            // Null info leaves the defaults unchanged.
            if (paramInfo == null || gradeInfo == null)
                return;
            // A mesh matches by its parameter names and gradation titles, not by its number, so
            // every mesh with the same lists takes the values. Floor Slab and Mat Footing share
            // both lists and so update together. Before ReadData the list is empty, and nothing
            // changes.
            foreach (var mesh in theStandardGenerator.mMeshes.Where(m => m.ParameterNames.SequenceEqual(paramInfo.paramName.Take(paramInfo.number))
                && m.GradationTitles.SequenceEqual(gradeInfo.gradeTitles.Take(gradeInfo.number))))
            {
                // The values are copied into new arrays, so later edits of the info objects do not
                // reach the library.
                mesh.Parameters = paramInfo.value.Take(paramInfo.number).ToArray();
                mesh.Gradations = gradeInfo.value.Take(gradeInfo.number).ToArray();
            }
        }

        private StandardGenerater()
        {
        }

        #region The library

        /// <summary>One mesh of the library.</summary>
        private class Mesh
        {
            public string Title;
            public string Bitmap;
            public ETMeshCategory Category;
            /// <summary>Indexed by (int)StructureType.</summary>
            public bool[] StructureTypes;
            public string[] ParameterNames;
            public string[] ParameterTitles;
            public double[] Parameters;
            public string[] GradationTitles;
            public int[] Gradations;
            public bool HasMembers;
            public bool HasPlates;
            /// <summary>Builds the mesh in local coordinates (X along, Y up, Z across).</summary>
            public Action<Builder, double[], int[]> Build;
        }

        /// <summary>
        /// Filled only by ReadData; position i holds mesh number i+1.
        /// </summary>
        private readonly List<Mesh> mMeshes = new List<Mesh>();

        /// <summary>
        /// Structure-type masks, one flag per StructureType value in enum order. Meshes share these
        /// arrays, which is why umGetMeshStructureTypes hands out clones.
        /// </summary>
        private static readonly bool[] mAllTypes = { true, true, true, true };
        private static readonly bool[] mFrameTypes = { true, true, false, false };
        private static readonly bool[] mTrussTypes = { true, true, true, false };
        private static readonly bool[] mSpaceTypes = { true, false, true, false };
        private static readonly bool[] mPlateTypes = { true, false, false, false };

        /// <summary>
        /// Fills the library (once; later calls leave it and its session defaults as they are).
        /// </summary>
        public void ReadData()
        {
            // A non-empty list marks the library as read, and returning here keeps any defaults
            // stored by UpdateDefaults.
            if (mMeshes.Count > 0)
                return;

            Add("Continuous Beam", ETMeshCategory.GENERAL_CATEGORY, mAllTypes, true, false,
                new[] { "SpanLength" }, new[] { "Span Length" }, new[] { 240.0 },
                new[] { "Number of Spans" }, new[] { 3 },
                (b, p, g) =>
                {
                    // Spans run along X from the origin. With 3 spans of 240 the members are
                    // 0–240, 240–480 and 480–720, and NodeAt shares the nodes where they meet.
                    for (int i = 0; i < g[0]; i++)
                        b.Member(i * p[0], 0, 0, (i + 1) * p[0], 0, 0);
                });

            Add("Portal Frame", ETMeshCategory.FRAME_CATEGORY, mFrameTypes, true, false,
                new[] { "BayWidth", "StoryHeight" }, new[] { "Bay Width", "Story Height" }, new[] { 300.0, 144.0 },
                new[] { "Number of Bays", "Number of Stories" }, new[] { 2, 2 },
                (b, p, g) =>
                {
                    // One column per column line (bays + 1) in every story; the defaults give 3 ×
                    // 2 = 6.
                    for (int s = 0; s < g[1]; s++)
                        for (int i = 0; i <= g[0]; i++)
                            b.Member(i * p[0], s * p[1], 0, i * p[0], (s + 1) * p[1], 0);
                    // Beams start at level 1, so the base has none; the defaults give 2 × 2 = 4,
                    // which makes ten members over nine nodes.
                    for (int s = 1; s <= g[1]; s++)
                        for (int i = 0; i < g[0]; i++)
                            b.Member(i * p[0], s * p[1], 0, (i + 1) * p[0], s * p[1], 0);
                });

            Add("Space Frame", ETMeshCategory.FRAME_CATEGORY, mSpaceTypes, true, false,
                new[] { "BayWidthX", "BayWidthZ", "StoryHeight" }, new[] { "Bay Width X", "Bay Width Z", "Story Height" }, new[] { 300.0, 300.0, 144.0 },
                new[] { "Bays in X", "Bays in Z", "Number of Stories" }, new[] { 2, 2, 1 },
                (b, p, g) =>
                {
                    // Walks every grid point from level 0 to the top. A column rises from each
                    // point below the top, and X and Z beams start only at points above the base,
                    // so the ground level has no beams. For 2 × 2 bays and one story that is 9
                    // columns plus 6 X beams and 6 Z beams, 21 members in all.
                    for (int s = 0; s <= g[2]; s++)
                        for (int i = 0; i <= g[0]; i++)
                            for (int k = 0; k <= g[1]; k++)
                            {
                                double x = i * p[0], y = s * p[2], z = k * p[1];
                                if (s < g[2])
                                    b.Member(x, y, z, x, y + p[2], z);
                                if (s > 0 && i < g[0])
                                    b.Member(x, y, z, x + p[0], y, z);
                                if (s > 0 && k < g[1])
                                    b.Member(x, y, z, x, y, z + p[1]);
                            }
                });

            Add("Pratt Truss", ETMeshCategory.TRUSS_CATEGORY, mTrussTypes, true, false,
                new[] { "PanelLength", "TrussHeight" }, new[] { "Panel Length", "Truss Height" }, new[] { 120.0, 96.0 },
                new[] { "Number of Panels" }, new[] { 6 },
                (b, p, g) =>
                {
                    // n panels along X, with chords at height 0 and at the truss height. With n =
                    // 6, panels 0–2 get the top-left to bottom-right diagonal and panels 3–5 get
                    // its mirror; with n = 5 the middle panel 2 takes the first form, since 2×2 <
                    // 5.
                    int n = g[0];
                    for (int i = 0; i < n; i++)
                    {
                        double x0 = i * p[0], x1 = (i + 1) * p[0];
                        b.Member(x0, 0, 0, x1, 0, 0);
                        b.Member(x0, p[1], 0, x1, p[1], 0);
                        // Diagonals run down towards the middle of the span.
                        if (2 * i < n)
                            b.Member(x0, p[1], 0, x1, 0, 0);
                        else
                            b.Member(x0, 0, 0, x1, p[1], 0);
                    }
                    // n + 1 verticals including both end posts, which is 7 for the default 6
                    // panels.
                    for (int i = 0; i <= n; i++)
                        b.Member(i * p[0], 0, 0, i * p[0], p[1], 0);
                });

            Add("Gable Roof Truss", ETMeshCategory.ROOF_SYSTEM_CATEGORY, mTrussTypes, true, false,
                new[] { "Span", "RidgeHeight" }, new[] { "Span", "Ridge Height" }, new[] { 480.0, 120.0 },
                new[] { "Panels per Side" }, new[] { 4 },
                (b, p, g) =>
                {
                    int n = g[0];
                    // The span is split into 2n panels of dx = half / n. Top rises linearly to the
                    // ridge height at midspan and falls back to zero at the far support. With 480,
                    // 120 and n = 4: dx = 60, Top(120) = 60, Top(240) = 120 and Top(300) = 90.
                    double half = p[0] / 2, dx = half / n;
                    double Top(double x) => p[1] * (x <= half ? x / half : (p[0] - x) / half);
                    for (int i = 0; i < 2 * n; i++)
                    {
                        // Panel 0 and panel n, the first one right of the ridge, get no diagonal.
                        // On the left half a diagonal climbs from x0 on the bottom chord to x1 on
                        // the top chord, and on the right half the mirror runs from x1 to x0.
                        double x0 = i * dx, x1 = (i + 1) * dx;
                        b.Member(x0, 0, 0, x1, 0, 0);
                        b.Member(x0, Top(x0), 0, x1, Top(x1), 0);
                        // Verticals stand only at interior panel points, where Top is above zero.
                        if (i > 0)
                            b.Member(x0, 0, 0, x0, Top(x0), 0);
                        // Diagonals from the bottom chord up towards the ridge.
                        if (i > 0 && i < n)
                            b.Member(x0, 0, 0, x1, Top(x1), 0);
                        else if (i > n && i < 2 * n)
                            b.Member(x1, 0, 0, x0, Top(x0), 0);
                    }
                });

            Add("Floor Grid", ETMeshCategory.FLOOR_CATEGORY, mSpaceTypes, true, false,
                new[] { "LengthX", "LengthZ" }, new[] { "Length X", "Length Z" }, new[] { 360.0, 240.0 },
                new[] { "Divisions in X", "Divisions in Z" }, new[] { 3, 2 },
                (b, p, g) =>
                {
                    // Division widths; the defaults give 360/3 = 120 and 240/2 = 120, all in the
                    // plane y = 0.
                    double dx = p[0] / g[0], dz = p[1] / g[1];
                    // Lines along X at each of the g[1] + 1 z positions, then lines along Z at
                    // each of the g[0] + 1 x positions.
                    for (int k = 0; k <= g[1]; k++)
                        for (int i = 0; i < g[0]; i++)
                            b.Member(i * dx, 0, k * dz, (i + 1) * dx, 0, k * dz);
                    for (int i = 0; i <= g[0]; i++)
                        for (int k = 0; k < g[1]; k++)
                            b.Member(i * dx, 0, k * dz, i * dx, 0, (k + 1) * dz);
                });

            // The slab and the footing lie in the XZ plane at y = 0 and the wall in the XY plane.
            // Each is one Quadrilateral, so with areas it becomes a single area.
            Add("Floor Slab", ETMeshCategory.FLOOR_CATEGORY, mPlateTypes, false, true,
                new[] { "LengthX", "LengthZ" }, new[] { "Length X", "Length Z" }, new[] { 360.0, 240.0 },
                new[] { "Elements in X", "Elements in Z" }, new[] { 6, 4 },
                (b, p, g) => b.Quadrilateral(new Point3D(0, 0, 0), new Point3D(p[0], 0, 0), new Point3D(p[0], 0, p[1]), new Point3D(0, 0, p[1]), g[0], g[1]));

            Add("Wall", ETMeshCategory.WALL_CATEGORY, mPlateTypes, false, true,
                new[] { "Length", "Height" }, new[] { "Length", "Height" }, new[] { 360.0, 144.0 },
                new[] { "Elements Along", "Elements Up" }, new[] { 6, 3 },
                (b, p, g) => b.Quadrilateral(new Point3D(0, 0, 0), new Point3D(p[0], 0, 0), new Point3D(p[0], p[1], 0), new Point3D(0, p[1], 0), g[0], g[1]));

            Add("Mat Footing", ETMeshCategory.FOOTING_CATEGORY, mPlateTypes, false, true,
                new[] { "LengthX", "LengthZ" }, new[] { "Length X", "Length Z" }, new[] { 120.0, 120.0 },
                new[] { "Elements in X", "Elements in Z" }, new[] { 4, 4 },
                (b, p, g) => b.Quadrilateral(new Point3D(0, 0, 0), new Point3D(p[0], 0, 0), new Point3D(p[0], 0, p[1]), new Point3D(0, 0, p[1]), g[0], g[1]));

            Add("Circular Tank", ETMeshCategory.TANK_CATEGORY, mPlateTypes, false, true,
                new[] { "Radius", "Height" }, new[] { "Radius", "Height" }, new[] { 120.0, 144.0 },
                new[] { "Elements Around", "Elements Up", "Floor Rings" }, new[] { 16, 3, 2 },
                (b, p, g) =>
                {
                    // Wall and floor share their base nodes. Both start on the (1,0,0) axis about
                    // the Y axis, with g[0] elements around a full turn at radius p[0], so their
                    // rings at y = 0 round to the same keys. The floor's inner radius of 0 makes
                    // its innermost ring triangles, because the corners at the centre collapse
                    // into one.
                    b.Cylinder(new Point3D(0, 0, 0), new Vector3D(0, 1, 0), new Vector3D(1, 0, 0), p[0], p[1], 2 * Math.PI, g[1], g[0]);
                    b.Disk(new Point3D(0, 0, 0), new Vector3D(0, 1, 0), new Vector3D(1, 0, 0), 0, p[0], 2 * Math.PI, g[0], g[2]);
                });
        }

        /// <summary>
        /// The picture name is the title without spaces plus ".bmp", so "Portal Frame" becomes
        /// "PortalFrame.bmp"; the value arrays passed in become the mesh's defaults until
        /// UpdateDefaults replaces them.
        /// </summary>
        private void Add(string title, ETMeshCategory category, bool[] types, bool members, bool plates,
            string[] names, string[] titles, double[] values, string[] gradeTitles, int[] grades, Action<Builder, double[], int[]> build)
        {
            mMeshes.Add(new Mesh
            {
                Title = title,
                Bitmap = title.Replace(" ", string.Empty) + ".bmp",
                Category = category,
                StructureTypes = types,
                HasMembers = members,
                HasPlates = plates,
                ParameterNames = names,
                ParameterTitles = titles,
                Parameters = values,
                GradationTitles = gradeTitles,
                Gradations = grades,
                Build = build
            });
        }

        private Mesh Find(int iMesh)
        {
            // Every query goes through here, so the library fills on first use; numbers are
            // 1-based, and anything outside 1..Count gives null.
            ReadData();
            return iMesh >= 1 && iMesh <= mMeshes.Count ? mMeshes[iMesh - 1] : null;
        }

        #endregion

        #region Progress and cancel

        /// <summary>
        /// Both start null and stay in place across generations until they are set again.
        /// </summary>
        private EventTaskProgress mProgress;
        private Action mCancel;

        /// <summary>The progress the next generation reports to (null for none).</summary>
        public void SetProgress(EventTaskProgress progress) => mProgress = progress;

        /// <summary>Called between steps of a generation; it throws to cancel (null for none).</summary>
        public void SetCancel(Action cancel) => mCancel = cancel;

        /// <summary>
        /// The cancel action runs first, so a throw stops generation before the percentage moves.
        /// With done 1 of 4 rows the progress is (int)(100.0 × 1 / 4) = 25, and a zero total
        /// reports nothing.
        /// </summary>
        private void Step(int done, int total)
        {
            mCancel?.Invoke();
            if (mProgress != null && total > 0)
                mProgress.ProgressPercent = (int)(100.0 * done / total);
        }

        #endregion

        #region Library queries

        public int umGetNumberOfMeshes()
        {
            ReadData();
            return mMeshes.Count;
        }

        /// <summary>Whether the mesh suits each structure type, indexed by (int)StructureType.</summary>
        public ETMeshError umGetMeshStructureTypes(int iMesh, out bool[] appliesToStructureType)
        {
            var mesh = Find(iMesh);
            // A clone keeps callers from changing the shared mask; an unknown mesh yields an
            // all-false array sized to the number of StructureType values.
            appliesToStructureType = mesh != null ? (bool[])mesh.StructureTypes.Clone() : new bool[Enum.GetValues(typeof(StructureType)).Length];
            return mesh != null ? ETMeshError.GENERATION_OK : ETMeshError.BAD_MESH_NUMBER;
        }

        public ETMeshError umGetMeshGroupType(int iMesh, out ETMeshCategory category)
        {
            var mesh = Find(iMesh);
            // An unknown mesh reports GENERAL_CATEGORY together with BAD_MESH_NUMBER, so callers
            // must check the error code, not the category.
            category = mesh?.Category ?? ETMeshCategory.GENERAL_CATEGORY;
            return mesh != null ? ETMeshError.GENERATION_OK : ETMeshError.BAD_MESH_NUMBER;
        }

        public ETMeshError umGetMeshTitle(int iMesh, out string title)
        {
            var mesh = Find(iMesh);
            title = mesh?.Title;
            return mesh != null ? ETMeshError.GENERATION_OK : ETMeshError.BAD_MESH_NUMBER;
        }

        /// <summary>The file name of the mesh's picture (with ".bmp").</summary>
        public ETMeshError umGetMeshBitmap(int iMesh, out string file)
        {
            var mesh = Find(iMesh);
            file = mesh?.Bitmap;
            return mesh != null ? ETMeshError.GENERATION_OK : ETMeshError.BAD_MESH_NUMBER;
        }

        /// <summary>The number of the mesh with the title, or 0 when the library has none.</summary>
        public int umGetMeshNumber(string title)
        {
            ReadData();
            // FindIndex gives −1 when no title matches exactly, so the +1 yields 0; when titles
            // repeat, the first match wins.
            return mMeshes.FindIndex(m => m.Title == title) + 1;
        }

        public ETMeshError umGetParameterData(int iMesh, out MeshParameterInfo info)
        {
            var mesh = Find(iMesh);
            // info is never null, even for an unknown mesh, where number stays 0.
            info = new MeshParameterInfo();
            if (mesh == null)
                return ETMeshError.BAD_MESH_NUMBER;
            info.number = mesh.ParameterNames.Length;
            for (int i = 0; i < info.number; i++)
            {
                info.paramName[i] = mesh.ParameterNames[i];
                info.paramTitles[i] = mesh.ParameterTitles[i];
                info.value[i] = mesh.Parameters[i];
            }
            return ETMeshError.GENERATION_OK;
        }

        public ETMeshError umGetGradationData(int iMesh, out MeshGradationInfo info, int numberOfParameters)
        {
            var mesh = Find(iMesh);
            info = new MeshGradationInfo();
            if (mesh == null)
                return ETMeshError.BAD_MESH_NUMBER;
            info.number = mesh.GradationTitles.Length;
            for (int i = 0; i < info.number; i++)
            {
                info.gradeTitles[i] = mesh.GradationTitles[i];
                info.value[i] = mesh.Gradations[i];
            }
            return ETMeshError.GENERATION_OK;
        }

        /// <summary>Whether the mesh makes members and plates (1 or 0 each).</summary>
        public ETMeshError umGetPrimitiveCounts(int iMesh, out int members, out int plates)
        {
            var mesh = Find(iMesh);
            // These are flags, not counts: 1 when the mesh makes members or plates at all.
            members = mesh != null && mesh.HasMembers ? 1 : 0;
            plates = mesh != null && mesh.HasPlates ? 1 : 0;
            return mesh != null ? ETMeshError.GENERATION_OK : ETMeshError.BAD_MESH_NUMBER;
        }

        /// <summary>Whether the named parameter is an angle (else a length); the library has only lengths.</summary>
        public bool umAngleParameter(string paramName) => paramName != null && paramName.IndexOf("Angle", StringComparison.OrdinalIgnoreCase) >= 0;

        /// <summary>Null when every dimension is positive, otherwise the message.</summary>
        public string umCheckParameterData(int iMesh, MeshParameterInfo paramInfo, MeshGradationInfo gradeInfo)
        {
            if (Find(iMesh) == null)
                return "Unknown standard structure.";
            for (int i = 0; i < paramInfo.number; i++)
            {
                // Written as !(v > 0) so that NaN fails along with zero and negatives; the title
                // of the first failing value heads the message.
                if (!(paramInfo.value[i] > 0))
                    return paramInfo.paramTitles[i] + " must be greater than zero.";
            }
            return null;
        }

        /// <summary>Null when every count is at least one, otherwise the message.</summary>
        public string umCheckGradationData(int iMesh, MeshGradationInfo gradeInfo, int numberOfParameters)
        {
            if (Find(iMesh) == null)
                return "Unknown standard structure.";
            for (int i = 0; i < gradeInfo.number; i++)
            {
                // A count of 0 for "Number of Spans", for example, gives "Number of Spans must be
                // at least one."
                if (gradeInfo.value[i] < 1)
                    return gradeInfo.gradeTitles[i] + " must be at least one.";
            }
            return null;
        }

        #endregion

        #region Generation

        /// <summary>
        /// Builds the library mesh into a new model, at the origin and turned by the angle
        /// (radians) about the axis through the origin.
        /// </summary>
        public ETMeshError umGenerate(int iMesh, MeshParameterInfo paramInfo, MeshGradationInfo gradeInfo, IPoint3D origin, IVector3D rotationAxis,
            double angle, Plate platePattern, Member memberPattern, out VAModel model, bool useAreas)
        {
            model = null;
            var mesh = Find(iMesh);
            if (mesh == null)
                return ETMeshError.BAD_MESH_NUMBER;
            // Both checks must pass before a model is created, so on any error the out model stays
            // null.
            if (umCheckParameterData(iMesh, paramInfo, gradeInfo) != null || umCheckGradationData(iMesh, gradeInfo, paramInfo.number) != null)
                return ETMeshError.BAD_DATA;

            // The generated objects go only into this new model, built on the project's criteria.
            model = new VAModel(VA.Controller.Project.Criteria);
            var builder = new Builder(this, model, platePattern, memberPattern, useAreas, origin, rotationAxis, angle);
            // Only the first number values reach Build, as its p and g arrays.
            mesh.Build(builder, paramInfo.value.Take(paramInfo.number).ToArray(), gradeInfo.value.Take(gradeInfo.number).ToArray());
            return ETMeshError.GENERATION_OK;
        }

        /// <summary>
        /// A quadrilateral of plates (or one area): corners x/y/z[0..3], m elements from corner 1
        /// to 2 and n from corner 2 to 3.
        /// </summary>
        public bool umMakePlane(double[] x, double[] y, double[] z, int m, int n, Plate template, VAModel model, bool useAreas)
        {
            if (x == null || x.Length < 4 || m < 1 || n < 1)
                return false;
            // The plane is neither turned nor moved: the origin is (0,0,0), there is no rotation
            // and no member template.
            var builder = new Builder(this, model, template, null, useAreas, new Point3D(0, 0, 0), null, 0);
            builder.Quadrilateral(new Point3D(x[0], y[0], z[0]), new Point3D(x[1], y[1], z[1]), new Point3D(x[2], y[2], z[2]), new Point3D(x[3], y[3], z[3]), m, n);
            // True when the model holds any plate or area once the quadrilateral is built.
            return model.Plates.Any() || model.Areas.Any();
        }

        /// <summary>
        /// A disk or ring of plates about the normal axis through the origin: n elements around
        /// the interior angle (radians) from the start axis, m across the radius.
        /// </summary>
        public bool umMakeDisk(IPoint3D origin, IPoint3D normalAxis, IPoint3D startAxis, double innerRadius, double outerRadius, double interiorAngle,
            int n, int m, Plate template, double angle, IVector3D rotationAxis, VAModel model, bool useAreas)
        {
            // The inner radius may be 0 for a full disk but must be below the outer radius; the
            // !(x > y) forms reject NaN as well.
            if (!(outerRadius > innerRadius) || innerRadius < 0 || n < 1 || m < 1 || !(interiorAngle > 0))
                return false;
            var builder = new Builder(this, model, template, null, useAreas, origin, rotationAxis, angle);
            // The disk is built about the local origin, and Builder.Place then turns it and moves
            // it to origin. A normal along the start axis makes Disk return false.
            return builder.Disk(new Point3D(0, 0, 0), new Vector3D(normalAxis.X, normalAxis.Y, normalAxis.Z), new Vector3D(startAxis.X, startAxis.Y, startAxis.Z),
                innerRadius, outerRadius, interiorAngle, n, m);
        }

        /// <summary>
        /// A cylinder of plates along the length axis from the origin: m elements along the
        /// length, n around the interior angle (radians) from the start axis.
        /// </summary>
        public bool umMakeCylinder(IPoint3D origin, IPoint3D lengthAxis, IPoint3D startAxis, double radius, double length, double interiorAngle,
            int m, int n, Plate template, double angle, IVector3D rotationAxis, VAModel model, bool useAreas)
        {
            if (!(radius > 0) || !(length > 0) || n < 1 || m < 1 || !(interiorAngle > 0))
                return false;
            var builder = new Builder(this, model, template, null, useAreas, origin, rotationAxis, angle);
            // Same scheme as the disk: built at the local origin, then turned and moved by Place.
            return builder.Cylinder(new Point3D(0, 0, 0), new Vector3D(lengthAxis.X, lengthAxis.Y, lengthAxis.Z), new Vector3D(startAxis.X, startAxis.Y, startAxis.Z),
                radius, length, interiorAngle, m, n);
        }

        /// <summary>
        /// Puts objects into the model: points are turned about the axis and moved to the
        /// origin; nodes at one place are shared.
        /// </summary>
        private class Builder
        {
            public Builder(StandardGenerater owner, VAModel model, Plate plate, Member member, bool useAreas, IPoint3D origin, IVector3D axis, double angle)
            {
                mOwner = owner;
                mModel = model;
                mPlate = plate;
                mMember = member;
                mUseAreas = useAreas;
                // A null origin means no move. A null axis or a zero angle skips the rotation, so
                // Place then only adds the origin.
                mOrigin = origin ?? new Point3D(0, 0, 0);
                mRotation = axis != null && angle != 0 ? new Rotation(axis, angle) : null;
            }

            private readonly StandardGenerater mOwner;
            private readonly VAModel mModel;
            private readonly Plate mPlate;
            private readonly Member mMember;
            private readonly bool mUseAreas;
            private readonly IPoint3D mOrigin;
            private readonly Rotation mRotation;
            /// <summary>
            /// Keyed by placed coordinates rounded to thousandths, so points that meet after the
            /// turn and the move share one object. Nodes, for plates and members, and vertices, for
            /// areas, are kept apart.
            /// </summary>
            private readonly Dictionary<(long, long, long), Node> mNodes = new Dictionary<(long, long, long), Node>();
            private readonly Dictionary<(long, long, long), Vertex> mVertices = new Dictionary<(long, long, long), Vertex>();

            private Point3D Place(Point3D p)
            {
                // The point is turned first, about the axis through the local origin, and then
                // moved: with origin (10,0,0) and no rotation, local (5,0,0) lands at (15,0,0).
                var q = mRotation != null ? mRotation.Apply(p) : p;
                return new Point3D(q.X + mOrigin.X, q.Y + mOrigin.Y, q.Z + mOrigin.Z);
            }

            /// <summary>
            /// Each coordinate is scaled by 1000 and rounded, so 12.3456 gives 12346 and 12.34549
            /// gives 12345; two points share a key only when every coordinate rounds to the same
            /// thousandth.
            /// </summary>
            private static (long, long, long) Key(Point3D p) => ((long)Math.Round(p.X * 1000), (long)Math.Round(p.Y * 1000), (long)Math.Round(p.Z * 1000));

            private Node NodeAt(Point3D local)
            {
                var p = Place(local);
                if (!mNodes.TryGetValue(Key(p), out Node node))
                {
                    node = new Node(p.X, p.Y, p.Z, string.Empty);
                    mModel.Add(node);
                    mNodes[Key(p)] = node;
                }
                return node;
            }

            private Vertex VertexAt(Point3D local)
            {
                var p = Place(local);
                if (!mVertices.TryGetValue(Key(p), out Vertex vertex))
                {
                    vertex = new Vertex(string.Empty, p.X, p.Y, p.Z);
                    mModel.Add(vertex);
                    mVertices[Key(p)] = vertex;
                }
                return vertex;
            }

            public void Member(double x1, double y1, double z1, double x2, double y2, double z2)
            {
                // A template is copied through Member's copy constructor and its name cleared;
                // without a template a default Member is used.
                var member = mMember != null ? new Member(mMember) : new Member();
                member.Name = string.Empty;
                member.Node1 = NodeAt(new Point3D(x1, y1, z1));
                member.Node2 = NodeAt(new Point3D(x2, y2, z2));
                mModel.Add(member);
            }

            /// <summary>A plate (or, with areas, an area) over 3 or 4 corners.</summary>
            public void Panel(params Point3D[] corners)
            {
                // Keeps each corner whose key differs from that of every earlier corner, in order.
                // Fewer than three distinct corners make nothing, and exactly three make a
                // triangle.
                var distinct = corners.Where((c, i) => corners.Take(i).All(o => Key(o) != Key(c))).ToArray();
                if (distinct.Length < 3)
                    return;
                if (mUseAreas)
                {
                    // Areas are built on vertices, not nodes, and take the template plate's
                    // thickness and material into their mesh settings; without a template no mesh
                    // settings are set here.
                    var area = new Area(string.Empty, distinct.Select(VertexAt).ToList());
                    if (mPlate != null)
                        area.Mesh = MeshSettings.Default.WithThickness(mPlate.Thickness).WithMaterial(mPlate.Material);
                    mModel.Add(area);
                    return;
                }
                var plate = mPlate != null ? new Plate(mPlate) : new Plate();
                plate.Name = string.Empty;
                plate.SetNodes(distinct.Select(NodeAt).ToList());
                mModel.Add(plate);
            }

            public void Quadrilateral(Point3D c0, Point3D c1, Point3D c2, Point3D c3, int m, int n)
            {
                // With areas the whole quadrilateral becomes one area, and m and n are not used.
                if (mUseAreas)
                {
                    Panel(c0, c1, c2, c3);
                    return;
                }
                // Bilinear blend of the corners: At(0,0) is c0, At(m,0) is c1, At(m,n) is c2 and
                // At(0,n) is c3. For the 360 × 240 slab with 6 × 4 elements, At(1,0) is (60, 0,
                // 0).
                Point3D At(int i, int j)
                {
                    double u = (double)i / m, v = (double)j / n;
                    return new Point3D(
                        (1 - u) * (1 - v) * c0.X + u * (1 - v) * c1.X + u * v * c2.X + (1 - u) * v * c3.X,
                        (1 - u) * (1 - v) * c0.Y + u * (1 - v) * c1.Y + u * v * c2.Y + (1 - u) * v * c3.Y,
                        (1 - u) * (1 - v) * c0.Z + u * (1 - v) * c1.Z + u * v * c2.Z + (1 - u) * v * c3.Z);
                }
                for (int j = 0; j < n; j++)
                {
                    for (int i = 0; i < m; i++)
                        Panel(At(i, j), At(i + 1, j), At(i + 1, j + 1), At(i, j + 1));
                    // Progress and cancel are checked once for each row of m panels.
                    mOwner.Step(j + 1, n);
                }
            }

            /// <summary>Unit vectors: the start axis made square to the normal, and the third.</summary>
            private static bool Axes(Vector3D normal, Vector3D start, out Vector3D e1, out Vector3D e2, out Vector3D e3)
            {
                // e3 is the unit normal, and e1 is the start axis less its part along e3, made
                // unit length, so it is square to e3 even when start is not. e2 = e3 × e1 then
                // completes a right-handed set.
                e3 = new Vector3D(normal.X, normal.Y, normal.Z, true);
                double d = start.Dot(e3);
                e1 = new Vector3D(start.X - d * e3.X, start.Y - d * e3.Y, start.Z - d * e3.Z, true);
                e2 = e3.Cross(e1);
                // A length below 0.5 means a unit vector could not be formed, and the caller then
                // builds nothing and returns false.
                return e1.Length > 0.5 && e3.Length > 0.5;
            }

            public bool Disk(Point3D centre, Vector3D normal, Vector3D start, double inner, double outer, double interiorAngle, int n, int m)
            {
                if (!Axes(normal, start, out var e1, out var e2, out _))
                    return false;
                Point3D At(int i, int j)
                {
                    // The angle steps by interiorAngle / n and the radius by (outer − inner) / m.
                    // Over a full turn of 2π, At(n, j) lands on At(0, j), so the rounded keys
                    // close the ring on shared nodes.
                    double t = interiorAngle * i / n, r = inner + (outer - inner) * j / m;
                    double c = Math.Cos(t) * r, s = Math.Sin(t) * r;
                    return new Point3D(centre.X + c * e1.X + s * e2.X, centre.Y + c * e1.Y + s * e2.Y, centre.Z + c * e1.Z + s * e2.Z);
                }
                for (int j = 0; j < m; j++)
                {
                    for (int i = 0; i < n; i++)
                        Panel(At(i, j), At(i + 1, j), At(i + 1, j + 1), At(i, j + 1));
                    mOwner.Step(j + 1, m);
                }
                return true;
            }

            public bool Cylinder(Point3D origin, Vector3D lengthAxis, Vector3D start, double radius, double length, double interiorAngle, int m, int n)
            {
                if (!Axes(lengthAxis, start, out var e1, out var e2, out var e3))
                    return false;
                Point3D At(int i, int j)
                {
                    // Same scheme as Disk, except that the radius is fixed and each row rises by
                    // length / m along e3.
                    double t = interiorAngle * i / n, h = length * j / m;
                    double c = Math.Cos(t) * radius, s = Math.Sin(t) * radius;
                    return new Point3D(origin.X + c * e1.X + s * e2.X + h * e3.X, origin.Y + c * e1.Y + s * e2.Y + h * e3.Y, origin.Z + c * e1.Z + s * e2.Z + h * e3.Z);
                }
                for (int j = 0; j < m; j++)
                {
                    for (int i = 0; i < n; i++)
                        Panel(At(i, j), At(i + 1, j), At(i + 1, j + 1), At(i, j + 1));
                    mOwner.Step(j + 1, m);
                }
                return true;
            }
        }

        /// <summary>A turn by an angle (radians) about an axis through the origin (Rodrigues).</summary>
        private class Rotation
        {
            /// <summary>
            /// The axis is made unit length, and the cosine and sine are taken once rather than for
            /// each point.
            /// </summary>
            public Rotation(IVector3D axis, double angle)
            {
                mAxis = new Vector3D(axis.X, axis.Y, axis.Z, true);
                mCos = Math.Cos(angle);
                mSin = Math.Sin(angle);
            }

            private readonly Vector3D mAxis;
            private readonly double mCos;
            private readonly double mSin;

            public Point3D Apply(Point3D p)
            {
                var k = mAxis;
                // Computes p·cos + (k × p)·sin + k(k·p)(1 − cos). Turning (1,0,0) about (0,1,0) by
                // π/2 gives dot 0 and cross (0,0,−1), so the point lands at (0,0,−1).
                double dot = k.X * p.X + k.Y * p.Y + k.Z * p.Z;
                double cx = k.Y * p.Z - k.Z * p.Y, cy = k.Z * p.X - k.X * p.Z, cz = k.X * p.Y - k.Y * p.X;
                return new Point3D(
                    p.X * mCos + cx * mSin + k.X * dot * (1 - mCos),
                    p.Y * mCos + cy * mSin + k.Y * dot * (1 - mCos),
                    p.Z * mCos + cz * mSin + k.Z * dot * (1 - mCos));
            }
        }

        #endregion
    }
}
