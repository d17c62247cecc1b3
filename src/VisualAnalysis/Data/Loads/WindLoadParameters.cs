using System;
using System.Collections.Generic;
using System.IO;
using IXRARIX.Core.Interfaces;

namespace IXRARIX.VisualAnalysis.Data.Loads
{
    /// <summary>
    /// The ASCE 7-22 (Chapters 26 and 27) wind parameters of a wind service case: exposure,
    /// enclosure, topography (Kzt), directionality Kd, air density, the building's size and the
    /// large-volume reduction Ri. Lengths in inches.
    /// </summary>
    public class WindLoadParameters
    {
        private const int mVersion = 20240601;

        /// <summary>The surface an area load's wind pressure acts on.</summary>
        public enum WindAreaType { WindwardWall, LeewardWall, SideWall, Roof }

        /// <summary>Enclosure classification, ASCE 7 26.2.</summary>
        public enum WindEnclosure { Enclosed, PartiallyEnclosed, PartiallyOpen, Open }

        /// <summary>Exposure category, ASCE 7 26.7.</summary>
        public enum WindExposure { B, C, D }

        /// <summary>Topographic feature, ASCE 7 Figure 26.8-1.</summary>
        public enum WindHillShape { Ridge, Escarpment, Hill }

        /// <summary>Sign of the internal pressure coefficient GCpi.</summary>
        public enum WindInternalPressure { Positive, Negative }

        /// <summary>Which roof pressure coefficient is used.</summary>
        public enum WindRoofValue { Minimum, Maximum }

        public WindLoadParameters()
        {
        }

        public WindLoadParameters(WindLoadParameters other)
        {
            EnclosureCategory = other.EnclosureCategory;
            ExposureCategory = other.ExposureCategory;
            InternalPressure = other.InternalPressure;
            RoofValue = other.RoofValue;
            Kd = other.Kd;
            AirDensity = other.AirDensity;
            AirDensityAdjustment = other.AirDensityAdjustment;
            ProjectedWidth = other.ProjectedWidth;
            SideLength = other.SideLength;
            LargeVolume = other.LargeVolume;
            LargeVolumeAog = other.LargeVolumeAog;
            LargeVolumeVi = other.LargeVolumeVi;
            TopoEffects = other.TopoEffects;
            TopoHillShape = other.TopoHillShape;
            TopoH = other.TopoH;
            TopoLh = other.TopoLh;
            TopoX = other.TopoX;
        }

        public WindLoadParameters(BinaryReader stream)
        {
            int version = ReadFile.CheckVersion(stream, "WindLoadParameters", mVersion);
            EnclosureCategory = (WindEnclosure)stream.ReadInt32();
            ExposureCategory = (WindExposure)stream.ReadInt32();
            InternalPressure = (WindInternalPressure)stream.ReadInt32();
            RoofValue = (WindRoofValue)stream.ReadInt32();
            Kd = stream.ReadDouble();
            AirDensity = stream.ReadDouble();
            AirDensityAdjustment = stream.ReadBoolean();
            ProjectedWidth = stream.ReadDouble();
            SideLength = stream.ReadDouble();
            LargeVolume = stream.ReadBoolean();
            LargeVolumeAog = stream.ReadDouble();
            LargeVolumeVi = stream.ReadDouble();
            TopoEffects = stream.ReadBoolean();
            TopoHillShape = (WindHillShape)stream.ReadInt32();
            TopoH = stream.ReadDouble();
            TopoLh = stream.ReadDouble();
            TopoX = stream.ReadDouble();
            ReadFile.DoubleCheckVersion(stream, version);
        }

        public void Write(BinaryWriter stream)
        {
            stream.Write(mVersion);
            stream.Write((int)EnclosureCategory);
            stream.Write((int)ExposureCategory);
            stream.Write((int)InternalPressure);
            stream.Write((int)RoofValue);
            stream.Write(Kd);
            stream.Write(AirDensity);
            stream.Write(AirDensityAdjustment);
            stream.Write(ProjectedWidth);
            stream.Write(SideLength);
            stream.Write(LargeVolume);
            stream.Write(LargeVolumeAog);
            stream.Write(LargeVolumeVi);
            stream.Write(TopoEffects);
            stream.Write((int)TopoHillShape);
            stream.Write(TopoH);
            stream.Write(TopoLh);
            stream.Write(TopoX);
            stream.Write(mVersion);
        }

        public WindEnclosure EnclosureCategory { get; set; } = WindEnclosure.Enclosed;
        public WindExposure ExposureCategory { get; set; } = WindExposure.C;
        public WindInternalPressure InternalPressure { get; set; } = WindInternalPressure.Positive;
        public WindRoofValue RoofValue { get; set; } = WindRoofValue.Minimum;
        /// <summary>Directionality factor, 0.85 for buildings (Table 26.6-1).</summary>
        public double Kd { get; set; } = 0.85;
        /// <summary>Air density in pcf (0.0765 at sea level).</summary>
        public double AirDensity { get; set; } = 0.0765;
        public bool AirDensityAdjustment { get; set; }
        /// <summary>The building's width normal to the wind.</summary>
        public double ProjectedWidth { get; set; }
        /// <summary>The building's length along the wind.</summary>
        public double SideLength { get; set; }
        public bool LargeVolume { get; set; }
        /// <summary>Total area of openings in the building envelope (in²).</summary>
        public double LargeVolumeAog { get; set; }
        /// <summary>Unpartitioned internal volume (in³).</summary>
        public double LargeVolumeVi { get; set; }
        public bool TopoEffects { get; set; }
        public WindHillShape TopoHillShape { get; set; } = WindHillShape.Ridge;
        /// <summary>Height of the hill or escarpment.</summary>
        public double TopoH { get; set; }
        /// <summary>Distance upwind of the crest to where the ground is half the height.</summary>
        public double TopoLh { get; set; }
        /// <summary>Distance from the crest to the building.</summary>
        public double TopoX { get; set; }

        /// <summary>
        /// The topographic factor Kzt = (1 + K1·K2·K3)² at a height z above the ground (ASCE 7
        /// 26.8.2, Figure 26.8-1 equations); 1 without topographic effects or when H/Lh is
        /// below 0.2 (Kzt 1, K values 0).
        /// </summary>
        public double DetermineKzt(double z, out double k1, out double k2, out double k3)
        {
            k1 = k2 = k3 = 0.0;
            if (!TopoEffects || TopoLh <= 0.0 || TopoH / TopoLh < 0.2)
                return 1.0;
            double hOverLh = Math.Min(TopoH / TopoLh, 0.5);
            double lh = TopoH / TopoLh > 0.5 ? 2.0 * TopoH : TopoLh;
            double k1Factor, gamma, mu;
            switch (TopoHillShape)
            {
                case WindHillShape.Escarpment:
                    k1Factor = ExposureCategory == WindExposure.B ? 0.75 : ExposureCategory == WindExposure.C ? 0.85 : 0.95;
                    gamma = 2.5;
                    mu = TopoX < 0.0 ? 1.5 : 4.0;
                    break;
                case WindHillShape.Hill:
                    k1Factor = ExposureCategory == WindExposure.B ? 1.05 : ExposureCategory == WindExposure.C ? 1.15 : 1.25;
                    gamma = 4.0;
                    mu = 1.5;
                    break;
                default:
                    k1Factor = ExposureCategory == WindExposure.B ? 1.30 : ExposureCategory == WindExposure.C ? 1.45 : 1.55;
                    gamma = 3.0;
                    mu = 1.5;
                    break;
            }
            k1 = k1Factor * hOverLh;
            k2 = Math.Max(0.0, 1.0 - Math.Abs(TopoX) / (mu * lh));
            k3 = Math.Exp(-gamma * Math.Max(0.0, z) / lh);
            return Math.Pow(1.0 + k1 * k2 * k3, 2.0);
        }

        /// <summary>
        /// The large-volume reduction factor Ri = 0.5·(1 + 1/√(1 + Vi/(22800·Aog))) ≤ 1
        /// (ASCE 7 26.13.1.1, Vi in ft³ and Aog in ft²); 1 when not a large volume.
        /// </summary>
        public double DetermineRi()
        {
            if (!LargeVolume || LargeVolumeAog <= 0.0)
                return 1.0;
            double viFt3 = LargeVolumeVi / 1728.0;
            double aogFt2 = LargeVolumeAog / 144.0;
            return Math.Min(1.0, 0.5 * (1.0 + 1.0 / Math.Sqrt(1.0 + viFt3 / (22800.0 * aogFt2))));
        }

        private static IReadOnlyDictionary<string, Enum> Map<T>(params (string, T)[] items) where T : Enum
        {
            var map = new Dictionary<string, Enum>();
            foreach (var (name, value) in items)
                map.Add(name, value);
            return map;
        }

        public static IReadOnlyDictionary<string, Enum> AreaMap { get; } = Map(("Windward Wall", WindAreaType.WindwardWall),
            ("Leeward Wall", WindAreaType.LeewardWall), ("Side Wall", WindAreaType.SideWall), ("Roof", WindAreaType.Roof));

        public static IReadOnlyDictionary<string, Enum> EnclosureMap { get; } = Map(("Enclosed", WindEnclosure.Enclosed),
            ("Partially Enclosed", WindEnclosure.PartiallyEnclosed), ("Partially Open", WindEnclosure.PartiallyOpen), ("Open", WindEnclosure.Open));

        public static IReadOnlyDictionary<string, Enum> ExposureMap { get; } = Map(("Exposure B", WindExposure.B), ("Exposure C", WindExposure.C), ("Exposure D", WindExposure.D));

        public static IReadOnlyDictionary<string, Enum> HillMap { get; } = Map(("2D Ridge", WindHillShape.Ridge), ("2D Escarpment", WindHillShape.Escarpment), ("3D Axisymmetric Hill", WindHillShape.Hill));

        public static IReadOnlyDictionary<string, Enum> InternalMap { get; } = Map(("Positive Internal Pressure", WindInternalPressure.Positive), ("Negative Internal Pressure", WindInternalPressure.Negative));

        public static IReadOnlyDictionary<string, Enum> RoofMap { get; } = Map(("Minimum Roof Cp", WindRoofValue.Minimum), ("Maximum Roof Cp", WindRoofValue.Maximum));

        /// <summary>
        /// The velocity pressure exposure coefficient Kz at a height (inches) for the exposure
        /// (ASCE 7-22 Table 26.10-1 equations, z at least 15 ft).
        /// </summary>
        public double Kz(double heightInches)
        {
            double z = Math.Max(15.0, heightInches / 12.0);
            double alpha = ExposureCategory == WindExposure.B ? 7.5 : ExposureCategory == WindExposure.C ? 9.5 : 11.5;
            double zg = ExposureCategory == WindExposure.B ? 3280.0 : ExposureCategory == WindExposure.C ? 2460.0 : 1935.0;
            return 2.41 * Math.Pow(Math.Min(z, zg) / zg, 2.0 / alpha);
        }
    }
}
