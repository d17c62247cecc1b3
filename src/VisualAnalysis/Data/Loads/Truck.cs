using System.Collections.Generic;
using System.IO;
using System.Linq;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;

namespace IXRARIX.VisualAnalysis.Data.Loads
{
    /// <summary>
    /// A vehicle for moving-load cases: axle loads at offsets from the first axle, and a lane
    /// load per length that acts along the loaded length. Immutable; the With, Add and Remove
    /// methods return changed copies.
    /// </summary>
    public class Truck
    {
        private const int mVersion = 20240601;

        private readonly string mName;
        private readonly FEATruck.ETTruck mType;
        private readonly double mLaneLoad;
        private readonly IReadOnlyList<FEAAxleLoad> mAxles;

        public Truck(string name, FEATruck.ETTruck type, double laneLoad, List<FEAAxleLoad> axles)
        {
            mName = name;
            mType = type;
            mLaneLoad = laneLoad;
            mAxles = (axles ?? new List<FEAAxleLoad>()).OrderBy(a => a.Offset).ToList();
        }

        public Truck(BinaryReader stream)
        {
            int version = ReadFile.CheckVersion(stream, "Truck", mVersion);
            mName = stream.ReadString();
            mType = (FEATruck.ETTruck)stream.ReadInt32();
            mLaneLoad = stream.ReadDouble();
            var axles = new List<FEAAxleLoad>();
            for (int i = stream.ReadInt32(); i > 0; --i)
                axles.Add(new FEAAxleLoad(stream.ReadDouble(), stream.ReadDouble()));
            mAxles = axles;
            ReadFile.DoubleCheckVersion(stream, version);
        }

        public void Write(BinaryWriter stream)
        {
            stream.Write(mVersion);
            stream.Write(mName);
            stream.Write((int)mType);
            stream.Write(mLaneLoad);
            stream.Write(mAxles.Count);
            foreach (var a in mAxles)
            {
                stream.Write(a.Magnitude);
                stream.Write(a.Offset);
            }
            stream.Write(mVersion);
        }

        public string Name => mName;

        public FEATruck.ETTruck Type => mType;

        /// <summary>
        /// The lane load, per length.
        /// </summary>
        public double LaneLoad => mLaneLoad;

        /// <summary>
        /// The axles, ordered by offset.
        /// </summary>
        public IReadOnlyList<FEAAxleLoad> AxleLoads => mAxles;

        public int AxleCount => mAxles.Count;

        /// <summary>
        /// The distance from the first axle to the last.
        /// </summary>
        public double AxleLoadLength => mAxles.Count == 0 ? 0.0 : mAxles[mAxles.Count - 1].Offset - mAxles[0].Offset;

        public Truck WithName(string name) => new Truck(name, mType, mLaneLoad, mAxles.ToList());

        public Truck WithLaneLoad(double laneLoad) => new Truck(mName, mType, laneLoad, mAxles.ToList());

        public Truck AddAxle(double magnitude, double offset)
        {
            var axles = mAxles.ToList();
            axles.Add(new FEAAxleLoad(magnitude, offset));
            return new Truck(mName, FEATruck.ETTruck.GENERAL_TRUCK, mLaneLoad, axles);
        }

        public Truck RemoveAxle(int index)
        {
            var axles = mAxles.ToList();
            axles.RemoveAt(index);
            return new Truck(mName, FEATruck.ETTruck.GENERAL_TRUCK, mLaneLoad, axles);
        }

        /// <summary>
        /// The same lane load and axles (the name may differ).
        /// </summary>
        public bool IsSameTruck(Truck other)
        {
            return other != null && DoubleUtility.Equals(other.mLaneLoad, mLaneLoad) && other.mAxles.Count == mAxles.Count
                && mAxles.Zip(other.mAxles, (a, b) => DoubleUtility.Equals(a.Magnitude, b.Magnitude) && DoubleUtility.Equals(a.Offset, b.Offset)).All(s => s);
        }

        public override string ToString() => mName;
    }
}
