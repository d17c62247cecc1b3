namespace IXRARIX.VisualAnalysis.Report.Mapper
{
	/// <summary>
	/// Counters a mapping pass fills in while it searches for the smallest sprite: how many
	/// candidate sprites it tried and how many of them failed, and the canvas work summed over
	/// all candidates (see <see cref="ICanvasStats"/>). Settable so the mapper can update them as
	/// it runs.
	/// </summary>
	public interface IMapperStats
	{
		int CandidateSpritesGenerated { get; set; }
		int CandidateSpriteFails { get; set; }
		int CanvasRectangleAddAttempts { get; set; }
		int CanvasNbrCellsGenerated { get; set; }
	}
}
