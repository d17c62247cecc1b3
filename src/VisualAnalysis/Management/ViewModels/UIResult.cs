/*
 * These view models bind engineering result summaries to the property grid. Each class holds one
 * summary object, and each property getter reads one range from it on every call. The Category,
 * DisplayName, Description and Units attributes on each property control how the grid shows it.
 * The Visible overrides read the project's IsPlaneStructure flag and hide the out-of-plane
 * components. Every other property is passed on to the base class. None of the classes has a
 * setter, so the grid can only display these values.
 */
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;

using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Core.Units;
using IXRARIX.Core.Engineering.Results;

using IXRARIX.Data;
using IXRARIX.VisualAnalysis.Data.Results;
using IXRARIX.VisualAnalysis.Data.Structure;

namespace IXRARIX.VisualAnalysis.Management.ViewModels
{
    /// <summary>
    /// Provides a binding from results to the properties grid.  These classes include
    /// only the results that should be displayed in the property grid.
    /// </summary>
    public class UIGlobalDisplacement : UIVAResult
    {
        //#########################################################################################
        #region Initialization

        public UIGlobalDisplacement(GlobalDisplacementSummary displacements)
        {
            // The given summary is stored as is, so the grid reads its ranges directly.
            DisplacementResults = displacements;
        }

        /// <summary>
        /// Several summaries are passed to the GlobalDisplacementSummary constructor, so the view
        /// model is still bound to a single summary object however many inputs there are.
        /// </summary>
        public UIGlobalDisplacement(IEnumerable<GlobalDisplacementSummary> displacements)
        {
            DisplacementResults = new GlobalDisplacementSummary(displacements);
        }

        #endregion
        //#########################################################################################
        #region Public

        [Category("Displacements")]
        [DisplayName("DX")]
        [Description("Shows the extreme displacement in the global X direction " +
                     "\r\nfor nodes, or in the local x direction for selected members.")]
        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.ANY_VALUE)]
        public ResultRange DisplacementX
        {
            // The range is read from DisplacementResults on each get and is not cached here. A
            // change inside that summary object therefore shows up the next time the grid asks.
            get { return DisplacementResults.DX; }
        }

        /// <summary>
        /// The grid label is uppercase DY, the same text UIMemberDisplacement uses for its global Y
        /// value.
        /// </summary>
        [Category("Displacements")]
        [DisplayName("DY")]
        [Description("Shows the extreme displacement in the global Y direction " +
                     "\r\nfor nodes, or in the local y direction for selected members.")]
        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.ANY_VALUE)]
        public ResultRange DisplacementY
        {
            get { return DisplacementResults.DY; }
        }

        /// <summary>
        /// This property is hidden by Visible when the project is a plane structure.
        /// </summary>
        [Category("Displacements")]
        [DisplayName("DZ")]
        [Description("Shows the extreme displacement in the global Z direction " +
                     "\r\nfor nodes, or in the local z direction for selected members.")]
        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.ANY_VALUE)]
        public ResultRange DisplacementZ
        {
            get { return DisplacementResults.DZ; }
        }

        #endregion
        //#########################################################################################
        #region Private Implementation

        public readonly GlobalDisplacementSummary DisplacementResults;

        /// <summary>
        /// The check is against the property's name as text. Renaming DisplacementZ would quietly
        /// stop it from being hidden on plane structures. Any other property name goes to the base
        /// class rules.
        /// </summary>
        public override bool Visible(string propertyName, string categoryName)
        {
            if (propertyName == "DisplacementZ")
                return !VA.Controller.Project.Criteria.IsPlaneStructure;
            return base.Visible(propertyName, categoryName);
        }

        #endregion
    }

    /// <summary>
    /// This class binds a GlobalRotationSummary the same way UIGlobalDisplacement binds
    /// displacements. It has a single constructor and no form that takes a collection.
    /// </summary>
    public class UIGlobalRotation : UIVAResult
    {
        //#########################################################################################
        #region Initialization

        public UIGlobalRotation(GlobalRotationSummary rotations)
        {
            // Unlike UIMemberDisplacement, this constructor does not assert on its argument before
            // storing it.
            RotationResults = rotations;
        }

        #endregion
        //#########################################################################################
        #region Public

        [Category("Displacements")]
        [DisplayName("RX")]
        [Description("Shows the extreme rotation about the global \r\nX direction, for all nodes in this load case.")]
        [Units(ETUnit.ANGLE_UNIT, ETUnitRange.ANY_VALUE)]
        public ResultRange RotationX
        {
            // Each get reads RX from the stored summary, with no copy or cache.
            get { return RotationResults.RX; }
        }

        [Category("Displacements")]
        [DisplayName("RY")]
        [Description("Shows the extreme rotation about the global \r\nY direction, for all nodes in this load case.")]
        [Units(ETUnit.ANGLE_UNIT, ETUnitRange.ANY_VALUE)]
        public ResultRange RotationY
        {
            get { return RotationResults.RY; }
        }

        [Category("Displacements")]
        [DisplayName("RZ")]
        [Description("Shows the extreme rotation about the global \r\nZ direction, for all nodes in this load case.")]
        [Units(ETUnit.ANGLE_UNIT, ETUnitRange.ANY_VALUE)]
        public ResultRange RotationZ
        {
            get { return RotationResults.RZ; }
        }

        #endregion
        //#########################################################################################
        #region Private Implementation

        public readonly GlobalRotationSummary RotationResults;

        /// <summary>
        /// On a plane structure, RotationX and RotationY are hidden and RotationZ stays visible.
        /// This is the reverse of UIGlobalDisplacement, which hides only the Z component. Both
        /// checks match property names as text.
        /// </summary>
        public override bool Visible(string propertyName, string categoryName)
        {
            if (propertyName == "RotationX" || propertyName == "RotationY")
                return !VA.Controller.Project.Criteria.IsPlaneStructure;
            return base.Visible(propertyName, categoryName);
        }

        #endregion
    }

    /// <summary>
    /// Extreme values of displacements are obtained via these results.
    /// </summary>
    public class UIMemberDisplacement : UIVAResult
    {
        //#########################################################################################
        #region Initialization

        public UIMemberDisplacement(MemberDisplacementSummary result)
        {
            // The argument is checked with Debugging.AssertObject before it is stored.
            Debugging.AssertObject(result, "result passed to UIMemberDisplacement");
            DisplacementResults = result;
        }

        /// <summary>
        /// This overload builds the summary from a single MemberResult through the
        /// MemberDisplacementSummary constructor. It does not take an already built summary.
        /// </summary>
        public UIMemberDisplacement(MemberResult result)
        {
            Debugging.AssertObject(result, "result passed to UIMemberDisplacement");
            // From this point both constructors leave the object in the same state: one summary
            // whose ranges the getters read.
            DisplacementResults = new MemberDisplacementSummary(result);
        }

        #endregion
        //#########################################################################################
        #region Public

        public readonly MemberDisplacementSummary DisplacementResults;

        /// <summary>
        /// The local components use lowercase display names (Dx, Dy, Dz) and the global ones use
        /// uppercase (DX, DY, DZ). Only the letter case tells the two sets apart in the grid.
        /// </summary>
        [Category("Displacements")]
        [DisplayName("Dx")]
        [Description("Shows the extreme displacement in the local x direction for selected members.")]
        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.ANY_VALUE)]
        public ResultRange DisplacementX
        {
            get { return DisplacementResults.Dx; }
        }

        [Category("Displacements")]
        [DisplayName("Dy")]
        [Description("Shows the extreme displacement in the local y direction for selected members.")]
        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.ANY_VALUE)]
        public ResultRange DisplacementY
        {
            get { return DisplacementResults.Dy; }
        }

        [Category("Displacements")]
        [DisplayName("Dz")]
        [Description("Shows the extreme displacement in the local z direction for selected members.")]
        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.ANY_VALUE)]
        public ResultRange DisplacementZ
        {
            get { return DisplacementResults.Dz; }
        }

        /// <summary>
        /// The drift values use the same small-length unit as the displacements and are listed in
        /// the same Displacements category.
        /// </summary>
        [Category("Displacements")]
        [DisplayName("Drift Dy")]
        [Description("Shows the extreme column drift in the local y direction for selected members.")]
        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.ANY_VALUE)]
        public ResultRange DriftDY
        {
            get { return DisplacementResults.DriftDy; }
        }

        [Category("Displacements")]
        [DisplayName("Drift Dz")]
        [Description("Shows the extreme column drift in the local z direction for selected members.")]
        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.ANY_VALUE)]
        public ResultRange DriftDZ
        {
            get { return DisplacementResults.DriftDz; }
        }

        /// <summary>
        /// This property shows the GlobalX range of the member summary, next to the local Dx range
        /// shown by DisplacementX.
        /// </summary>
        [Category("Displacements")]
        [DisplayName("DX")]
        [Description("Shows the extreme displacement in the global X direction for selected members.")]
        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.ANY_VALUE)]
        public ResultRange DX
        {
            get { 
                // The value is read from the summary each time, like every other getter in this
                // class.
                return DisplacementResults.GlobalX; 
        }
        }

        /// <summary>
        /// This class has no Visible override, so the base rules alone decide whether DY and DZ
        /// show on plane structures.
        /// </summary>
        [Category("Displacements")]
        [DisplayName("DY")]
        [Description("Shows the extreme displacement in the global Y direction for selected members.")]
        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.ANY_VALUE)]
        public ResultRange DY
        {
            get { return DisplacementResults.GlobalY; }
        }

        [Category("Displacements")]
        [DisplayName("DZ")]
        [Description("Shows the extreme displacement in the global Z direction for selected members.")]
        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.ANY_VALUE)]
        public ResultRange DZ
        {
            // GlobalZ is read straight from the summary, with no plane-structure filtering in this
            // class.
            get { return DisplacementResults.GlobalZ; }
        }
        #endregion
    }
}
