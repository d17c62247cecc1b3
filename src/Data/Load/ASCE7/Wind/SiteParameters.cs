/*
 * Holds the site inputs for the wind calculation: basic wind speed V, directionality factor Kd,
 * ground elevation, and how the ground elevation factor Ke is applied. The immutable
 * SiteParameters is validated, compared and hashed. Its nested Builder splits Ke into an option
 * plus an override value for editing, and ToImmutable rebuilds a FactorInfo from them through
 * KeFactor. The builder reads and writes the same fields to a binary stream.
 */
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data.Load.Building_Codes.ASCE7;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using static IXRARIX.Core.Units.ETUnit;
using static IXRARIX.Core.Units.ETUnitRange;

namespace IXRARIX.Data.Load.ASCE7.Wind
{
	public class SiteParameters : IASCE7Data
	{
		/// <summary>
		/// The default <see cref="SiteParameters"/> used in ASCE 7-16
		/// </summary>
		public static SiteParameters Default { get; } = new SiteParameters(115, 0.85, 0, FactorInfo.Calculate);

		public SiteParameters(double v, double kd, double elev, FactorInfo ke)
		{
			V = v;
			Kd = kd;
			Elevation = elev;
			Ke = ke;
		}

		public Builder ToBuilder() => new Builder(this);

		UIObject IASCE7Data.ToBuilder() => ToBuilder();

		/// <summary>
		/// Basic wind speed
		/// </summary>
		public double V { get; }

		/// <summary>
		/// Wind directionality factor
		/// </summary>
		public double Kd { get; }

		/// <summary>
		/// Ground elevation above sea level
		/// </summary>
		public double Elevation { get; }

		/// <summary>
		/// The ground elevation factor, Ke
		/// </summary>
		public FactorInfo Ke { get; }

		/// <summary>
		/// Checks V, Kd, Elevation and Ke in a fixed order and returns only the first failure
		/// through ??. With V = 0 and Kd = -1, the result is "V must be positive." alone. An
		/// elevation of zero passes, and null means every check, including Ke's own, passed.
		/// </summary>
		public string IsValid()
			=> ValidatePositive(nameof(V), V) ?? ValidatePositive(nameof(Kd), Kd) ??
			   (Elevation < 0 ? $"Elevation cannot be negative." : null) ?? Ke.IsValid(nameof(Ke));

		private static string ValidatePositive(string name, double d) => d > 0 ? null : $"{name} must be positive.";

		public override bool Equals(object obj) => Equals(obj as SiteParameters);

		/// <summary>
		/// Hashes only Ke's option as an int, so all instances with the same option share one hash
		/// value.
		/// </summary>
		public override int GetHashCode() => (int)Ke.UseOption;

		/// <summary>
		/// V, Kd and Elevation compare within DoubleUtility's tolerance, while Ke compares through
		/// its own equality operator.
		/// </summary>
		public bool Equals(SiteParameters other)
			=> !(other is null) && DoubleUtility.Equals(V, other.V) && DoubleUtility.Equals(Kd, other.Kd) && DoubleUtility.Equals(Elevation, other.Elevation) && Ke == other.Ke;

		public static bool operator ==(SiteParameters a, SiteParameters b)
		{
			if (ReferenceEquals(a, b))
				return true;

			if (a is null || b is null)
				return false;

			return a.Equals(b);
		}

		public static bool operator !=(SiteParameters a, SiteParameters b) => !(a == b);

		[DisplayName("Site Information")]
		public class Builder : UIObject, IReadWrite
		{
			public Builder(SiteParameters data)
			{
				V = data.V;
				Kd = data.Kd;
				Elevation = data.Elevation;
				KeOption = data.Ke.UseOption;
				// When Ke has no value, the override field starts at 1. It therefore already holds
				// a positive number before the option is switched to Override.
				KeValue = data.Ke.Value ?? 1;
			}

			/// <summary>
			/// Ke is rebuilt from KeOption and KeValue, so KeValue is dropped unless the option is
			/// Override.
			/// </summary>
			public SiteParameters ToImmutable() => new SiteParameters(V, Kd, Elevation, KeFactor());

			#region Site Information properties

			/// <summary>
			/// The wind specification used.
			/// </summary>
			[Description("The specification used for the wind calculations.")]
			[DisplayName("Specification")]
			public string Code => ASCE716Spec.Instance.Name;

			/// <summary>
			/// The basic local wind speed in miles per hour, according to Chapter 26 maps.
			/// </summary>
			[DisplayName("Basic Wind Speed, V (mph)")]
			[Description("The basic wind speed in miles per hour, as defined in ASCE 7")]
			[Units(UNITLESS_UNIT, POSITIVE_VALUE)]
			public double V { get; set; }

			/// <summary>
			/// The wind directionality factor, <see cref="Kd"/>.
			/// </summary>
			[DisplayName("Directionality Factor, Kd")]
			[Description("The wind directionality factor")]
			[Units(UNITLESS_UNIT, SPECIFIED_RANGE, 0.01, 1.0)]
			public double Kd { get; set; }

			/// <summary>
			/// The ground elevation above sea level.
			/// </summary>
			[Description("The ground elevation above sea level")]
			[DisplayName("Site Elevation")]
			[Units(LENGTH_LARGE_UNIT, NOT_NEGATIVE_VALUE)]
			public double Elevation { get; set; }

			/// <summary>
			/// Determines how to use the ground elevation factor.
			/// </summary>
			[DisplayName("Ground Elevation Factor, Ke")]
			[Description("Select how to use the ground elevation factor, Ke.\r\nWhen set to 'Ignore', Ke = 1.0")]
			public UseOption KeOption { get; set; }

			/// <summary>
			/// An optional value to use for the ground elevation factor, when overridden.
			/// </summary>
			[DisplayName("Ke Override")]
			[Description("The value to use for the ground elevation factor, Ke")]
			[Units(UNITLESS_UNIT, POSITIVE_VALUE)]
			public double KeValue { get; set; }

			#endregion

			/// <summary>
			/// Determines the <see cref="FactorInfo"/> for the ground elevation factor.
			/// </summary>
			private FactorInfo KeFactor()
			{
				// Only the Override case carries KeValue into the result. Any other enum value
				// throws.
				switch (KeOption)
				{
					case UseOption.Ignore:
						return FactorInfo.Ignore;
					case UseOption.Calculate:
						return FactorInfo.Calculate;
					case UseOption.Override:
						return FactorInfo.Override(KeValue);
					default:
						throw new ArgumentOutOfRangeException(nameof(KeOption), KeOption, Core.Properties.Resources.AddedANewEnumValue);
				}
			}

			#region UIObject overrides

			/// <summary>
			/// Every property reports the builder's own display name as its category, so all of
			/// them appear under one group.
			/// </summary>
			public override string Category(string propertyName) => ReflectionUtility.DisplayName(GetType());

			public override IReadOnlyDictionary<string, Enum> EnumConverter(string propertyName)
				=> propertyName == nameof(KeOption) ? sUseOptionMap.Value : base.EnumConverter(propertyName);

			/// <summary>
			/// KeValue is shown only while the option is Override, the one case where KeFactor uses
			/// it.
			/// </summary>
			public override bool Visible(string propertyName, string categoryName)
				=> propertyName == nameof(KeValue) ? KeOption == UseOption.Override : base.Visible(propertyName, categoryName);

			#endregion
			#region IReadWrite

			public void Write(BinaryWriter stream)
			{
				// The marker integer brackets the record. Read must consume the fields in this
				// same order: V, Kd, Elevation, KeOption as an int, then KeValue.
				stream.Write(20210216);
				stream.Write(V);
				stream.Write(Kd);
				stream.Write(Elevation);
				stream.Write((int)KeOption);
				stream.Write(KeValue);
				stream.Write(20210216);
			}

			public void Read(BinaryReader stream)
			{
				var version = Core.Interfaces.ReadFile.CheckVersion(stream, nameof(Builder), 20210216);
				V = stream.ReadDouble();
				Kd = stream.ReadDouble();
				Elevation = stream.ReadDouble();
				// An integer that names no UseOption member is accepted here. It is rejected only
				// when KeFactor later runs.
				KeOption = (UseOption)stream.ReadInt32();
				KeValue = stream.ReadDouble();
				Core.Interfaces.ReadFile.DoubleCheckVersion(stream, version);
			}

			#endregion

			/// <summary>
			/// Built once on first use. EnumConverter supplies it for KeOption, so the choices are
			/// listed by the names from Utilities.Name.
			/// </summary>
			private static readonly Lazy<IReadOnlyDictionary<string, Enum>> sUseOptionMap = MakeLazyMap(Utilities.UseOptions, i => Utilities.Name(i));
		}
	}
}
