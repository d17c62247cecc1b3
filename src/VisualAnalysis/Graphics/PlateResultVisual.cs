/*
 * Draws one plate with its analysis results. RefreshGeometry moves the plate's corners by their
 * displacements times the amplification factor, can shrink them toward the centroid, and rebuilds
 * the base geometry. SetTexture then colours the mesh by mapping one value per corner onto a
 * gradient brush. The stored corner values and the deformed centroid are shared state: the corner
 * values are reapplied after each geometry rebuild, and SetTransformation hands the centroid to
 * the view transform. FlyOverText sums up the selected result types as min-to-max ranges, which
 * GetResultRange gathers from the plate result for the chosen plate plane.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using System.Windows.Media.Media3D;

using IXRARIX.Core.Engineering.Results;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.FEA;
using IXRARIX.UI.Graphics;
using IXRARIX.UI.Utilities;
using IXRARIX.VisualAnalysis.Data.Results;
using IXRARIX.VisualAnalysis.Data.Structure;

using Point3D = IXRARIX.Core.Geometry.Point3D;
using Vector3D = System.Windows.Media.Media3D.Vector3D;


#pragma warning disable SA1600 // Elements should be documented
#pragma warning disable SA1402 // File may only contain a single type
#pragma warning disable CA1822 // Mark members as static


namespace IXRARIX.VisualAnalysis.Graphics
{
    public partial class PlateResultVisual : PlateVisual
    {
        /// <summary>
        /// Set by UpdateResult; RefreshGeometry, FlyOverText and GetResultRange read it with no
        /// null check, so a result must be assigned before they run.
        /// </summary>
        private PlateResult mResult;

        /// <summary>
        /// Copy of the last per-corner values given together with a brush; RefreshGeometry
        /// reapplies it after the mesh is rebuilt.
        /// </summary>
        private double[] mTextures;

        protected Plate mPlate;

        /// <summary>
        /// Mean of the displaced corners, taken before any shrink, used as the centroid of the
        /// active view transform.
        /// </summary>
        private Vector3D deformedCentroid;

        /// <summary>
        /// Builds the shared static objects on first use. It then keeps the normal brush in step
        /// with the plate's material colour, making a new brush only when the colour differs, so an
        /// unchanged brush is reused.
        /// </summary>
        protected override PreferenceData Preferences
        {
            get
            {
                if (lineMaterial == null)
                {
                    UpdateStaticObjects();
                }

                if (this.mPlate != null)
                {
                    Color c = ColorUtility.ToMediaColor(this.mPlate.Material.Color);

                    if (platePreferences.NormalBrush.Color != c)
                    {
                        platePreferences.NormalBrush = new SolidColorBrush(c);
                        // The replacement brush gets the plate opacity here, since a new
                        // SolidColorBrush starts fully opaque.
                        platePreferences.NormalBrush.Opacity = plateOpacity;
                    }
                }

                return platePreferences;
            }
        }
        public Plate Plate => this.mPlate;

        public PlateResult Result => this.mResult;

        public string PlateName => this.mPlate.Name;

        public override void UpdateResult(IXRARIX.VisualAnalysis.Data.Results.Result r)
        {
            // A result of any other type leaves both fields null, because the as cast yields null.
            this.mResult = r as PlateResult;

            this.dataObject = this.mResult;
        }

        protected override void RefreshGeometry()
        {
            // Corners are first set from the undeformed nodes; a fourth is kept only when four
            // nodes are referenced, otherwise n4 stays null.
            List<Node> refNodes = mPlate.ReferencedNodes.ToList();

            this.n1 = refNodes[0];
            this.n2 = refNodes[1];
            this.n3 = refNodes[2];
            this.n4 = null;
            if (refNodes.Count == 4)
            {
                this.n4 = refNodes[3];
            }

            // The corner count comes from IsATriangle, so a triangle reads three result locations
            // and a quad reads four.
            int nodesNumber = 4;
            if (this.mPlate.IsATriangle)
            {
                nodesNumber = 3;
            }

            List<Point3D> deformedNodes = new List<Point3D>();
            double delta = DisplacementAmplificationFactor;
            // Each corner is its node position plus its global displacement times the
            // amplification factor; e.g. X = 2.0, displacement 0.01 and factor 100 give 2.0 + 1.0
            // = 3.0.
            for (int i = 0; i < nodesNumber; i++)
            {
                IPlateResultLocation d = this.mResult.Result(i);
                deformedNodes.Add(new Point3D(
                        refNodes[i].X + d[PlateDisplacement.GlobalX] * delta,
                        refNodes[i].Y + d[PlateDisplacement.GlobalY] * delta,
                        refNodes[i].Z + d[PlateDisplacement.GlobalZ] * delta));
            }

            this.n1 = deformedNodes[0];
            this.n2 = deformedNodes[1];
            this.n3 = deformedNodes[2];
            if (nodesNumber == 4)
            {
                this.n4 = deformedNodes[3];
                // The centroid is the plain mean of the deformed corners, e.g. X values 0, 4, 4
                // and 0 give 2.
                this.deformedCentroid = new Vector3D((this.n1.X + this.n2.X + this.n3.X + this.n4.X) / 4.0f,
                    (this.n1.Y + this.n2.Y + this.n3.Y + this.n4.Y) / 4.0f,
                    (this.n1.Z + this.n2.Z + this.n3.Z + this.n4.Z) / 4.0f);
            }
            else
            {
                this.n4 = null;
                this.deformedCentroid = new Vector3D((this.n1.X + this.n2.X + this.n3.X) / 3.0f,
                    (this.n1.Y + this.n2.Y + this.n3.Y) / 3.0f,
                    (this.n1.Z + this.n2.Z + this.n3.Z) / 3.0f);
            }

            // Shrink pulls each corner 20 percent of the way toward the Centroid read from the
            // plate, not from the deformed corners; e.g. X = 10 with centroid X = 0 becomes 8.
            if (VAResultFilter.Filter.ShowPlateShrink)
            {
                IPoint3D c = this.mPlate.Centroid;

                this.n1 = new Point3D(this.n1.X * 0.8 + c.X * 0.2, this.n1.Y * 0.8 + c.Y * 0.2, this.n1.Z * 0.8 + c.Z * 0.2);
                this.n2 = new Point3D(this.n2.X * 0.8 + c.X * 0.2, this.n2.Y * 0.8 + c.Y * 0.2, this.n2.Z * 0.8 + c.Z * 0.2);
                this.n3 = new Point3D(this.n3.X * 0.8 + c.X * 0.2, this.n3.Y * 0.8 + c.Y * 0.2, this.n3.Z * 0.8 + c.Z * 0.2);
                if (refNodes.Count == 4)
                {
                    this.n4 = new Point3D(this.n4.X * 0.8 + c.X * 0.2, this.n4.Y * 0.8 + c.Y * 0.2, this.n4.Z * 0.8 + c.Z * 0.2);
                }
            }

            // Both view containers are emptied before the base rebuild, so no visual from the
            // previous corner positions is left in either.
            this.pictureViewVisuals.Children.Clear();
            this.lineViewVisuals.Children.Clear();
            base.RefreshGeometry();

            // Stored corner values are put back on the rebuilt mesh; passing no brush leaves
            // mTextures and the current brush unchanged.
            if (this.mTextures != null && this.mGradientBrush != null)
            {
                this.SetTexture(this.mTextures);
            }
        }

        protected override void SetTransformation(ETGraphicChangeType type = ETGraphicChangeType.Everything)
        {
            // The transforming flag makes any call that arrives while one is in progress return at
            // once.
            if (transforming)
            {
                return;
            }

            transforming = true;
            Transform.Freeze();

            // Only the transform of the active drawing quality gets the deformed centroid, so
            // RefreshGeometry must already have computed it.
            if (this.DrawingQuality == GraphicObjectLayer.DrawingQualityType.PICTURE_VIEW_QUALITY)
            {
                pictureViewTransform.Centroid = this.deformedCentroid;
            }
            else
            {
                lineViewTransform.Centroid = this.deformedCentroid;
            }

            base.SetTransformation(type);

            // Edge, quality and geometry changes empty both view containers after the base
            // transformation step.
            if (type == ETGraphicChangeType.Edge || type == ETGraphicChangeType.Quality || type == ETGraphicChangeType.Geometry)
            {
                lineViewVisuals.Children.Clear();
                pictureViewVisuals.Children.Clear();
            }

            transforming = false;
            this.CurrentTransform.HasBeenSet = true;
        }

        /// <summary>
        /// Colours the plate with one value per corner. Each value becomes the U texture coordinate
        /// with V fixed at 0.5, so each corner samples the brush along its horizontal middle line.
        /// </summary>
        public void SetTexture(double[] values, System.Windows.Media.Brush brush = null)
        {
            int npts = 4;
            if (this.mPlate.IsATriangle)
            {
                npts = 3;
            }

            // A value count that does not match the corner count (3 for a triangle, 4 for a quad)
            // is ignored with no error.
            if (values.Length != npts)
            {
                return;
            }

            // Values are stored only when a brush is supplied, so the reapply call from
            // RefreshGeometry, which passes none, does not overwrite them.
            if (brush != null)
            {
                this.mTextures = new double[npts];
                for (int i = 0; i < npts; i++)
                {
                    this.mTextures[i] = values[i];
                }
            }

            if (this.DrawingQuality == GraphicObjectLayer.DrawingQualityType.PICTURE_VIEW_QUALITY)
            {
                // Nothing is coloured until the picture-view mesh exists.
                if (this.pictureViewVisuals.Children.Count < 1)
                {
                    return;
                }

                if (this.pictureViewObject.Geometry == null)
                {
                    return;
                }

                MeshGeometry3D geo = (MeshGeometry3D)this.pictureViewObject.Geometry;
                if (geo == null)
                {
                    return;
                }

                System.Windows.Point p1 = new System.Windows.Point(values[0], 0.5);
                System.Windows.Point p2 = new System.Windows.Point(values[1], 0.5);
                System.Windows.Point p3 = new System.Windows.Point(values[2], 0.5);
                System.Windows.Point p4 = new System.Windows.Point();

                if (npts == 4)
                {
                    p4 = new System.Windows.Point(values[3], 0.5);
                    // The corner pattern is repeated to fill 24 coordinates: six copies of four
                    // corners for a quad, or eight copies of three for a triangle. Each mesh
                    // vertex gets its corner's value only if the mesh lists its vertices in that
                    // repeating corner order.
                    geo.TextureCoordinates = new PointCollection(new[] {
                        p1, p2, p3, p4, p1, p2, p3, p4, p1, p2, p3, p4,
                        p1, p2, p3, p4, p1, p2, p3, p4, p1, p2, p3, p4 });
                }
                else
                {
                    geo.TextureCoordinates = new PointCollection(new[] {
                        p1, p2, p3, p1, p2, p3, p1, p2, p3, p1, p2, p3,
                        p1, p2, p3, p1, p2, p3, p1, p2, p3, p1, p2, p3});
                }
            }
            else
            {
                if (this.lineViewPlane.Geometry == null)
                {
                    return;
                }

                MeshGeometry3D geo = (MeshGeometry3D)this.lineViewPlane.Geometry;
                if (geo == null)
                {
                    return;
                }

                // The line-view plane has two vertices per corner, so a quad needs 8 positions and
                // a triangle 6; any other count leaves the coordinates untouched.
                if (geo.Positions.Count != npts * 2)
                {
                    return;
                }

                geo.TextureCoordinates = new PointCollection();

                // The corner values are written twice, once for each set of npts positions, in the
                // same corner order.
                for (int i = 0; i < npts; i++)
                {
                    System.Windows.Point p = new System.Windows.Point(values[i], 0.5);
                    geo.TextureCoordinates.Add(p);
                }

                for (int i = 0; i < npts; i++)
                {
                    System.Windows.Point p = new System.Windows.Point(values[i], 0.5);
                    geo.TextureCoordinates.Add(p);
                }
            }

            if (brush != null)
            {
                // The brush is swapped last, after the coordinates are in place.
                this.ReplaceNormalBrush(brush);
            }
        }

        public override string FlyOverText
        {
            get
            {
                // The header names the plate and the selected plate plane; for a mode shape only
                // this header is returned.
                string s = "Plate: " + this.mResult.Name + ", " + VAResultFilter.Filter.PlateResultPlane.ToString();

                if (VAResultFilter.Filter.VisibleResultCase.ResultCaseType == ResultCaseType.ModeShape)
                {
                    return s;
                }

                // With Total selected, every result type except Total itself is listed, otherwise
                // only the selected type. Total never reaches GetResultRange, which has no case
                // for it and would throw.
                foreach (VAResultFilter.PlateResultType result in Enum.GetValues(typeof(VAResultFilter.PlateResultType)))
                {
                    bool show = false;

                    if (VAResultFilter.Filter.PlateResult == VAResultFilter.PlateResultType.Total)
                    {
                        show = true;
                    }
                    else
                    {
                        show = VAResultFilter.Filter.PlateResult == result;
                    }

                    if (show && result != VAResultFilter.PlateResultType.Total)
                    {
                        string fullName = VAFilterUtility.ShortDisplayName(result);
                        IXRARIX.Core.Units.ETUnit unit;
                        double[] range = GetResultRange(result, out unit);
                        // A range of 0 to 0 is reported as Zero only when a single type is
                        // selected; under Total such types are left out.
                        if (range[0].IsZero() && range[1].IsZero())
                        {  // uniform 0
                            if (VAResultFilter.Filter.PlateResult != VAResultFilter.PlateResultType.Total)
                            {
                                s += "\n " + fullName + ": Zero";
                            }
                        }
                        else if (DoubleUtility.Equals(range[0], range[1]))
                        {
                            // Equal minimum and maximum are shown as one value with its unit
                            // instead of a range.
                            s += "\n " + fullName + ": " + Unit.show(unit, range[0], ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT);
                        }
                        else
                        {
                            // Differing ends are shown as min --> max, e.g. -3 and 5 as the
                            // formatted -3, then the arrow, then 5.
                            s += "\n " + fullName + ": " + Unit.show(unit, range[0], ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT) + " --> " +
                                Unit.show(unit, range[1], ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT);
                        }
                    }
                }

                return s;

            }
        }

        /// <summary>
        /// Picks the plate plane from the filter, the mid-plane unless top or bottom is chosen. It
        /// fetches the values for the requested result type from the plate result and returns their
        /// minimum and maximum, with the matching unit in the out parameter.
        /// </summary>
        private double[] GetResultRange(VAResultFilter.PlateResultType rt, out IXRARIX.Core.Units.ETUnit unit)
        {
            PlateResult d = this.mResult;
            IReadOnlyList<double> a;
            PlatePlane plane = PlatePlane.MidPlane;

            // The plane is passed only to the stress lookups; forces, displacement and bearing are
            // fetched without it.
            if (VAResultFilter.Filter.PlateResultPlane == VAResultFilter.PlateResultPlaneType.TopPlane)
            {
                plane = PlatePlane.TopPlane;
            }
            else if (VAResultFilter.Filter.PlateResultPlane == VAResultFilter.PlateResultPlaneType.BottomPlane)
            {
                plane = PlatePlane.BottomPlane;
            }

            unit = IXRARIX.Core.Units.ETUnit.UNITLESS_UNIT;

            // Lower-case names such as Mx map to local components, and upper-case names such as MX
            // map to global ones.
            switch (rt)
            {
                case VAResultFilter.PlateResultType.dz:
                    a = d.Displacements(PlateDisplacement.LocalZ);
                    unit = IXRARIX.Core.Units.ETUnit.LENGTH_LARGE_UNIT;
                    break;

                case VAResultFilter.PlateResultType.Mx:
                    a = d.Forces(PlateLocalForce.MomentX);
                    unit = IXRARIX.Core.Units.ETUnit.LINEAR_MOMENT_UNIT;
                    break;
                case VAResultFilter.PlateResultType.MX:
                    a = d.Forces(PlateGlobalForce.MomentX);
                    unit = IXRARIX.Core.Units.ETUnit.LINEAR_MOMENT_UNIT;
                    break;

                case VAResultFilter.PlateResultType.Mxy:
                    a = d.Forces(PlateLocalForce.MomentXY);
                    unit = IXRARIX.Core.Units.ETUnit.LINEAR_MOMENT_UNIT;
                    break;
                case VAResultFilter.PlateResultType.MXY:
                    a = d.Forces(PlateGlobalForce.MomentXY);
                    unit = IXRARIX.Core.Units.ETUnit.LINEAR_MOMENT_UNIT;
                    break;

                case VAResultFilter.PlateResultType.My:
                    a = d.Forces(PlateLocalForce.MomentY);
                    unit = IXRARIX.Core.Units.ETUnit.LINEAR_MOMENT_UNIT;
                    break;
                case VAResultFilter.PlateResultType.MY:
                    a = d.Forces(PlateGlobalForce.MomentY);
                    unit = IXRARIX.Core.Units.ETUnit.LINEAR_MOMENT_UNIT;
                    break;

                case VAResultFilter.PlateResultType.MZ:
                    a = d.Forces(PlateGlobalForce.MomentZ);
                    unit = IXRARIX.Core.Units.ETUnit.LINEAR_MOMENT_UNIT;
                    break;

                case VAResultFilter.PlateResultType.Sigmamax:
                    a = d.Stresses(PlatePrincipalStress.MaxPrincipal, plane);
                    unit = IXRARIX.Core.Units.ETUnit.STRESS_UNIT;
                    break;
                case VAResultFilter.PlateResultType.Sigmamin:
                    a = d.Stresses(PlatePrincipalStress.MinPrincipal, plane);
                    unit = IXRARIX.Core.Units.ETUnit.STRESS_UNIT;
                    break;

                case VAResultFilter.PlateResultType.Sigmax:
                    a = d.Stresses(PlateLocalStress.SigmaX, plane);
                    unit = IXRARIX.Core.Units.ETUnit.STRESS_UNIT;
                    break;
                case VAResultFilter.PlateResultType.SigmaX:
                    a = d.Stresses(PlateGlobalStress.SigmaX, plane);
                    unit = IXRARIX.Core.Units.ETUnit.STRESS_UNIT;
                    break;

                case VAResultFilter.PlateResultType.Sigmay:
                    a = d.Stresses(PlateLocalStress.SigmaY, plane);
                    unit = IXRARIX.Core.Units.ETUnit.STRESS_UNIT;
                    break;
                case VAResultFilter.PlateResultType.SigmaY:
                    a = d.Stresses(PlateGlobalStress.SigmaY, plane);
                    unit = IXRARIX.Core.Units.ETUnit.STRESS_UNIT;
                    break;

                case VAResultFilter.PlateResultType.SigmaZ:
                    a = d.Stresses(PlateGlobalStress.SigmaZ, plane);
                    unit = IXRARIX.Core.Units.ETUnit.STRESS_UNIT;
                    break;

                case VAResultFilter.PlateResultType.Taumax:
                    a = d.Stresses(PlatePrincipalStress.TauPrincipal, plane);
                    unit = IXRARIX.Core.Units.ETUnit.STRESS_UNIT;
                    break;
                case VAResultFilter.PlateResultType.VonMises:
                    a = d.Stresses(PlatePrincipalStress.VonMises, plane);
                    unit = IXRARIX.Core.Units.ETUnit.STRESS_UNIT;
                    break;

                case VAResultFilter.PlateResultType.Tauxy:
                    a = d.Stresses(PlateLocalStress.TauXY, plane);
                    unit = IXRARIX.Core.Units.ETUnit.STRESS_UNIT;
                    break;
                case VAResultFilter.PlateResultType.TauXY:
                    a = d.Stresses(PlateGlobalStress.TauXY, plane);
                    unit = IXRARIX.Core.Units.ETUnit.STRESS_UNIT;
                    break;

                case VAResultFilter.PlateResultType.TauYZ:
                    a = d.Stresses(PlateGlobalStress.TauYZ, plane);
                    unit = IXRARIX.Core.Units.ETUnit.STRESS_UNIT;
                    break;

                case VAResultFilter.PlateResultType.TauZX:
                    a = d.Stresses(PlateGlobalStress.TauZX, plane);
                    unit = IXRARIX.Core.Units.ETUnit.STRESS_UNIT;
                    break;

                case VAResultFilter.PlateResultType.Vx:
                    a = d.Forces(PlateLocalForce.ShearX);
                    unit = IXRARIX.Core.Units.ETUnit.LINEAR_FORCE_UNIT;
                    break;
                case VAResultFilter.PlateResultType.VX:
                    a = d.Forces(PlateGlobalForce.ShearX);
                    unit = IXRARIX.Core.Units.ETUnit.LINEAR_FORCE_UNIT;
                    break;

                case VAResultFilter.PlateResultType.Vy:
                    a = d.Forces(PlateLocalForce.ShearY);
                    unit = IXRARIX.Core.Units.ETUnit.LINEAR_FORCE_UNIT;
                    break;
                case VAResultFilter.PlateResultType.VY:
                    a = d.Forces(PlateGlobalForce.ShearY);
                    unit = IXRARIX.Core.Units.ETUnit.LINEAR_FORCE_UNIT;
                    break;

                case VAResultFilter.PlateResultType.VZ:
                    a = d.Forces(PlateGlobalForce.ShearZ);
                    unit = IXRARIX.Core.Units.ETUnit.LINEAR_FORCE_UNIT;
                    break;

                case VAResultFilter.PlateResultType.Bearing:
                    a = d.BearingPressures();
                    unit = IXRARIX.Core.Units.ETUnit.PRESSURE_UNIT;
                    break;

                default:
                    // Any type without a case, Total included, throws, so each new result type
                    // needs a case here.
                    throw new IXRARIXException("Add new VAResultFilter.PlateResultType?");
            }

            // Starting from MaxValue and MinValue, each value narrows the range; e.g. values -3, 5
            // and 1 give {-3, 5}. An empty list returns {MaxValue, MinValue} unchanged.
            double[] range = new[] { double.MaxValue, double.MinValue };

            foreach (double v in a)
            {
                range[0] = Math.Min(range[0], v);
                range[1] = Math.Max(range[1], v);
            }

            return range;
        }

        /// <summary>
        /// A new empty list on every read, so this visual adds no text labels.
        /// </summary>
        public override List<GraphicText> Text => new List<GraphicText>();
    }
}
