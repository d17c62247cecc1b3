using IXRARIX.Core.Interfaces;
using IXRARIX.Data;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace IXRARIX.VisualAnalysis.Graphics {

    /// <summary>
    /// Filters data according to a set of cut planes
    /// </summary>
    public class CutPlaneFilter : ICutPlaneFilter {

        //====================================================================================
        // Private Fields
        private List<ICutPlane> mCutPlanes;
        /// <summary>
        /// When true, every visibility check passes regardless of the cut planes; a new filter
        /// starts this way so an empty filter hides nothing.
        /// </summary>
        private bool mIgnoreAll;

        //====================================================================================
        // Constructors

        /// <summary>
        /// Default constructor
        /// </summary>
        public CutPlaneFilter() {
            mCutPlanes = new List<ICutPlane>();

            mIgnoreAll = true;
        }

        /// <summary>
        /// Copy constructor
        /// </summary>
        /// <param name="cutPlaneSet">Filter to be copied</param>
        public CutPlaneFilter( ICutPlaneFilter cutPlaneSet ) {
            mCutPlanes = new List<ICutPlane>();
            mIgnoreAll = true;

            // Both fields are initialised first because Copy clears and appends to the list rather
            // than replacing it.
            Copy( cutPlaneSet );
        }

        /// <summary>
        /// Copies the cut plane set filter
        /// </summary>
        /// <param name="cutPlaneSet">Filter to be copied</param>
        public void Copy( ICutPlaneFilter cutPlaneSet ) {

            mCutPlanes.Clear();
            foreach ( ICutPlane c in cutPlaneSet.CutPlanes ) {
                // Each plane is cloned so later edits to the source filter's planes do not change
                // this copy.
                mCutPlanes.Add( c.Clone() );
            }
            mIgnoreAll = cutPlaneSet.IgnoreAll;
        }
        #region ICutPlaneFilter

        /// <summary>
        /// Gets the list of cut planes
        /// </summary>
        public IReadOnlyList<ICutPlane> CutPlanes { get { return mCutPlanes; } }

        /// <summary>
        /// Determines whether a point need to be selected for visualization or not.
        /// </summary>
        /// <param name="_n">The node.</param>
        /// <returns>
        /// <c>true</c> if visible; otherwise, <c>false</c>.
        /// </returns>
        public bool IsPointVisible( IPoint3D _n ) {
            // A point is visible if any one non-null plane shows it, so planes combine as a union.
            if ( mIgnoreAll || mCutPlanes.Count == 0 ) return true;

            //------------------------------------------
            // It's filtered, so need a little more work
            foreach ( ICutPlane cp in mCutPlanes ) {
                if ( cp != null && cp.IsPointVisible( _n ) ) return true;
            }

            return false;
        }

        /// <summary>
        /// Determines whether the specified data is visible.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <returns>
        /// <c>true</c> if visible; otherwise, <c>false</c>.
        /// </returns>
        public bool IsVisible( IBaseData data ) {
            // Same union rule as for points: one plane showing the data is enough.
            if ( mIgnoreAll || mCutPlanes.Count == 0 ) return true;

            //------------------------------------------
            // It's filtered, so need a little more work
            foreach ( ICutPlane cp in mCutPlanes ) {
                if ( cp != null && cp.IsVisible( data ) ) return true;
            }

            return false;
        }

        /// <summary>
        /// Determines whether the specified data is visible.
        /// </summary>
        /// <param name="nodes">The list of nodes.</param>
        /// <returns>
        /// <c>true</c> if visible; otherwise, <c>false</c>.
        /// </returns>
        public bool ArePointsVisible( IReadOnlyList<IPoint3D> nodes ) {
            // Same union rule as the single-point checks: the list is visible if any one non-null
            // plane accepts all its points.
            if ( mIgnoreAll || mCutPlanes.Count == 0 ) return true;

            foreach ( ICutPlane cp in mCutPlanes ) {
                if ( cp != null && nodes.All( n => cp.IsPointVisible( n ) ) ) return true;
            }

            return false;
        }

        /// <summary>
        /// Adds a cut plane to this comparison
        /// </summary>
        /// <param name="cutPlane">New cut plane</param>
        /// <returns>True if addition was successful</returns>
        public bool Add( ICutPlane cutPlane ) {
            if ( cutPlane != null ) {
                // Duplicates are detected with Contains, not by name, so a different instance with
                // the same name can still be added.
                if ( mCutPlanes.Contains( cutPlane ) ) return false;

                mCutPlanes.Add( cutPlane );
                // Adding a plane switches filtering on even if IgnoreAll had been set.
                mIgnoreAll = false;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Removes a cutPlane from this comparison
        /// </summary>
        /// <param name="cutPlane">cutPlane to remove</param>
        /// <returns>True if remove was successful</returns>
        public bool Remove( ICutPlane cutPlane ) {
            if ( cutPlane != null ) {
                // Removal matches by name, so every plane sharing that name is removed, and it
                // returns true even when nothing matched.
                mCutPlanes.RemoveAll( l => l.Name == cutPlane.Name );
                
                if ( !mCutPlanes.Any() ) {
                    // Once the list is empty the filter goes back to showing everything.
                    mIgnoreAll = true;
                }

                return true;
            }
            return false;
        }

        /// <summary>
        /// Removes all cutPlanes from the current comparison
        /// </summary>
        public void Clear() {
            mCutPlanes.Clear();
            mIgnoreAll = true;
        }

        /// <summary>
        /// Returns true if the cutPlane is in the current comparison
        /// </summary>
        /// <param name="cutPlane">cutPlane to check</param>
        /// <returns>True if cutPlane is in comparison</returns>
        public bool IsIncluded( ICutPlane cutPlane ) {
            // Matching is by name; a null argument throws rather than returning false.
            return mCutPlanes.Exists( l => l.Name == cutPlane.Name );
        }

        /// <summary>
        /// Set whether all data should be ignored for this comparison
        /// </summary>
        public bool IgnoreAll {
            get { return mIgnoreAll; }
            set { mIgnoreAll = value; }
        }

        #endregion

        #region IDataSerializable

        /// <summary>
        /// Export this object's data to a binary output stream.
        /// </summary>
        /// <param name="stream">Stream to which data will be exported</param>
        /// <param name="manager">Cut plane manager</param>
        public void Write( BinaryWriter stream, CutPlaneManager manager ) {

            // Write beginning file marker and version number
            stream.Write( CutPlaneFilter.FILE_WRITE_VERSION );

            // Write the number of cut planes, then the indices of the cut planes
            stream.Write( mCutPlanes.Count );
            foreach ( ICutPlane cp in mCutPlanes ) {
                // Planes are stored as indices into the manager, so loading needs a manager
                // holding the same planes in the same order.
                stream.Write( manager.IndexOfCutPlane( cp ) );
            }

            // Write ignore all
            if ( mCutPlanes.Count == 0 ) {
                // An empty filter always records IgnoreAll as true, so on reload it shows
                // everything.
                stream.Write( true );
            } else {
                stream.Write( mIgnoreAll );
            }

            // Write ending file marker and version number
            stream.Write( CutPlaneFilter.FILE_WRITE_VERSION );
        }

        /// <summary>
        /// Import this object's data from a binary input stream.
        /// </summary>
        /// <param name="stream">Stream from which data will be imported</param>
        /// <param name="manager">Cut plane manager</param>
        public void Read( BinaryReader stream, CutPlaneManager manager ) {
            mCutPlanes.Clear();

            // Beginning marker and version #
            int version = ReadFile.CheckVersion( stream, "CutPlaneManager", CutPlaneFilter.FILE_WRITE_VERSION );

            // Read the number of cut planes, then read the cut planes
            int count = stream.ReadInt32();
            // Indices the manager no longer knows are skipped, so a loaded filter can hold fewer
            // planes than the stored count.
            for ( int i = 1; i <= count; i++ ) {
                int index = stream.ReadInt32();
                ICutPlane cp = manager.FindCutPlaneByIndex( index );
                if ( cp != null )
                    mCutPlanes.Add( cp );
            }

            // Read ignore all
            mIgnoreAll = stream.ReadBoolean();

            // Ending marker and version #
            ReadFile.DoubleCheckVersion( stream, version );
        }

        #endregion

        /// <summary>
        /// Written both before and after the data so a read can confirm it consumed exactly what
        /// was written.
        /// </summary>
        private const int FILE_WRITE_VERSION = 20151112;

    }

}
