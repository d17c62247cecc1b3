using System.Collections.Generic;
using IXRARIX.Core.Utility;
using IXRARIX.Data.Load;

namespace IXRARIX.VisualAnalysis.Data.Loads
{
    /// <summary>
    /// The spectra every new project starts with.
    /// </summary>
    public static class Spectrums
    {
        private static IReadOnlyList<ResponseSpectrum> mSystemSpectra = Build();

        public static IReadOnlyList<ResponseSpectrum> SystemSpectra => mSystemSpectra;

        /// <summary>
        /// Builds the spectra (the start-up loader); it cannot fail.
        /// </summary>
        public static IReadOnlyList<BaseDataError> LoadSpectra()
        {
            mSystemSpectra = Build();
            return new List<BaseDataError>();
        }

        private static IReadOnlyList<ResponseSpectrum> Build() => new List<ResponseSpectrum> { new ResponseSpectrum("Default Spectrum", SpectraType.UBC) };
    }
}
