/*
 * Formats one member's properties, supports, applied loads and extreme analysis results as
 * read-only text properties, grouped into categories for display. The constructor stores the
 * member, its (result case, result) pairs, designs and loads, and builds a map from each distinct
 * result case to a short ID taken from the report. The force and deflection properties use that
 * map to tag each minimum and maximum with the case that produced it, and the legend property
 * lists the same ID/name pairs. The load properties hand off to the private loads helper, which
 * filters by load type and writes one line per load. Visible hides the legend unless the output is
 * for a single member, and hides each load property when no load of that type exists.
 */
using IXRARIX.Core.Engineering.Results;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data;
using IXRARIX.VisualAnalysis.Data.Loads;
using IXRARIX.VisualAnalysis.Data.Reporting;
using IXRARIX.VisualAnalysis.Data.Results;
using IXRARIX.VisualAnalysis.Data.Structure;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace IXRARIX.VisualAnalysis.Data.Design
{
    /// <summary>
    /// Property object used to view extreme member results.
    /// </summary>
    public class UIPlanCheck : UIObject
    {
        /// <summary>
        /// Member attribute to define which member we shall send results back.
        /// </summary>
        Member mMember;
        /// <summary>
        /// Results of the member, paired with their result cases.
        /// </summary>
        IEnumerable<Tuple<ResultCase, MemberResult>> mResults;
        /// <summary>
        /// Collection of the member designs.
        /// </summary>
        IEnumerable<DesignMember> mDesign;
        /// <summary>
        /// Collection of the member loads.
        /// </summary>
        IEnumerable<Load> mLoads;
        /// <summary>
        /// Dictionary of result cases associated with the results.
        /// </summary>
        Dictionary<ResultCase, string> mResultCaseDictionary;
        /// <summary>
        /// Flag to determine if design/process output is for a single member.
        /// </summary>
        bool mSingleMember;
        /// <summary>
        /// Gets the K-factor parameters template.
        /// </summary>
        [Browsable(false)]
        public IXRARIX.Design.Members.KFactors.KParameters Template { get; private set; }
        /// <summary>
        /// Sets the member attribute (this property) and the enumeration of results.
        /// </summary>
        /// <remarks>
        /// If there are no results, the extreme result properties return "N.A.".
        /// </remarks>
        /// <param name="m">Member to return result for.</param>
        /// <param name="r">Results for given member.</param>
        public UIPlanCheck(Member m, IEnumerable<Tuple<ResultCase, MemberResult>> r, IEnumerable<DesignMember> d,
            IEnumerable<Load> l, bool singleMember, IVATextReport report)
        {
            // The sequences are kept as given and are enumerated again by every property getter,
            // so a lazily evaluated query would run again on each read.
            mMember = m;
            mResults = r;
            mDesign = d;
            mLoads = l;
            mSingleMember = singleMember;

            // The loop enumerates r directly, so r must not be null here even though the result
            // getters check for null. Each distinct result case gets one entry, and
            // report.GetResultCaseID is called once for each distinct case. The report must
            // therefore be non-null whenever r has any items.
            mResultCaseDictionary = new Dictionary<ResultCase, string>();
            int resultCount = 0;
            foreach (var resultCase in mResults)
            {
                // A case that appears in several pairs is added only once. Without this check,
                // Dictionary.Add would throw on the second occurrence. The check is a linear scan
                // over the entries compared with ==.
                if (!mResultCaseDictionary.Any(dict => dict.Key == resultCase.Item1))
                {
                    mResultCaseDictionary.Add(resultCase.Item1, 
                        report.GetResultCaseID(resultCase.Item1)
                        );
                } 
                resultCount++;
            }
        }

        /// <summary>
        /// Gets the value of a member length.
        /// </summary>
        [DisplayName("Length"), Units(ETUnit.LENGTH_LARGE_UNIT, ETUnitRange.POSITIVE_VALUE)]
        [System.ComponentModel.Category("1. Member Properties")]
        public double Length
        {
            get { return mMember.Length; }
        }
        /// <summary>
        /// Gets the section string of a member.
        /// </summary>
        [DisplayName("Shape")]
        [System.ComponentModel.Category("1. Member Properties")]
        public string Shape
        {
            get { return mMember.Section.Name; }
        }
        /// <summary>
        /// Gets the material of a member.
        /// </summary>
        [DisplayName("Material")]
        [System.ComponentModel.Category("1. Member Properties")]
        public string Material
        {
            get { return mMember.Material.ShortName; }
        }
        /// <summary>
        /// Gets the weight of a member.
        /// </summary>
        [DisplayName("Weight"), Units(ETUnit.FORCE_UNIT, ETUnitRange.POSITIVE_VALUE)]
        [System.ComponentModel.Category("1. Member Properties")]
        public double Weight
        {
            get { return mMember.Weight; }
        }

        /// <summary>
        /// Gets the type of framing on a member.
        /// </summary>
        [DisplayName("Framing")]
        [System.ComponentModel.Category("1. Member Properties")]
        public string Framing
        {
            get { return mMember.FramingType.ToString(); }
        }

        /// <summary>
        /// Gets the start node of a member.
        /// </summary>
        [System.ComponentModel.Category("2. Connections")]
        [DisplayName("Start")]
        public string StartNode
        {
            get
            {
                // Produces text such as "N1 @ <coordinates from Print()> - <support state>". Node1
                // and its Support must be non-null, or the getter throws.
                return mMember.Node1.Name + " @ " + mMember.Node1.Print() + " - " + mMember.Node1.Support.State.ToString();
            }
        }
        /// <summary>
        /// Gets the end node of a member.
        /// </summary>
        [DisplayName("End")]
        [System.ComponentModel.Category("2. Connections")]
        public string EndNode
        {
            get
            {
                // Uses the same format as StartNode, but for Node2.
                return mMember.Node2.Name + " @ " + mMember.Node2.Print() + " - " + mMember.Node2.Support.State.ToString();
            }
        }

        /// <summary>
        /// Gets the concentrated loads on a member.
        /// </summary>
        [DisplayName("Point")]
        [System.ComponentModel.Category("3. Applied Loads")]
        public string ConcentratedLoads
        {
            get
            {
                // Returns "N.A." when there are no loads at all. If there are loads but none of
                // this type, loads returns an empty string instead. The label passed in only sets
                // the indentation width of continuation lines.
                if (mLoads == null || mLoads.Count() < 1) return "N.A.";
                return loads(MemberLoadType.SinglePoint, "Point");
            }
        }

        /// <summary>
        /// Gets the uniform loads on a member.
        /// </summary>
        [DisplayName("Unif.")]
        [System.ComponentModel.Category("3. Applied Loads")]
        public string UniformLoads
        {
            get
            {
                if (mLoads == null || mLoads.Count() < 1) return "N.A.";
                // Same guard as ConcentratedLoads. The helper selects only Uniform loads.
                return loads(MemberLoadType.Uniform, "Unif.");
            }
        }

        /// <summary>
        /// Gets the linear loads on a member.
        /// </summary>
        [DisplayName("Linear")]
        [System.ComponentModel.Category("3. Applied Loads")]
        public string LinearLoads
        {
            get
            {
                if (mLoads == null || mLoads.Count() < 1) return "N.A.";
                // Same guard. Linear loads are shown as a start value and an end value joined by
                // an arrow.
                return loads(MemberLoadType.Linear, "Linear");
            }
        }
        
        /// <summary>
        /// Gets the temperature gradient loads on a member.
        /// </summary>
        [DisplayName("Grad. Temp.")]
        [System.ComponentModel.Category("3. Applied Loads")]
        public string TemperatureGradientLoads
        {
            get
            {
                if (mLoads == null || mLoads.Count() < 1) return "N.A.";
                // The label "Grad.Temp." is 10 characters long, so continuation lines get 2 + 10 +
                // 5 = 17 leading spaces.
                return loads(MemberLoadType.TempGradient, "Grad.Temp.");
            }
        }
        /// <summary>
        /// Gets the temperature uniform loads on a member.
        /// </summary>
        [DisplayName("Unif. Temp.")]
        [System.ComponentModel.Category("3. Applied Loads")]
        public string TemperatureUniformLoads
        {
            get
            {
                if (mLoads == null || mLoads.Count() < 1) return "N.A.";
                // Same guard. The temperature change is shown with a temperature unit, whatever
                // the load's direction.
                return loads(MemberLoadType.TempChange, "Unif. Temp.");
            }
        }
        /// <summary>
        /// Gets the ice weight loads on a member.
        /// </summary>
        [DisplayName("Ice Wgt.")]
        [System.ComponentModel.Category("3. Applied Loads")]
        public string IceWeightLoads
        {
            get
            {
                if (mLoads == null || mLoads.Count() < 1) return "N.A.";
                // Same guard. Ice weight loads are formatted like uniform loads.
                return loads(MemberLoadType.IceWeight, "Ice Wgt.");
            }
        }
        /// <summary>
        /// Gets the Wind on ice loads on a member.
        /// </summary>
        [DisplayName("Wind On Ice")]
        [System.ComponentModel.Category("3. Applied Loads")]
        public string WindOnIceLoads
        {
            get
            {
                if (mLoads == null || mLoads.Count() < 1) return "N.A.";
                // Same guard. Wind-on-ice loads are also formatted like uniform loads.
                return loads(MemberLoadType.WindOnIce, "Wind On Ice");
            }
        }

        /// <summary>
        /// The caller must have checked that mLoads is non-null. Every load is cast to MemberLoad,
        /// so any other Load subtype throws InvalidCastException. The result is one entry per
        /// matching load, in sequence order, or "" if none match.
        /// </summary>
        private string loads(MemberLoadType type, string parent)
        {
            IEnumerable<Load> loads_ = mLoads.Where(l => ((MemberLoad)l).LoadType == type);
            string loadString = "";
            foreach (MemberLoad ml in loads_)
            {
                // Axial strain, the three global forces and the two local shears count as force
                // directions and use force units. Every other direction uses moment units. The
                // temperature cases ignore this flag.
                bool force = ml.Direction == MemberLoadDirection.StrainAxial || ml.Direction == MemberLoadDirection.ForceGlobalX
                    || ml.Direction == MemberLoadDirection.ForceGlobalY || ml.Direction == MemberLoadDirection.ForceGlobalZ
                    || ml.Direction == MemberLoadDirection.ShearLocalY || ml.Direction == MemberLoadDirection.ShearLocalZ;

                // From the second load on, a newline plus two spaces starts the entry. PadRight
                // then adds parent.Length + 5 spaces, so for "Point" (5 characters) the new line
                // is indented 2 + 10 = 12 spaces.
                if (loadString.Length > 0)
                {
                    loadString += "\n  ";
                    loadString = loadString.PadRight(loadString.Length + parent.Length + 5);
                }

                // Each entry starts as "(<parent name>) <direction name> ", and the magnitude text
                // is appended by the switch below.
                loadString += "(" + ml.Parent.Name + ") ";
                loadString += ml.Direction.Name() + " ";
                switch (ml.LoadType)
                {
                    // A point load has one magnitude, shown in force or moment units with the unit
                    // label.
                    case MemberLoadType.SinglePoint:
                        if (force)
                            loadString +=
                                 IXRARIX.Core.Units.Unit.show(ETUnit.FORCE_UNIT, ml.StartMagnitude, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT);
                        else
                            loadString +=
                                 IXRARIX.Core.Units.Unit.show(ETUnit.MOMENT_UNIT, ml.StartMagnitude, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT);
                        break;

                    // These three types are distributed loads and share the same per-length
                    // formatting, which uses StartMagnitude only.
                    case MemberLoadType.Uniform:
                    case MemberLoadType.WindOnIce:
                    case MemberLoadType.IceWeight:
                        if (force)
                            loadString +=
                                 IXRARIX.Core.Units.Unit.show(ETUnit.LINEAR_FORCE_UNIT, ml.StartMagnitude, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT);
                        else
                            loadString +=
                                 IXRARIX.Core.Units.Unit.show(ETUnit.LINEAR_MOMENT_UNIT, ml.StartMagnitude, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT);

                        // " (Proj)" marks a load flagged as projected.
                        if (ml.IsProjected) loadString += " (Proj)";
                        break;
                    // For a linear load, the start value is shown without a unit and the end value
                    // with one. An example is "2 -> 5 <unit>", where the unit text comes from
                    // Unit.show.
                    case MemberLoadType.Linear:
                        if (force)
                        {
                            loadString +=
                                 IXRARIX.Core.Units.Unit.show(ETUnit.LINEAR_FORCE_UNIT, ml.StartMagnitude, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.NO_UNIT);
                            loadString +=
                                 " -> "
                                 + IXRARIX.Core.Units.Unit.show(ETUnit.LINEAR_FORCE_UNIT, ml.EndMagnitude, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT);
                        }
                        else
                        {
                            loadString +=
                                 IXRARIX.Core.Units.Unit.show(ETUnit.LINEAR_MOMENT_UNIT, ml.StartMagnitude, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.NO_UNIT);
                            loadString +=
                                  " -> "
                                  + IXRARIX.Core.Units.Unit.show(ETUnit.LINEAR_MOMENT_UNIT, ml.EndMagnitude, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT);
                        }

                        if (ml.IsProjected) loadString += " (Proj)";
                        break;
                    // A temperature change uses its start magnitude in temperature units. The
                    // force flag plays no part here.
                    case MemberLoadType.TempChange:
                        loadString +=
                             IXRARIX.Core.Units.Unit.show(ETUnit.TEMPERATURE_UNIT, ml.StartMagnitude, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT);
                        break;
                    case MemberLoadType.TempGradient:
                        // A temperature gradient uses its start magnitude in temperature-gradient
                        // units.
                        loadString +=
                             IXRARIX.Core.Units.Unit.show(ETUnit.TEMPERATURE_GRADIENT_UNIT, ml.StartMagnitude, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT);
                        break;
                }
            }
            return loadString;
        }

        [DisplayName(null)]
        [System.ComponentModel.Category("6. Result Case Legend")]
        public string ResultCaseLegend
        {
            get
            {
                // The constructor always creates the map, so an empty map (no results) is the case
                // that yields "N.A." here.
                if (mResultCaseDictionary == null || mResultCaseDictionary.Count() < 1) return "N.A.";

                string rStr = "";
                int entryCount = 0;
                foreach (var kvp in mResultCaseDictionary)
                {
                    // Later entries go on new lines indented five spaces. Each entry reads "(<ID>)
                    // - <full case name>", and the IDs match the tags used by the extreme-value
                    // properties.
                    if (rStr.Length > 0) rStr += "\n     ";
                    rStr += "(" + kvp.Value + ") - " + kvp.Key.FullName;
                    entryCount++;
                }
                return rStr;
            }
        }
        /// <summary>
        /// Gets the minimum and maximum Axial force result values in a member.
        /// </summary>
        [System.ComponentModel.Category("4. Extreme Forces")]
        [DisplayName("Axial")]
        public string AxialForce
        {
            get
            {
                // This guard is needed because Max and Min throw InvalidOperationException on an
                // empty sequence. The same holds for every extreme-value getter below.
                if (mResults == null || mResults.Count() < 1) return "N.A.";
                return rangeString(MemberForce.Fx);
            }
        }
        /// <summary>
        /// Gets the minimum and maximum My moment result values in a member.
        /// </summary>
        [DisplayName("My")]
        [System.ComponentModel.Category("4. Extreme Forces")]
        public string My
        {
            get
            {
                if (mResults == null || mResults.Count() < 1) return "N.A.";
                return rangeString(MemberForce.My);
            }
        }

        /// <summary>
        /// Gets the minimum and maximum Mz moment result values in a member.
        /// </summary>
        [System.ComponentModel.Category("4. Extreme Forces")]
        [DisplayName("Mz")]
        public string Mz
        {
            get
            {
                if (mResults == null || mResults.Count() < 1) return "N.A.";
                return rangeString(MemberForce.Mz);
            }
        }
        /// <summary>
        /// Gets the minimum and maximum Vy result values in a member.
        /// </summary>
        [System.ComponentModel.Category("4. Extreme Forces")]
        [DisplayName("Vy")]
        public string Vy
        {
            get
            {
                if (mResults == null || mResults.Count() < 1) return "N.A.";
                return rangeString(MemberForce.Vy);
            }
        }
        /// <summary>
        /// Gets the minimum and maximum Vz result values in a member.
        /// </summary>
        [DisplayName("Vz")]
        [System.ComponentModel.Category("4. Extreme Forces")]
        public string Vz
        {
            get
            {
                if (mResults == null || mResults.Count() < 1) return "N.A.";
                return rangeString(MemberForce.Vz);
            }
        }
        /// <summary>
        /// Gets the minimum and maximum Torsion result values in a member.
        /// </summary>
        [System.ComponentModel.Category("4. Extreme Forces")]
        [DisplayName("Torsion")]
        public string Torsion
        {
            get
            {
                if (mResults == null || mResults.Count() < 1) return "N.A.";
                // Torsion reads the Mx range, which rangeString shows in moment units when
                // IsMoment reports it as a moment.
                return rangeString(MemberForce.Mx);
            }
        }

        /// <summary>
        /// Returns a string defining the range of the member forces
        /// </summary>
        private string rangeString(MemberForce force)
        {
            // The overall maximum is the largest of each case's own maximum along the member. The
            // result sequence is enumerated once for this and again for each search below.
            double max = mResults.Max(r => r.Item2.Core.GetRange(force).Max);
            // This finds the first case whose range maximum equals the overall maximum, so on a
            // tie the earlier case in the sequence wins. The match comes from the same values that
            // Max just read.
            ResultCase maxRC = mResults.FirstOrDefault(r => r.Item2.Core.GetRange(force).Max == max).Item1;

            // The minimum is found the same way from each case's own minimum, with ties again
            // going to the earliest case.
            double min = mResults.Min(r => r.Item2.Core.GetRange(force).Min);
            ResultCase minRC = mResults.FirstOrDefault(r => r.Item2.Core.GetRange(force).Min == min).Item1;

            ETUnit type = ETUnit.FORCE_UNIT;
            // Moment components are shown in moment units and all others in force units.
            if (force.IsMoment()) type = ETUnit.MOMENT_UNIT;

            // When the minimum and maximum are equal, for example 0 in every case, one value is
            // shown tagged with the minimum's case ID. The IDs come from the map that the
            // constructor filled from the same result pairs.
            if (max == min)
            {
                return
                Unit.show(type, min, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT) + " (" + mResultCaseDictionary[minRC] + ")";
            }
            else
            {
                // Otherwise the output is "<min> (<ID>) -> <max> (<ID>)". For example, a minimum
                // of -12 from case 3 and a maximum of 30 from case 1 give "-12… (3) -> 30… (1)"
                // with units added.
                return
                Unit.show(type, min, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT) + " (" + mResultCaseDictionary[minRC] + ") -> " +
                        Unit.show(type, max, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT) + " (" + mResultCaseDictionary[maxRC] + ")";
            }
        }
        /// <summary>
        /// Gets the minimum and maximum total relative Y-axis displacement result values in a member.
        /// </summary>
        [System.ComponentModel.Category("5. Extreme Deflections (all cases)")]
        [DisplayName("Total Dy")]
        public string TotalDy
        {
            get
            {
                if (mResults == null || mResults.Count() < 1) return "N.A.";

                // This repeats the rangeString pattern, reading the Dy displacement range of each
                // case instead of a force, with ties going to the earliest case.
                double max = mResults.Max(r => r.Item2.Core.GetRange(MemberDisplacement.Dy).Max);
                ResultCase maxRC = mResults.FirstOrDefault(r => r.Item2.Core.GetRange(MemberDisplacement.Dy).Max == max).Item1;

                double min = mResults.Min(r => r.Item2.Core.GetRange(MemberDisplacement.Dy).Min);
                ResultCase minRC = mResults.FirstOrDefault(r => r.Item2.Core.GetRange(MemberDisplacement.Dy).Min == min).Item1;


                // Deflections are shown in the small length unit rather than a force unit.
                ETUnit type = ETUnit.LENGTH_SMALL_UNIT;

                // A single value is shown when every case gives the same extreme, as in
                // rangeString.
                if (max == min)
                {
                    return
                    Unit.show(type, min, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT) + " (" + mResultCaseDictionary[minRC] + ")";
                }
                else
                {
                    return
                    Unit.show(type, min, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT) + " (" + mResultCaseDictionary[minRC] + ") -> " +
                            Unit.show(type, max, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT) + " (" + mResultCaseDictionary[maxRC] + ")";
                }
            }
        }
        /// <summary>
        /// Gets the minimum and maximum total relative Z-axis displacement result values in a member.
        /// </summary>
        [DisplayName("Total Dz")]
        [System.ComponentModel.Category("5. Extreme Deflections (all cases)")]
        public string TotalDZ
        {
            get
            {
                if (mResults == null || mResults.Count() < 1) return "N.A.";

                // Same pattern as TotalDy, applied to the Dz displacement range.
                double max = mResults.Max(r => r.Item2.Core.GetRange(MemberDisplacement.Dz).Max);
                ResultCase maxRC = mResults.FirstOrDefault(r => r.Item2.Core.GetRange(MemberDisplacement.Dz).Max == max).Item1;

                double min = mResults.Min(r => r.Item2.Core.GetRange(MemberDisplacement.Dz).Min);
                ResultCase minRC = mResults.FirstOrDefault(r => r.Item2.Core.GetRange(MemberDisplacement.Dz).Min == min).Item1;

                ETUnit type = ETUnit.LENGTH_SMALL_UNIT;

                // Equal extremes produce one tagged value, otherwise a tagged min -> max pair.
                if (max == min)
                {
                    return
                    Unit.show(type, min, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT) + " (" + mResultCaseDictionary[minRC] + ")";
                }
                else
                {
                    return
                    Unit.show(type, min, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT) + " (" + mResultCaseDictionary[minRC] + ") -> " +
                            Unit.show(type, max, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT) + " (" + mResultCaseDictionary[maxRC] + ")";
                }
            }
        }
        /// <summary>
        /// Gets the minimum and maximum beam relative Y-axis displacement result values in a member.
        /// </summary>
        [System.ComponentModel.Category("5. Extreme Deflections (all cases)")]
        [DisplayName("Beam Dy")]
        public string BeamDy
        {
            get
            {
                if (mResults == null || mResults.Count() < 1) return "N.A.";

                // Each case contributes one DriftDy value rather than a range. So here the minimum
                // and maximum are taken across cases only, not along the member.
                double max = mResults.Max(r => r.Item2.Core.DriftDy());
                ResultCase maxRC = mResults.FirstOrDefault(r => r.Item2.Core.DriftDy() == max).Item1;

                double min = mResults.Min(r => r.Item2.Core.DriftDy());
                // On a tie, the earliest case with the minimum DriftDy supplies the tag.
                ResultCase minRC = mResults.FirstOrDefault(r => r.Item2.Core.DriftDy() == min).Item1;


                ETUnit type = ETUnit.LENGTH_SMALL_UNIT;

                if (max == min)
                {
                    return
                    Unit.show(type, min, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT) + " (" + mResultCaseDictionary[minRC] + ")";
                }
                else
                {
                    return
                    Unit.show(type, min, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT) + " (" + mResultCaseDictionary[minRC] + ") -> " +
                            Unit.show(type, max, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT) + " (" + mResultCaseDictionary[maxRC] + ")";
                }
            }
        }
        /// <summary>
        /// Gets the minimum and maximum beam relative Z-axis displacement result values in a member.
        /// </summary>
        [System.ComponentModel.Category("5. Extreme Deflections (all cases)")]
        [DisplayName("Beam Dz")]
        public string BeamDZ
        {
            get
            {
                if (mResults == null || mResults.Count() < 1) return "N.A.";

                // Same per-case approach as BeamDy, using DriftDz.
                double max = mResults.Max(r => r.Item2.Core.DriftDz());
                ResultCase maxRC = mResults.FirstOrDefault(r => r.Item2.Core.DriftDz() == max).Item1;

                double min = mResults.Min(r => r.Item2.Core.DriftDz());
                ResultCase minRC = mResults.FirstOrDefault(r => r.Item2.Core.DriftDz() == min).Item1;


                ETUnit type = ETUnit.LENGTH_SMALL_UNIT;

                // Equal values across all cases produce a single tagged value.
                if (max == min)
                {
                    return
                    Unit.show(type, min, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT) + " (" + mResultCaseDictionary[minRC] + ")";
                }
                else
                {
                    return
                    Unit.show(type, min, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT) + " (" + mResultCaseDictionary[minRC] + ") -> " +
                            Unit.show(type, max, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT) + " (" + mResultCaseDictionary[maxRC] + ")";
                }

            }
        }

        /// <summary>
        /// Shows the result case legend only for single member output and load properties only when such loads exist.
        /// </summary>
        public override bool Visible(string propertyName, string categoryName)
        {
            // The whole legend category is hidden unless the output covers a single member.
            if (categoryName == "6. Result Case Legend")
                return mSingleMember;
            // Each load property is shown only when at least one load of its type exists. Unlike
            // the getters, these checks need mLoads to be non-null, and each load must be a
            // MemberLoad because of the cast.
            if (propertyName == "UniformLoads")
                return mLoads.Any(l => ((MemberLoad)l).LoadType == MemberLoadType.Uniform);
            if (propertyName == "ConcentratedLoads")
                return mLoads.Any(l => ((MemberLoad)l).LoadType == MemberLoadType.SinglePoint);
            if (propertyName == "LinearLoads")
                return mLoads.Any(l => ((MemberLoad)l).LoadType == MemberLoadType.Linear);
            if (propertyName == "TemperatureGradientLoads")
                return mLoads.Any(l => ((MemberLoad)l).LoadType == MemberLoadType.TempGradient);
            if (propertyName == "TemperatureUniformLoads")
                return mLoads.Any(l => ((MemberLoad)l).LoadType == MemberLoadType.TempChange);
            if (propertyName == "IceWeightLoads")
                return mLoads.Any(l => ((MemberLoad)l).LoadType == MemberLoadType.IceWeight);
            if (propertyName == "WindOnIceLoads")
                return mLoads.Any(l => ((MemberLoad)l).LoadType == MemberLoadType.WindOnIce);
            // Every property not matched above, including members, connections, forces and
            // deflections, defers to the base class rule.
            return base.Visible(propertyName, categoryName);
        }
    }
}
