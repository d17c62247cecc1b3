using System;
using System.IO;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Data.Load;
using IXRARIX.VisualAnalysis.Data.Structure;

namespace IXRARIX.VisualAnalysis.Data.Loads
{
    /// <summary>
    /// A load along a member: a point load, a uniform or linearly varying distributed load, a
    /// temperature change or gradient, or the ASCE 7 (Chapter 10) ice weight and wind on ice.
    /// Offsets are distances from the member's start; a full-length load runs from end to end.
    /// Internal units: kips and inches (pressures in ksi, the ice density in kip/in³).
    /// </summary>
    public class MemberLoad : Load
    {
        /// <summary>
        /// The density of glaze ice, 56 pcf (ASCE 7-16 10.4.1), in kip/in³.
        /// </summary>
        private const double mIceDensity = 56.0 / 1000.0 / 1728.0;

        /// <summary>
        /// Cf of an ice-covered round shape (ASCE 7-16 Table 29.4-1, round, D·√qz above 2.5).
        /// </summary>
        private const double mIceCf = 1.2;

        private Member mMember;
        private MemberLoadType mLoadType = MemberLoadType.Uniform;
        private MemberLoadDirection mDirection = MemberLoadDirection.ForceGlobalY;
        private double mStartMagnitude;
        private double mEndMagnitude;
        private double mStartOffset;
        private double mEndOffset;
        private bool mIsFullLength = true;
        private bool mIsProjected;
        private double mIceThickness;
        private bool mUseASCE7IceWind = true;
        private bool mReverseASCE7WindDirection;
        private bool mOverrideCf;
        private double mOverrideCfValue = mIceCf;
        private double mWindPressureOverride;

        public MemberLoad()
        {
        }

        public MemberLoad(Member member)
        {
            mMember = member;
        }

        /// <summary>
        /// A copy with the same ID, case, member and values.
        /// </summary>
        public MemberLoad(MemberLoad other)
            : base(other)
        {
            mMember = other.mMember;
            CopyValues(other);
        }

        /// <summary>
        /// A copy of the load's values on another member (a new load, ID 0).
        /// </summary>
        public MemberLoad(MemberLoad other, Member member)
            : this(other)
        {
            mMember = member;
            ID = 0;
        }

        private void CopyValues(MemberLoad other)
        {
            mLoadType = other.mLoadType;
            mDirection = other.mDirection;
            mStartMagnitude = other.mStartMagnitude;
            mEndMagnitude = other.mEndMagnitude;
            mStartOffset = other.mStartOffset;
            mEndOffset = other.mEndOffset;
            mIsFullLength = other.mIsFullLength;
            mIsProjected = other.mIsProjected;
            mIceThickness = other.mIceThickness;
            mUseASCE7IceWind = other.mUseASCE7IceWind;
            mReverseASCE7WindDirection = other.mReverseASCE7WindDirection;
            mOverrideCf = other.mOverrideCf;
            mOverrideCfValue = other.mOverrideCfValue;
            mWindPressureOverride = other.mWindPressureOverride;
        }

        public Member Member
        {
            get => mMember;
            set => mMember = value;
        }

        public string MemberName => mMember?.Name;

        public MemberLoadType LoadType
        {
            get => mLoadType;
            set => mLoadType = value;
        }

        public MemberLoadDirection Direction
        {
            get => mDirection;
            set => mDirection = value;
        }

        public double StartMagnitude
        {
            get => mStartMagnitude;
            set => mStartMagnitude = value;
        }

        /// <summary>
        /// The magnitude at the end offset; a uniform load keeps it equal to the start magnitude.
        /// </summary>
        public double EndMagnitude
        {
            get => mLoadType == MemberLoadType.Linear ? mEndMagnitude : mStartMagnitude;
            set => mEndMagnitude = value;
        }

        public double StartOffset
        {
            get => mIsFullLength && mLoadType != MemberLoadType.SinglePoint ? 0.0 : mStartOffset;
            set => mStartOffset = value;
        }

        public double EndOffset
        {
            get => mIsFullLength && mLoadType != MemberLoadType.SinglePoint && mMember != null ? mMember.Length : mEndOffset;
            set => mEndOffset = value;
        }

        /// <summary>
        /// A distributed load that runs the member's whole length.
        /// </summary>
        public bool IsFullLength
        {
            get => mIsFullLength;
            set => mIsFullLength = value;
        }

        /// <summary>
        /// A global load given per projected length (normal to its direction) instead of per
        /// member length.
        /// </summary>
        public bool IsProjected
        {
            get => mIsProjected;
            set => mIsProjected = value;
        }

        /// <summary>
        /// A moment (or torsion) load rather than a force.
        /// </summary>
        public bool IsMoment => mDirection == MemberLoadDirection.MomentGlobalX || mDirection == MemberLoadDirection.MomentGlobalY
            || mDirection == MemberLoadDirection.MomentGlobalZ || mDirection == MemberLoadDirection.MomentLocalY
            || mDirection == MemberLoadDirection.MomentLocalZ || mDirection == MemberLoadDirection.Torsion;

        /// <summary>
        /// The unit of the magnitudes, from the load type and direction.
        /// </summary>
        public ETUnit Unit
        {
            get
            {
                switch (mLoadType)
                {
                    case MemberLoadType.TempChange:
                        return ETUnit.TEMPERATURE_UNIT;
                    case MemberLoadType.TempGradient:
                        return ETUnit.TEMPERATURE_GRADIENT_UNIT;
                    case MemberLoadType.SinglePoint:
                        return IsMoment ? ETUnit.MOMENT_UNIT : ETUnit.FORCE_UNIT;
                    default:
                        return IsMoment ? ETUnit.LINEAR_MOMENT_UNIT : ETUnit.LINEAR_FORCE_UNIT;
                }
            }
        }

        /// <summary>
        /// The nominal ice thickness (ASCE 7 Figure 10.4-2) for ice weight and wind on ice.
        /// </summary>
        public double IceThickness
        {
            get => mIceThickness;
            set => mIceThickness = value;
        }

        /// <summary>
        /// Whether the design ice thickness and wind pressure follow ASCE 7 (otherwise the
        /// nominal ice thickness and the override pressure are used as they are).
        /// </summary>
        public bool UseASCE7IceWind
        {
            get => mUseASCE7IceWind;
            set => mUseASCE7IceWind = value;
        }

        /// <summary>
        /// Wind on ice acts against the direction of its wind case.
        /// </summary>
        public bool ReverseASCE7WindDirection
        {
            get => mReverseASCE7WindDirection;
            set => mReverseASCE7WindDirection = value;
        }

        public bool OverrideCf
        {
            get => mOverrideCf;
            set => mOverrideCf = value;
        }

        public double OverrideCfValue
        {
            get => mOverrideCfValue;
            set => mOverrideCfValue = value;
        }

        /// <summary>
        /// The wind pressure used when the ASCE 7 pressure is not.
        /// </summary>
        public double WindPressureOverride
        {
            get => mWindPressureOverride;
            set => mWindPressureOverride = value;
        }

        public override IXRARIX.Data.IBaseData DataElement => mMember;

        public override string ElementName => mMember?.Name;

        /// <summary>
        /// Distributed force loads can come from the user-load library (pressure times width).
        /// </summary>
        public override bool CanBeUserLoad => (mLoadType == MemberLoadType.Uniform || mLoadType == MemberLoadType.Linear) && !IsMoment;

        protected override void ApplyUserLoad(UserLoadHelper helper)
        {
            mLoadType = MemberLoadType.Uniform;
            if (IsMoment || mDirection == MemberLoadDirection.StrainAxial)
                mDirection = MemberLoadDirection.ForceGlobalY;
            mStartMagnitude = mEndMagnitude = helper.SignedPressure * helper.Width;
        }

        /// <summary>
        /// The Cf ASCE 7 gives an ice-covered member in the case (round iced shape).
        /// </summary>
        public double ASCE7CfValue(ServiceCase serviceCase) => mIceCf;

        private static double ImportanceForIce(VACriteria criteria)
        {
            switch ((IXRARIX.Data.Load.RiskCategory)criteria.RiskCategory)
            {
                case IXRARIX.Data.Load.RiskCategory.I: return 0.80;
                case IXRARIX.Data.Load.RiskCategory.III: return 1.15;
                case IXRARIX.Data.Load.RiskCategory.IV: return 1.25;
                default: return 1.0;
            }
        }

        /// <summary>
        /// The member's mid-height above the ground, in inches.
        /// </summary>
        private double HeightAboveGround(VACriteria criteria)
        {
            if (mMember == null)
                return 0.0;
            double start = Coordinate(mMember.StartPoint, criteria.VerticalDirection);
            double end = Coordinate(mMember.EndPoint, criteria.VerticalDirection);
            double ground = criteria.WindCriteria?.GroundElevation ?? 0.0;
            return Math.Max(0.0, 0.5 * (start + end) - ground);
        }

        private static double Coordinate(IPoint3D p, Cartesian axis) => axis == Cartesian.X ? p.X : axis == Cartesian.Y ? p.Y : p.Z;

        /// <summary>
        /// The design ice thickness td = 2.0·t·Ii·fz (ASCE 7-16 Eq. 10.4-5, Kzt = 1), with
        /// fz = (z/33 ft)^0.10 for z up to 900 ft (Eq. 10.4-4). Without ASCE 7 the nominal
        /// thickness is used.
        /// </summary>
        public double DesignIceThickness(ServiceCase serviceCase, VACriteria criteria)
        {
            if (!mUseASCE7IceWind || criteria == null)
                return mIceThickness;
            double zFeet = Math.Min(900.0, HeightAboveGround(criteria) / 12.0);
            double fz = zFeet <= 0.0 ? 0.0 : Math.Pow(zFeet / 33.0, 0.10);
            return 2.0 * mIceThickness * ImportanceForIce(criteria) * fz;
        }

        /// <summary>
        /// The wind pressure on the iced member: qz·G·Cf with qz = 0.00256·Kz·V² psf
        /// (Kzt = Kd = 1, Kz from exposure C, ASCE 7-16 Table 26.10-1) and the project's gust
        /// factor and wind speed. Without ASCE 7 the override pressure is used.
        /// </summary>
        public double DesignWindPressure(ServiceCase serviceCase, VACriteria criteria)
        {
            if (!mUseASCE7IceWind || criteria?.WindCriteria == null)
                return mWindPressureOverride;
            var wind = criteria.WindCriteria;
            double zFeet = Math.Max(15.0, Math.Min(HeightAboveGround(criteria) / 12.0, 1500.0));
            double kz = 2.01 * Math.Pow(zFeet / 900.0, 2.0 / 9.5);
            double qzPsf = 0.00256 * kz * wind.WindSpeed * wind.WindSpeed;
            double cf = mOverrideCf ? mOverrideCfValue : ASCE7CfValue(serviceCase);
            return qzPsf * wind.GustFactor * cf / 144.0 / 1000.0;
        }

        /// <summary>
        /// Sets the magnitudes of an ice weight or wind-on-ice load from the design ice
        /// thickness: the weight of the ice annulus per length (acting down the vertical axis),
        /// or the wind pressure on its projected width (along the wind case's direction).
        /// </summary>
        public void SetMagnitudesForWindIceLoads(ServiceCase serviceCase, VACriteria criteria)
        {
            if (mLoadType != MemberLoadType.IceWeight && mLoadType != MemberLoadType.WindOnIce)
                return;
            mIsFullLength = true;
            double td = DesignIceThickness(serviceCase, criteria);
            Cartesian vertical = criteria?.VerticalDirection ?? Cartesian.Y;
            if (mLoadType == MemberLoadType.IceWeight)
            {
                mStartMagnitude = mEndMagnitude = -mIceDensity * Math.PI * td * td;
                mDirection = GlobalForce(vertical);
            }
            else
            {
                double magnitude = DesignWindPressure(serviceCase, criteria) * 2.0 * td;
                Cartesian? windAxis = serviceCase?.LoadSource.SourceAxis();
                bool negative = serviceCase != null && serviceCase.LoadSource.IsNegativeDirection();
                if (negative != mReverseASCE7WindDirection)
                    magnitude = -magnitude;
                mStartMagnitude = mEndMagnitude = magnitude;
                mDirection = GlobalForce(windAxis ?? Cartesian.X);
            }
        }

        private static MemberLoadDirection GlobalForce(Cartesian axis)
            => axis == Cartesian.X ? MemberLoadDirection.ForceGlobalX : axis == Cartesian.Y ? MemberLoadDirection.ForceGlobalY : MemberLoadDirection.ForceGlobalZ;

        public override Load Clone() => new MemberLoad(this);

        public override void Assign(Load template)
        {
            base.Assign(template);
            CopyValues((MemberLoad)template);
        }

        public override void Scale(double factor, double increment)
        {
            base.Scale(factor, increment);
            mStartMagnitude = mStartMagnitude * factor + increment;
            mEndMagnitude = mEndMagnitude * factor + increment;
        }

        public override bool IsSameLoad(Load other)
        {
            return base.IsSameLoad(other) && other is MemberLoad m && m.mLoadType == mLoadType && m.mDirection == mDirection
                && DoubleUtility.Equals(m.StartMagnitude, StartMagnitude) && DoubleUtility.Equals(m.EndMagnitude, EndMagnitude)
                && DoubleUtility.Equals(m.StartOffset, StartOffset) && DoubleUtility.Equals(m.EndOffset, EndOffset)
                && m.mIsFullLength == mIsFullLength && m.mIsProjected == mIsProjected
                && DoubleUtility.Equals(m.mIceThickness, mIceThickness) && m.mUseASCE7IceWind == mUseASCE7IceWind
                && m.mReverseASCE7WindDirection == mReverseASCE7WindDirection && m.mOverrideCf == mOverrideCf
                && DoubleUtility.Equals(m.mOverrideCfValue, mOverrideCfValue) && DoubleUtility.Equals(m.mWindPressureOverride, mWindPressureOverride);
        }

        protected override void SetElement(LoadTargets targets, string name) => mMember = targets.Member(name);

        protected override void WriteData(BinaryWriter stream)
        {
            stream.Write((int)mLoadType);
            stream.Write((int)mDirection);
            stream.Write(mStartMagnitude);
            stream.Write(mEndMagnitude);
            stream.Write(mStartOffset);
            stream.Write(mEndOffset);
            stream.Write(mIsFullLength);
            stream.Write(mIsProjected);
            stream.Write(mIceThickness);
            stream.Write(mUseASCE7IceWind);
            stream.Write(mReverseASCE7WindDirection);
            stream.Write(mOverrideCf);
            stream.Write(mOverrideCfValue);
            stream.Write(mWindPressureOverride);
        }

        protected override void ReadData(BinaryReader stream, int version)
        {
            mLoadType = (MemberLoadType)stream.ReadInt32();
            mDirection = (MemberLoadDirection)stream.ReadInt32();
            mStartMagnitude = stream.ReadDouble();
            mEndMagnitude = stream.ReadDouble();
            mStartOffset = stream.ReadDouble();
            mEndOffset = stream.ReadDouble();
            mIsFullLength = stream.ReadBoolean();
            mIsProjected = stream.ReadBoolean();
            mIceThickness = stream.ReadDouble();
            mUseASCE7IceWind = stream.ReadBoolean();
            mReverseASCE7WindDirection = stream.ReadBoolean();
            mOverrideCf = stream.ReadBoolean();
            mOverrideCfValue = stream.ReadDouble();
            mWindPressureOverride = stream.ReadDouble();
        }
    }
}
