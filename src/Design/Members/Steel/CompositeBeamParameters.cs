/*
 * Gathers what a composite steel beam depends on besides the steel: the slab, the deck and the
 * studs. Instances are fixed once built. Each With... method goes through With, which clones the
 * object and sets one field on the copy, so Default and any shared instance stay as they are. The
 * static Write stores a presence flag and then every field in a fixed order. Read reverses this
 * and returns null for a beam saved without parameters.
 */
using System;
using System.Collections.Immutable;
using System.IO;

namespace IXRARIX.Design.Members.Steel
{
    /// <summary>
    /// The slab, deck and studs of a composite beam: how it is built; the slab's thickness above
    /// the steel, f'c and weight; the beam spacing and, for a spandrel, the slab edge distance
    /// (which set the effective width); the deck's direction, rib sizes and weight; the studs.
    /// Immutable; With... returns a copy.
    /// </summary>
    public sealed class CompositeBeamParameters
    {
        /// <summary>
        /// A 5.5 in normal-weight slab of 4 ksi concrete on 2 in deck ribs (6 in wide at 12 in)
        /// across beams 10 ft apart, built unshored, with 3/4 in x 4.5 in studs at 12 in.
        /// </summary>
        public static readonly CompositeBeamParameters Default = new CompositeBeamParameters
        {
            mConstructionType = CompositeConstructionType.UnshoredApproximate,
            mSlabThickness = 5.5,
            mFc = 4.0,
            mConcreteWeight = ConcreteWeight.NormalWeight,
            mBeamSpacing = 120.0,
            mEdgeDistance = 12.0,
            mStuds = new StudParameters(0.75, 4.5, 1, ImmutableList.Create(12.0)),
            mDeckType = MetalDeck.Perpendicular,
            mDeckRibHeight = 2.0,
            mDeckRibWidth = 6.0,
            mDeckRibSpacing = 12.0,
            mDeckWeight = 2.0 / 144000.0
        };

        /// <summary>
        /// The fields are not readonly so With can set one on a fresh clone; only object
        /// initializers on new instances and that clone ever assign them.
        /// </summary>
        private CompositeConstructionType mConstructionType;
        private double mSlabThickness;
        private double mFc;
        private ConcreteWeight mConcreteWeight;
        private double mBeamSpacing;
        /// <summary>
        /// Default does not set it, so it stays false: the default beam is not a spandrel even
        /// though it carries an edge distance.
        /// </summary>
        private bool mIsSpandrel;
        private double mEdgeDistance;
        private StudParameters mStuds;
        private MetalDeck mDeckType;
        private double mDeckRibHeight;
        private double mDeckRibWidth;
        private double mDeckRibSpacing;
        private double mDeckWeight;

        /// <summary>
        /// Private, so instances come only from Default, With and Read.
        /// </summary>
        private CompositeBeamParameters()
        {
        }

        /// <summary>
        /// The library keeps no user preference, so the defaults are the preferred set.
        /// </summary>
        public static CompositeBeamParameters GetPrefered() => Default;

        public CompositeConstructionType ConstructionType => mConstructionType;

        public double SlabThickness => mSlabThickness;

        public double Fc => mFc;

        public ConcreteWeight ConcreteWeight => mConcreteWeight;

        public double BeamSpacing => mBeamSpacing;

        public bool IsSpandrel => mIsSpandrel;

        public double EdgeDistance => mEdgeDistance;

        public StudParameters Studs => mStuds;

        public MetalDeck DeckType => mDeckType;

        public double DeckRibHeight => mDeckRibHeight;

        public double DeckRibWidth => mDeckRibWidth;

        public double DeckRibSpacing => mDeckRibSpacing;

        public double DeckWeight => mDeckWeight;

        public CompositeBeamParameters WithConstructionType(CompositeConstructionType value) => With(c => c.mConstructionType = value);

        public CompositeBeamParameters WithSlabThickness(double value) => With(c => c.mSlabThickness = value);

        public CompositeBeamParameters WithFc(double value) => With(c => c.mFc = value);

        public CompositeBeamParameters WithConcreteWeight(ConcreteWeight value) => With(c => c.mConcreteWeight = value);

        public CompositeBeamParameters WithBeamSpacing(double value) => With(c => c.mBeamSpacing = value);

        public CompositeBeamParameters WithIsSpandrel(bool value) => With(c => c.mIsSpandrel = value);

        public CompositeBeamParameters WithEdgeDistance(double value) => With(c => c.mEdgeDistance = value);

        public CompositeBeamParameters WithStuds(StudParameters value) => With(c => c.mStuds = value);

        public CompositeBeamParameters WithDeckType(MetalDeck value) => With(c => c.mDeckType = value);

        public CompositeBeamParameters WithDeckRibHeight(double value) => With(c => c.mDeckRibHeight = value);

        public CompositeBeamParameters WithDeckRibWidth(double value) => With(c => c.mDeckRibWidth = value);

        public CompositeBeamParameters WithDeckRibSpacing(double value) => With(c => c.mDeckRibSpacing = value);

        public CompositeBeamParameters WithDeckWeight(double value) => With(c => c.mDeckWeight = value);

        /// <summary>
        /// MemberwiseClone copies every field, then the lambda sets one field on the clone before
        /// anyone else sees it. Example: Default.WithFc(5.0) returns a copy with f'c 5 and the rest
        /// of Default, while Default keeps 4.
        /// </summary>
        private CompositeBeamParameters With(Action<CompositeBeamParameters> change)
        {
            var copy = (CompositeBeamParameters)MemberwiseClone();
            change(copy);
            return copy;
        }

        /// <summary>
        /// Writes the parameters, or that there are none (a beam that is not composite).
        /// </summary>
        public static void Write(BinaryWriter stream, CompositeBeamParameters parameters)
        {
            // A leading presence flag lets null (a non-composite beam) cost one byte, and Read
            // returns null when it finds false.
            stream.Write(parameters != null);
            if (parameters == null)
                return;
            // The fields follow in a fixed order that Read repeats; enums are stored as their int
            // values.
            stream.Write((int)parameters.mConstructionType);
            stream.Write(parameters.mSlabThickness);
            stream.Write(parameters.mFc);
            stream.Write((int)parameters.mConcreteWeight);
            stream.Write(parameters.mBeamSpacing);
            stream.Write(parameters.mIsSpandrel);
            stream.Write(parameters.mEdgeDistance);
            // The studs write themselves in the middle of the record, so StudParameters.Read must
            // consume exactly what this emits or every deck value after it reads wrong.
            parameters.mStuds.Write(stream);
            stream.Write((int)parameters.mDeckType);
            stream.Write(parameters.mDeckRibHeight);
            stream.Write(parameters.mDeckRibWidth);
            stream.Write(parameters.mDeckRibSpacing);
            stream.Write(parameters.mDeckWeight);
        }

        public static CompositeBeamParameters Read(BinaryReader stream)
        {
            // A false flag means no parameters were saved.
            if (!stream.ReadBoolean())
                return null;
            // Object initializer assignments run in written order, so the reads happen in the same
            // sequence Write used.
            return new CompositeBeamParameters
            {
                mConstructionType = (CompositeConstructionType)stream.ReadInt32(),
                mSlabThickness = stream.ReadDouble(),
                mFc = stream.ReadDouble(),
                mConcreteWeight = (ConcreteWeight)stream.ReadInt32(),
                mBeamSpacing = stream.ReadDouble(),
                mIsSpandrel = stream.ReadBoolean(),
                mEdgeDistance = stream.ReadDouble(),
                mStuds = StudParameters.Read(stream),
                mDeckType = (MetalDeck)stream.ReadInt32(),
                mDeckRibHeight = stream.ReadDouble(),
                mDeckRibWidth = stream.ReadDouble(),
                mDeckRibSpacing = stream.ReadDouble(),
                mDeckWeight = stream.ReadDouble()
            };
        }
    }
}
