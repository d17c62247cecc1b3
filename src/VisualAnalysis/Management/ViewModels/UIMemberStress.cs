/*
 * Presents a member stress summary in a property grid as three read-only ranges: axial stress and
 * the two bending stresses. Each range carries a category, display name, description and stress
 * unit tag. The summary is either passed in or built from one member result, and the getters read
 * it directly. A caller may force every property into one category name, while visibility is left
 * wholly to the base class.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using IXRARIX.Core.Utility;
using reflection = IXRARIX.Core.Utility.Reflection;
using IXRARIX.Core.Units;
using IXRARIX.Core.Engineering.Results;
using IXRARIX.VisualAnalysis.Data;

namespace IXRARIX.VisualAnalysis.Management.ViewModels
{
    public class UIMemberStress : UIVAResult
    {
        #region Fields
        /// <summary>
        /// Assigned once by a constructor and read by every getter, so it must be non-null before
        /// any stress is shown.
        /// </summary>
        public readonly MemberStressSummary Results = null;
        /// <summary>
        /// Null leaves categories to the base; any other value, empty string included, replaces
        /// them all.
        /// </summary>
        string mCategoryOverride = null;
        #endregion // Fields

        #region Constructor

        public UIMemberStress( MemberStressSummary result )
        {
            Debugging.AssertObject( result, "result passed to UIMemberStress" );
            // The caller's summary is shared by reference, not copied.
            this.Results = result;
            this.mCategoryOverride = null;
        }

        public UIMemberStress( IXRARIX.VisualAnalysis.Data.Results.MemberResult result )
        {
            Debugging.AssertObject( result, "result passed to UIMemberStress" );
            // The summary built here from the single member result is held only by this wrapper.
            this.Results = new MemberStressSummary( result );
            this.mCategoryOverride = null;
        }

        /// <see cref="UIVAResult.OverrideAllCategories( bool )"/>
        public void OverrideAllCategories( string catName )
        {
            // Setting null undoes an earlier override.
            this.mCategoryOverride = catName;
        }
        #endregion // Constructor

        #region Access

        /// <summary>
        /// Data property that exposes the extreme axial forces.</summary>
        [Category( "Stresses" )]
        [Description("Shows the extreme axial stress (fa) in this load case for selected members.")]
        [DisplayName("fa")]
        [reflection.Units( ETUnit.STRESS_UNIT, ETUnitRange.ANY_VALUE )]
        public ResultRange StressFa
        {
            get { return this.Results.Fa; }
        }

        /// <summary>
        /// Data property that exposes the extreme bending stress in the y direction (My).
        /// </summary>
        [Category( "Stresses" )]
        [DisplayName( "fby" )]
        [Description( "Shows the extreme bending stress f = My / Sy_min," +
                      "\r\nin this load case for selected members.")]
        [reflection.Units( ETUnit.STRESS_UNIT, ETUnitRange.ANY_VALUE )]
        public ResultRange StressFby
        {
            get { return this.Results.Fby; }
        }


        /// <summary>
        /// Data property that exposes the extreme bending stress in the z direction (Mz).
        /// </summary>
        [Category( "Stresses" )]
        [DisplayName( "fbz" )]
        [Description( "Shows the extreme bending stress, f = Mz / Sz_min,\r\nin this load case for selected members." )]
        [reflection.Units( ETUnit.STRESS_UNIT, ETUnitRange.ANY_VALUE )]
        public ResultRange StressFbz
        {
            get { return this.Results.Fbz; }
        }


        /// <see cref="UIVAResult.Category"/>
        public override string Category( string propertyName )
        {
            // The override applies to all three stress rows alike; for example, with "Envelope"
            // all of fa, fby and fbz report "Envelope".
            if( this.mCategoryOverride != null )
                return this.mCategoryOverride;

            return base.Category( propertyName );
        }
        #endregion // Access

    }
}
