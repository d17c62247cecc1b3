/*
 * Compares an original and a template VACriteria once, in the constructor, and keeps read-only
 * results: the pipeline stage from which work must rerun, plus flags for vertical direction,
 * member location and connection design changes.
 */
using IXRARIX.Core.Utility;

namespace IXRARIX.VisualAnalysis.Data
{
    public class CriteriaChange : Change
    {
        private readonly PipelineLevel _Level;
        private readonly bool _VerticalDirection;
        private readonly bool _MemberLocation;
        private readonly bool _Connections;

        public CriteriaChange(VACriteria original, VACriteria template)
            : base(ChangeType.Criteria)
        {
            Debugging.AssertObject(original, "original sent to CriteriaChange");
            Debugging.AssertObject(template, "template sent to CriteriaChange");
            //Level is determined by the highest changed model item since
            //the datamodel can only rerun lower then original
            _Level = GetLevel(original, template);

            //mark the other criteria properties
            _VerticalDirection = original.VerticalDirection != template.VerticalDirection;
            // True when either the beam-top-at-nodes or the ignore-offsets setting differs, since
            // both feed one member-location flag.
            _MemberLocation = original.BeamTopAtNodes != template.BeamTopAtNodes ||
                              original.IgnoreOffsets != template.IgnoreOffsets;
            _Connections = original.EnableConnectionDesign != template.EnableConnectionDesign;
        }

        public PipelineLevel Level => _Level;

        public bool VerticalDirection => _VerticalDirection;

        public bool MemberLocation => _MemberLocation;

        public bool ChangedConnections => _Connections;


        /// <summary>
        /// Checks groups in pipeline order and stops at the first mismatch, so a model difference
        /// outranks all others. For example, if the models match and the loads match but the
        /// analysis differs, the result is Loads, because loads and analysis are compared together.
        /// </summary>
        private static PipelineLevel GetLevel(VACriteria a, VACriteria b)
        {
            PipelineLevel level = PipelineLevel.Model;
            if (a.ModelEqual(b))
            {
                level = PipelineLevel.Loads;
                if (a.LoadEqual(b) && a.AnalysisEqual(b))
                {
                    level = PipelineLevel.Design;
                    if (a.DesignEqual(b))
                        level = PipelineLevel.Nothing;
                }
            }
            return level;
        }

        /// <summary>
        /// Nothing means the model, load, analysis and design comparisons all matched.
        /// </summary>
        public enum PipelineLevel
        {
            Model,
            Loads,
            Design,
            Nothing
        }
    }
}
