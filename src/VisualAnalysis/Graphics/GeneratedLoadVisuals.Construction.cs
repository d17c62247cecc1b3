using System.Threading;

namespace IXRARIX.VisualAnalysis.Graphics
{
	public partial class GeneratedLoadVisuals
	{
		/// <summary>
		/// The visual of the loads generated for the named service case. It has no data object of
		/// its own (it finds its case by name when drawing) and belongs to the thread that makes it,
		/// which alone may draw or delete its loads.
		/// </summary>
		public GeneratedLoadVisuals(string serviceCaseName) : base(null, VisualObjectType.MODEL_OBJECT, null)
		{
			mServiceCaseName = serviceCaseName;
			mHomeID = Thread.CurrentThread.ManagedThreadId;
		}
	}
}
