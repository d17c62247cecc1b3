namespace IXRARIX.VisualAnalysis.Data.Structure
{
    /// <summary>
    /// The settings of a DXF export, asked of the user: which objects go out (nodes as points,
    /// members as lines, plates as solids), on which layers, and at what scale.
    /// </summary>
    public interface IDXFExportControl
    {
        /// <summary>
        /// Tells the control how many nodes, members and plates the model has, in all and
        /// selected, before <see cref="CollectInput"/>.
        /// </summary>
        void SetInitialCounts(int nodes, int members, int plates, int selNodes, int selMembers, int selPlates);

        /// <summary>
        /// Asks the user for the settings; false if they cancelled.
        /// </summary>
        bool CollectInput();

        /// <summary>True to export only the selected objects.</summary>
        bool UseSelectedItems { get; }

        bool ExportNodes { get; }
        bool ExportMembers { get; }
        bool ExportPlates { get; }

        string NodeLayer { get; }
        string MemberLayer { get; }
        string PlateLayer { get; }

        /// <summary>
        /// The model length (inches) of one unit of the file's coordinates: model lengths are
        /// divided by it.
        /// </summary>
        double UnitFactor { get; }

        /// <summary>
        /// True to write the model's Y as the file's Z and the model's Z as the file's Y.
        /// </summary>
        bool SwapYandZ { get; }
    }
}
