/*
 * Settable counters for canvas work: rectangle add attempts, generated cells, free height deficit.
 */
namespace IXRARIX.VisualAnalysis.Report.Mapper
{
	public interface ICanvasStats
	{
		int RectangleAddAttempts { get; set; }
		int NbrCellsGenerated { get; set; }
		int LowestFreeHeightDeficit { get; set; }
	}
}
