using IXRARIX.Core.Interfaces;
using IXRARIX.Design.Results;

namespace IXRARIX.Design.Plates.Results
{
    /// <summary>
    /// Where on a plate a check is governed: the result location (a corner or the centre) and
    /// the result case whose moments there needed the most steel.
    /// </summary>
    public sealed class CheckPoint
    {
        private readonly IPoint3D mLocation;
        private readonly ICheckCase mResult;

        public CheckPoint(IPoint3D location, ICheckCase result)
        {
            mLocation = location;
            mResult = result;
        }

        /// <summary>
        /// The point of the plate (global coordinates) whose result governs.
        /// </summary>
        public IPoint3D Location => mLocation;

        /// <summary>
        /// The result case the check was made with.
        /// </summary>
        public ICheckCase Result => mResult;
    }
}
