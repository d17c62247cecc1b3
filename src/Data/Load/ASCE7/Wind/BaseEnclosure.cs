using IXRARIX.Core.Utility;

namespace IXRARIX.Data.Load.ASCE7.Wind
{
	/// <summary>
	/// Represents how the building enclosure should be treated.
	/// </summary>
	public abstract class BaseEnclosure
	{
		/// <summary>
		/// Determines whether this instance is valid.
		/// </summary>
		/// <returns>Null if this instance is in a valid state, otherwise a message describing the problem.</returns>
		public abstract string IsValid( );

		/// <summary>
		/// Determines whether the specified <see cref="System.Object" /> is equal to this instance.
		/// </summary>
		/// <param name="obj">The <see cref="System.Object" /> to compare with this instance.</param>
		/// <returns><c>true</c> if the specified <see cref="System.Object" /> is equal to this instance; otherwise, <c>false</c>.</returns>
		public abstract override bool Equals( object obj );

		/// <summary>
		/// Returns a hash code for this instance.
		/// </summary>
		/// <returns>A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table.</returns>
		public abstract override int GetHashCode( );

		/// <summary>
		/// Determines if two <see cref="BaseEnclosure" />s are the same instance or value equal.
		/// </summary>
		/// <param name="a">The first BaseEnclosure.</param>
		/// <param name="b">The second BaseEnclosure.</param>
		/// <returns><c>true</c> if a and be are the same instance or value equal; otherwise, <c>false</c>.</returns>
		public static bool operator ==( BaseEnclosure a, BaseEnclosure b )
		{
			// Same reference, or both null, counts as equal.
			if ( ReferenceEquals( a, b ) ) return true;

			// Exactly one side is null here, so the result is false and Equals never runs on null.
			if ( a is null || b is null ) return false;

			// Dispatches virtually, so the derived type's value comparison decides the result; an
			// object of a different subtype gives false through that subtype's cast.
			return a.Equals( b );
		}

		/// <summary>
		/// Determines if two <see cref="BaseEnclosure" />s are different instances and not value equal.
		/// </summary>
		/// <param name="a">The first BaseEnclosure.</param>
		/// <param name="b">The second BaseEnclosure.</param>
		/// <returns><c>true</c> if a and be are different instances and not value equal; otherwise, <c>false</c>.</returns>
		public static bool operator !=( BaseEnclosure a, BaseEnclosure b ) => !( a == b );
	}
}
