/*
 * Builds every plate summary at once from one set of plate results. Forces are summarised in local
 * and in global axes. Stresses are summarised in local, global and principal form, each for the
 * top, middle and bottom plane, giving nine stress summaries. The normal displacement and the
 * bearing pressure are taken through PlateSummaries.Range with their own units. Nulls are dropped
 * once, and the same list is shared by all summaries.
 */
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Units;

namespace IXRARIX.Core.Engineering.Results
{
    /// <summary>
    /// Extreme plate results over a set of plate results: forces, the stresses at each plane,
    /// the local z displacement and the bearing pressure.
    /// </summary>
    public class PlateExtremes
    {
        public PlateExtremes(IEnumerable<IPlateResult> results)
        {
            var list = results.Where(r => r != null).ToList();
            // Each summary filters nulls again, which changes nothing here because the list
            // already has none.
            LocalForces = new PlateLocalForceSummary(list);
            GlobalForces = new PlateGlobalForceSummary(list);
            // The plane is fixed per summary, so the same plate results are read at TopPlane,
            // MidPlane and BottomPlane in turn.
            TopLocal = new PlateLocalStressSummary(list, PlatePlane.TopPlane);
            MiddleLocal = new PlateLocalStressSummary(list, PlatePlane.MidPlane);
            BottomLocal = new PlateLocalStressSummary(list, PlatePlane.BottomPlane);
            TopGlobal = new PlateGlobalStressSummary(list, PlatePlane.TopPlane);
            MiddleGlobal = new PlateGlobalStressSummary(list, PlatePlane.MidPlane);
            BottomGlobal = new PlateGlobalStressSummary(list, PlatePlane.BottomPlane);
            TopPrincipal = new PlatePrincipalStressSummary(list, PlatePlane.TopPlane);
            MiddlePrincipal = new PlatePrincipalStressSummary(list, PlatePlane.MidPlane);
            BottomPrincipal = new PlatePrincipalStressSummary(list, PlatePlane.BottomPlane);
            // Only the LocalZ component of the displacement is kept.
            LocalDisplacements = PlateSummaries.Range(list, l => l[PlateDisplacement.LocalZ], ETUnit.LENGTH_SMALL_UNIT);
            BearingPressure = PlateSummaries.Range(list, l => l.BearingPressure, ETUnit.PRESSURE_UNIT);
        }

        public PlateLocalForceSummary LocalForces { get; }
        public PlateGlobalForceSummary GlobalForces { get; }
        public PlateLocalStressSummary TopLocal { get; }
        public PlateLocalStressSummary MiddleLocal { get; }
        public PlateLocalStressSummary BottomLocal { get; }
        public PlateGlobalStressSummary TopGlobal { get; }
        public PlateGlobalStressSummary MiddleGlobal { get; }
        public PlateGlobalStressSummary BottomGlobal { get; }
        public PlatePrincipalStressSummary TopPrincipal { get; }
        public PlatePrincipalStressSummary MiddlePrincipal { get; }
        public PlatePrincipalStressSummary BottomPrincipal { get; }

        /// <summary>Displacement normal to the plates.</summary>
        public ResultRange LocalDisplacements { get; }

        public ResultRange BearingPressure { get; }
    }
}
