using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Units;
using IXRARIX.VisualAnalysis.Data;
using IXRARIX.Core.Engineering.Results;

// fwd.
using member = IXRARIX.VisualAnalysis.Data.Results.MemberResult;
using Engr = IXRARIX.Core.Engineering;

namespace IXRARIX.VisualAnalysis.Management.ViewModels
{
    /// <summary>
    /// Summarises the MemberDisplacementSummary, MemberForceSummary and
    /// MemberStressSummary data objects, and provides property descriptors for the
    /// PropertyGrid class to use in the Visual Results window.
    /// </summary>
    [DisplayName( "Member Result" )]
    public class UIMemberResult : UIVAResult
    {
        #region Private
        
        /// <summary>
        /// Either the member's name or the literal "envelope" when several results are combined.
        /// </summary>
        private readonly string mName;
        private readonly UIMemberDisplacement mMemberDisplacement;
        private readonly UIMemberForce mMemberForce;
        private readonly UIMemberStress mMemberStress;

        #endregion // Private

        #region Constructor

        /// <summary>
        /// Construct a summary object based on the results of the given MemberResult.
        /// </summary>
        public UIMemberResult( member result )
        {
            // Only this constructor asserts; the summary-based constructor passes its arguments
            // straight to the wrappers, which do their own assertions.
            Debugging.AssertObject( result, "result passed to UIMemberResult" );
            
            // construct a UI wrapper for each result type...
            this.mMemberDisplacement = new UIMemberDisplacement( result );
            // Each wrapper builds its own summary from the same member result.
            this.mMemberForce = new UIMemberForce( result );
            this.mMemberStress = new UIMemberStress( result );

            // ...and cache the name of the result.
            this.mName = result.MemberName;
        }

        /// <summary>
        /// Construct from the data in the given summary objects.
        /// </summary>
        /// <param name="disp">The member displacement summary</param>
        /// <param name="force">The member force summary</param>
        /// <param name="stress">The member stress summary</param>
        /// <param name="name">The name of the member results</param>
        public UIMemberResult( MemberDisplacementSummary disp,
                               MemberForceSummary force,
                               MemberStressSummary stress,
                               string name )
        {
            // construct a UI wrapper for each result type...
            this.mMemberDisplacement = new UIMemberDisplacement( disp );
            // The given summaries are wrapped as they are, so later changes to them show through
            // these wrappers.
            this.mMemberForce = new UIMemberForce( force );
            this.mMemberStress = new UIMemberStress( stress );

            // ...and cache the name of the result.
            this.mName = name;
        }


        /// <summary>
        /// Summarise a collection of member results.
        /// </summary>
        public UIMemberResult( IEnumerable<member> results )
        {
            // create the data objects...
            MemberDisplacementSummary disp = new MemberDisplacementSummary( results );
            // All three summaries are built from the same sequence, so a lazily evaluated sequence
            // is enumerated once per summary and again for the name below.
            MemberForceSummary        force = new MemberForceSummary( results );
            MemberStressSummary       stress = new MemberStressSummary( results );

            // ...and then wrap them in UI wrappers.
            this.mMemberDisplacement = new UIMemberDisplacement( disp );
            this.mMemberForce = new UIMemberForce( force );
            this.mMemberStress = new UIMemberStress( stress );

            // If we're just summarizing a single member result, use its data object to name this result.
            this.mName = results.Count() == 1 ? results.First().MemberName : "envelope";
        }
        #endregion // Constructor

        #region Access

        /// <summary>
        /// The name of this result.</summary>
        [Description( "The data object associated with this result." )]
        [Category( "Selected" )]
        [DisplayName( "Member" )]
        public string MemberName
        {
            get { return this.mName; }
        }


        /// <summary>
        /// The displacement results.</summary>
        public UIMemberDisplacement Displacement
        {
            get { return this.mMemberDisplacement; }
        }


        /// <summary>
        /// The force results.</summary>
        public UIMemberForce Force
        {
            get { return this.mMemberForce; }
        }


        /// <summary>
        /// The stress results.</summary>
        public UIMemberStress Stress
        {
            get { return this.mMemberStress; }
        }
        #endregion // Access
    }
}
