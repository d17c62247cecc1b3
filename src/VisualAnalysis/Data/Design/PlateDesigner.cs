using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Engineering.Results;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.Design.Plates.Concrete;
using IXRARIX.Design.Results;
using IXRARIX.VisualAnalysis.Data.Results;
using PlateCheckResult = IXRARIX.Design.Plates.Results.CheckResult;
using PlateCheckPoint = IXRARIX.Design.Plates.Results.CheckPoint;

namespace IXRARIX.VisualAnalysis.Data.Design
{
    /// <summary>
    /// The flexure checks of a concrete design plate: at each result location of each case the
    /// plate's moments per unit width give the design moments of the bars (Wood-Armer: Mx ±
    /// |Mxy| and My ± |Mxy|, positive putting the top face in tension), each layer of bars gets
    /// the steel the worst of them requires (ACI 318, ConcreteSlabUtility), at least the minimum
    /// steel of the mesh's parameters (and, where the parameters ask, the flexural minimum of bars
    /// in tension), and the check is the steel required over the steel provided; each layer's bar
    /// spacing is checked against the largest spacing the parameters allow. The bars run along
    /// the plate's local axes. Each layer's check records where and in which case its governing
    /// moment acts.
    /// </summary>
    public static class PlateDesigner
    {
        /// <summary>
        /// The largest bar spacing the parameters allow in a slab of the thickness given (ACI
        /// 318-14): two-way slabs 2h and 18 in. (8.7.2.2), one-way slabs and walls 3h and 18 in.
        /// (7.7.2.3, 11.7.2.1, 11.7.3.1); null when no spacing is checked.
        /// </summary>
        public static double? MaxSpacing(ConcreteSlabParameterBuilder parameters, double thickness)
        {
            switch (parameters.SpacingCheckOption)
            {
                case SpacingCheckOption.TWOWAYSLAB: return Math.Min(2 * thickness, 18);
                case SpacingCheckOption.ONEWAYSLAB:
                case SpacingCheckOption.WALL: return Math.Min(3 * thickness, 18);
                default: return null;
            }
        }

        /// <summary>
        /// The spacing check of a layer's bars in a plate of the thickness given, or null when no
        /// spacing is checked.
        /// </summary>
        internal static PlateCheckResult SpacingCheck(ConcreteSlabParameterBuilder parameters, double thickness, ISlabReinforcement reinforcement, SlabLayer layer)
        {
            double? max = MaxSpacing(parameters, thickness);
            return max == null ? null : new PlateCheckResult(layer.SpacingTitle,
                new CheckUnity(reinforcement.GetBars(layer.MomentSign, layer.X).Spacing, max.Value, ETUnit.LENGTH_SMALL_UNIT, "Spacing / Maximum spacing"), null);
        }

        /// <summary>
        /// The checks of a plate of a mesh with the parameters given in the result cases given;
        /// <paramref name="warning"/>, when given, is the check's first warning.
        /// </summary>
        public static ConcretePlateCheck Check(DesignPlate plate, ConcreteSlabParameterBuilder parameters, IReadOnlyList<ResultCase> cases, string warning)
        {
            var warnings = new List<string>();
            if (warning != null)
                warnings.Add(warning);
            var errors = new List<string>();
            var results = new List<PlateCheckResult>();
            var required = new List<KeyValuePair<Tuple<bool?, bool>, double?>>();
            var reinforcement = parameters.Reinforcement;

            double thickness = plate.Thickness ?? 0;
            if (!(plate.Material is IXRARIX.Data.Materials.Concrete concrete))
                errors.Add($"Plate {plate.Name} is not concrete, so its slab bars cannot be designed.");
            else if (thickness <= 0)
                errors.Add($"Plate {plate.Name} has no thickness.");
            else if (reinforcement == null)
                errors.Add($"The design mesh of plate {plate.Name} has no reinforcement.");
            else
            {
                // The largest moments of each sign in each bar direction, and where and in which
                // case each acts (null while no moment of that sign was found).
                double topX = 0, bottomX = 0, topY = 0, bottomY = 0;
                PlateCheckPoint topXAt = null, bottomXAt = null, topYAt = null, bottomYAt = null;
                var corners = plate.Plate.CornerPoints;
                bool any = false;
                foreach (var rc in cases)
                {
                    var result = rc.PlateResults.FirstOrDefault(r => r.ModelObject == plate.Plate);
                    if (result == null)
                        continue;
                    any = true;
                    // The locations are the corners in order, then the centre.
                    var locations = result.AllLocations;
                    for (int i = 0; i < locations.Count; i++)
                    {
                        var location = locations[i];
                        double mx = location[PlateLocalForce.MomentX], my = location[PlateLocalForce.MomentY];
                        double mxy = Math.Abs(location[PlateLocalForce.MomentXY]);
                        IPoint3D at = i < corners.Count ? corners[i] : plate.Plate.Centroid;
                        if (mx + mxy > topX)
                        {
                            topX = mx + mxy;
                            topXAt = new PlateCheckPoint(at, rc);
                        }
                        if (mx - mxy < bottomX)
                        {
                            bottomX = mx - mxy;
                            bottomXAt = new PlateCheckPoint(at, rc);
                        }
                        if (my + mxy > topY)
                        {
                            topY = my + mxy;
                            topYAt = new PlateCheckPoint(at, rc);
                        }
                        if (my - mxy < bottomY)
                        {
                            bottomY = my - mxy;
                            bottomYAt = new PlateCheckPoint(at, rc);
                        }
                    }
                }
                if (!any)
                    errors.Add($"The analysis has no results for plate {plate.Name}.");
                else
                {
                    bool twoMats = !(reinforcement is SingleMatReinforcement);
                    foreach (var layer in SlabLayer.All(reinforcement))
                    {
                        var moments = layer.Positive == true ? new[] { layer.X ? topX : topY }
                                    : layer.Positive == false ? new[] { layer.X ? bottomX : bottomY }
                                    : new[] { layer.X ? topX : topY, layer.X ? bottomX : bottomY };
                        var points = layer.Positive == true ? new[] { layer.X ? topXAt : topYAt }
                                   : layer.Positive == false ? new[] { layer.X ? bottomXAt : bottomYAt }
                                   : new[] { layer.X ? topXAt : topYAt, layer.X ? bottomXAt : bottomYAt };
                        double? need = 0;
                        double provided = 0;
                        PlateCheckPoint governing = null;
                        for (int k = 0; k < moments.Length; k++)
                        {
                            double mu = moments[k];
                            var flexure = ConcreteSlabUtility.Flexure(mu, layer.X, thickness, concrete.Fc, reinforcement);
                            provided = flexure.AsProvided;
                            if (flexure.AsFlexRequired == null)
                            {
                                errors.Add($"Plate {plate.Name}: the moment {Unit.ShowWithUnit(mu, ETUnit.LINEAR_MOMENT_UNIT)} on the {layer.Title.Substring("Flexure ".Length)} is more than the slab can carry with tension steel that yields.");
                                need = null;
                                governing = points[k];
                                break;
                            }
                            double area = flexure.AsFlexRequired.Value;
                            // ACI 318-14 9.6.1 (318-11 10.5): bars in tension take at least
                            // max(3√f'c, 200)/fy·d per inch (psi), or 4/3 of what the moment needs.
                            if (parameters.CheckFlexuralAsMin && area > 0)
                                area = Math.Max(area, Math.Min(Math.Max(3 * Math.Sqrt(1000 * concrete.Fc), 200) / (1000 * reinforcement.Fy) * flexure.d, 4.0 / 3.0 * area));
                            if (governing == null || area > need.Value)
                                governing = points[k] ?? governing;
                            need = Math.Max(need.Value, area);
                        }
                        if (need != null)
                            need = Math.Max(need.Value, ConcreteSlabUtility.MinimumSteel(parameters, layer.X, thickness, reinforcement.Fy, twoMats));
                        required.Add(new KeyValuePair<Tuple<bool?, bool>, double?>(Tuple.Create(layer.Positive, layer.X), need));
                        if (need == null)
                            results.Add(new PlateCheckResult(layer.Title, new CheckUnity(0, ETUnit.AREA_SMALL_UNIT, "The steel required could not be found.", "As required / As provided"), governing));
                        else
                            results.Add(new PlateCheckResult(layer.Title, provided > 0
                                ? new CheckUnity(need.Value / provided, "As required / As provided")
                                : new CheckUnity(need.Value, ETUnit.AREA_SMALL_UNIT, "No bars are provided.", "As required / As provided"), governing));
                        if (SpacingCheck(parameters, thickness, reinforcement, layer) is { } spacing)
                            results.Add(spacing);
                    }
                }
            }
            return new ConcretePlateCheck(results, warnings, errors, required);
        }
    }
}
