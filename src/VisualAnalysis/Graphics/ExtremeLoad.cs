/*
 * Computes and caches, per load case, an extreme magnitude for each category of load. Extreme
 * finds the load's parent case, then gets or creates a Wrapper for that case in a static
 * dictionary. The wrapper holds lazy values per category that scan the case's loads only when
 * first read. OnChange empties the whole cache for data, criteria and project changes and any type
 * it does not list, and keeps it for the listed ones.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;

using IXRARIX.Core.Utility;
using IXRARIX.VisualAnalysis.Data;
using IXRARIX.VisualAnalysis.Data.Loads;
using VA = IXRARIX.VisualAnalysis.Management.VA;
using static IXRARIX.VisualAnalysis.Management.VA;

namespace IXRARIX.VisualAnalysis.Graphics
{
	public class ExtremeLoad
	{
		/// <summary>
		/// Entries live until Clear runs, so every later call for the same case reuses values
		/// computed earlier.
		/// </summary>
		private static readonly Dictionary<LoadCase, Wrapper> mCache = new Dictionary<LoadCase, Wrapper>();

		public static double Extreme(Load load)
		{
			// A load with no parent case yields 0 and adds nothing to the cache.
			if (load?.Parent == null) return 0;
			var each = mCache.GetOrAdd(load.Parent, lc => new Wrapper(lc));
			return each.Extreme(load);
		}

		public static void OnChange(Change change)
		{
			// The listed types leave cached values in place. Data, Criteria, Project and any type
			// not listed reach Clear, so an unlisted change type also empties the cache.
			switch (change.Type)
			{
				case ChangeType.Save:
				case ChangeType.Selection:
				case ChangeType.Window:
				case ChangeType.Grid:
				case ChangeType.Units:
				case ChangeType.MeshingDone:
				case ChangeType.MemberMeshingDone:
				case ChangeType.AreaLoadsDone:
				case ChangeType.AnalysisDone:
				case ChangeType.DesignDone:
				case ChangeType.ModelCheckDone:
				case ChangeType.ResultCheckDone:
				case ChangeType.ReportSettings:
				case ChangeType.ReportTables:
				case ChangeType.ReportTableSelect:
				case ChangeType.ReportCreated:
				case ChangeType.ReportTemplate:
					break;
				case ChangeType.Data:
				case ChangeType.Criteria:
				case ChangeType.Project:
				default:
					Clear();
					break;
			}
		}

		public static void Clear()
		{
			mCache.Clear();
		}

		/// <summary>
		/// One instance per load case. Each Lazy is evaluated at most once, so a category's loads
		/// are scanned only on the first request.
		/// </summary>
		private class Wrapper
		{
			private enum NLType { Force, Moment, Settlement, Rotation }
			private enum MLType { PointMoment, PointForce, DistributedMoment, DistributedForce, Temperature }

			private readonly LoadCase mCase;
			private readonly ImmutableDictionary<NLType, Lazy<double>> mNode;
			private readonly ImmutableDictionary<MLType, Lazy<double>> mMember;
			private readonly Lazy<double> mPlate;
			private readonly Lazy<double> mArea;
			private readonly Lazy<double> mAreaSide;
			private static readonly Lazy<IReadOnlyList<NLType>> mNLTypes = EnumHelpers.BuildLazyCollection<NLType>();
			private static readonly Lazy<IReadOnlyList<MLType>> mMLTypes = EnumHelpers.BuildLazyCollection<MLType>();

			public Wrapper(LoadCase loadCase)
			{
				mCase = loadCase;
				// The keys come from the enum collections, and Extreme looks them up directly with
				// Classify's result.
				mNode = mNLTypes.Value.ToImmutableDictionary(x => x, x => Lazy(NodeExtreme, x));
				mMember = mMLTypes.Value.ToImmutableDictionary(x => x, x => Lazy(MemberExtreme, x));
				mPlate = Lazy(PlateExtreme);
				mArea = Lazy(AreaExtreme);
				mAreaSide = Lazy(AreaSideExtreme);
			}

			/// <summary>
			/// Node and member loads are compared only within their category. For example, a
			/// MomentX load and a ForceZ load in the same case get separate extremes. A Load
			/// subtype not matched here throws.
			/// </summary>
			public double Extreme(Load load) =>
				load switch
				{
					NodeLoad nl => mNode[Classify(nl)].Value,
					MemberLoad ml => mMember[Classify(ml)].Value,
					PlateLoad _ => mPlate.Value,
					AreaLoad _ => mArea.Value,
					AreaSideLoad _ => mAreaSide.Value,
					_ => throw new IXRARIXException("Add a new load type?")
				};

			private double NodeExtreme(NLType type)
			{
				return mCase.NodeLoads
					.Where(nl => Classify(nl) == type)
					.Select(nl => nl.Magnitude)
					.ExtremeOrZero();
			}

			private static NLType Classify(NodeLoad load)
			{
				switch (load.Type)
				{
					case NodeLoadType.ForceX:
					case NodeLoadType.ForceY:
					case NodeLoadType.ForceZ:
						return NLType.Force;
					case NodeLoadType.MomentX:
					case NodeLoadType.MomentY:
					case NodeLoadType.MomentZ:
						return NLType.Moment;
					case NodeLoadType.SettlementX:
					case NodeLoadType.SettlementY:
					case NodeLoadType.SettlementZ:
						return NLType.Settlement;
					case NodeLoadType.RotationX:
					case NodeLoadType.RotationY:
					case NodeLoadType.RotationZ:
						return NLType.Rotation;
					default:
						throw new IXRARIXException("add a new nodal load type?");
				}
			}

			private double MemberExtreme(MLType type)
			{
				return mCase.MemberLoads
					.Where(l => Classify(l) == type)
					.SelectMany(load => Magnitudes(load))
					.ExtremeOrZero();
			}

			/// <summary>
			/// Point and distributed loads are split by IsMoment. Both temperature types form one
			/// category whatever IsMoment is.
			/// </summary>
			private static MLType Classify(MemberLoad mLoad)
			{
				switch (mLoad.LoadType)
				{
					case MemberLoadType.SinglePoint:
						return mLoad.IsMoment ? MLType.PointMoment : MLType.PointForce;
					case MemberLoadType.Uniform:
					case MemberLoadType.Linear:
					case MemberLoadType.WindOnIce:
					case MemberLoadType.IceWeight:
						return mLoad.IsMoment ? MLType.DistributedMoment : MLType.DistributedForce;
					case MemberLoadType.TempChange:
					case MemberLoadType.TempGradient:
						return MLType.Temperature;
					default:
						throw new IXRARIXException("add a new member load type?");
				}
			}

			/// <summary>
			/// Linear loads contribute both ends, so with start 2 and end -5 both values enter the
			/// extreme. Other types contribute only the start magnitude.
			/// </summary>
			private static IEnumerable<double> Magnitudes(MemberLoad load)
			{
				yield return load.StartMagnitude;
				if (load.LoadType == MemberLoadType.Linear)
					yield return load.EndMagnitude;
			}

			private double PlateExtreme()
			{
				// Thermal gradient and temperature change loads are excluded. Each remaining load
				// contributes one pressure per node of its plate.
				return mCase.PlateLoads.Where(pl => pl.LoadType != PlateLoadType.ThermalGradient &&
							   pl.LoadType != PlateLoadType.TemperatureChange)
						  .SelectMany(pl => Enumerable.Range(0, pl.Plate.NodeCount).Select(nodeIndex => pl.GetNodePressure(nodeIndex)))
						  .ExtremeOrZero();
			}

			private double AreaExtreme()
			{
				// Without an open project, area pressures are computed with a default VACriteria.
				var crit = Controller.IsProjectOpen ? Controller.Project.Criteria : new VACriteria();
				return mCase.AreaLoads.Select(al => al.ExtremePressure(crit)).ExtremeOrZero();
			}

			private double AreaSideExtreme()
			{
				// Only side loads whose IsForce is true take part.
				return mCase.AreaSideLoads.Where(load => load.IsForce).Select(load => load.Magnitude)
						  .ExtremeOrZero();
			}

			/// <summary>
			/// Captures the argument, so the lazy value computes f for that one category only.
			/// </summary>
			private static Lazy<double> Lazy<T>(Func<T, double> f, T i) =>
				Lazy(() => f(i));

			private static Lazy<double> Lazy(Func<double> f) =>
				new Lazy<double>(f);
		}
	}
}
