using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;

using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;

namespace IXRARIX.Data.Load.ASCE7.Wind
{
	/// <summary>
	/// Represents when the enclosure is being calculated.
	/// </summary>
	public class CalcEnclosure : BaseEnclosure
	{
		/// <summary>
		/// Version stamp written before and after the ten area fields; bump it whenever the field
		/// layout changes.
		/// </summary>
		private const int version = 20210216;

		/// <summary>
		/// Default has four walls and a roof each with 14400 gross area and no openings, which
		/// passes IsValid.
		/// </summary>
		private static readonly CalcEnclosure muq = new CalcEnclosure( 14400, 14400, 14400, 14400, 0, 0, 0, 0, 14400, 0 );
		/// <summary>
		/// Wall gross areas keyed by direction.
		/// </summary>
		private readonly IReadOnlyDictionary<CardinalDirection, double> mur;
		/// <summary>
		/// Wall opening areas keyed by direction.
		/// </summary>
		private readonly IReadOnlyDictionary<CardinalDirection, double> mus;
		private readonly double mut;
		private readonly double muu;

		/// <summary>
		/// Gets the default building enclosure.
		/// </summary>
		/// <returns>ALL_ENCLOSED</returns>
		public static CalcEnclosure Default => CalcEnclosure.muq;

		/// <summary>
		/// Initializes a new instance of <see cref="CalcEnclosure" />.
		/// </summary>
		/// <param name="agN">North wall gross area.</param>
		/// <param name="agS">South wall gross area.</param>
		/// <param name="agE">East wall gross area.</param>
		/// <param name="agW">West wall gross area.</param>
		/// <param name="aoN">North wall openning area.</param>
		/// <param name="aoS">South wall openning area.</param>
		/// <param name="aoE">East wall openning area.</param>
		/// <param name="aoW">West wall openning area.</param>
		/// <param name="agR">Roof Gross area.</param>
		/// <param name="aoR">Roof openning area.</param>
		public CalcEnclosure( double agN, double agS, double agE, double agW,
							  double aoN, double aoS, double aoE, double aoW,
							  double agR, double aoR
							)
		{
			// Areas are paired with Utilities.CardinalDirections by position, so the argument
			// order north, south, east, west must match that sequence.
			mur = MoreLinq.Enumerate( agN, agS, agE, agW ).Zip( Utilities.CardinalDirections, ( a, b ) => ( b, a ) ).ToDictionary(
				i => i.Item1,
				i => i.Item2
			);
			mus = MoreLinq.Enumerate( aoN, aoS, aoE, aoW ).Zip( Utilities.CardinalDirections, ( a, b ) => ( b, a ) ).ToDictionary(
				i => i.Item1,
				i => i.Item2
			);
			// Roof gross area.
			mut = agR;
			// Roof opening area.
			muu = aoR;
		}

		/// <summary>
		/// Creates a <see cref="CalcEnclosure.Builder" /> that is equal to this instance.
		/// </summary>
		/// <returns>A new <see cref="CalcEnclosure.Builder" /> that is equal to this instance.</returns>
		public Builder ToBuilder( ) => new Builder( this );

		/// <summary>
		/// Gets the gross area for each wall direction.
		/// </summary>
		public IReadOnlyDictionary<CardinalDirection, double> Ag => mur;
		/// <summary>
		/// Gets the area of opennings for each wall direction.
		/// </summary>
		public IReadOnlyDictionary<CardinalDirection, double> Ao => mus;
		/// <summary>
		/// Gets the gross area of the roof.
		/// </summary>
		public double RoofAg => mut;
		/// <summary>
		/// Gets the area of openning of the roof.
		/// </summary>
		public double RoofAo => muu;

		/// <summary>
		/// Determines whether this instance is valid.
		/// </summary>
		/// <returns>Null if this instance is in a valid state, otherwise a message describing the problem.</returns>
		public override string IsValid( )
			=> Utilities.CardinalDirections.Select( Is ).FirstOrDefault( e => !( e is null ) )
				?? Is( RoofAg, RoofAo );

		/// <summary>
		/// Determines whether the specified <see cref="System.Object" /> is equal to this instance.
		/// </summary>
		/// <param name="obj">The <see cref="System.Object" /> to compare with this instance.</param>
		/// <returns><c>true</c> if the specified <see cref="System.Object" /> is equal to this instance; otherwise, <c>false</c>.</returns>
		public override bool Equals( object obj ) => Equals( obj as CalcEnclosure );

		/// <summary>
		/// Returns a hash code for this instance.
		/// </summary>
		/// <returns>A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table.</returns>
		public override int GetHashCode( ) => 1;

		/// <summary>
		/// Determines whether the specified <see cref="CalcEnclosure" /> is equal to this instance.
		/// </summary>
		/// <param name="other">The <see cref="CalcEnclosure" /> to compare with this instance.</param>
		/// <returns><c>true</c> if the specified <see cref="CalcEnclosure" /> is equal to this instance; otherwise, <c>false</c>.</returns>
		public bool Equals( CalcEnclosure other ) => !( other is null ) &&
													 Ag.Values.SequenceEqual( other.Ag.Values, DoubleUtility.EqualityComparer ) &&
													 Ao.Values.SequenceEqual( other.Ao.Values, DoubleUtility.EqualityComparer ) &&
													 DoubleUtility.Equals( RoofAg, other.RoofAg ) &&
													 DoubleUtility.Equals( RoofAo, other.RoofAo );

		/// <summary>
		/// Determines if two <see cref="CalcEnclosure" />s are the same instance or value equal.
		/// </summary>
		/// <param name="a">The first CalcEnclosure.</param>
		/// <param name="b">The second CalcEnclosure.</param>
		/// <returns><c>true</c> if a and be are the same instance or value equal; otherwise, <c>false</c>.</returns>
		public static bool operator ==( CalcEnclosure a, CalcEnclosure b )
		{
			if ( ReferenceEquals( a, b ) ) return true;

			if ( a is null || b is null ) return false;

			return a.Equals( b );
		}
		/// <summary>
		/// Determines if two <see cref="CalcEnclosure" />s are different instances and not value equal.
		/// </summary>
		/// <param name="a">The first CalcEnclosure.</param>
		/// <param name="b">The second CalcEnclosure.</param>
		/// <returns><c>true</c> if a and be are different instances and not value equal; otherwise, <c>false</c>.</returns>
		public static bool operator !=( CalcEnclosure a, CalcEnclosure b ) => !( a == b );

		/// <summary>
		/// Checks one wall, looking up its gross and opening areas by direction.
		/// </summary>
		private string Is( CardinalDirection d )
			=> Is( Ag[ d ], Ao[ d ] );

		/// <summary>
		/// Returns null when the pair is valid. The negated comparisons also reject NaN: with ag =
		/// NaN, ag &gt; 0 is false, so the first message is returned. Example: ag 100, ao 100 fails
		/// the third check, because openings must be strictly smaller than the gross area.
		/// </summary>
		internal static string Is( double ag, double ao )
		{
			// Also rejects zero gross area.
			if ( !( ag > 0 ) )
				return $"{nameof( Ag )} must be greater than zero when calculating the building enclosure.";

			// Zero openings are allowed.
			if ( !( ao >= 0 ) )
				return $"{nameof( Ao )} cannot be negative when calculating the building enclosure.";

			if ( !( ao < ag ) )
				return $"{nameof( Ao )} must be less than {nameof( Ag )} when calculating the building enclosure.";

			return null;
		}

		/// <summary>
		/// Mutable version of <see cref="CalcEnclosure" />.
		/// </summary>
		public class Builder : UIObject, IReadWrite
		{
			/// <summary>
			/// Backing fields in this order: AgN, AoN, AgS, AoS, AgE, AoE, AgW, AoW, AgR, AoR.
			/// </summary>
			private double mux;
			private double muy;
			private double muz;
			private double mva;
			private double mvb;
			private double mvc;
			private double mvd;
			private double mve;
			private double mvf;
			private double mvg;

			/// <summary>
			/// Initializes a new instance of <see cref="CalcEnclosure.Builder" />.
			/// </summary>
			/// <param name="data">The value to copy.</param>
			public Builder( CalcEnclosure data )
			{
				// The dictionary indexers throw if the source lacks a direction.
				AgN = data.Ag[ CardinalDirection.North ];
				AgS = data.Ag[ CardinalDirection.South ];
				AgE = data.Ag[ CardinalDirection.East ];
				AgW = data.Ag[ CardinalDirection.West ];
				AoN = data.Ao[ CardinalDirection.North ];
				AoS = data.Ao[ CardinalDirection.South ];
				AoE = data.Ao[ CardinalDirection.East ];
				AoW = data.Ao[ CardinalDirection.West ];
				AgR = data.RoofAg;
				AoR = data.RoofAo;
			}

			/// <summary>
			/// Returns a new immutable representation of this mutable object.
			/// </summary>
			/// <returns>A new immutable <see cref="CalcEnclosure" /> that is equal to this instance.</returns>
			public CalcEnclosure ToImmutable( ) => new CalcEnclosure( AgN, AgS, AgE, AgW, AoN, AoS, AoE, AoW, AgR, AoR );

			/// <summary>
			/// Gets the Ag for the north wall.
			/// </summary>
			[Description( "The gross area of the north wall." )]
			[Units( ETUnit.AREA_LARGE_UNIT, ETUnitRange.POSITIVE_VALUE )]
			[DisplayName( "Ag" )]
			[Category( "North Wall" )]
			public double AgN { get => mux; set => mux = value; }
			/// <summary>
			/// Gets the Ao for the north wall.
			/// </summary>
			[Units( ETUnit.AREA_LARGE_UNIT, ETUnitRange.NOT_NEGATIVE_VALUE )]
			[Description( "The total area of openings in the north wall." )]
			[DisplayName( "Ao" )]
			[Category( "North Wall" )]
			public double AoN { get => muy; set => muy = value; }

			/// <summary>
			/// Gets the Ag for the south wall.
			/// </summary>
			[Units( ETUnit.AREA_LARGE_UNIT, ETUnitRange.POSITIVE_VALUE )]
			[Description( "The gross area of the south wall." )]
			[DisplayName( "Ag" )]
			[Category( "South Wall" )]
			public double AgS { get => muz; set => muz = value; }
			/// <summary>
			/// Gets the Ao for the south wall.
			/// </summary>
			[Units( ETUnit.AREA_LARGE_UNIT, ETUnitRange.NOT_NEGATIVE_VALUE )]
			[Description( "The total area of openings in the south wall." )]
			[DisplayName( "Ao" )]
			[Category( "South Wall" )]
			public double AoS { get => mva; set => mva = value; }

			/// <summary>
			/// Gets the Ag for the east wall.
			/// </summary>
			[Units( ETUnit.AREA_LARGE_UNIT, ETUnitRange.POSITIVE_VALUE )]
			[Description( "The gross area of the east wall." )]
			[DisplayName( "Ag" )]
			[Category( "East Wall" )]
			public double AgE { get => mvb; set => mvb = value; }

			/// <summary>
			/// Gets the Ao for the east wall.
			/// </summary>
			[Description( "The total area of openings in the east wall." )]
			[Category( "East Wall" )]
			[Units( ETUnit.AREA_LARGE_UNIT, ETUnitRange.NOT_NEGATIVE_VALUE )]
			[DisplayName( "Ao" )]
			public double AoE { get => mvc; set => mvc = value; }

			/// <summary>
			/// Gets the Ag for the west wall.
			/// </summary>
			[Category( "West Wall" )]
			[Units( ETUnit.AREA_LARGE_UNIT, ETUnitRange.POSITIVE_VALUE )]
			[Description( "The gross area of the west wall." )]
			[DisplayName( "Ag" )]
			public double AgW { get => mvd; set => mvd = value; }
			/// <summary>
			/// Gets the Ao for the west wall.
			/// </summary>
			[Description( "The total area of openings in the west wall." )]
			[Category( "West Wall" )]
			[Units( ETUnit.AREA_LARGE_UNIT, ETUnitRange.NOT_NEGATIVE_VALUE )]
			[DisplayName( "Ao" )]
			public double AoW { get => mve; set => mve = value; }

			/// <summary>
			/// Gets the Ag for the roof.
			/// </summary>
			[Category( "Roof" )]
			[Units( ETUnit.AREA_LARGE_UNIT, ETUnitRange.POSITIVE_VALUE )]
			[DisplayName( "Ag" )]
			[Description( "The gross area of the roof." )]
			public double AgR { get => mvf; set => mvf = value; }
			/// <summary>
			/// Gets the Ao for the roof.
			/// </summary>
			[Description( "The total area of openings in the roof." )]
			[DisplayName( "Ao" )]
			[Category( "Roof" )]
			[Units( ETUnit.AREA_LARGE_UNIT, ETUnitRange.NOT_NEGATIVE_VALUE )]
			public double AoR { get => mvg; set => mvg = value; }

			/// <summary>
			/// Derived total of all wall and roof openings. It is not saved by Write. Example: wall
			/// openings 10, 0, 5, 0 and roof 2 give 17.
			/// </summary>
			[Units( ETUnit.AREA_LARGE_UNIT, ETUnitRange.POSITIVE_VALUE )]
			[DisplayName( "Aog" )]
			[Category( "Building" )]
			[Description( "The total area of openings in the building envelope." )]
			public double Aog => AoN + AoS + AoE + AoW + AoR;

			/// <summary>
			/// Writes the specified <see cref="CalcEnclosure.Builder" /> to the file.
			/// </summary>
			/// <param name="stream">The stream.</param>
			public void Write( BinaryWriter stream )
			{
				// The leading stamp lets Read check the version before reading the ten doubles.
				stream.Write( version );

				// Field order is all gross wall areas, then all opening wall areas, then roof
				// gross and roof opening; Read must match this order exactly.
				stream.Write( AgN );
				stream.Write( AgS );
				stream.Write( AgE );
				stream.Write( AgW );
				stream.Write( AoN );
				stream.Write( AoS );
				stream.Write( AoE );
				stream.Write( AoW );
				stream.Write( AgR );
				stream.Write( AoR );

				stream.Write( version );
			}

			/// <summary>
			/// Reads the <see cref="CalcEnclosure.Builder" /> from the file.
			/// </summary>
			/// <param name="stream">The stream.</param>
			public void Read( BinaryReader stream )
			{
				// Fields are read back in the same order Write emits them, and the Builder does
				// not validate them on load.
				var version = ReadFile.CheckVersion( stream, nameof( Builder ), CalcEnclosure.version );

				AgN = stream.ReadDouble( );
				AgS = stream.ReadDouble( );
				AgE = stream.ReadDouble( );
				AgW = stream.ReadDouble( );
				AoN = stream.ReadDouble( );
				AoS = stream.ReadDouble( );
				AoE = stream.ReadDouble( );
				AoW = stream.ReadDouble( );
				AgR = stream.ReadDouble( );
				AoR = stream.ReadDouble( );

				// The trailing stamp must equal the leading one, confirming all ten doubles were
				// consumed.
				ReadFile.DoubleCheckVersion( stream, version );
			}
		}
	}
}
