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
using IXRARIX.FEA;
// fwd.
using node = IXRARIX.VisualAnalysis.Data.Results.NodeResult;
using Engr = IXRARIX.Core.Engineering;
#pragma warning disable CS1591 // Missing XMLdocumentation

namespace IXRARIX.VisualAnalysis.Management.ViewModels
{
    /// <summary>
    /// Summarises the GlobalDisplacementSummary, GlobalRotationSummary and
    /// NodeReactionSummary data objects, and provides property descriptors for the
    /// PropertyGrid class to use in the Visual Results window.
    /// </summary>
    [DisplayName( "Node Result" )]
    public class UINodeResult : UIVAResult
    {
        #region Private
        
        /// <summary>
        /// Node name for one result, "envelope" for several.
        /// </summary>
        private readonly string mName;
        private readonly UIGlobalDisplacement mNodeDisplacement;
        private readonly UIGlobalRotation mNodeRotation;
        private readonly UINodeReaction mNodeReaction;

        #endregion // Private

        #region Constructor

        /// <summary>
        /// Construct a summary object based on the results of the given NodeResult.
        /// </summary>
        /// <param name="result">The analysis results at a given node.</param>
        public UINodeResult( node result, ResultCaseType type )
        {
            // construct a UI wrapper for each result type...
            this.mNodeDisplacement = new UIGlobalDisplacement( new GlobalDisplacementSummary( result ) );
            // Each summary is built from the node result, and the reaction wrapper also takes the
            // case type to drive its visibility.
            this.mNodeRotation = new UIGlobalRotation( new GlobalRotationSummary( result ) );
            this.mNodeReaction = new UINodeReaction( new NodeReactionSummary( result ), type );

            // ...and cache the name of the result.
            this.mName = result.NodeName;
        }

        /// <summary>
        /// Construct from the data in the given summary objects.
        /// </summary>
        public UINodeResult( GlobalDisplacementSummary disp,
                               GlobalRotationSummary rotation,
                               NodeReactionSummary reaction,
                               string name,
                               ResultCaseType type )
        {
            // construct a UI wrapper for each result type...
            this.mNodeDisplacement = new UIGlobalDisplacement( disp );
            // The given summaries are wrapped without copying or null checks.
            this.mNodeRotation = new UIGlobalRotation( rotation );
            this.mNodeReaction = new UINodeReaction( reaction, type );

            // ...and cache the name of the result.
            this.mName = name;
        }


        /// <summary>
        /// Summarise a collection of node results.
        /// </summary>
        public UINodeResult( IEnumerable<node> results, ResultCaseType type )
        {
            // create the data objects...
            var disp = new GlobalDisplacementSummary( results.Select( r => new GlobalDisplacementSummary( r ) ) );
            // Each node is summarised first, then the per-node summaries are combined, unlike the
            // member path, which passes the raw results to the summaries.
            var rotation = new GlobalRotationSummary( results.Select( r => new GlobalRotationSummary( r ) ) );
            // The sequence is enumerated again for each summary and for the name, so a lazy source
            // is evaluated several times.
            var reaction = new NodeReactionSummary( results.Select( r => new NodeReactionSummary( r ) ) );
            
            // ...and then wrap them in UI wrappers.
            this.mNodeDisplacement = new UIGlobalDisplacement( disp );
            this.mNodeRotation = new UIGlobalRotation( rotation );
            this.mNodeReaction = new UINodeReaction( reaction, type );

            // If we're just summarizing a single node result, use its data object to name this result.
            this.mName = results.Count() == 1 ? results.First().NodeName : "envelope";
        }
        #endregion // Constructor

        #region Access

        /// <summary>
        /// The name of this result.</summary>
        [Description( "The data object associated with this result." )]
        [Category( "Selected" )]
        [DisplayName( "Node" )]
        public string NodeName
        {
            get { return this.mName; }
        }


        /// <summary>
        /// The displacement results.</summary>
        public UIGlobalDisplacement Displacement
        {
            get { return this.mNodeDisplacement; }
        }

        /// <summary>
        /// Reaction wrapper whose visibility also depends on the case type given at construction.
        /// </summary>
        public UINodeReaction Reaction
        {
            get { return this.mNodeReaction; }
        }
        /// <summary>
        /// The rotation results.</summary>
        public UIGlobalRotation Rotation
        {
            get { return this.mNodeRotation; }
        }
        #endregion // Access
    }
}
