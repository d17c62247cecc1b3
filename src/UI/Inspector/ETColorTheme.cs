namespace IXRARIX.UI.Inspector
{
    /// <summary>
    /// The colour schemes a property grid can be drawn with.
    /// </summary>
    public enum ETColorTheme
    {
        /// <summary>
        /// The system's own colours.
        /// </summary>
        Default,

        /// <summary>
        /// The colours of the analysis program: tinted category headers.
        /// </summary>
        VATheme
    }
}
