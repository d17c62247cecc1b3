using IXRARIX.Core.ShapeCalculator;
using IXRARIX.Core.Utility;
using SharpDX;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IXRARIX.Design.Members.Concrete.Column
{
    /// <summary>
    /// A rectangular or round concrete column section with its reinforcement. Bar locations are
    /// measured from the section's center: Y along the depth and Z along the width.
    /// </summary>
    public class ConcreteColumnShape
    {
        private readonly double mDepth;
        private readonly double mWidth;
        private readonly bool mIsRectangleShape;
        private readonly double mCover;
        private readonly IColumnReinforcement mReinforcement;
        private readonly SimpleProperties mProperties;

        /// <summary>
        /// From the section's dimensions (a round section has its diameter as depth and width),
        /// the clear cover to the confining bars, the reinforcement and the section's properties.
        /// </summary>
        public ConcreteColumnShape(double depth, double width, bool isRectangleShape, double cover, IColumnReinforcement reinforcement, SimpleProperties properties)
        {
            Debugging.AssertObject(reinforcement, "reinforcement sent to ConcreteColumnShape");
            Debugging.AssertObject(properties, "properties sent to ConcreteColumnShape");

            mDepth = depth;
            mWidth = width;
            mIsRectangleShape = isRectangleShape;
            mCover = cover;
            mReinforcement = reinforcement;
            mProperties = properties;
        }

        public double Depth => mDepth;

        public double Width => mWidth;

        public bool IsRectangleShape => mIsRectangleShape;

        public double Cover => mCover;

        public IColumnReinforcement Reinforcement => mReinforcement;

        /// <summary>
        /// The gross section's properties (area, moments of inertia...).
        /// </summary>
        public SimpleProperties Properties => mProperties;

        /// <summary>
        /// From a face to the centers of the bars along it: cover, confining bar, half a bar.
        /// </summary>
        private double BarInset => mCover + Rebar.RebarDiameter(mReinforcement.ConfinementSize) + .5 * Rebar.RebarDiameter(mReinforcement.BarSize);

        /// <summary>
        /// Center-to-center spacings of neighbouring bars: along the z-faces and along the
        /// y-faces of a rectangular pattern, or the chord between bars around a round one.
        /// </summary>
        private IEnumerable<double> BarSpacings()
        {
            if (mReinforcement is RectangularPattern rect)
            {
                yield return (mDepth - 2 * BarInset) / (rect.ZIntermediateCount + 1);
                yield return (mWidth - 2 * BarInset) / (rect.YIntermediateCount + 1);
            }
            else
            {
                yield return (Math.Min(mDepth, mWidth) - 2 * BarInset) * Math.Sin(Math.PI / mReinforcement.TotalBarCount);
            }
        }

        public double SmallestBarSpacing() => BarSpacings().Min();

        public double LargestBarSpacing() => BarSpacings().Max();

        /// <summary>
        /// The bar centers (X = 0). A round pattern puts circleCountOverride bars, when given,
        /// evenly around its circle instead of its own count, starting on the +Z axis.
        /// </summary>
        public IEnumerable<Vector3> BarLocations(int? circleCountOverride)
        {
            double inset = BarInset;
            if (mReinforcement is RectangularPattern rect)
            {
                double y = .5 * mDepth - inset;
                double z = .5 * mWidth - inset;
                // the z-faces, corners included, then the intermediate bars of the y-faces
                for (int i = 0; i <= rect.ZIntermediateCount + 1; i++)
                {
                    double yi = -y + 2 * y * i / (rect.ZIntermediateCount + 1);
                    yield return new Vector3(0, (float)yi, (float)-z);
                    yield return new Vector3(0, (float)yi, (float)z);
                }
                for (int i = 1; i <= rect.YIntermediateCount; i++)
                {
                    double zi = -z + 2 * z * i / (rect.YIntermediateCount + 1);
                    yield return new Vector3(0, (float)-y, (float)zi);
                    yield return new Vector3(0, (float)y, (float)zi);
                }
            }
            else
            {
                double radius = .5 * Math.Min(mDepth, mWidth) - inset;
                int count = circleCountOverride ?? mReinforcement.TotalBarCount;
                for (int i = 0; i < count; i++)
                {
                    double angle = 2 * Math.PI * i / count;
                    yield return new Vector3(0, (float)(radius * Math.Sin(angle)), (float)(radius * Math.Cos(angle)));
                }
            }
        }
    }
}
