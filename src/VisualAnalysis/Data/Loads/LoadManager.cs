using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;
using IXRARIX.Data.Load;

namespace IXRARIX.VisualAnalysis.Data.Loads
{
    /// <summary>
    /// The project's loads and cases: the service cases (which hold the loads), the
    /// combinations (generated from the enabled building codes, or custom), the dynamic cases
    /// (mode shapes, response spectra, time histories), the advanced cases (moving loads,
    /// result superposition), the trucks and spectra in use, and the live-load reduction and
    /// envelope options. Every case has a unique name and a unique positive ID.
    /// </summary>
    public class LoadManager : IReadonlyLoadManager
    {
        private const int mVersion = 20240601;

        private readonly List<ServiceCase> mServiceCases = new List<ServiceCase>();
        private readonly List<FactoredCombination> mCombinations = new List<FactoredCombination>();
        private readonly List<ModeShapeCase> mModeShapeCases = new List<ModeShapeCase>();
        private readonly List<ResponseCase> mResponseCases = new List<ResponseCase>();
        private readonly List<TimeHistoryCase> mTimeHistoryCases = new List<TimeHistoryCase>();
        private readonly List<MovingLoadCase> mMovingLoadCases = new List<MovingLoadCase>();
        private readonly List<ResultSuperpositionCase> mSuperpositionCases = new List<ResultSuperpositionCase>();
        private readonly List<Truck> mTrucks = new List<Truck>();
        private readonly List<ResponseSpectrum> mSpectra = new List<ResponseSpectrum>();
        private readonly List<string> mEnabledCodes = new List<string>();
        private readonly List<double> mLiveLoadReductions = new List<double>();
        private bool mCalculateEnvelopes;
        private int mNextCaseID = 1;
        private int mNextLoadID = 1;

        /// <summary>
        /// An empty manager: no cases, the system trucks and the first system spectrum.
        /// </summary>
        public LoadManager()
        {
            mTrucks.AddRange(Trucks.SystemTrucks);
            mSpectra.AddRange(Spectrums.SystemSpectra.Take(1));
        }

        /// <summary>
        /// A deep copy: the cases and loads are copied (with their IDs), and the copies refer to
        /// each other; the loads still refer to the same model objects.
        /// </summary>
        public LoadManager(LoadManager other)
        {
            var caseMap = new Dictionary<ServiceCase, ServiceCase>();
            foreach (var c in other.mServiceCases)
            {
                var copy = new ServiceCase(c);
                caseMap[c] = copy;
                mServiceCases.Add(copy);
                foreach (var load in c.Loads)
                    copy.AddLoad(load.Clone());
            }
            foreach (var c in other.mCombinations)
            {
                var copy = new FactoredCombination(c);
                foreach (var pair in c.CasesAndFactors)
                    copy.ReplaceCase(pair.Key, caseMap[pair.Key]);
                mCombinations.Add(copy);
            }
            foreach (var c in other.mTimeHistoryCases)
            {
                var copy = new TimeHistoryCase(c);
                foreach (var load in c.Loads)
                    copy.AddLoad(load.Clone());
                mTimeHistoryCases.Add(copy);
            }
            mModeShapeCases.AddRange(other.mModeShapeCases.Select(c => new ModeShapeCase(c)));
            foreach (var c in other.mResponseCases)
            {
                var copy = new ResponseCase(c);
                copy.ModeShapeCase = mModeShapeCases.FirstOrDefault(m => m.ID == c.ModeShapeCase?.ID);
                mResponseCases.Add(copy);
            }
            mMovingLoadCases.AddRange(other.mMovingLoadCases.Select(c => new MovingLoadCase(c)));
            mSuperpositionCases.AddRange(other.mSuperpositionCases.Select(c => new ResultSuperpositionCase(c)));
            mTrucks.AddRange(other.mTrucks);
            mSpectra.AddRange(other.mSpectra);
            mEnabledCodes.AddRange(other.mEnabledCodes);
            mLiveLoadReductions.AddRange(other.mLiveLoadReductions);
            mCalculateEnvelopes = other.mCalculateEnvelopes;
            mNextCaseID = other.mNextCaseID;
            mNextLoadID = other.mNextLoadID;
        }

        #region Cases and loads

        public IReadOnlyList<ServiceCase> ServiceCases => mServiceCases;

        public IReadOnlyList<FactoredCombination> FactoredCombinations => mCombinations;

        public IReadOnlyList<ModeShapeCase> ModeShapeCases => mModeShapeCases;

        public IReadOnlyList<ResponseCase> ResponseCases => mResponseCases;

        public IReadOnlyList<TimeHistoryCase> TimeHistoryCases => mTimeHistoryCases;

        public IReadOnlyList<MovingLoadCase> MovingLoadCases => mMovingLoadCases;

        public IReadOnlyList<ResultSuperpositionCase> ResultSuperpositionCases => mSuperpositionCases;

        /// <summary>
        /// The trucks the moving-load cases can use: the system trucks and the user's.
        /// </summary>
        public IReadOnlyList<Truck> CurrentTrucks => mTrucks;

        /// <summary>
        /// The trucks of the truck library (which cannot be removed).
        /// </summary>
        public IReadOnlyList<Truck> SystemTrucks => Trucks.SystemTrucks;

        public IReadOnlyList<ResponseSpectrum> CurrentSpectra => mSpectra;

        /// <summary>
        /// Every case that holds loads: the service cases and the time-history cases.
        /// </summary>
        public IEnumerable<LoadCase> LoadCases => mServiceCases.Cast<LoadCase>().Concat(mTimeHistoryCases);

        /// <summary>
        /// The service cases (each with loads or self weight, see ServiceCase.IsEmpty).
        /// </summary>
        public IEnumerable<ServiceCase> LoadedCases => mServiceCases;

        /// <summary>
        /// Every load of every case.
        /// </summary>
        public IEnumerable<Load> Loads => LoadCases.SelectMany(c => c.Loads);

        /// <summary>
        /// Every case of the project that produces results.
        /// </summary>
        public IEnumerable<LoadCase> AllCases => mServiceCases.Cast<LoadCase>().Concat(mCombinations).Concat(mModeShapeCases)
            .Concat(mResponseCases).Concat(mTimeHistoryCases).Concat(mMovingLoadCases).Concat(mSuperpositionCases);

        public LoadCase FindCase(string name) => AllCases.FirstOrDefault(c => c.Name == name);

        public LoadCase FindCase(int id) => AllCases.FirstOrDefault(c => c.ID == id);

        /// <summary>
        /// The first free name of the form "prefix n" for a new case of the kind: "S" for service
        /// cases, "C" combinations, "Mode Shape Set" mode shapes (the name validation files give the
        /// first one), "R" response, "TH" time history, "ML" moving
        /// load and "SP" superposition cases.
        /// </summary>
        public string NextCaseName<T>() where T : IResultParent
        {
            string prefix = Prefix(typeof(T));
            for (int i = 1; ; ++i)
            {
                string name = prefix + " " + i;
                if (FindCase(name) == null)
                    return name;
            }
        }

        private static string Prefix(Type type)
        {
            if (type == typeof(ServiceCase)) return "S";
            if (type == typeof(FactoredCombination)) return "C";
            if (type == typeof(ModeShapeCase)) return "Mode Shape Set";
            if (type == typeof(ResponseCase)) return "R";
            if (type == typeof(TimeHistoryCase)) return "TH";
            if (type == typeof(MovingLoadCase)) return "ML";
            if (type == typeof(ResultSuperpositionCase)) return "SP";
            return "Case";
        }

        /// <summary>
        /// Null when a new case may take the name, otherwise why not.
        /// </summary>
        public string ValidateAddedName(string name)
        {
            if (string.IsNullOrWhiteSpace(name))
                return "A case needs a name.";
            if (FindCase(name.Trim()) != null)
                return $"A case named \"{name.Trim()}\" already exists.";
            return null;
        }

        /// <summary>
        /// Null when a case may be renamed from the old name to the new, otherwise why not.
        /// </summary>
        public string ValidateChangedName(string oldName, string newName)
        {
            if (oldName == newName)
                return null;
            return ValidateAddedName(newName);
        }

        private void AddCase(LoadCase loadCase)
        {
            if (loadCase.ID <= 0 || FindCase(loadCase.ID) != null)
                loadCase.ID = mNextCaseID++;
            else
                mNextCaseID = Math.Max(mNextCaseID, loadCase.ID + 1);
            foreach (var load in loadCase.Loads)
                GiveID(load);
        }

        private void GiveID(Load load)
        {
            if (load.ID <= 0)
                load.ID = mNextLoadID++;
            else
                mNextLoadID = Math.Max(mNextLoadID, load.ID + 1);
        }

        /// <summary>
        /// Adds a load to a case (which must accept loads) and gives it an ID.
        /// </summary>
        public void AddLoad(Load load, LoadCase loadCase)
        {
            Debugging.AssertCondition(loadCase.AcceptsNewLoads, "The case does not take loads");
            load.ID = 0;
            GiveID(load);
            loadCase.AddLoad(load);
        }

        /// <summary>
        /// Removes a load from its case; returns whether it was there.
        /// </summary>
        public bool RemoveLoad(Load load) => load.Parent != null && load.Parent.RemoveLoad(load);

        /// <summary>
        /// Removes every load on the model object; returns the loads removed.
        /// </summary>
        public IReadOnlyList<Load> RemoveLoadsOn(object element)
        {
            var removed = Loads.Where(l => ReferenceEquals(l.DataElement, element)).ToList();
            foreach (var load in removed)
                RemoveLoad(load);
            return removed;
        }

        /// <summary>
        /// Gives the load the template's values; a template in another case moves the load there.
        /// </summary>
        public void ModifyLoad(Load original, Load template)
        {
            original.Assign(template);
            if (template.Parent != null && template.Parent != original.Parent)
                MoveLoad(original, template.Parent);
        }

        /// <summary>
        /// Moves a load to another case.
        /// </summary>
        public void MoveLoad(Load load, LoadCase target)
        {
            RemoveLoad(load);
            target.AddLoad(load);
        }

        /// <summary>
        /// Multiplies the loads' magnitudes by the factor and then adds the increment.
        /// </summary>
        public void ScaleLoads(IEnumerable<Load> loads, double factor, double increment)
        {
            foreach (var load in loads)
                load.Scale(factor, increment);
        }

        #endregion

        #region Service cases

        public void AddServiceCase(ServiceCase serviceCase)
        {
            AddCase(serviceCase);
            mServiceCases.Add(serviceCase);
            RegenerateCombinations();
        }

        /// <summary>
        /// Gives the case the template's values (the case keeps its loads).
        /// </summary>
        public void ModifyServiceCase(ServiceCase original, ServiceCase template)
        {
            original.Assign(template);
            RegenerateCombinations();
        }

        /// <summary>
        /// Removes a case with its loads, and from the custom combinations.
        /// </summary>
        public void RemoveServiceCase(ServiceCase serviceCase)
        {
            mServiceCases.Remove(serviceCase);
            foreach (var c in mCombinations)
                c.ReplaceCase(serviceCase, null);
            mCombinations.RemoveAll(c => c.CasesAndFactors.Count == 0);
            RegenerateCombinations();
        }

        public void ClearServiceCases()
        {
            foreach (var c in mServiceCases.ToList())
                RemoveServiceCase(c);
        }

        #endregion

        #region Combinations

        public IEnumerable<string> BuildingCodeNames => BuildingCodes.Codes.Select(c => c.Name);

        public IReadOnlyList<string> EnabledCodes => mEnabledCodes;

        public bool IsCodeEnabled(string codeName) => mEnabledCodes.Contains(codeName);

        /// <summary>
        /// Enables and disables codes and regenerates their combinations.
        /// </summary>
        public void ModifyActiveBldgCodes(IEnumerable<string> toEnable, IEnumerable<string> toDisable)
        {
            foreach (var name in toDisable ?? Enumerable.Empty<string>())
                mEnabledCodes.Remove(name);
            foreach (var name in toEnable ?? Enumerable.Empty<string>())
                if (!mEnabledCodes.Contains(name) && BuildingCodes.Find(name) != null)
                    mEnabledCodes.Add(name);
            RegenerateCombinations();
        }

        public void ClearBldgCodes()
        {
            mEnabledCodes.Clear();
            RegenerateCombinations();
        }

        public IEnumerable<double> LiveLoadReductions => mLiveLoadReductions;

        public void ModifyLiveLoadReductionFactors(IEnumerable<double> factors)
        {
            mLiveLoadReductions.Clear();
            mLiveLoadReductions.AddRange(factors.Where(f => f > 0.0 && f < 1.0).Distinct().OrderByDescending(f => f));
            RegenerateCombinations();
        }

        /// <summary>
        /// Whether the analysis makes the envelope cases of the combinations.
        /// </summary>
        public bool CalculateEnvelopes
        {
            get => mCalculateEnvelopes;
            set => mCalculateEnvelopes = value;
        }

        public void AddCustomCombination(FactoredCombination combination)
        {
            AddCase(combination);
            mCombinations.Add(combination);
        }

        public void ModifyCombination(FactoredCombination original, FactoredCombination template) => original.Assign(template);

        public void RemoveCombinations(IEnumerable<FactoredCombination> combinations)
        {
            foreach (var c in combinations.ToList())
                mCombinations.Remove(c);
        }

        /// <summary>
        /// Turns generated combinations into custom ones (kept when the codes change).
        /// </summary>
        public void ConvertCasesToCustom(IEnumerable<FactoredCombination> combinations)
        {
            foreach (var c in combinations.Where(c => c.IsAutoGenerated).ToList())
            {
                var custom = new FactoredCombination(c.Name, "Custom", c.CombinationType, false, c.IncludeInAnalysis, c.IsSeismicOS)
                {
                    IsConstruction = c.IsConstruction,
                    LLReductionFactor = c.LLReductionFactor
                };
                foreach (var pair in c.CasesAndFactors)
                    custom.AddServiceCase(pair.Key, pair.Value);
                custom.ID = c.ID;
                mCombinations[mCombinations.IndexOf(c)] = custom;
            }
        }

        /// <summary>
        /// Rebuilds the generated combinations from the enabled codes and the service cases in
        /// the codes. Each equation gives one combination per wind case (for a wind term) and
        /// per live pattern (the unpatterned live cases with each pattern's cases), and a copy
        /// for each live-load reduction factor; a combination equal to one already made, or
        /// with a term whose source has no case, is left out. A generated combination keeps
        /// its ID and analysis flag while its name stays.
        /// </summary>
        public void RegenerateCombinations()
        {
            var old = mCombinations.Where(c => c.IsAutoGenerated).ToList();
            mCombinations.RemoveAll(c => c.IsAutoGenerated);
            var inCodes = mServiceCases.Where(c => c.IncludeInBuildingCodes).ToList();
            var made = new List<FactoredCombination>();

            foreach (var code in BuildingCodes.Codes.Where(c => mEnabledCodes.Contains(c.Name)))
            {
                int number = 1;
                foreach (var equation in code.Equations)
                {
                    if (!Enum.TryParse(equation.DesignType, out CombinationType type))
                        type = CombinationType.Strength;
                    foreach (var variant in Variants(equation, inCodes))
                    {
                        foreach (double reduction in new[] { 1.0 }.Concat(variant.Keys.Any(c => c.LoadSource == LoadSource.Live_Loads) ? mLiveLoadReductions : Enumerable.Empty<double>()))
                        {
                            var combo = new FactoredCombination(code.Name + " " + number, code.Name, type, true, true, false) { LLReductionFactor = reduction };
                            foreach (var pair in variant)
                                combo.AddServiceCase(pair.Key, pair.Value);
                            if (made.Any(m => m.CombinationType == type && m.SameFactors(combo)))
                                continue;
                            var previous = old.FirstOrDefault(o => o.Name == combo.Name);
                            if (previous != null)
                            {
                                combo.ID = previous.ID;
                                combo.IncludeInAnalysis = previous.IncludeInAnalysis;
                            }
                            else
                            {
                                AddCase(combo);
                            }
                            made.Add(combo);
                            ++number;
                        }
                    }
                }
            }
            mCombinations.AddRange(made);
        }

        private static IEnumerable<Dictionary<ServiceCase, double>> Variants(CodeEquation equation, List<ServiceCase> cases)
        {
            var fixedTerms = new Dictionary<ServiceCase, double>();
            var choices = new List<List<Dictionary<ServiceCase, double>>>();
            foreach (var (source, factor) in equation.Terms)
            {
                var ofSource = cases.Where(c => c.LoadSource == source || (source.IsWind() && c.LoadSource.IsWind())).ToList();
                if (ofSource.Count == 0)
                    yield break;
                if (source.IsWind())
                {
                    choices.Add(ofSource.Select(c => new Dictionary<ServiceCase, double> { { c, factor } }).ToList());
                    continue;
                }
                foreach (var c in ofSource.Where(c => !c.IsLoadPattern))
                    fixedTerms[c] = factor;
                var patterns = ofSource.Where(c => c.IsLoadPattern).GroupBy(c => c.LoadPattern).OrderBy(g => g.Key).ToList();
                if (patterns.Count > 0)
                    choices.Add(patterns.Select(g => g.ToDictionary(c => c, c => factor)).ToList());
            }

            IEnumerable<Dictionary<ServiceCase, double>> result = new[] { fixedTerms };
            foreach (var choice in choices)
            {
                result = result.SelectMany(r => choice.Select(ch =>
                {
                    var merged = new Dictionary<ServiceCase, double>(r);
                    foreach (var pair in ch)
                        merged[pair.Key] = pair.Value;
                    return merged;
                })).ToList();
            }
            foreach (var r in result)
                yield return r;
        }

        #endregion

        #region Any case

        /// <summary>
        /// Adds a case of any kind to its list and gives it an ID (service cases regenerate the
        /// code combinations; a generated combination cannot be added).
        /// </summary>
        public void AddCase(IResultParent c)
        {
            switch (c)
            {
                case ServiceCase s: AddServiceCase(s); break;
                case FactoredCombination f: AddCustomCombination(f); break;
                case ModeShapeCase m: AddModeShapeCase(m); break;
                case ResponseCase r: AddResponseCase(r); break;
                case TimeHistoryCase t: AddTimeHistoryCase(t); break;
                case MovingLoadCase ml: AddMovingLoadCase(ml); break;
                case ResultSuperpositionCase sp: AddResultSuperpositionCase(sp); break;
                default: throw new IXRARIXException("Unknown case kind " + c?.GetType().Name);
            }
        }

        /// <summary>
        /// Removes a case of any kind (a service case with its loads); returns whether it was in
        /// the project.
        /// </summary>
        public bool RemoveCase(IResultParent c)
        {
            switch (c)
            {
                case ServiceCase s:
                    bool found = mServiceCases.Contains(s);
                    RemoveServiceCase(s);
                    return found;
                case FactoredCombination f:
                    return mCombinations.Remove(f);
                default:
                    bool present = AllCases.Contains(c as LoadCase);
                    RemoveCases(new[] { c });
                    return present;
            }
        }

        /// <summary>
        /// Null when the case can be removed, otherwise why not: a mode-shape case a response
        /// case uses, or a case a superposition case adds up.
        /// </summary>
        public string CanRemove(IResultParent c)
        {
            if (c is ModeShapeCase m && mResponseCases.Any(r => r.ModeShapeCase == m))
                return $"The response case {mResponseCases.First(r => r.ModeShapeCase == m).Name} uses the mode shape case {m.Name}.";
            var user = mSuperpositionCases.FirstOrDefault(s => s != c && s.DependentCases.Any(d => d.CaseName == c.Name));
            if (user != null)
                return $"The superposition case {user.Name} uses the case {c.Name}.";
            return null;
        }

        #endregion

        #region Dynamic and advanced cases

        public void AddModeShapeCase(ModeShapeCase c) { AddCase(c); mModeShapeCases.Add(c); }

        public void AddResponseCase(ResponseCase c) { AddCase(c); mResponseCases.Add(c); }

        public void AddTimeHistoryCase(TimeHistoryCase c) { AddCase(c); mTimeHistoryCases.Add(c); }

        public void AddMovingLoadCase(MovingLoadCase c) { AddCase(c); mMovingLoadCases.Add(c); }

        public void AddResultSuperpositionCase(ResultSuperpositionCase c) { AddCase(c); mSuperpositionCases.Add(c); }

        /// <summary>
        /// Gives a dynamic or advanced case the template's values.
        /// </summary>
        public void ModifyCase(IResultParent original, IResultParent template)
        {
            ((LoadCase)original).Assign((LoadCase)template);
        }

        /// <summary>
        /// Removes dynamic or advanced cases; response cases of a removed mode-shape case go too.
        /// </summary>
        public void RemoveCases(IEnumerable<IResultParent> cases)
        {
            foreach (var c in cases.ToList())
            {
                switch (c)
                {
                    case ModeShapeCase m:
                        mModeShapeCases.Remove(m);
                        mResponseCases.RemoveAll(r => r.ModeShapeCase == m);
                        break;
                    case ResponseCase r: mResponseCases.Remove(r); break;
                    case TimeHistoryCase t: mTimeHistoryCases.Remove(t); break;
                    case MovingLoadCase ml: mMovingLoadCases.Remove(ml); break;
                    case ResultSuperpositionCase s: mSuperpositionCases.Remove(s); break;
                }
            }
        }

        /// <summary>
        /// The cases a superposition case can combine: every result case except superposition
        /// cases, each with factor 0.
        /// </summary>
        public IEnumerable<DependentCase> AvailableSuperpositionCases()
        {
            foreach (var c in mServiceCases) yield return new DependentCase(c.Name, "Service Case", 0.0);
            foreach (var c in mCombinations) yield return new DependentCase(c.Name, "Combination", 0.0);
            foreach (var c in mModeShapeCases) yield return new DependentCase(c.Name, "Mode Shape", 0.0);
            foreach (var c in mResponseCases) yield return new DependentCase(c.Name, "Response Spectrum", 0.0);
            foreach (var c in mTimeHistoryCases) yield return new DependentCase(c.Name, "Time History", 0.0);
            foreach (var c in mMovingLoadCases) yield return new DependentCase(c.Name, "Moving Load", 0.0);
        }

        public void AddTruck(Truck truck) => mTrucks.Add(truck);

        /// <summary>
        /// Removes a user truck (not a system truck, nor one a moving-load case uses).
        /// </summary>
        public bool RemoveTruck(Truck truck)
        {
            if (SystemTrucks.Contains(truck) || mMovingLoadCases.Any(c => c.Truck == truck))
                return false;
            return mTrucks.Remove(truck);
        }

        /// <summary>
        /// Replaces a truck everywhere it is used.
        /// </summary>
        public void ModifyTruck(Truck original, Truck replacement)
        {
            int index = mTrucks.IndexOf(original);
            if (index >= 0)
                mTrucks[index] = replacement;
            else
                mTrucks.Add(replacement);
            foreach (var c in mMovingLoadCases.Where(c => c.Truck == original))
                c.Truck = replacement;
        }

        public void AddSpectrum(ResponseSpectrum spectrum) => mSpectra.Add(spectrum);

        /// <summary>
        /// A spectrum can go when no response case uses it.
        /// </summary>
        public bool CanRemove(ResponseSpectrum spectrum) => !mResponseCases.Any(r => r.Spectrum == spectrum);

        public bool RemoveSpectrum(ResponseSpectrum spectrum) => CanRemove(spectrum) && mSpectra.Remove(spectrum);

        #endregion

        #region Read and write

        public void Write(BinaryWriter stream)
        {
            stream.Write(mVersion);
            stream.Write(mNextCaseID);
            stream.Write(mNextLoadID);
            stream.Write(mCalculateEnvelopes);
            stream.Write(mEnabledCodes.Count);
            foreach (var c in mEnabledCodes) stream.Write(c);
            stream.Write(mLiveLoadReductions.Count);
            foreach (var f in mLiveLoadReductions) stream.Write(f);
            stream.Write(mTrucks.Count);
            foreach (var t in mTrucks) t.Write(stream);
            stream.Write(mSpectra.Count);
            foreach (var s in mSpectra) s.Write(stream);
            WriteList(stream, mServiceCases);
            WriteList(stream, mCombinations);
            WriteList(stream, mModeShapeCases);
            WriteList(stream, mResponseCases);
            WriteList(stream, mTimeHistoryCases);
            WriteList(stream, mMovingLoadCases);
            WriteList(stream, mSuperpositionCases);
            stream.Write(mVersion);
        }

        private static void WriteList<T>(BinaryWriter stream, List<T> cases) where T : LoadCase
        {
            stream.Write(cases.Count);
            foreach (var c in cases)
                c.Write(stream);
        }

        /// <summary>
        /// Reads what <see cref="Write"/> wrote; the loads find their objects in the model.
        /// </summary>
        public LoadManager(BinaryReader stream, Structure.VAModel model)
            : this(stream, new LoadTargets(model.Nodes, model.Members, model.Plates, model.Areas, model.AreaSides), model.Members)
        {
        }

        /// <summary>
        /// Reads what <see cref="Write"/> wrote; the loads find their objects among the targets.
        /// </summary>
        public LoadManager(BinaryReader stream, LoadTargets targets, IEnumerable<Structure.Member> members)
        {
            int version = ReadFile.CheckVersion(stream, "LoadManager", mVersion);
            mNextCaseID = stream.ReadInt32();
            mNextLoadID = stream.ReadInt32();
            mCalculateEnvelopes = stream.ReadBoolean();
            for (int i = stream.ReadInt32(); i > 0; --i) mEnabledCodes.Add(stream.ReadString());
            for (int i = stream.ReadInt32(); i > 0; --i) mLiveLoadReductions.Add(stream.ReadDouble());
            for (int i = stream.ReadInt32(); i > 0; --i)
            {
                var truck = new Truck(stream);
                mTrucks.Add(Trucks.SystemTrucks.FirstOrDefault(t => t.IsSameTruck(truck) && t.Name == truck.Name) ?? truck);
            }
            for (int i = stream.ReadInt32(); i > 0; --i) mSpectra.Add(new ResponseSpectrum(stream));
            for (int i = stream.ReadInt32(); i > 0; --i) mServiceCases.Add(ServiceCase.Read(stream, targets));
            var byID = mServiceCases.ToDictionary(c => c.ID);
            for (int i = stream.ReadInt32(); i > 0; --i) mCombinations.Add(FactoredCombination.Read(stream, targets, byID));
            for (int i = stream.ReadInt32(); i > 0; --i) mModeShapeCases.Add(ModeShapeCase.Read(stream, targets));
            for (int i = stream.ReadInt32(); i > 0; --i) mResponseCases.Add(ResponseCase.Read(stream, targets, mSpectra, mModeShapeCases));
            for (int i = stream.ReadInt32(); i > 0; --i) mTimeHistoryCases.Add(TimeHistoryCase.Read(stream, targets));
            var memberList = members?.ToList() ?? new List<Structure.Member>();
            for (int i = stream.ReadInt32(); i > 0; --i) mMovingLoadCases.Add(MovingLoadCase.Read(stream, targets, mTrucks, memberList));
            for (int i = stream.ReadInt32(); i > 0; --i) mSuperpositionCases.Add(ResultSuperpositionCase.Read(stream, targets));
            ReadFile.DoubleCheckVersion(stream, version);
        }

        #endregion
    }
}
