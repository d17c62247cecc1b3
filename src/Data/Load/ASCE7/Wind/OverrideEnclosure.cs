using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;

using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;

namespace IXRARIX.Data.Load.ASCE7.Wind
{
	/// <summary>
	/// Represents when the enclosure is overridden.
	/// </summary>
	public class OverrideEnclosure : BaseEnclosure
	{
		/// <summary>
		/// Version stamp written before and after the fields; changing the field layout needs a new
		/// value here so older files are still recognised by Read.
		/// </summary>
		private const int version = 20210216;

		/// <summary>
		/// Shared default with every direction enclosed; it is immutable, so handing out the same
		/// instance is fine.
		/// </summary>
		private static readonly OverrideEnclosure mtz = new OverrideEnclosure( ASCE7.Enclosure.Enclosed, ASCE7.Enclosure.Enclosed, ASCE7.Enclosure.Enclosed, ASCE7.Enclosure.Enclosed );
		private readonly IReadOnlyDictionary<CardinalDirection, Enclosure> mua;

		/// <summary>
		/// Gets the default building enclosure.
		/// </summary>
		/// <returns>ALL_ENCLOSED</returns>
		public static OverrideEnclosure Default => OverrideEnclosure.mtz;

		/// <summary>
		/// Initializes a new instance of <see cref="IXRARIX.Data.Load.ASCE7.Wind.OverrideEnclosure" />.
		/// </summary>
		/// <param name="n">The enclosure when the north wall receives positive wind pressure.</param>
		/// <param name="s">The enclosure when the south wall receives positive wind pressure.</param>
		/// <param name="e">The enclosure when the east wall receives positive wind pressure.</param>
		/// <param name="w">The enclosure when the west wall receives positive wind pressure.</param>
		public OverrideEnclosure( Enclosure n, Enclosure s, Enclosure e, Enclosure w )
		{
			// Pairs the arguments with Utilities.CardinalDirections by position, so the parameter
			// order n, s, e, w must match that sequence's order; a shorter sequence would silently
			// drop directions and break the Builder's indexer lookups.
			mua = MoreLinq.Enumerate( n, s, e, w ).Zip( Utilities.CardinalDirections, ( a, b ) => ( b, a ) ).ToDictionary(
				i => i.Item1,
				i => i.Item2
			);
		}

		/// <summary>
		/// Creates a <see cref="IXRARIX.Data.Load.ASCE7.Wind.OverrideEnclosure.Builder" /> that is equal to this instance.
		/// </summary>
		/// <returns>A new <see cref="IXRARIX.Data.Load.ASCE7.Wind.OverrideEnclosure.Builder" /> that is equal to this instance.</returns>
		public Builder ToBuilder( ) => new Builder( this );

		/// <summary>
		/// Gets the enclosure for each wall direction when it receives positive pressure.
		/// </summary>
		public IReadOnlyDictionary<CardinalDirection, Enclosure> Enclosure => mua;

		/// <summary>
		/// Determines whether this instance is valid.
		/// </summary>
		/// <returns>Null if this instance is in a valid state, otherwise a message describing the problem.</returns>
		public override string IsValid( ) => null;

		/// <summary>
		/// Determines whether the specified <see cref="System.Object" /> is equal to this instance.
		/// </summary>
		/// <param name="obj">The <see cref="System.Object" /> to compare with this instance.</param>
		/// <returns><c>true</c> if the specified <see cref="System.Object" /> is equal to this instance; otherwise, <c>false</c>.</returns>
		public override bool Equals( object obj ) => Equals( obj as OverrideEnclosure );

		/// <summary>
		/// Returns a hash code for this instance.
		/// </summary>
		/// <returns>A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table.</returns>
		public override int GetHashCode( ) => Enclosure.Values.Sum( i => ( int ) i );

		/// <summary>
		/// Determines whether the specified <see cref="IXRARIX.Data.Load.ASCE7.Wind.OverrideEnclosure" /> is equal to this instance.
		/// </summary>
		/// <param name="other">The <see cref="IXRARIX.Data.Load.ASCE7.Wind.OverrideEnclosure" /> to compare with this instance.</param>
		/// <returns><c>true</c> if the specified <see cref="IXRARIX.Data.Load.ASCE7.Wind.OverrideEnclosure" /> is equal to this instance; otherwise, <c>false</c>.</returns>
		public bool Equals( OverrideEnclosure other ) => !( other is null ) && Enclosure.Values.SequenceEqual( other.Enclosure.Values );

		/// <summary>
		/// Determines if two <see cref="IXRARIX.Data.Load.ASCE7.Wind.OverrideEnclosure" />s are the same instance or value equal.
		/// </summary>
		/// <param name="a">The first OverrideEnclosure.</param>
		/// <param name="b">The second OverrideEnclosure.</param>
		/// <returns><c>true</c> if a and be are the same instance or value equal; otherwise, <c>false</c>.</returns>
		public static bool operator ==( OverrideEnclosure a, OverrideEnclosure b )
		{
			// Same instance, or both null, counts as equal without calling Equals.
			if ( ReferenceEquals( a, b ) ) return true;

			// Only one side can be null here, so the pair differs; this keeps a.Equals from
			// running on a null.
			if ( a is null || b is null ) return false;

			// Equals compares the dictionary values in enumeration order, which relies on both
			// dictionaries being built through the same constructor and so filled in the same
			// direction order.
			return a.Equals( b );
		}
		/// <summary>
		/// Determines if two <see cref="IXRARIX.Data.Load.ASCE7.Wind.OverrideEnclosure" />s are different instances and not value equal.
		/// </summary>
		/// <param name="a">The first OverrideEnclosure.</param>
		/// <param name="b">The second OverrideEnclosure.</param>
		/// <returns><c>true</c> if a and be are different instances and not value equal; otherwise, <c>false</c>.</returns>
		public static bool operator !=( OverrideEnclosure a, OverrideEnclosure b ) => !( a == b );

		/// <summary>
		/// Mutable version of <see cref="IXRARIX.Data.Load.ASCE7.Wind.OverrideEnclosure" />.
		/// </summary>
		public class Builder : UIObject, IReadWrite
		{
			/// <summary>
			/// Backing fields for N, S, E and W, in that order.
			/// </summary>
			private Enclosure mub;
			private Enclosure muc;
			private Enclosure mud;
			private Enclosure mue;
			/// <summary>
			/// Built once on first use and shared by all builders; maps display names to enclosure
			/// values for the property grid.
			/// </summary>
			private static readonly Lazy<IReadOnlyDictionary<string, Enum>> mEnclosureMap = MakeLazyMap<Enclosure>( Utilities.Enclosures, i => Utilities.Name( i ) );

			/// <summary>
			/// Initializes a new instance of <see cref="IXRARIX.Data.Load.ASCE7.Wind.OverrideEnclosure.Builder" />.
			/// </summary>
			/// <param name="data">The value to copy.</param>
			public Builder( OverrideEnclosure data )
			{
				// Indexing throws KeyNotFoundException if the source dictionary lacks a direction,
				// so every direction must have been filled by the constructor.
				N = data.Enclosure[ CardinalDirection.North ];
				S = data.Enclosure[ CardinalDirection.South ];
				E = data.Enclosure[ CardinalDirection.East ];
				W = data.Enclosure[ CardinalDirection.West ];
			}

			/// <summary>
			/// Returns a new immutable representation of this mutable object.
			/// </summary>
			/// <returns>A new immutable <see cref="IXRARIX.Data.Load.ASCE7.Wind.OverrideEnclosure" /> that is equal to this instance.</returns>
			public OverrideEnclosure ToImmutable( ) => new OverrideEnclosure( N, S, E, W );

			/// <summary>
			/// Gets the enclosure when the north wall receives positive pressure.
			/// </summary>
			[DisplayName( "North" )]
			[Description( "The building enclosure when the north wall receives positive wind pressure." )]
			[Category( "Enclosure" )]
			public Enclosure N { get => mub; set => mub = value; }
			/// <summary>
			/// Gets the enclosure when the south wall receives positive pressure.
			/// </summary>
			[Category( "Enclosure" )]
			[DisplayName( "South" )]
			[Description( "The building enclosure when the south wall receives positive wind pressure." )]
			public Enclosure S { get => muc; set => muc = value; }

			/// <summary>
			/// Gets the enclosure when the east wall receives positive pressure.
			/// </summary>
			[Category( "Enclosure" )]
			[Description( "The building enclosure when the east wall receives positive wind pressure." )]
			[DisplayName( "East" )]
			public Enclosure E { get => mud; set => mud = value; }
			/// <summary>
			/// Gets the enclosure when the west wall receives positive pressure.
			/// </summary>
			[Description( "The building enclosure when the west wall receives positive wind pressure." )]
			[Category( "Enclosure" )]
			[DisplayName( "West" )]
			public Enclosure W { get => mue; set => mue = value; }
			/// <summary>
			/// The four enclosure properties use the named enclosure map; any other property falls
			/// back to the base converter. Renaming N, S, E or W without updating these strings
			/// loses the mapping.
			/// </summary>
			public override IReadOnlyDictionary<string, Enum> EnumConverter( string propertyName )
				=> propertyName is "N" || propertyName is "S" || propertyName is "E" || propertyName is "W"
					? mEnclosureMap.Value
					: base.EnumConverter( propertyName );

			/// <summary>
			/// Writes the specified <see cref="IXRARIX.Data.Load.ASCE7.Wind.OverrideEnclosure.Builder" /> to the file.
			/// </summary>
			/// <param name="stream">The stream.</param>
			public void Write( BinaryWriter stream )
			{
				// The leading version lets Read reject data it does not understand before reading
				// any fields.
				stream.Write( version );
				// Enclosures are stored as their int values, so renumbering Enclosure members
				// would change the meaning of saved files.
				stream.Write( ( int ) N );
				stream.Write( ( int ) S );
				stream.Write( ( int ) E );
				stream.Write( ( int ) W );
				// The trailing copy of the version lets Read confirm that exactly these fields
				// were consumed.
				stream.Write( version );
			}

			/// <summary>
			/// Reads the <see cref="IXRARIX.Data.Load.ASCE7.Wind.OverrideEnclosure.Builder" /> from the file.
			/// </summary>
			/// <param name="stream">The stream.</param>
			public void Read( BinaryReader stream )
			{
				// Read must consume fields in the same order Write emits them: N, S, E, W.
				var version = ReadFile.CheckVersion( stream, nameof( Builder ), OverrideEnclosure.version );

				// The cast does not check that the int is a defined Enclosure member.
				N = ( Enclosure ) stream.ReadInt32( );
				S = ( Enclosure ) stream.ReadInt32( );
				E = ( Enclosure ) stream.ReadInt32( );
				W = ( Enclosure ) stream.ReadInt32( );

				// Compares the trailing stamp against the leading one to catch a misaligned
				// stream.
				ReadFile.DoubleCheckVersion( stream, version );
			}
		}
	}
}
