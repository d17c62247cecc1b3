using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using System.IO;
using System.Linq;

namespace IXRARIX.Design.Members.Concrete
{
    /// <summary>
    /// Immutable transverse reinforcement of a beam: one stirrup and its spacing over each third
    /// of the length; a null spacing means no stirrups in that third.
    /// </summary>
    public class ShearReinforcement
    {
        private const int Version = 20180515;

        private readonly Stirrup mStirrup;
        private readonly double?[] mSpacing;

        private ShearReinforcement(Stirrup stirrup, double?[] spacing)
        {
            mStirrup = stirrup;
            mSpacing = spacing;
        }

        /// <summary>
        /// Closed two-leg #3 stirrups of Fy = 60 ksi at 12 in. over the whole length.
        /// </summary>
        public static ShearReinforcement Default { get; } = new ShearReinforcement(new Stirrup(RebarSize.Number3, 2, 60, true), new double?[] { 12, 12, 12 });

        public Stirrup Stirrup => mStirrup;

        public double? Spacing(BeamRegion region) => mSpacing[(int)region];

        public ShearReinforcement WithStirrup(Stirrup stirrup) => new ShearReinforcement(stirrup, mSpacing);

        /// <summary>
        /// The spacing of one third changed; null means no stirrups there.
        /// </summary>
        public ShearReinforcement WithSpacing(BeamRegion region, double? spacing)
        {
            var copy = (double?[])mSpacing.Clone();
            copy[(int)region] = spacing;
            return new ShearReinforcement(mStirrup, copy);
        }

        /// <summary>
        /// Null when the reinforcement can be used, otherwise why not: at least two legs, a
        /// positive yield stress and positive spacings.
        /// </summary>
        public string Error
        {
            get
            {
                if (mStirrup.Legs < 2)
                    return "Stirrups need at least two legs.";
                if (!(mStirrup.Fy > 0))
                    return "The stirrup yield stress must be greater than zero.";
                if (mSpacing.Any(s => s.HasValue && !(s.Value > 0)))
                    return "Stirrup spacings must be greater than zero.";
                return null;
            }
        }

        /// <summary>
        /// "#3, 2 legs, closed".
        /// </summary>
        public string SizeDisplay => Rebar.Name(mStirrup.Size) + ", " + mStirrup.Legs + " legs, " + (mStirrup.AreClosed ? "closed" : "open");

        /// <summary>
        /// "L: 6 in, C: 12 in, R: 6 in", with "None" for a third without stirrups.
        /// </summary>
        public string SpacingDisplay => string.Join(", ", new[] { "L", "C", "R" }.Select((name, i) =>
            name + ": " + (mSpacing[i].HasValue ? Unit.show(ETUnit.LENGTH_SMALL_UNIT, mSpacing[i].Value) : "None")));

        /// <summary>
        /// The stirrup size changed to the nearest size of the metric or the US system.
        /// </summary>
        public ShearReinforcement ToBarSystem(bool metric)
            => new ShearReinforcement(new Stirrup(Rebar.ToSystem(mStirrup.Size, metric), mStirrup.Legs, mStirrup.Fy, mStirrup.AreClosed), mSpacing);

        public void Write(BinaryWriter stream)
        {
            stream.Write(Version);
            mStirrup.Write(stream);
            foreach (double? spacing in mSpacing)
                stream.Write(spacing ?? 0);
            stream.Write(Version);
        }

        /// <summary>
        /// A zero spacing is read back as no stirrups.
        /// </summary>
        public static ShearReinforcement Read(BinaryReader stream)
        {
            int version = ReadFile.CheckVersion(stream, nameof(ShearReinforcement), Version);
            Stirrup stirrup = Stirrup.Read(stream);
            double?[] spacing = Enumerable.Range(0, 3).Select(_ => stream.ReadDouble()).Select(s => s > 0 ? s : (double?)null).ToArray();
            ReadFile.DoubleCheckVersion(stream, version);
            return new ShearReinforcement(stirrup, spacing);
        }
    }
}
