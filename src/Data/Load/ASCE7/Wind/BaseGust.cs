using System;

using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility.Reflection;

namespace IXRARIX.Data.Load.ASCE7.Wind
{
	/// <summary>
	/// Represents the gust factors.
	/// </summary>
	public abstract class BaseGust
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
		/// Determines if two <see cref="BaseGust" />s are the same instance or value equal.
		/// </summary>
		/// <param name="a">The first BaseGust.</param>
		/// <param name="b">The second BaseGust.</param>
		/// <returns><c>true</c> if a and be are the same instance or value equal; otherwise, <c>false</c>.</returns>
		public static bool operator ==( BaseGust a, BaseGust b )
		{
			// Same reference, or both null, counts as equal.
			if ( ReferenceEquals( a, b ) ) return true;

			// Exactly one side is null here, so the result is false and Equals is never called on
			// null.
			if ( a is null || b is null ) return false;

			// Dispatches to the derived type's Equals override.
			return a.Equals( b );
		}

		/// <summary>
		/// Determines if two <see cref="BaseGust" />s are different instances and not value equal.
		/// </summary>
		/// <param name="a">The first BaseGust.</param>
		/// <param name="b">The second BaseGust.</param>
		/// <returns><c>true</c> if a and be are different instances and not value equal; otherwise, <c>false</c>.</returns>
		public static bool operator !=( BaseGust a, BaseGust b ) => !( a == b );
	}
}
