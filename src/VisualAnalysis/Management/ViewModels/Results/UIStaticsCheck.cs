using IXRARIX.Core.Engineering;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.FEA.Results;
using IXRARIX.Data;
using System.ComponentModel;

namespace IXRARIX.VisualAnalysis.Management.ViewModels.Results
{
    /// <summary>
    /// Statics check results are included for each load case; this UI-level object presents the statics check results for one load case and one DOF.
    /// </summary>
    public class UIStaticsCheck
    : UIObject
    {
        /// <summary>
        /// Builds the UIStaticsCheck
        /// </summary>
        /// <param name="check">The check data to wrap</param>
        /// <param name="dof">The degree of freedom represented by this data</param>
        public UIStaticsCheck
        (StaticsCheck check, GlobalDOF dof)
        {
            // The check is held by reference and each property reads from it on every get, so the
            // panel shows whatever the check holds at that moment.
            mCheck = check;  mDOF = dof;  }

        private StaticsCheck             mCheck;    //!< The data to present for this object
        private GlobalDOF                mDOF;      //!< The degree of freedom


        #region Properties

        /// <summary>
        /// Each of these four properties is evaluated for the single DOF given at construction. A
        /// panel that covers all directions needs one wrapper per DOF.
        /// </summary>
        [Category( "Statics Check" )]
        [Description( "Shows the total applied load in the above direction for this load case. Use this to \r\n"
                    + "double-check the value of your loads. Moments are summed about the coordinate system origin." )]
        [DisplayName( "Applied" )]
        [Units( ETUnit.FORCE_UNIT, ETUnitRange.ANY_VALUE )]
        public double Applied
        {   get { return mCheck.Applied( mDOF );  }   }


        [Category( "Statics Check" )]
        [Description( "Shows the sum of the reaction in the direction chosen above, at all \r\n"
                    + "supports for this load case. Moments are summed about the origin." )]
        [DisplayName( "Reactions" )]
        [Units( ETUnit.FORCE_UNIT, ETUnitRange.ANY_VALUE )]
        public double Reaction
        {   get { return mCheck.Reaction( mDOF );  }   }


        /// <summary>
        /// Balance and PercentError are taken straight from StaticsCheck and are not recomputed
        /// here, so this class cannot drift from the analysis results.
        /// </summary>
        [Category( "Statics Check" )]
        [Description( "Shows the difference between the applied loads and the reactions in the direction shown \r\n"
                    + "above.  Normally this should be zero, or close to zero. A nonzero value could indicate \r\n"
                    + "nonlinear behavior, a mechanism, large displacements, or other conditions assumed negligible \r\n"
                    + "in the analysis. You should determine WHY this is nonzero and decide if it's a problem or not." )]
        [DisplayName( "Balance" )]
        [Units( ETUnit.FORCE_UNIT, ETUnitRange.ANY_VALUE )]
        public double Balance
        {   get { return mCheck.Balance( mDOF );  }   }


        [Category( "Statics Check" )]
        [Description( "Shows the percent difference between the applied loads and the reactions, in the direction chosen \r\n"
                    + "above, for this load case. Normally this will be zero or very close to zero. Values in the range of \r\n"
                    + "0 to 3% are typical in large, complicated projects, and are generally not cause for concern. Larger \r\n"
                    + "errors are caused by nonlinear behavior and you will need to decide if the results are valid or \r\n"
                    + "not by inspecting the results carefully. Large displacements are not supported in VisualAnalysis." )]
        [DisplayName( "% Error" )]
        [Units( ETUnit.UNITLESS_UNIT, ETUnitRange.ANY_VALUE )]
        public double PercentError
        {   get { return mCheck.PercentError( mDOF );  }   }


        #endregion


        #region UIObject overrides

        /// <summary>
        /// Returns the units for the named property, using moment units for rotational DOFs
        /// </summary>
        public override UnitsAttribute UnitsAttribute( string propertyName )
        {
            // For applied, reaction, balance, and error on each rotational DOF, the 
            // units are MOMENT_UNIT instead of FORCE_UNIT
            if( (( propertyName == "Applied" )
            ||   ( propertyName == "Reaction" ))
            ||   ( propertyName == "Balance" )
            ) 
            {
                // Only Applied, Reaction and Balance switch to moment units on a rotational DOF.
                // PercentError is a ratio, so it keeps its unitless attribute whatever the DOF is.
                if( DegreesOfFreedom.IsRotation( mDOF ) )
                {      return new UnitsAttribute( ETUnit.MOMENT_UNIT, ETUnitRange.ANY_VALUE );  }      }
            // Translational DOFs and every other property fall through to the attribute declared
            // on the property, which is FORCE_UNIT for the three sums above.
            return base.UnitsAttribute( propertyName );
        }

        #endregion
    }
}
