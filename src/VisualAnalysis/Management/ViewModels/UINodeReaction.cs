/*
 * Shows a node reaction summary in a property grid as three global force and three global moment
 * ranges. Each range is tagged with the Reactions category, a display name, a description and a
 * unit kind. The constructor stores the summary and the result case type; the getters read the
 * summary directly, and the case type feeds only the visibility rule. That rule first hides every
 * property for mode-shape and influence-line cases, then hides the out-of-plane components for
 * plane structures, and otherwise defers to the base.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Core.Units;
using IXRARIX.Core.Engineering.Results;
using IXRARIX.FEA;

namespace IXRARIX.VisualAnalysis.Management.ViewModels
{
    public class UINodeReaction : UIVAResult
    {
        #region Fields
        /// <summary>
        /// Must be non-null before any getter runs, because the constructor stores it without a
        /// check.
        /// </summary>
        public readonly NodeReactionSummary ReactionResults;
        /// <summary>
        /// Set only in the constructor and read only by Visible.
        /// </summary>
        private ResultCaseType mCaseType;
        #endregion // Fields

        #region Constructor
        public UINodeReaction( NodeReactionSummary result, ResultCaseType resultCaseType )
        {
            // The summary is shared by reference with the caller, so the getters reflect its
            // current contents.
            this.ReactionResults = result;
            this.mCaseType = resultCaseType;
        }

        #endregion // Constructor

        #region Access

        /// <summary>
        /// the global x force.
        /// </summary>
        [Description( "Shows the extreme force reaction, in the global X " +
                      "\r\ndirection, for all supported nodes in this load case." )]
        [Category( "Reactions" )]
        [DisplayName( "FX" )]
        [Units( ETUnit.FORCE_UNIT, ETUnitRange.ANY_VALUE )]
        public ResultRange ForceX
        {
            get { return this.ReactionResults.FX; }
        }

        /// <summary>
        /// the global y force.
        /// </summary>
        [Description( "Shows the extreme force reaction, in the global Y " +
                      "\r\ndirection, for all supported nodes in this load case." )]
        [Category( "Reactions" )]
        [DisplayName( "FY" )]
        [Units( ETUnit.FORCE_UNIT, ETUnitRange.ANY_VALUE )]
        public ResultRange ForceY
        {
            get { return this.ReactionResults.FY; }
        }


        /// <summary>
        /// the global z force.
        /// </summary>
        [Description("Shows the extreme force reaction, in the global Z " +
                     "\r\ndirection, for all supported nodes in this load case.")]
        [Category( "Reactions" )]
        [DisplayName( "FZ" )]
        [Units( ETUnit.FORCE_UNIT, ETUnitRange.ANY_VALUE )]
        public ResultRange ForceZ
        {
            get { return this.ReactionResults.FZ; }
        }


        /// <summary>
        /// the global x moment.
        /// </summary>
        [Description( "Shows the extreme moment reaction, about the global " +
                      "\r\nX axis, for all supported nodes in this load case." )]
        [Category( "Reactions" )]
        [DisplayName( "MX" )]
        [Units( ETUnit.MOMENT_UNIT, ETUnitRange.ANY_VALUE )]
        public ResultRange MomentX
        {
            get { return this.ReactionResults.MX; }
        }

        /// <summary>
        /// the global y moment.
        /// </summary>
        [Description( "Shows the extreme moment reaction, about the global " +
                      "\r\nY axis, for all supported nodes in this load case." )]
        [Category( "Reactions" )]
        [DisplayName( "MY" )]
        [Units( ETUnit.MOMENT_UNIT, ETUnitRange.ANY_VALUE )]
        public ResultRange MomentY
        {
            get { return this.ReactionResults.MY; }
        }

        /// <summary>
        /// the global z moment.
        /// </summary>
        [Description( "Shows the extreme moment reaction, about the global " +
                      "\r\nZ axis, for all supported nodes in this load case." )]
        [Category( "Reactions" )]
        [DisplayName( "MZ" )]
        [Units( ETUnit.MOMENT_UNIT, ETUnitRange.ANY_VALUE )]
        public ResultRange MomentZ
        {
            get { return this.ReactionResults.MZ; }
        }

        /// <see cref="UIVAResult.Visible"/>
        public override bool Visible( string propertyName, string categoryName )
        {
            // The case type is checked before the property name, so in a mode-shape case every
            // reaction row is hidden, FX and FY included, and the plane-structure rule is never
            // reached.
            if( this.mCaseType == ResultCaseType.ModeShape )
            {
                return false;
            }
            // Influence-line cases hide every reaction row in the same way.
            if( this.mCaseType == ResultCaseType.InfluenceLine )
            {
                return false;
            }
            // The Z force and the moments about X and Y are hidden when IsPlaneStructure is true.
            // For example, in a case that is neither modal nor influence-line, MomentY returns
            // false for a plane structure and true otherwise, while FX, FY and MZ go to the base
            // rule. The names are matched as strings, so renaming a property needs this test
            // changed.
            if( propertyName == "ForceZ" || 
                propertyName == "MomentX" || 
                propertyName == "MomentY" )
                return !VA.Controller.Project.Criteria.IsPlaneStructure;
            else
                return base.Visible( propertyName, categoryName );
        }  
        #endregion // Access
    }
}
