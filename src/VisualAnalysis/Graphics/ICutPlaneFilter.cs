/*
 * A visibility filter over a read-only list of cut planes that tests single points, point lists
 * and data objects, with an IgnoreAll flag.
 */
using IXRARIX.Core.Interfaces;
using IXRARIX.Data;
using System.Collections.Generic;

namespace IXRARIX.VisualAnalysis.Graphics
{
	public interface ICutPlaneFilter
	{
		bool IsPointVisible(IPoint3D _n);
		bool IsVisible(IBaseData data);
		bool ArePointsVisible(IReadOnlyList<IPoint3D> nodes);
		bool IsIncluded(ICutPlane cutPlane);

		bool IgnoreAll { get; }

		IReadOnlyList<ICutPlane> CutPlanes { get; }
	}
}
