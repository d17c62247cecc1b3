using System.Collections.Generic;

namespace IXRARIX.VisualAnalysis.Data.Loads
{
    /// <summary>
    /// The read-only view of the project's load cases, combinations, trucks and spectra that
    /// the view models, dialogs and reports use (changes go through the project).
    /// </summary>
    public interface IReadonlyLoadManager
    {
        /// <summary>
        /// The service cases, in order (each holds its loads).
        /// </summary>
        IReadOnlyList<ServiceCase> ServiceCases { get; }

        IReadOnlyList<FactoredCombination> FactoredCombinations { get; }

        IReadOnlyList<ModeShapeCase> ModeShapeCases { get; }

        IReadOnlyList<ResponseCase> ResponseCases { get; }

        IReadOnlyList<TimeHistoryCase> TimeHistoryCases { get; }

        IReadOnlyList<MovingLoadCase> MovingLoadCases { get; }

        IReadOnlyList<ResultSuperpositionCase> ResultSuperpositionCases { get; }

        /// <summary>
        /// The trucks the moving-load cases can use: the system trucks and the user's.
        /// </summary>
        IReadOnlyList<Truck> CurrentTrucks { get; }

        /// <summary>
        /// The trucks of the truck library (which cannot be removed).
        /// </summary>
        IReadOnlyList<Truck> SystemTrucks { get; }

        IReadOnlyList<ResponseSpectrum> CurrentSpectra { get; }

        /// <summary>
        /// Every case that holds loads: the service cases and the time-history cases.
        /// </summary>
        IEnumerable<LoadCase> LoadCases { get; }

        /// <summary>
        /// The service cases (each with loads or self weight).
        /// </summary>
        IEnumerable<ServiceCase> LoadedCases { get; }

        /// <summary>
        /// Every load of every case.
        /// </summary>
        IEnumerable<Load> Loads { get; }

        /// <summary>
        /// Every case of the project that produces results.
        /// </summary>
        IEnumerable<LoadCase> AllCases { get; }

        /// <summary>
        /// The case of the name, or null.
        /// </summary>
        LoadCase FindCase(string name);

        /// <summary>
        /// The case of the ID, or null.
        /// </summary>
        LoadCase FindCase(int id);

        /// <summary>
        /// The first free default name for a new case of the kind.
        /// </summary>
        string NextCaseName<T>() where T : IResultParent;

        /// <summary>
        /// Why a new case cannot take the name, or null when it can.
        /// </summary>
        string ValidateAddedName(string name);

        /// <summary>
        /// Why a case cannot be renamed from the old name to the new one, or null when it can.
        /// </summary>
        string ValidateChangedName(string oldName, string newName);

        /// <summary>
        /// The names of the building codes that can be enabled.
        /// </summary>
        IEnumerable<string> BuildingCodeNames { get; }

        /// <summary>
        /// The names of the building codes whose combinations are generated.
        /// </summary>
        IReadOnlyList<string> EnabledCodes { get; }

        /// <summary>
        /// Whether the code's combinations are generated.
        /// </summary>
        bool IsCodeEnabled(string codeName);

        /// <summary>
        /// The live-load reduction factors combinations are generated for.
        /// </summary>
        IEnumerable<double> LiveLoadReductions { get; }

        /// <summary>
        /// Whether envelopes of the combinations are calculated.
        /// </summary>
        bool CalculateEnvelopes { get; }

        /// <summary>
        /// Why the case cannot be removed (another case uses it), or null when it can.
        /// </summary>
        string CanRemove(IResultParent c);

        /// <summary>
        /// Whether the spectrum can be removed (no response case uses it).
        /// </summary>
        bool CanRemove(ResponseSpectrum spectrum);

        /// <summary>
        /// The cases a result-superposition case can combine.
        /// </summary>
        IEnumerable<DependentCase> AvailableSuperpositionCases();
    }
}
