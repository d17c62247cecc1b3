namespace IXRARIX.VisualAnalysis
{
    public partial class VAPlateResultGraphFilter
    {
        /// <summary>
        /// The start or end point of the line along which plate results are graphed, edited like a node location.
        /// </summary>
        public partial class UIResultLineLocation
        {
            /// <param name="location">The point edited.</param>
            /// <param name="isStart">True for the line's start point, false for its end point (names the categories
            /// and the descriptions).</param>
            public UIResultLineLocation(ResultLocation location, bool isStart)
                : base(location, isStart ? "Start point" : "End point")
            {
                mIsStart = isStart;
            }
        }
    }
}
