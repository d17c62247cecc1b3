namespace IXRARIX.Data.Load.Building_Codes.ASCE7
{
    /// <summary>
    /// An immutable part of the ASCE 7 input, edited through a builder.
    /// </summary>
    public interface IASCE7Data
    {
        /// <summary>
        /// Null when the data can be used, otherwise the first problem found.
        /// </summary>
        string IsValid();

        /// <summary>
        /// A builder holding a copy of the data, for the property grid and the reports.
        /// </summary>
        UIObject ToBuilder();
    }
}
