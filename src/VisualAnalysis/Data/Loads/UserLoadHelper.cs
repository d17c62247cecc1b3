using System.IO;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;
using IXRARIX.Data.Load;
using IXRARIX.Data.Load.ASCE7;
using ASCE7UserLoad = IXRARIX.Data.Load.ASCE7.UserLoad;

namespace IXRARIX.VisualAnalysis.Data.Loads
{
    /// <summary>
    /// How a load takes its magnitude from the user-load library: the library load (a pressure),
    /// the tributary width and height it acts over, and whether the sign is reversed. Immutable;
    /// the With methods return changed copies.
    /// </summary>
    public class UserLoadHelper
    {
        private const int mVersion = 20240601;

        private readonly ASCE7UserLoad mUserLoad;
        private readonly double mWidth;
        private readonly double mHeight;
        private readonly bool mReverse;

        public UserLoadHelper(ASCE7UserLoad userLoad, double width, double height, bool reverseSign)
        {
            mUserLoad = userLoad ?? ASCE7UserLoad.None;
            mWidth = width;
            mHeight = height;
            mReverse = reverseSign;
        }

        /// <summary>
        /// The helper of a load that is not a user load.
        /// </summary>
        public static UserLoadHelper DummyHelper { get; } = new UserLoadHelper(ASCE7UserLoad.None, 0.0, 0.0, false);

        public ASCE7UserLoad UserLoad => mUserLoad;

        /// <summary>
        /// The library name of the user load.
        /// </summary>
        public string Name => mUserLoad.Name;

        /// <summary>
        /// The library pressure, in internal units.
        /// </summary>
        public double PressureMagnitude => mUserLoad.Magnitude;

        public double Width => mWidth;

        public double Height => mHeight;

        public bool ReverseSign => mReverse;

        /// <summary>
        /// Whether the helper holds the "no user load" entry.
        /// </summary>
        public bool IsNone => mUserLoad.IsNone;

        /// <summary>
        /// The pressure with its sign: negative when reversed.
        /// </summary>
        public double SignedPressure => mReverse ? -PressureMagnitude : PressureMagnitude;

        public UserLoadHelper WithUserLoad(ASCE7UserLoad load) => new UserLoadHelper(load, mWidth, mHeight, mReverse);

        public UserLoadHelper WithWidth(double width) => new UserLoadHelper(mUserLoad, width, mHeight, mReverse);

        public UserLoadHelper WithHeight(double height) => new UserLoadHelper(mUserLoad, mWidth, height, mReverse);

        public UserLoadHelper WithReverse(bool reverse) => new UserLoadHelper(mUserLoad, mWidth, mHeight, reverse);

        /// <summary>
        /// Same library load (name, source and pressure), sizes and sign.
        /// </summary>
        public bool IsSame(UserLoadHelper other)
        {
            return other != null && other.Name == Name && other.mUserLoad.Source == mUserLoad.Source
                && DoubleUtility.Equals(other.PressureMagnitude, PressureMagnitude)
                && DoubleUtility.Equals(other.mWidth, mWidth) && DoubleUtility.Equals(other.mHeight, mHeight)
                && other.mReverse == mReverse;
        }

        public void Write(BinaryWriter stream)
        {
            stream.Write(mVersion);
            stream.Write(mUserLoad.Name);
            stream.Write((short)mUserLoad.Source);
            stream.Write(mUserLoad.Magnitude);
            stream.Write(mWidth);
            stream.Write(mHeight);
            stream.Write(mReverse);
            stream.Write(mVersion);
        }

        /// <summary>
        /// Reads a helper. The "none" entry reads back as the shared dummy helper; other loads are
        /// rebuilt from the name, source and pressure kept in the file.
        /// </summary>
        public static UserLoadHelper Read(BinaryReader stream)
        {
            int version = ReadFile.CheckVersion(stream, "UserLoadHelper", mVersion);
            string name = stream.ReadString();
            var source = (LoadSource)stream.ReadInt16();
            double pressure = stream.ReadDouble();
            double width = stream.ReadDouble();
            double height = stream.ReadDouble();
            bool reverse = stream.ReadBoolean();
            ReadFile.DoubleCheckVersion(stream, version);

            if (name == UserLoadExtensions.NoneName && width == 0.0 && height == 0.0 && !reverse)
                return DummyHelper;
            var load = name == UserLoadExtensions.NoneName ? ASCE7UserLoad.None : UserLoadExtensions.Make(name, source, pressure);
            return new UserLoadHelper(load, width, height, reverse);
        }
    }
}
