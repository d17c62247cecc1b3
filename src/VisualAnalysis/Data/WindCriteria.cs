/*
 * Holds four wind values as an immutable record that is saved to and loaded from a binary stream
 * and compared value by value. The With methods copy all four values and replace one, so a caller
 * changes a setting by swapping in a new instance. Write and the stream constructor must keep the
 * same field order, framed by a version marker at both ends.
 */
using System.IO;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;

namespace IXRARIX.VisualAnalysis.Data
{
    /// <summary>
    /// The project-wide wind values used by every wind service case: the ground elevation (on
    /// the vertical axis), the mean roof height, the basic wind speed (mph) and the gust factor.
    /// Immutable; the With methods return changed copies.
    /// </summary>
    public class WindCriteria
    {
        /// <summary>
        /// The version marker is written before and after the four values, and the stream
        /// constructor checks both copies.
        /// </summary>
        private const int mVersion = 20240601;

        /// <summary>
        /// Defaults: ground elevation 0, mean roof height 360, wind speed 115 and gust factor 0.85.
        /// </summary>
        public WindCriteria()
            : this(0.0, 360.0, 115.0, 0.85)
        {
        }

        public WindCriteria(double groundElevation, double meanRoofHeight, double windSpeed, double gustFactor)
        {
            GroundElevation = groundElevation;
            MeanRoofHeight = meanRoofHeight;
            WindSpeed = windSpeed;
            GustFactor = gustFactor;
        }

        /// <summary>
        /// The values of a new project.
        /// </summary>
        public static WindCriteria Default { get; } = new WindCriteria();

        public static WindCriteria Read(BinaryReader stream) => new WindCriteria(stream);

        public WindCriteria(BinaryReader stream)
        {
            // Reads and checks the leading marker; the four doubles must then follow in the order
            // Write puts them.
            int version = ReadFile.CheckVersion(stream, "WindCriteria", mVersion);
            GroundElevation = stream.ReadDouble();
            MeanRoofHeight = stream.ReadDouble();
            WindSpeed = stream.ReadDouble();
            GustFactor = stream.ReadDouble();
            // Reads the trailing copy of the marker, which Write puts after the last value.
            ReadFile.DoubleCheckVersion(stream, version);
        }

        public void Write(BinaryWriter stream)
        {
            stream.Write(mVersion);
            stream.Write(GroundElevation);
            stream.Write(MeanRoofHeight);
            stream.Write(WindSpeed);
            stream.Write(GustFactor);
            stream.Write(mVersion);
        }

        public double GroundElevation { get; }

        public double MeanRoofHeight { get; }

        /// <summary>The basic wind speed, mph.</summary>
        public double WindSpeed { get; }

        public double GustFactor { get; }

        public WindCriteria WithGroundElevation(double value) => new WindCriteria(value, MeanRoofHeight, WindSpeed, GustFactor);

        public WindCriteria WithMeanRoofHeight(double value) => new WindCriteria(GroundElevation, value, WindSpeed, GustFactor);

        public WindCriteria WithWindSpeed(double value) => new WindCriteria(GroundElevation, MeanRoofHeight, value, GustFactor);

        public WindCriteria WithGustFactor(double value) => new WindCriteria(GroundElevation, MeanRoofHeight, WindSpeed, value);

        public override bool Equals(object obj)
        {
            // Equal only to another WindCriteria whose four values each pass DoubleUtility.Equals;
            // null or another type gives false.
            return obj is WindCriteria o && DoubleUtility.Equals(o.GroundElevation, GroundElevation) && DoubleUtility.Equals(o.MeanRoofHeight, MeanRoofHeight)
                && DoubleUtility.Equals(o.WindSpeed, WindSpeed) && DoubleUtility.Equals(o.GustFactor, GustFactor);
        }

        public override int GetHashCode() => WindSpeed.GetHashCode();
    }
}
