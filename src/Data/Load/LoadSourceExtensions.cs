using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;

namespace IXRARIX.Data.Load
{
    /// <summary>
    /// What a load source says about its loads: whether it is a wind source and which global
    /// direction it acts in, and its long name.
    /// </summary>
    public static class LoadSourceExtensions
    {
        /// <summary>
        /// Whether the source's loads are wind loads (the wind-on-ice sources).
        /// </summary>
        public static bool IsWind(this LoadSource source) => source >= LoadSource.Wind_On_Ice_PosX_Loads && source <= LoadSource.Wind_On_Ice_NegZ_Loads;

        /// <summary>
        /// The global direction a directional source acts along (LSD_None for a source without
        /// a direction).
        /// </summary>
        public static LSDirection SourceDirection(this LoadSource source)
        {
            switch (source)
            {
                case LoadSource.Wind_On_Ice_PosX_Loads:
                case LoadSource.Wind_On_Ice_NegX_Loads:
                    return LSDirection.LSD_X;
                case LoadSource.Wind_On_Ice_PosY_Loads:
                case LoadSource.Wind_On_Ice_NegY_Loads:
                    return LSDirection.LSD_Y;
                case LoadSource.Wind_On_Ice_PosZ_Loads:
                case LoadSource.Wind_On_Ice_NegZ_Loads:
                    return LSDirection.LSD_Z;
                default:
                    return LSDirection.LSD_None;
            }
        }

        /// <summary>
        /// The global axis a directional source acts along, or null for a source without one.
        /// </summary>
        public static Cartesian? SourceAxis(this LoadSource source)
        {
            switch (source.SourceDirection())
            {
                case LSDirection.LSD_X: return Cartesian.X;
                case LSDirection.LSD_Y: return Cartesian.Y;
                case LSDirection.LSD_Z: return Cartesian.Z;
                default: return null;
            }
        }

        /// <summary>
        /// Whether a directional source acts toward the negative end of its axis.
        /// </summary>
        public static bool IsNegativeDirection(this LoadSource source)
            => source == LoadSource.Wind_On_Ice_NegX_Loads || source == LoadSource.Wind_On_Ice_NegY_Loads || source == LoadSource.Wind_On_Ice_NegZ_Loads;

        /// <summary>
        /// The short symbol of the source in combination equations (ASCE 7 notation).
        /// </summary>
        public static string Symbol(this LoadSource source)
        {
            switch (source)
            {
                case LoadSource.Dead_Loads: return "D";
                case LoadSource.Live_Loads: return "L";
                case LoadSource.Ice_Weight_Loads: return "Di";
                case LoadSource.A60_Dynamics: return "A60";
                default: return "Wi";
            }
        }
    }
}
