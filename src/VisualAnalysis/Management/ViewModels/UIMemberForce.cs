/*
 * Exposes a member force summary to a property grid as six read-only force and moment ranges, each
 * tagged with a category, display name, description and unit kind. The summary is either passed in
 * or built from a single member result in the constructor. Every getter reads straight from that
 * summary, so the values always reflect what that object holds. A caller can redirect every
 * category lookup to one chosen name, and the visibility rule hides the torsion row for plane
 * structures.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Units;
using reflection = IXRARIX.Core.Utility.Reflection;
using IXRARIX.Core.Engineering.Results;
using IXRARIX.VisualAnalysis.Data;

namespace IXRARIX.VisualAnalysis.Management.ViewModels
{
    public class UIMemberForce : UIVAResult
    {
        #region Fields
        /// <summary>
        /// Set once in either constructor and never replaced; every getter dereferences it, so it
        /// must be non-null before any property is read.
        /// </summary>
        public readonly MemberForceSummary Results = null;
        /// <summary>
        /// Null means no override; any non-null value, even an empty string, is returned by
        /// Category for every property.
        /// </summary>
        string mCategoryOverride = null;
        #endregion // Fields

        #region Constructor

        /// <summary>
        /// Constructs a new summary from the given member force summary.
        /// </summary>
        public UIMemberForce( MemberForceSummary result )
        {
            Debugging.AssertObject( result, "result passed to UIMemberForce" );

            // The caller's summary object is shared, not copied, so later changes to it show up in
            // the getters.
            this.Results = result;
            this.mCategoryOverride = null;
        }


        /// <summary>
        /// Constructs a new summary from the given member results.
        /// </summary>
        public UIMemberForce( IXRARIX.VisualAnalysis.Data.Results.MemberResult result )
        {
            Debugging.AssertObject( result, "result passed to UIMemberForce" );

            // Builds a new summary from the single member result, so this wrapper is its only
            // holder, unlike the other constructor.
            this.Results = new MemberForceSummary( result );
            this.mCategoryOverride = null;
        }


        /// <see cref="UIVAResult.OverrideAllCategories( bool )"/>
        public void OverrideAllCategories( string catName )
        {
            // Passing null restores the base category lookup; the new value is used the next time
            // Category is called.
            mCategoryOverride = catName;
        }
        #endregion // Constructor

        #region Access

        /// <summary>
        /// Data property that exposes the extreme axial forces.</summary>
        [Category( "Forces" )]
        [Description( "Shows the extreme axial force (Fx) in this load case for selected members." )]
        [reflection.Units( ETUnit.FORCE_UNIT, ETUnitRange.ANY_VALUE )]
        [DisplayName( "Fx" )]
        public ResultRange ForceX
        {
            get { return this.Results.Fx; }
        }


        /// <summary>
        /// Data property that exposes the 'y' shear force.</summary>
        [Category( "Forces" )]
        [DisplayName( "Vy" )]
        [Description( "Shows the extreme local shear force (Vy) in this load case for selected members. " +
                      "\r\nThis is the shear force acting parallel to the member's local y axis." )]
        [reflection.Units( ETUnit.FORCE_UNIT, ETUnitRange.ANY_VALUE )]
        public ResultRange ShearY
        {
            get { return this.Results.Vy; }
        }


        /// <summary>
        /// Data property that exposes the 'z' shear forces.</summary>
        [Category( "Forces" )]
        [DisplayName( "Vz" )]
        [Description( "Shows the extreme local shear force (Vz) in this load case for selected members. " +
                      "\r\nThis is the shear force acting parallel to the member's local z axis." )]
        [reflection.Units( ETUnit.FORCE_UNIT, ETUnitRange.ANY_VALUE )]
        public ResultRange ShearZ
        {
            get { return this.Results.Vz; }
        }


        /// <summary>
        /// Data property that exposes the 'x' moments.</summary>
        [Category( "Moments" )]
        [DisplayName( "Mx" )]
        [Description( "Shows the extreme torsional moment (Mx) in this load case for selected " +
                      "\r\nmembers.  This is the moment about the member's local x axis." )]
        [reflection.Units( ETUnit.MOMENT_UNIT, ETUnitRange.ANY_VALUE )]
        public ResultRange MomentX
        {
            get { return this.Results.Mx; }
        }


        /// <summary>
        /// Data property that exposes the 'y' moment.</summary>
        [Category( "Moments" )]
        [DisplayName( "My" )]
        [Description( "Shows the extreme moment (My) in this load case for selected " +
                      "\r\nmembers.  This is the moment about the member's local y axis." )]
        [reflection.Units( ETUnit.MOMENT_UNIT, ETUnitRange.ANY_VALUE )]
        public ResultRange MomentY
        {
            get { return this.Results.My; }
        }


        /// <summary>
        /// Data property that exposes the 'z' moment.</summary>
        [Category( "Moments" )]
        [DisplayName( "Mz" )]
        [Description( "Shows the extreme moment (Mz) in this load case for selected " +
                      "\r\nmembers.  This is the moment about the member's local z axis." )]
        [reflection.Units( ETUnit.MOMENT_UNIT, ETUnitRange.ANY_VALUE )]
        public ResultRange MomentZ
        {
            get { return this.Results.Mz; }
        }


        /// <see cref="UIVAResult.Category"/>
        public override string Category( string propertyName )
        {
            // With an override such as "Envelope", ForceX and MomentZ both report "Envelope", and
            // base.Category is not consulted.
            if( mCategoryOverride != null )
                return mCategoryOverride;

            return base.Category( propertyName );
        }

        /// <see cref="UIVAResult.Visible"/>
        public override bool Visible( string propertyName, string categoryName )
        {
            // The property is matched by its name as a string, so renaming MomentX means changing
            // this literal too. For a plane structure this returns false and the Mx row is hidden;
            // otherwise it is shown without asking the base.
            if( propertyName == "MomentX" )
                return !VA.Controller.Project.Criteria.IsPlaneStructure;

            // Every other property, including the remaining forces and moments, falls back to the
            // base rule.
            return base.Visible( propertyName, categoryName );
        }
        #endregion // Access
    }
}
