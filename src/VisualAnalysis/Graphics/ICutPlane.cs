/*
 * A named cut plane with an oriented box that tests whether points and data objects are visible,
 * and can clone itself.
 */
using System.Windows.Media.Media3D;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Data;

namespace IXRARIX.VisualAnalysis.Graphics
{
	public interface ICutPlane
	{
		string Name { get; }

		bool IsPointVisible(IPoint3D point);

		bool IsVisible(IBaseData data);

		IOrientedBox Box { get; }

		void UpdateName();

		ICutPlane Clone();
	}
}
