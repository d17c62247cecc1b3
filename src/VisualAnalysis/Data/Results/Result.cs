using IXRARIX.Data;

namespace IXRARIX.VisualAnalysis.Data.Results
{
    /// <summary>
    /// The results of one model object (node, member, plate, cable, spring or area side) in one
    /// result case. Results are computed by the analysis and are not written to project files.
    /// </summary>
    public abstract class Result
    {
        protected Result(BaseData dataObject)
        {
            DataObject = dataObject;
        }

        /// <summary>The model object the result belongs to.</summary>
        public BaseData DataObject { get; }

        /// <summary>True while the model object is selected.</summary>
        public bool IsSelected => DataObject != null && DataObject.IsSelected;

        /// <summary>The result case that holds this result; set when the result is added to it.</summary>
        public ResultCase Case { get; internal set; }

        /// <summary>The graphic that draws this result, if any.</summary>
        public object Visual { get; private set; }

        /// <summary>Remembers the graphic that draws this result.</summary>
        public void SetVisual(object visual)
        {
            Visual = visual;
        }

        /// <summary>The name of the case (or time) the values belong to, for "when" columns.</summary>
        protected string CaseName => Case?.FullName;
    }
}
