using System;
using System.Linq;
using System.IO;
using System.Windows;
using System.Collections.Generic;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;
using IXRARIX.VisualAnalysis.Management;
using IXRARIX.Core.Units;

namespace IXRARIX.VisualAnalysis.Graphics
{
	/// <summary>
	/// A singleton holding three auto-plane categories (X, Y, Z) and one custom category. Only the
	/// custom volumes are saved; the auto planes are rebuilt from the model.
	/// </summary>
	public class CutPlaneManager
	{
		/// <summary>
		/// Creates the both auto and custom cut planes
		/// </summary>
		private CutPlaneManager()
		{
			// Link these names to the names used in the user interface, and also the int as saved in the project file
			// Do not modify them unless you know what you're doing!
			mAutoPlanes = new CutPlaneCategory[3]
			{
				new CutPlaneCategory("X Planes", true),
				new CutPlaneCategory("Y Planes", true),
				new CutPlaneCategory("Z Planes", true)
			};
			mCustomVolumes = new CutPlaneCategory("Your Cut Volumes", false);
		}

		#region Members

		int mNextNumber = 0;
		private readonly CutPlaneCategory[] mAutoPlanes;
		private readonly CutPlaneCategory mCustomVolumes;

		/// <summary>
		/// Used by CutPlane.IsClose for centre and extent matching, in model length units.
		/// </summary>
		static double smLocationTolerance = 2.0;
		static double smSizeTolerance = 24.0;

		#endregion

		#region PublicMethod

		/// <summary>
		/// Singleton instance for this class
		/// </summary>
		public static CutPlaneManager Manager
		{
			get
			{
				if ( mInstance == null )
					mInstance = new CutPlaneManager();
				return mInstance;
			}
		}

		/// <summary>
		/// Called when a project is closed and a new one is opened
		/// </summary>
		public static void ResetInstance()
		{
			// The next access to Manager builds a fresh, empty instance.
			mInstance = null;
		}

		/// <summary>
		/// Gets the automatic cut planes list given a direction
		/// </summary>
		/// <param name="direction">The direction.</param>
		/// <returns>All automatic cut planes</returns>
		public IReadOnlyList<ICutPlane> AutoCutPlanes(Cartesian direction)
		{
			switch ( direction )
			{
				// Any unrecognised direction falls back to the X planes.
				default:
				case Cartesian.X:
					return mAutoPlanes[0].CutPlanes;
				case Cartesian.Y:
					return mAutoPlanes[1].CutPlanes;
				case Cartesian.Z:
					return mAutoPlanes[2].CutPlanes;
			}
		}

		/// <summary>
		/// Generates the automatic cut planes based on the VA.Controller.Project.Model object
		/// </summary>
		public void GenerateAutoCutPlanes()
		{
			Debugging.AssertCondition( VA.Controller.IsProjectOpen, "Project" );

			// Find the extents of the model
			IBox3D boundingBox = VA.Controller.Project.Model.BoundingBox( false );

			// First count the number of nodes and vertices
			List<IPoint3D> points = new List<IPoint3D>();
			points.AddRange( VA.Controller.Project.Model.Nodes );
			points.AddRange( VA.Controller.Project.Model.Vertices );

			if ( !points.Any() )
				return;

			// If there are some nodes, then we determine the allowable number, and then we are allowing 5%, up to 10...
			int requiredN = (int)Math.Floor( 0.05 * points.Count() );
			if ( requiredN > 10 )
				requiredN = 10;
			if ( requiredN < 2 )
				requiredN = 2;

			for ( int i = 0; i < 3; i++ )
			{
				mAutoPlanes[i].SetupAutoGenerate();
				FindAutoCutPlanes( i, boundingBox, requiredN, points );
				mAutoPlanes[i].FinishAutoGenerate();
			}
		}

		/// <summary>
		/// Gets the next number we want to use creating custom cut planes
		/// </summary>
		public int NextCustomNumber
		{
			get
			{
				return mNextNumber;
			}
		}

		/// <summary>
		/// Gets the user's custom cut planes
		/// </summary>
		/// <value>
		/// The custom cut planes.
		/// </value>
		public IReadOnlyList<ICutPlane> CustomCutPlanes
		{
			get
			{
				return mCustomVolumes.CutPlanes;
			}
		}

		/// <summary>
		/// Adds the custom cut plane to the category.
		/// </summary>
		/// <param name="cutPlane">The cut plane to add.</param>
		/// <returns>Error string or null if none</returns>
		public string AddCustomCutPlane(CutPlane cutPlane)
		{
			Debugging.AssertObject( cutPlane, "cutPlane" );
			// The counter is raised even when the add fails, so numbers can be skipped.
			mNextNumber++;
			return mCustomVolumes.AddCutPlane( cutPlane );
		}

		/// <summary>
		/// Modifies the custom cut plane with the template.
		/// </summary>
		/// <param name="original">The original.</param>
		/// <param name="template">The template.</param>
		/// <returns>Error string or null if none</returns>
		public string ModifyCustomCutPlane(ICutPlane original, CutPlane template)
		{
			Debugging.AssertObject( original, "original" );
			Debugging.AssertObject( template, "template" );
			Debugging.CheckCondition( mCustomVolumes.HasCutPlane ( original ) );

			return mCustomVolumes.ModifyCutPlane( (CutPlane)original, template );
		}

		/// <summary>
		/// Removes a custom cut plane
		/// </summary>
		/// <param name="cutPlane">The cut plane to remove.</param>
		/// <returns>Error string or null if none</returns>
		public string RemoveCustomCutPlane(ICutPlane cutPlane)
		{
			Debugging.AssertObject( cutPlane, "cutPlane" );
			return mCustomVolumes.RemoveCutPlane( (CutPlane)cutPlane );
		}

		/// <summary>
		/// Creates a cut from the selected and adds it to the custom cut planes list
		/// You need to call LengthsSet on the cut plane to add bounds
		/// You need to call end Undo so the plane becomes visible in the cutplanes list
		/// </summary>
		/// <returns>New cut plane or null if nothing is cutable</returns>
		public ICutPlane CreateFromSelected()
		{
			Debugging.AssertCondition( VA.Controller.IsProjectOpen, "Project" );
			Box3D b = VA.Controller.Project.Model.BoundingBox( true );

			// We need it to be at least 1 dimension in size so we can cut in it
			// So we find out how many planes it would form already, if it's less than 2 planes, we need to fix this
			int planes = 0;
			// Any dimension of 0.1 or less is padded to 0.1 so the box is never flat. A cut is
			// made only if at least two dimensions were already larger.
			if ( b.Height() > 0.1 )
				planes++;
			else
				b.SetHeight( 0.1 );

			if ( b.Width() > 0.1 )
				planes++;
			else
				b.SetWidth( 0.1 );

			if ( b.Depth() > 0.1 )
				planes++;
			else
				b.SetDepth( 0.1 );

			if ( planes > 1 )
			{
				var newCut = new CutPlane( $"Selected Cut {mNextNumber}", b );

				String result = AddCustomCutPlane( newCut );
				if ( result == null )
					return newCut;
			}

			return null;
		}

		/// <summary>
		/// Returns the index of a specific cut plane, invalidated every time we make a change to the cut planes.
		/// </summary>
		/// <param name="cutPlane">The cut plane.</param>
		/// <returns></returns>
		public int IndexOfCutPlane(ICutPlane cutPlane)
		{
			// 0 would be for nothing selected (exterior) always selected

			int index = 0;
			for ( int i = 0; i < 3; i++ )
			{
				for ( int j = 0; j < mAutoPlanes[i].CutPlanes.Count; j++ )
				{
					index++;
					if ( cutPlane == mAutoPlanes[i].CutPlanes[j] )
						return index;
				}
			}
			for ( int i = 0; i < mCustomVolumes.CutPlanes.Count; i++ )
			{
				index++;
				if ( cutPlane == mCustomVolumes.CutPlanes[i] )
					return index;
			}

			return -1;
		}

		/// <summary>
		/// Finds the cut plane by index
		/// </summary>
		/// <param name="index">The index.</param>
		/// <returns></returns>
		public ICutPlane FindCutPlaneByIndex(int index)
		{
			// The counting here must match IndexOfCutPlane, so that the two methods map the same
			// index to the same plane.
			if ( index > 0 )
			{
				int count = 0;
				for ( int i = 0; i < 3; i++ )
				{
					for ( int j = 0; j < mAutoPlanes[i].CutPlanes.Count; j++ )
					{
						count++;
						if ( count == index )
							return mAutoPlanes[i].CutPlanes[j];
					}
				}
				for ( int i = 0; i < mCustomVolumes.CutPlanes.Count; i++ )
				{
					count++;
					if ( count == index )
						return mCustomVolumes.CutPlanes[i];
				}
			}

			return null;
		}

		/// <summary>
		/// Writes custom cut planes to file.
		/// </summary>
		/// <param name="stream">The stream.</param>
		public void Write( BinaryWriter stream )
		{
			stream.Write( cVersion );
			stream.Write( mNextNumber );

			// Only custom volumes are saved; auto planes are rebuilt after Read.
			stream.Write( mCustomVolumes.CutPlanes.Count );
			foreach ( var v in mCustomVolumes.CutPlanes )
				( (CutPlane)(v) ).Write( stream );

			stream.Write( cVersion );
		}

		/// <summary>
		/// Reads custom cut planes from a file.
		/// </summary>
		/// <param name="stream">The stream.</param>
		public void Read( BinaryReader stream )
		{
			int version = ReadFile.CheckVersion( stream, "CutPlaneManager", cVersion );
			mNextNumber = stream.ReadInt32();

			// Existing custom volumes are cleared so that loading replaces them rather than
			// appending; a plane whose name is a duplicate is silently skipped.
			mCustomVolumes.RemoveAllCutPlanes();
			int total = stream.ReadInt32();
			for ( int i = 0; i < total; i++ )
			{
				CutPlane cutPlane = new CutPlane( stream );
				mCustomVolumes.AddCutPlane( cutPlane );
			}

			ReadFile.DoubleCheckVersion( stream, version );

			// Generate the automatic cut planes from a new file
			GenerateAutoCutPlanes();
		}

		public static double LocationTolerance
		{
			get { return smLocationTolerance; }
		}

		public static double SizeTolerance
		{
			get { return smSizeTolerance; }
		}

		#endregion

		#region Private

		const int cVersion = 20151112;
		private static CutPlaneManager mInstance;

		private void FindAutoCutPlanes(int dir, IBox3D boundingBox, int requiredN, IEnumerable<IPoint3D> points)
		{
			// Start in the min corner
			Point3D curMin = new Point3D( boundingBox.MinimumPoint );

			// The slice spans five times the model in the two other axes, so every point in range
			// along this axis is tested.
			Point3D mCurSize = new Point3D( boundingBox.Width() * 5, boundingBox.Height() * 5, boundingBox.Depth() * 5 );
			double m_thickness = 6.0;

			// Use a big size - 
			Point3D sizes = new Point3D( boundingBox.Sizes() );
			double dimLength = sizes[ dir ];
			// The slice is 6.0 thick unless the axis is longer than 6000; then it is
			// floor(length/1000). For example, 12500 gives 12, which limits the scan to about 1000
			// steps.
			if ( dimLength / 6.0 > 1000 )
			{
				m_thickness = Math.Floor( dimLength / 1000.0 );
			}
			mCurSize[ dir ] = m_thickness;

			Point3D mCurMax = new Point3D( boundingBox.MaximumPoint );

			// Create a box to count how many nodes are in this box
			Box3D countNodeBox = new Box3D( curMin, mCurSize.X, mCurSize.Y, mCurSize.Z );

			// The scan runs one thickness past the maximum so points on the far face are still
			// counted.
			while ( curMin[ dir ] <= mCurMax[ dir ] + m_thickness )
			{
				// Set the info about number of nodes in this "slice"
				int found = 0;
				Point3D avg = new Point3D( Point3D.Origin );

				// Count the points inside this slice
				foreach ( var p in points )
				{
					if ( countNodeBox.Includes( p ) )
					{
						found++;
						// The points are summed; dividing by found gives the mean coordinate along
						// this axis only.
						avg.MoveBy( p );
						// The scan stops at requiredN, so the average uses only the first points
						// found, and a slice yields at most one plane.
						if ( found >= requiredN )
						{
							// It has plenty, so we will take the average of all the found nodes, and create a cut plane there
							Point3D newMin = new Point3D( curMin );
							newMin[ dir ] = avg[ dir ] / found;
							AddAutoCutPlane( dir, newMin, mCurSize );
							break;
						}
					}
				}
				curMin[ dir ] += m_thickness;
				// SetCenter is given the advancing corner, so each slice box is centred on curMin
				// rather than starting there.
				countNodeBox.SetCenter( curMin );
			}

			// Sort the planes according to their position
			mAutoPlanes[ dir ].Sort();
		}

		private void AddAutoCutPlane(int dir, Point3D center, IPoint3D extents)
		{
			mAutoPlanes[ dir ].FindOrAddAutoCutPlane( (Cartesian)dir, center, extents );
		}

		#endregion
	}
}
