/*
 * Holds the roof external pressure coefficients, one per roof region, in an immutable RoofCp, plus
 * a mutable Builder that the property UI edits. The builder keeps a plain list of values and
 * exposes it as a dictionary keyed "Region n: Cp". Edits come back through SetDynamicValue, which
 * parses n from that key, and ToImmutable turns the builder back into a RoofCp. The builder can
 * also write itself to and read itself from a binary stream.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data.Load.Building_Codes.ASCE7;
using static IXRARIX.Core.Units.ETUnit;
using static IXRARIX.Core.Units.ETUnitRange;

namespace IXRARIX.Data.Load.ASCE7.Wind
{
	public class RoofCp : IASCE7Data
	{
		public static RoofCp Default { get; } = new RoofCp(-0.9, -0.5, -0.3);

		public RoofCp(params double[] regionCp) => Regions = regionCp.ToList();

		public Builder ToBuilder() => new Builder(this);

		UIObject IASCE7Data.ToBuilder() => ToBuilder();

		/// <summary>
		/// The roof cps for each region on the roof in a cardinal direction
		/// </summary>
		public IReadOnlyList<double> Regions { get; }

		/// <summary>
		/// Returns null, meaning valid, when every region value is nonzero under DoubleUtility's
		/// tolerance. Any single zero region produces the message.
		/// </summary>
		public string IsValid()
			=> Regions.Any(DoubleUtility.IsZero) ? $"Roof Cp value should not be zero." : null;

		public override bool Equals(object obj) => Equals(obj as RoofCp);

		/// <summary>
		/// Uses only the region count. Lists that Equals treats as equal always have the same
		/// length, so the hash agrees with Equals.
		/// </summary>
		public override int GetHashCode() => Regions.Count;

		/// <summary>
		/// Regions are compared element by element, in order, with DoubleUtility's tolerant
		/// comparer, so lists of different lengths are never equal.
		/// </summary>
		public bool Equals(RoofCp other)
			=> !(other is null) && Regions.SequenceEqual(other.Regions, DoubleUtility.EqualityComparer);

		public static bool operator ==(RoofCp a, RoofCp b)
		{
			if (ReferenceEquals(a, b))
				return true;

			if (a is null || b is null)
				return false;

			return a.Equals(b);
		}

		public static bool operator !=(RoofCp a, RoofCp b) => !(a == b);

		[DisplayName("Roof Pressure Coefficients")]
		public class Builder : UIObject, IReadWrite
		{
			public Builder(RoofCp data)
			{
				mNumberOfRegions = data.Regions.Count;
				mCpValues = data.Regions.ToList();
			}

			public RoofCp ToImmutable() => new RoofCp(CpValues.Values.ToArray());

			#region Roof Pressure Coefficients properties

			/// <summary>
			/// The number of regions to calculate roof pressure coefficients in the wind direction under consideration.
			/// </summary>
			[Category("Roof Pressure Coefficients")]
			[DisplayName("Number of regions")]
			[Description("The number of regions to calculate roof pressure values in the wind direction under consideration.")]
			[IntValueRange(4, 1)]
			public int N
			{
				get => mNumberOfRegions;
				// Keeps the list length equal to N. Going from 3 to 1 removes the values at
				// indexes 1 and 2, and growing appends -0.9 for each new region. The stored count
				// changes only after the list is resized, and InvalidateCategories runs only when
				// the count actually changed.
				set
				{
					if (mNumberOfRegions == value)
						return;

					if (value < mNumberOfRegions)
						mCpValues.RemoveRange(value, mNumberOfRegions - value);
					else
						mCpValues.AddRange(Enumerable.Repeat(-0.9, value - mNumberOfRegions));

					mNumberOfRegions = value;
					InvalidateCategories();
				}
			}

			private int mNumberOfRegions;

			/// <summary>
			/// The Cp values to use in the calculations.
			/// </summary>
			[Category("Roof Pressure Coefficients")]
			[Description("The Cp values for the roof regions in the wind direction under consideration.")]
			[Units(UNITLESS_UNIT, ANY_VALUE)]
			public Dictionary<string, double> CpValues => mCpValues.Select((x, i) => (Name: $"Region {i + 1}: Cp", Value: x))
				.ToDictionary(p => p.Name, p => p.Value);

			private readonly List<double> mCpValues;
			#endregion
			#region UIObject overrides

			public override void SetDynamicValue(string propertyName, string key, object value)
			{
				if (propertyName == nameof(CpValues))
					SetValue(mCpValues, key, value);
				base.SetDynamicValue(propertyName, key, value);
			}

			#endregion

			#region IReadWrite

			public void Write(BinaryWriter stream)
			{
				// The same marker integer is written before and after the data, and Read checks
				// both. Read must therefore consume the fields in this order: the region count,
				// then the value sequence.
				stream.Write(20210216);

				stream.Write(mNumberOfRegions);
				Core.Interfaces.ReadFile.WriteSeq(stream, mCpValues);

				stream.Write(20210216);
			}

			public void Read(BinaryReader stream)
			{
				var version = Core.Interfaces.ReadFile.CheckVersion(stream, nameof(Builder), 20210216);
				mNumberOfRegions = stream.ReadInt32();
				Core.Interfaces.ReadFile.ReadSeq(stream, mCpValues);
				Core.Interfaces.ReadFile.DoubleCheckVersion(stream, version);
			}

			#endregion

			/// <summary>
			/// Takes the region number from a key such as "Region 2: Cp". Splitting on space and
			/// colon gives "Region", "2", "", "Cp", so index is 2 and list slot 1 is set. A key
			/// whose second piece is not an integer changes nothing, and the value is cast straight
			/// to T.
			/// </summary>
			internal static void SetValue<T>(List<T> collection, string key, object value)
			{
				if (int.TryParse(key.Split(' ', ':')[1], out var index))
					collection[index - 1] = (T)value;
			}
		}
	}
}
