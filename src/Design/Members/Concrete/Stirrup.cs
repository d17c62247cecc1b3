/*
 * Holds a stirrup's bar size, leg count, yield stress and closed flag. Each With... method builds
 * a changed copy, so one instance can be shared safely. Write stores the four values in a fixed
 * sequence (the size as an int, the legs, Fy as a double, then the flag), and Read must consume
 * them in that same order.
 */
using System.IO;

namespace IXRARIX.Design.Members.Concrete
{
    /// <summary>
    /// Immutable stirrup: bar size, number of legs crossing the shear plane, yield stress and
    /// whether it is closed (as torsion needs).
    /// </summary>
    public class Stirrup
    {
        private readonly RebarSize mSize;
        private readonly int mLegs;
        private readonly double mFy;
        private readonly bool mAreClosed;

        public Stirrup(RebarSize size, int legs, double fy, bool areClosed)
        {
            mSize = size;
            mLegs = legs;
            mFy = fy;
            mAreClosed = areClosed;
        }

        public RebarSize Size => mSize;

        public int Legs => mLegs;

        public double Fy => mFy;

        public bool AreClosed => mAreClosed;

        public Stirrup WithSize(RebarSize size) => new Stirrup(size, mLegs, mFy, mAreClosed);

        public Stirrup WithLegs(int legs) => new Stirrup(mSize, legs, mFy, mAreClosed);

        public Stirrup WithFy(double fy) => new Stirrup(mSize, mLegs, fy, mAreClosed);

        public Stirrup WithClosed(bool areClosed) => new Stirrup(mSize, mLegs, mFy, areClosed);

        public void Write(BinaryWriter stream)
        {
            // The enum is stored by its number, so renumbering RebarSize changes how saved
            // stirrups read back.
            stream.Write((int)mSize);
            stream.Write(mLegs);
            stream.Write(mFy);
            stream.Write(mAreClosed);
        }

        public static Stirrup Read(BinaryReader stream)
            => new Stirrup((RebarSize)stream.ReadInt32(), stream.ReadInt32(), stream.ReadDouble(), stream.ReadBoolean());
    }
}
