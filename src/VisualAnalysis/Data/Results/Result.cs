using IXRARIX.Data;

namespace IXRARIX.VisualAnalysis.Data.Results
{
    /// <summary>
    /// The results of one model object (node, member, plate, cable, spring or area side) in one
    /// result case. Results are computed by the analysis and are not written to project files.
    /// A result is named after its model object and shares that object's selection, so that the
    /// views can treat it like the object it stands for.
    /// </summary>
    public abstract class Result : BaseData
    {
        protected Result(BaseData dataObject)
            : base(dataObject?.Name ?? string.Empty)
        {
            DataObject = dataObject;
        }

        /// <summary>The model object the result belongs to.</summary>
        public BaseData DataObject { get; }

        /// <summary>True while the model object is selected; selecting the result selects the object.</summary>
        public override bool IsSelected
        {
            get => DataObject != null && DataObject.IsSelected;
            set
            {
                if (DataObject != null)
                    DataObject.IsSelected = value;
            }
        }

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
