using System.Collections.Generic;
using IXRARIX.Core.Utility;

namespace IXRARIX.VisualAnalysis.Data.Loads
{
    /// <summary>
    /// The truck library: the AASHTO design vehicles (kips and inches), available to every
    /// project and not removable.
    /// </summary>
    public static class Trucks
    {
        private static IReadOnlyList<Truck> mSystemTrucks = Build();

        public static IReadOnlyList<Truck> SystemTrucks => mSystemTrucks;

        /// <summary>
        /// Builds the library (the start-up loader); it cannot fail.
        /// </summary>
        public static IReadOnlyList<BaseDataError> LoadTrucks()
        {
            mSystemTrucks = Build();
            return new List<BaseDataError>();
        }

        private static IReadOnlyList<Truck> Build()
        {
            // AASHTO HS20-44: 8, 32 and 32 kip axles at 14 ft; HS15: 75% of it; H20 and H15 the
            // two-axle trucks; HL-93 design tandem: two 25 kip axles 4 ft apart with the
            // 0.64 kip/ft lane load.
            return new List<Truck>
            {
                new Truck("HS20-44", FEATruck.ETTruck.HS20_44, 0.0, new List<FEAAxleLoad> { new FEAAxleLoad(8.0, 0.0), new FEAAxleLoad(32.0, 168.0), new FEAAxleLoad(32.0, 336.0) }),
                new Truck("HS15-44", FEATruck.ETTruck.HS15_44, 0.0, new List<FEAAxleLoad> { new FEAAxleLoad(6.0, 0.0), new FEAAxleLoad(24.0, 168.0), new FEAAxleLoad(24.0, 336.0) }),
                new Truck("H20-44", FEATruck.ETTruck.H20_44, 0.0, new List<FEAAxleLoad> { new FEAAxleLoad(8.0, 0.0), new FEAAxleLoad(32.0, 168.0) }),
                new Truck("H15-44", FEATruck.ETTruck.H15_44, 0.0, new List<FEAAxleLoad> { new FEAAxleLoad(6.0, 0.0), new FEAAxleLoad(24.0, 168.0) }),
                new Truck("HL-93 Tandem", FEATruck.ETTruck.HL93_TANDEM, 0.64 / 12.0, new List<FEAAxleLoad> { new FEAAxleLoad(25.0, 0.0), new FEAAxleLoad(25.0, 48.0) }),
            };
        }
    }
}
