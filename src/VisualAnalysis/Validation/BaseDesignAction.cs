/*
 * Provides helpers for design-result validation commands: parsing a point token, widening the
 * project's nodal tolerance, finding the design plate that holds a point, and taking an extreme of
 * a sequence.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Geometry;
using IXRARIX.UI.Validation;
using IXRARIX.Core.Utility;
using IXRARIX.VisualAnalysis.Data.Design;
using IXRARIX.VisualAnalysis.Management;

namespace IXRARIX.VisualAnalysis.Validation
{
    public abstract class BaseDesignAction : BaseResultAction
    {
        public BaseDesignAction(string command) : base(command)
        {
        }
        /// <summary>
        /// Returns null for an empty sequence instead of letting Max or Min throw.
        /// </summary>
        protected static double? Extreme(IEnumerable<double> items, bool wantMax)
        {
            return items.Any() ? (wantMax ? items.Max() : items.Min()) : (double?)null;
        }
        protected IPoint3D GetPoint(string point, out string failMessage)
        {
            failMessage = null;
            // Handles the case where coordinates with space i.e. (0.0,0.0, 0.0)
            string[] test = point.Replace("(", "").Replace(")", "").Replace(" ", "").Split(',');
            // For example "(1, 2, 3)" becomes "1,2,3" and splits into three parts. Any other count
            // fails.
            if (test.Count() != 3)
            {
                failMessage = Fail($"Unable to convert {point} to a point. Format should be (0.0, 0.0, 0.0), where (x, y, z).");
                return new Point3D();
            }
            var xOptional = DoubleUtility.TryParse(test[0]);
            var yOptional = DoubleUtility.TryParse(test[1]);
            var zOptional = DoubleUtility.TryParse(test[2]);
            if (!xOptional.HasValue || !yOptional.HasValue || !zOptional.HasValue)
            {
                failMessage = Fail($"Unable to convert {point} to a point. Format should be (0.0, 0.0, 0.0), where (x, y, z).");
            }
            // A component that failed to parse comes back as 0, so callers must check failMessage
            // before using the point.
            return new Point3D(xOptional.GetValueOrDefault(), yOptional.GetValueOrDefault(), zOptional.GetValueOrDefault());
        }

        protected double PointTolerance
        {
            get
            {
                var tolerance = VA.Controller.Project.Criteria.NodalTolerance;
                // With a nodal tolerance of 0.001 this gives 0.01.
                return 10 * tolerance;
            }
        }
        protected DesignPlate GetPlateFromPoint(IPoint3D point)
        {
            // Returns the first design plate whose plate contains the point, or null when none
            // does.
            return VA.Controller.Project.Design.DesignPlates
                .FirstOrDefault(p => p.Plate.IsPointContained(point, true));
        }
    }
}
