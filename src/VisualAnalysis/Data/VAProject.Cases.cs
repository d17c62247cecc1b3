/*
 * Case commands for the project: each one checks its request against the load manager, applies it
 * through mLoadManager, and returns a Change describing the outcome, made by Refuse when the
 * request is turned down. Additions go through AddCase, which checks that the name is free. Edits
 * go through ModifyCase, which repoints referring cases before the edit runs. Removals go through
 * CheckRemoval, so a case still named by a remaining superposition or mass combination stays.
 * Commands that only affect results use ResultsChange. Spectrum and truck commands return a plain
 * Change that does not pass through Done.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Data;
using IXRARIX.Data.Load;
using IXRARIX.VisualAnalysis.Data.Loads;

namespace IXRARIX.VisualAnalysis.Data
{
    /// <summary>
    /// Case commands: service cases, building-code and custom combinations, dynamic and advanced
    /// cases, spectra and trucks. Every case name is unique in the project; a case that another
    /// case names (a superposition term, a mass combination) cannot be removed.
    /// </summary>
    public partial class VAProject
    {
        /// <summary>
        /// Opens the building-code combination editor (set by the program's window); it returns
        /// true when the user saved changes to the codes.
        /// </summary>
        public static Func<bool> CombinationEditor { get; set; }

        #region Helpers

        /// <summary>
        /// Null, or any object that is not a LoadCase, fails the pattern match and counts as
        /// outside the project; otherwise membership is a reference lookup in AllCases.
        /// </summary>
        private bool IsCaseInProject(IResultParent c) => c is LoadCase lc && mLoadManager.AllCases.Contains(lc);

        /// <summary>
        /// The name of a case (other than those in <paramref name="goingToo"/>) that refers to
        /// the named case, or null.
        /// </summary>
        private string CaseUsedBy(string name, ICollection<IResultParent> goingToo)
        {
            // Users are the superposition cases with a dependent term of that name, plus the mode
            // shape and time history cases using it as mass combination; the Cast lets the three
            // kinds be concatenated.
            var users = mLoadManager.ResultSuperpositionCases.Where(s => s.DependentCases.Any(d => d.CaseName == name)).Cast<LoadCase>()
                .Concat(mLoadManager.ModeShapeCases.Where(m => m.MassCombination == name))
                .Concat(mLoadManager.TimeHistoryCases.Where(t => t.MassCombination == name));
            // Cases that are leaving too are skipped, so removing superposition case S together
            // with its term A is allowed, while removing A alone is refused because S names it.
            return users.FirstOrDefault(u => !goingToo.Contains(u))?.Name;
        }

        /// <summary>
        /// Refusal when one of the cases is not in the project or is used by a case that stays.
        /// </summary>
        private Change CheckRemoval(IEnumerable<IResultParent> cases)
        {
            // The list is built once, so it can be passed to CaseUsedBy as the set of leaving
            // cases.
            var going = cases.ToList();
            foreach (var c in going)
            {
                // A null entry fails this test, and its name prints as empty in the message.
                if (!IsCaseInProject(c))
                    return Refuse($"Case {c?.Name} is not in the project.");
                // The first problem found refuses the whole batch before anything has been
                // removed.
                string user = CaseUsedBy(c.Name, going);
                if (user != null)
                    return Refuse($"Case {c.Name} is used by case {user}.");
            }
            // Null means the removal may proceed; an empty list also gets here.
            return null;
        }

        /// <summary>
        /// Points the cases that name a renamed case at its new name.
        /// </summary>
        private void RenameCaseReferences(string oldName, string newName, Change change)
        {
            // An unchanged name leaves the referring cases as they are.
            if (oldName == newName)
                return;
            foreach (var s in mLoadManager.ResultSuperpositionCases.Where(s => s.DependentCases.Any(d => d.CaseName == oldName)))
            {
                // The whole dependent list is rebuilt and assigned again, swapping only the
                // matching entries while keeping their result type and factor.
                s.AssignCases(s.DependentCases.Select(d => d.CaseName == oldName ? new DependentCase(newName, d.ResultType, d.Factor) : d).ToList());
                change.Modify(s);
            }
            foreach (var t in mLoadManager.TimeHistoryCases.Where(t => t.MassCombination == oldName))
            {
                t.MassCombination = newName;
                change.Modify(t);
            }
            foreach (var m in mLoadManager.ModeShapeCases.Where(m => m.MassCombination == oldName))
            {
                // A new ModeShapeCase carries over every value except the mass combination;
                // IncludeInAnalysis is set separately because the constructor does not take it.
                m.Assign(new ModeShapeCase(m.Name, m.Modes, newName, m.MassLoadDirection, m.StartingFrequency) { IncludeInAnalysis = m.IncludeInAnalysis });
                change.Modify(m);
            }
        }

        /// <summary>
        /// Adds a new case through <paramref name="add"/> when its name is free.
        /// </summary>
        private Change AddCase(LoadCase toAdd, Action add)
        {
            // A null case is refused here, so callers that test only non-null input rely on this
            // check.
            if (toAdd == null)
                return Refuse("No case was given.");
            // The name is checked before add runs, so a refused case never reaches the load
            // manager.
            string error = mLoadManager.ValidateAddedName(toAdd.Name);
            if (error != null)
                return Refuse(error);
            add();
            var change = new Change(ChangeType.Data);
            change.Add(toAdd);
            return Done(change);
        }

        /// <summary>
        /// Gives a case of the project its template's values through <paramref name="modify"/>
        /// when the new name is free, and follows a rename in the cases that name it.
        /// </summary>
        private Change ModifyCase(IResultParent original, IResultParent template, Action modify)
        {
            // The template must be the same runtime type as the original; a wrong type or a null
            // template gets the same message as a case outside the project.
            if (!IsCaseInProject(original) || template == null || template.GetType() != original.GetType())
                return Refuse($"Case {original?.Name} is not in the project.");
            // The check is given the original name so the case can keep its own name.
            string error = mLoadManager.ValidateChangedName(original.Name, template.Name);
            if (error != null)
                return Refuse(error);
            var change = new Change(ChangeType.Data);
            // References are repointed before modify runs, while original.Name still holds the old
            // name; after modify it may already read the new one.
            RenameCaseReferences(original.Name, template.Name, change);
            modify();
            // The cast is safe because IsCaseInProject only passes LoadCase instances.
            change.Modify((LoadCase)original);
            return Done(change);
        }

        /// <summary>
        /// A change that only makes the results (not the model) out of date.
        /// </summary>
        private Change ResultsChange(IEnumerable<BaseData> modified)
        {
            // The modified objects are recorded, and InvalidateResults marks the analysis results
            // stale.
            var change = new Change(ChangeType.Data);
            change.Modify(modified);
            change.InvalidateResults();
            return Done(change);
        }

        #endregion

        #region Service cases

        public Change AddServiceCase(ServiceCase toAdd) => AddCase(toAdd, () => mLoadManager.AddServiceCase(toAdd));

        public Change ModifyServiceCase(ServiceCase original, ServiceCase template)
            => ModifyCase(original, template, () => mLoadManager.ModifyServiceCase(original, template));

        /// <summary>
        /// Includes the cases in the analysis, or leaves them out.
        /// </summary>
        public Change ModifyServiceCases(IEnumerable<ServiceCase> serviceCases, bool includeInAnalysis)
        {
            // Entries outside the project are dropped silently; a null or fully filtered input is
            // refused.
            var cases = serviceCases?.Where(IsCaseInProject).ToList() ?? new List<ServiceCase>();
            if (cases.Count == 0)
                return Refuse("No service case of the project was given.");
            foreach (var c in cases)
                c.IncludeInAnalysis = includeInAnalysis;
            return ResultsChange(cases);
        }

        /// <summary>
        /// A single removal is a one-element batch, with the same checks and bookkeeping.
        /// </summary>
        public Change RemoveServiceCase(ServiceCase toRemove) => RemoveServiceCases(new[] { toRemove });

        /// <summary>
        /// Removes the cases with their loads; the custom combinations lose their terms.
        /// </summary>
        public Change RemoveServiceCases(IEnumerable<ServiceCase> toRemove)
        {
            // A null input becomes an empty list, which CheckRemoval passes, and the result is an
            // empty change.
            var cases = toRemove?.ToList() ?? new List<ServiceCase>();
            var refused = CheckRemoval(cases);
            if (refused != null)
                return refused;
            var change = new Change(ChangeType.Data);
            // Snapshot taken before removal; after the loop, Except finds the combinations the
            // manager dropped, and they are recorded as removed.
            var combinations = mLoadManager.FactoredCombinations.ToList();
            foreach (var c in cases)
            {
                // The loads are recorded while the case still holds them.
                change.Remove(c.Loads);
                mLoadManager.RemoveServiceCase(c);
                change.Remove(c);
            }
            change.Remove(combinations.Except(mLoadManager.FactoredCombinations));
            return Done(change);
        }

        /// <summary>
        /// Removes every service case (batch runs start from an empty list).
        /// </summary>
        public Change ClearServiceCases()
        {
            // Loads and cases are recorded before ClearServiceCases runs, while the manager still
            // lists them.
            var change = new Change(ChangeType.Data);
            change.Remove(mLoadManager.ServiceCases.SelectMany(c => c.Loads));
            change.Remove(mLoadManager.ServiceCases);
            mLoadManager.ClearServiceCases();
            return Done(change);
        }

        #endregion

        #region Combinations

        /// <summary>
        /// Enables and disables building codes; their combinations are generated again.
        /// </summary>
        public Change ModifyActiveBldgCodes(IEnumerable<string> toEnable, IEnumerable<string> toDisable)
        {
            // Each name to enable must match a building code. The first unknown name refuses the
            // request before any code changes.
            var unknown = (toEnable ?? Enumerable.Empty<string>()).FirstOrDefault(n => BuildingCodes.Find(n) == null);
            if (unknown != null)
                return Refuse($"There is no building code named {unknown}.");
            mLoadManager.ModifyActiveBldgCodes(toEnable, toDisable);
            // Every combination is reported as modified because the active codes decide which
            // combinations exist.
            return ResultsChange(mLoadManager.FactoredCombinations);
        }

        public Change ClearBldgCodes()
        {
            mLoadManager.ClearBldgCodes();
            return ResultsChange(mLoadManager.FactoredCombinations);
        }

        /// <summary>
        /// Opens the building-code editor; when codes were saved they are read again and the
        /// combinations generated anew.
        /// </summary>
        public Change ShowCombinationEditor()
        {
            if (CombinationEditor == null)
                return Refuse("The building code editor is not available.");
            // A false return means nothing was saved, so the command returns null and the project
            // is untouched.
            if (!CombinationEditor())
                return null;
            // Read errors do not stop regeneration; they become a warning with one error per line,
            // and the warning is null when there are none.
            var errors = BuildingCodes.LoadDatabase();
            mLoadManager.RegenerateCombinations();
            var change = ResultsChange(mLoadManager.FactoredCombinations);
            change.Warning = errors.Any() ? string.Join(Environment.NewLine, errors.Select(e => e.ToString())) : null;
            return change;
        }

        /// <summary>
        /// Turns generated combinations into custom ones, which stay when the codes change.
        /// </summary>
        public Change ConvertCasesToCustom(IEnumerable<FactoredCombination> cases)
        {
            var generated = cases?.Where(c => c.IsAutoGenerated && IsCaseInProject(c)).ToList() ?? new List<FactoredCombination>();
            if (generated.Count == 0)
                return Refuse("Select generated combinations to convert.");
            mLoadManager.ConvertCasesToCustom(generated);
            var change = new Change(ChangeType.Data);
            change.Remove(generated);
            // The converted combinations are found by the originals' IDs and reported as added, in
            // place of the generated ones recorded as removed.
            change.Add(mLoadManager.FactoredCombinations.Where(c => generated.Any(g => g.ID == c.ID)));
            return Done(change);
        }

        /// <summary>
        /// Removes custom combinations; generated ones go only with their code.
        /// </summary>
        public Change DeleteCustomCombinations(IEnumerable<FactoredCombination> cases)
        {
            var list = cases?.ToList() ?? new List<FactoredCombination>();
            // One generated combination in the list refuses the whole request.
            if (list.Any(c => c.IsAutoGenerated))
                return Refuse("Deleting an automatically generated building code combination is not allowed.");
            var refused = CheckRemoval(list);
            if (refused != null)
                return refused;
            mLoadManager.RemoveCombinations(list);
            var change = new Change(ChangeType.Data);
            change.Remove(list);
            return Done(change);
        }

        /// <summary>
        /// Nothing is modified; toggling envelopes only makes results stale.
        /// </summary>
        public Change CalculateEnvelopes(bool include)
        {
            mLoadManager.CalculateEnvelopes = include;
            return ResultsChange(Enumerable.Empty<BaseData>());
        }

        /// <summary>
        /// Sets the live-load reduction factors (each between 0 and 1) the code combinations use.
        /// </summary>
        public Change ModifyLiveLoadReductionFactors(IEnumerable<double> newFactors)
        {
            var factors = newFactors?.ToList() ?? new List<double>();
            // The bounds are exclusive: 0.75 passes, while 0 or 1.0 is refused. An empty list
            // passes.
            if (factors.Any(f => f <= 0.0 || f >= 1.0))
                return Refuse("A live load reduction factor must be between 0 and 1.");
            mLoadManager.ModifyLiveLoadReductionFactors(factors);
            return ResultsChange(mLoadManager.FactoredCombinations);
        }

        /// <summary>
        /// Gives custom combinations their templates' values.
        /// </summary>
        public Change ModifyCustomCombinations(ModificationSet<FactoredCombination> cases)
        {
            if (cases == null || cases.Count == 0)
                return Refuse("No combinations were given.");
            // Every pair is validated before any is applied, so one missing case or name clash
            // leaves all combinations unchanged.
            var refused = cases.Select(p => !IsCaseInProject(p.Original) || p.Template == null ? $"Case {p.Original?.Name} is not in the project."
                : mLoadManager.ValidateChangedName(p.Original.Name, p.Template.Name)).FirstOrDefault(e => e != null);
            if (refused != null)
                return Refuse(refused);
            var change = new Change(ChangeType.Data);
            foreach (var pair in cases)
            {
                // Each pair goes through ModifyCase, which also follows renames in referring
                // cases.
                var one = ModifyCase(pair.Original, pair.Template, () => mLoadManager.ModifyCombination(pair.Original, pair.Template));
                if (one.HasError)
                    return one;
                change.Merge(one);
            }
            // Each pair's change already went through Done inside ModifyCase, so the merged change
            // is returned as is.
            return change;
        }

        public Change AddCustomCombination(FactoredCombination toAdd)
        {
            // Every service case the combination factors must already be in the project; a null
            // combination falls through to AddCase's refusal.
            if (toAdd != null && toAdd.CasesAndFactors.Keys.Any(c => !IsCaseInProject(c)))
                return Refuse("The combination names a service case that is not in the project.");
            return AddCase(toAdd, () => mLoadManager.AddCustomCombination(toAdd));
        }

        #endregion

        #region Dynamic and advanced cases

        public Change AddModeShapeCase(ModeShapeCase toAdd)
        {
            // The case's own validation runs first; a null case gives a null error and reaches
            // AddCase, which refuses it.
            string error = toAdd?.IsValid();
            return error != null ? Refuse(error) : AddCase(toAdd, () => mLoadManager.AddModeShapeCase(toAdd));
        }

        public Change AddResponseCase(ResponseCase newCase)
        {
            // The mode shape case must be in the project, and the spectrum must be one of its
            // current spectra.
            if (newCase != null && (!IsCaseInProject(newCase.ModeShapeCase) || !mLoadManager.CurrentSpectra.Contains(newCase.Spectrum)))
                return Refuse("A response case needs a mode shape case and a spectrum of the project.");
            return AddCase(newCase, () => mLoadManager.AddResponseCase(newCase));
        }

        public Change AddTimeHistoryCase(TimeHistoryCase newCase) => AddCase(newCase, () => mLoadManager.AddTimeHistoryCase(newCase));

        public Change ModifyDynamicCase(IResultParent original, IResultParent template)
            => ModifyCase(original, template, () => mLoadManager.ModifyCase(original, template));

        /// <summary>
        /// Removes dynamic cases; the response cases of a removed mode shape case go with it.
        /// </summary>
        public Change RemoveDynamicCases(IEnumerable<IResultParent> toRemove)
        {
            var list = toRemove?.ToList() ?? new List<IResultParent>();
            // Response cases of a removed mode shape case join the list, so CheckRemoval treats
            // them as leaving too: removing mode shape M removes its response case R, and R's use
            // does not block M.
            list.AddRange(mLoadManager.ResponseCases.Where(r => list.Contains(r.ModeShapeCase) && !list.Contains(r)));
            return RemoveCases(list);
        }

        public Change AddMovingLoadCase(MovingLoadCase toAdd)
        {
            string error = toAdd?.IsValid();
            return error != null ? Refuse(error) : AddCase(toAdd, () => mLoadManager.AddMovingLoadCase(toAdd));
        }

        public Change AddResultSuperpositionLoadCase(ResultSuperpositionCase newCase)
        {
            string error = newCase?.IsValid();
            // Every dependent term must name an existing case; an unknown name replaces any
            // message from IsValid.
            var unknown = newCase?.DependentCases.FirstOrDefault(d => mLoadManager.FindCase(d.CaseName) == null);
            if (unknown != null)
                error = $"There is no case named {unknown.CaseName}.";
            return error != null ? Refuse(error) : AddCase(newCase, () => mLoadManager.AddResultSuperpositionCase(newCase));
        }

        public Change ModifyAdvancedLoadCase(IResultParent original, IResultParent template)
            => ModifyCase(original, template, () => mLoadManager.ModifyCase(original, template));

        public Change RemoveAdvancedLoadCases(IEnumerable<IResultParent> toRemove) => RemoveCases(toRemove?.ToList() ?? new List<IResultParent>());

        /// <summary>
        /// Shared by dynamic and advanced removals: the whole list is checked, then removed from
        /// the manager in one call.
        /// </summary>
        private Change RemoveCases(List<IResultParent> list)
        {
            var refused = CheckRemoval(list);
            if (refused != null)
                return refused;
            mLoadManager.RemoveCases(list);
            var change = new Change(ChangeType.Data);
            change.Remove(list.Cast<BaseData>());
            return Done(change);
        }

        #endregion

        #region Spectra and trucks (libraries of the project, outside the undo history)

        public Change AddSpectrum(ResponseSpectrum newSpectrum)
        {
            // Spectrum names must be non-blank and unique within the project.
            if (newSpectrum == null || string.IsNullOrWhiteSpace(newSpectrum.Name))
                return Refuse("A spectrum needs a name.");
            if (mLoadManager.CurrentSpectra.Any(s => s.Name == newSpectrum.Name))
                return Refuse($"A spectrum named {newSpectrum.Name} already exists.");
            mLoadManager.AddSpectrum(newSpectrum);
            return new Change(ChangeType.Data);
        }

        public Change RemoveSpectrum(ResponseSpectrum spectrum)
        {
            if (!mLoadManager.CurrentSpectra.Contains(spectrum))
                return Refuse("The spectrum is not in the project.");
            // A false return from the manager refuses the removal, reported as use by a response
            // case.
            if (!mLoadManager.RemoveSpectrum(spectrum))
                return Refuse($"Spectrum {spectrum.Name} is used by a response case.");
            return new Change(ChangeType.Data);
        }

        public Change AddTruck(Truck newTruck)
        {
            if (newTruck == null || string.IsNullOrWhiteSpace(newTruck.Name))
                return Refuse("A truck needs a name.");
            if (mLoadManager.CurrentTrucks.Any(t => t.Name == newTruck.Name))
                return Refuse($"A truck named {newTruck.Name} already exists.");
            mLoadManager.AddTruck(newTruck);
            return new Change(ChangeType.Data);
        }

        public Change RemoveTruck(Truck truck)
        {
            if (!mLoadManager.CurrentTrucks.Contains(truck))
                return Refuse("The truck is not in the project.");
            // A false return from the manager is reported as a standard truck or one in use.
            if (!mLoadManager.RemoveTruck(truck))
                return Refuse($"Truck {truck.Name} is a standard truck or is used by a moving load case.");
            return new Change(ChangeType.Data);
        }

        /// <summary>
        /// Puts the new truck in the place of the old one, also in the moving load cases.
        /// </summary>
        public Change ModifyTruck(Truck original, Truck template)
        {
            if (template == null || !mLoadManager.CurrentTrucks.Contains(original))
                return Refuse("The truck is not in the project.");
            // Only the other trucks are compared, so the edited truck may keep its own name.
            if (mLoadManager.CurrentTrucks.Any(t => t != original && t.Name == template.Name))
                return Refuse($"A truck named {template.Name} already exists.");
            // Users are collected before ModifyTruck runs, by comparing against the original
            // truck.
            var users = mLoadManager.MovingLoadCases.Where(c => c.Truck == original).ToList();
            mLoadManager.ModifyTruck(original, template);
            // Results go stale only when some moving load case uses the truck.
            return users.Any() ? ResultsChange(users) : new Change(ChangeType.Data);
        }

        #endregion
    }
}
