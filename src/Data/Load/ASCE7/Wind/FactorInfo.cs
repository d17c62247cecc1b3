using IXRARIX.Core.Utility;

namespace IXRARIX.Data.Load.ASCE7.Wind
{
	/// <summary>
	/// How a wind factor such as the ground elevation factor, Ke, is used, with the user's value
	/// when it is overridden.
	/// </summary>
	public class FactorInfo
	{
		/// <summary>
		/// The factor is left out, that is taken as 1.0.
		/// </summary>
		public static FactorInfo Ignore { get; } = new FactorInfo( UseOption.Ignore, null );

		/// <summary>
		/// The factor is calculated.
		/// </summary>
		public static FactorInfo Calculate { get; } = new FactorInfo( UseOption.Calculate, null );

		/// <summary>
		/// The factor is the given value.
		/// </summary>
		public static FactorInfo Override( double value ) => new FactorInfo( UseOption.Override, value );

		private FactorInfo( UseOption option, double? value )
		{
			UseOption = option;
			Value = value;
		}

		public UseOption UseOption { get; }

		/// <summary>
		/// The user's value; null unless overridden.
		/// </summary>
		public double? Value { get; }

		/// <summary>
		/// Null when valid; an overridden value must be positive.
		/// </summary>
		public string IsValid( string name )
			=> UseOption == UseOption.Override && !( Value > 0 ) ? $"{name} must be positive." : null;

		public override bool Equals( object obj ) => Equals( obj as FactorInfo );

		public override int GetHashCode( ) => ( int ) UseOption;

		public bool Equals( FactorInfo other )
			=> !( other is null ) && UseOption == other.UseOption && Value.HasValue == other.Value.HasValue &&
			   ( !Value.HasValue || DoubleUtility.Equals( Value.Value, other.Value.Value ) );

		public static bool operator ==( FactorInfo a, FactorInfo b )
		{
			if ( ReferenceEquals( a, b ) ) return true;

			if ( a is null || b is null ) return false;

			return a.Equals( b );
		}

		public static bool operator !=( FactorInfo a, FactorInfo b ) => !( a == b );
	}
}
