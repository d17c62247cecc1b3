/*
 * Holds the fixed building geometry used for wind loading: plan dimensions, mean roof height, an
 * ordered list of stories and an optional base level at the ground. The editable Builder keeps
 * only the two plan dimensions, the mean roof height, the ground-force flag and parallel lists of
 * story heights and eR values. ToImmutable rebuilds each story's level height and tributary band
 * from those lists through BuildStories and BaseLevel. The Builder also writes and reads the same
 * values to a binary stream. IsValid returns the first error message it finds, or null, and
 * GetBuildingStoryTable lays the stories out for reports.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Windows;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Properties;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Data.Load.Building_Codes.ASCE7;
using IXRARIX.Data.Report;

namespace IXRARIX.Data.Load.ASCE7.Wind
{
   public class BuildingParameters : IASCE7Data
   {
      #region Factories

      /// <summary>
      /// One shared default: a 2400 by 1200 plan, one story 120 high with zero eR in both
      /// directions, a mean roof height of 120 and no base level. Its roof check is 120 against
      /// 120, so it passes IsValid.
      /// </summary>
      private static readonly BuildingParameters mDefault = new BuildingParameters(
         2400, 1200, 120D,
         Builder.BuildStories(new double[] { 120 }, new double[1], new double[1]),
         baseLevel: null
      );

      /// <summary>
      /// The default value.
      /// </summary>
      public static BuildingParameters Default => mDefault;

      #endregion Factories

      #region Constructor

      private readonly double mNorthSouthDim;
      private readonly double mEastWestDim;
      /// <summary>
      /// Ordered from the lowest story up, so Level 1 comes first.
      /// </summary>
      private readonly IReadOnlyList<SingleStory> mStories;
      /// <summary>
      /// Null when forces at the ground are left out. Otherwise it is a level-0 story covering the
      /// lower half of Level 1.
      /// </summary>
      private readonly SingleStory mBaseLevel;
      private readonly double mMeanRoofHeight;

      /// <summary>
      /// Values are stored as given with no checks; call IsValid to find bad input.
      /// </summary>
      public BuildingParameters(double nsDimension, double ewDimension, double meanRoofHt,
         IEnumerable<SingleStory> stories, SingleStory baseLevel)
      {
         mNorthSouthDim = nsDimension;
         mEastWestDim = ewDimension;
         mMeanRoofHeight = meanRoofHt;
         mStories = stories.Execute();
         mBaseLevel = baseLevel;
      }

      #endregion Constructor

      #region Properties

      /// <inheritdoc />
      public Builder ToBuilder()
      {
         // Returns a new Builder filled from this object, so edits to the Builder never change
         // this instance.
         return new Builder(this);
      }

      /// <summary>
      /// Explicit interface form that hands back the same kind of Builder, typed as UIObject.
      /// </summary>
      UIObject IASCE7Data.ToBuilder()
      {
         return ToBuilder();
      }

      public double PlanNorthSouthDim => mNorthSouthDim;

      public double PlanEastWestDim => mEastWestDim;

      public IReadOnlyList<SingleStory> Stories => mStories;

      public SingleStory BaseLevel => mBaseLevel;

      /// <summary>
      /// True exactly when a base level is present. The Builder stores only this flag and rebuilds
      /// the base level from Level 1 in ToImmutable.
      /// </summary>
      public bool IncludeForceAtGround => BaseLevel != null;

      public double MeanRoofHeight => mMeanRoofHeight;

      #endregion Properties

      #region Methods

      /// <summary>
      /// B is the plan width across the wind: the N/S dimension for east or west winds, the E/W
      /// dimension for north or south winds. L returns the other dimension.
      /// </summary>
      public double B(CardinalDirection windwardPressure)
      {
         // Any windward direction other than the four listed throws, so a new CardinalDirection
         // value needs a case here and in L.
         switch (windwardPressure)
         {
            case CardinalDirection.EW:
            case CardinalDirection.WE:
               return PlanNorthSouthDim;
            case CardinalDirection.NS:
            case CardinalDirection.SN:
               return PlanEastWestDim;
            default:
               throw new ArgumentOutOfRangeException( nameof( windwardPressure ), windwardPressure, Resources.AddedANewEnumValue );
         }
      }

      /// <summary>
      /// Mirror of B: an EW or WE wind returns the E/W dimension. B and L together always give the
      /// two plan dimensions, swapped by wind axis.
      /// </summary>
      public double L( CardinalDirection windwardPressure )
      {
         switch ( windwardPressure )
         {
            case CardinalDirection.EW:
            case CardinalDirection.WE:
               return PlanEastWestDim;
            case CardinalDirection.NS:
            case CardinalDirection.SN:
               return PlanNorthSouthDim;
            default:
               throw new ArgumentOutOfRangeException( nameof( windwardPressure ), windwardPressure, Resources.AddedANewEnumValue );
         }
      }

      /// <summary>
      /// Checks run in this order and the first message wins: plan dimensions, roof height against
      /// the top level, story count, each story in list order, then the base level; null means
      /// valid. With no stories the roof sum is zero and passes for any non-negative roof height,
      /// so the story-count message is the one returned.
      /// </summary>
      public string IsValid()
      {
         return CheckPositive( "N/S Dimension", PlanNorthSouthDim )
                ?? CheckPositive( "E/W Dimension", PlanEastWestDim )
                ?? CheckRoof()
                ?? CheckStoryCount()
                ?? Stories.Select( i => i.IsValid() ).FirstOrDefault( e => e != null )
                ?? BaseLevel?.IsValid();
      }

      private string CheckStoryCount()
      {
         if ( Stories.Count < 1 )
            return "Must have at least one story.";
         return null;
      }

      /// <summary>
      /// The sum of all story heights is the height of the top level. For stories of 10, 12 and 14
      /// it is 36, so a mean roof height of 35 fails and 36 passes.
      /// </summary>
      private string CheckRoof()
      {
         if ( Stories.Sum( i => i.StoryHeight ) > MeanRoofHeight )
            return "Mean roof height must be greater or equal to the highest level";
         return null;
      }

      /// <summary>
      /// Written as !(d &gt; 0) so that NaN fails along with zero and negative values.
      /// </summary>
      private static string CheckPositive( string name, double d )
      {
         if ( !( d > 0 ) )
            return name + " must be positive.";
         return null;
      }

      #endregion Methods

      #region Standard methods

      public override bool Equals( object obj )
      {
         return Equals( obj as BuildingParameters );
      }

      /// <summary>
      /// Equal objects have sequence-equal story lists and therefore the same count, which keeps
      /// this hash in step with Equals.
      /// </summary>
      public override int GetHashCode()
      {
         // Can't use Story Heights and eR because of the IList property.
         return Stories.Count;
      }

      /// <summary>
      /// BaseLevel is compared with the SingleStory == operator. Two separately built base levels
      /// with matching values count as equal, and so do two null base levels.
      /// </summary>
      public bool Equals( BuildingParameters other )
      {
         return other != null
                && DoubleUtility.Equals( PlanNorthSouthDim, other.PlanNorthSouthDim )
                && DoubleUtility.Equals( PlanEastWestDim, other.PlanEastWestDim )
                && Stories.SequenceEqual( other.Stories )
                && BaseLevel == other.BaseLevel
                && DoubleUtility.Equals( MeanRoofHeight, other.MeanRoofHeight );
      }

      /// <summary>
      /// The reference check covers two nulls. A single null side returns false before Equals is
      /// reached.
      /// </summary>
      public static bool operator ==( BuildingParameters a, BuildingParameters b )
      {
         if ( ReferenceEquals( a, b ) )
            return true;
         if ( ReferenceEquals( a, null ) || ReferenceEquals( b, null ) )
            return false;
         return a.Equals( b );
      }

      public static bool operator !=( BuildingParameters a, BuildingParameters b )
      {
         return !( a == b );
      }

      #endregion Standard methods

      #region Reporting

      /// <summary>
      /// One row per story in list order; the base level is not part of the table.
      /// </summary>
      public DataTable GetBuildingStoryTable()
      {
         return Utilities.GetDataTable( "Story Information", TableColumns, Stories.Select( SingleRow ) );
      }

      /// <summary>
      /// A new array is built on every access. The order here decides which column each cell in
      /// SingleRow is paired with.
      /// </summary>
      private static IReadOnlyList<ITableColumn> TableColumns => new[]
      {
         new TableColumn( "Name" ),
         new TableColumn( "Story Height", ETUnit.LENGTH_LARGE_UNIT ),
         new TableColumn( "Level Height", ETUnit.LENGTH_LARGE_UNIT ),
         new TableColumn( "Trib Start", ETUnit.LENGTH_LARGE_UNIT ),
         new TableColumn( "Trib End", ETUnit.LENGTH_LARGE_UNIT ),
         new TableColumn( "eR N/S Dir", ETUnit.LENGTH_LARGE_UNIT ),
         new TableColumn( "eR E/W Dir", ETUnit.LENGTH_LARGE_UNIT ),
      };

      private static TableCell[] SingleRow( SingleStory s )
      {
         // k runs from 0 to 6 as the cells are created, so each value must stay at the same
         // position as its column in TableColumns.
         int k = 0;
         return new[]
         {
            new TableCell( TableColumns[ k++ ], s.Name, String.Empty ),
            new TableCell( TableColumns[ k++ ], s.StoryHeight, String.Empty ),
            new TableCell( TableColumns[ k++ ], s.LevelHeight, String.Empty ),
            new TableCell( TableColumns[ k++ ], s.TributaryStart, String.Empty ),
            new TableCell( TableColumns[ k++ ], s.TributaryEnd, String.Empty ),
            new TableCell( TableColumns[ k++ ], s.EsubRNorthSouth, String.Empty ),
            new TableCell( TableColumns[ k++ ], s.EsubREastWest, String.Empty ),
         };
      }

      #endregion Reporting

      #region Nested types

      /// <summary>
      /// Builder for <see cref="BuildingParameters"/>.
      /// </summary>
      [DisplayName( "Building Information" )]
      public class Builder : UIObject, IReadWrite
      {
         /// <summary>
         /// Written before and after the payload by Write and checked by Read, so the Write and
         /// Read layouts have to change together.
         /// </summary>
         private const int kPickleVersion = 20210216;

         #region Constructors

         public Builder( BuildingParameters data )
         {
            Copy( data );
         }

         /// <summary>
         /// Only story heights and eR values are taken from the stories. Names, level heights and
         /// tributary bands are rebuilt by BuildStories in ToImmutable. The base level is reduced
         /// to the IncludeForceAtGround flag, since its values come from Level 1.
         /// </summary>
         public void Copy( BuildingParameters data )
         {
            mStoryHeights = data.Stories.Select( i => i.StoryHeight ).ToList();
            mEsubRNS = data.Stories.Select( i => i.EsubRNorthSouth ).ToList();
            mEsubREW = data.Stories.Select( i => i.EsubREastWest ).ToList();

            PlanNSDim = data.PlanNorthSouthDim;
            PlanEWDim = data.PlanEastWestDim;
            MeanRoofHt = data.MeanRoofHeight;
            IncludeForceAtGround = data.IncludeForceAtGround;
         }

         #endregion Constructors

         #region Methods

         public BuildingParameters ToImmutable()
         {
            // The base level reuses the Level 1 height and eR values; with no stories, zeros are
            // passed and IsValid reports the missing story.
            return new BuildingParameters( PlanNSDim, PlanEWDim, MeanRoofHt, BuildStories( mStoryHeights, mEsubRNS, mEsubREW ),
               BaseLevel( IncludeForceAtGround, mStoryHeights.FirstOrDefault(), mEsubRNS.FirstOrDefault(), mEsubREW.FirstOrDefault() ) );
         }

         /// <summary>
         /// The three lists are parallel: index i holds story i+1. The result is a deferred LINQ
         /// query, so the lists are read only when it is enumerated.
         /// </summary>
         public static IEnumerable<SingleStory> BuildStories( IReadOnlyList<double> storyHeights, IReadOnlyList<double> erNS, IReadOnlyList<double> erEW )
         {
            Debugging.AssertCondition( storyHeights.Count == erNS.Count, "Number of story height values must match number of EsubR values in the North/South direction." );
            Debugging.AssertCondition( storyHeights.Count == erEW.Count, "Number of story height values must match number of EsubR values in the East/West direction." );

            // Level Height represents the distance between the top of each level over the ground level.
            return storyHeights.Select( ( h, i ) =>
            {
               // A story's tributary band runs from its own mid-height to the mid-height of the
               // story above. For heights 10, 12 and 14, Level 1 spans 5 to 16, Level 2 spans 16
               // to 29 and Level 3 spans 29 to 36, with level heights of 10, 22 and 36. Each story
               // re-sums the heights below it, so the work grows with the square of the story
               // count.
               double lower = storyHeights.Take( i ).Sum() + 0.5 * storyHeights[ i ];
               // The top story has no story above it, so its band ends at its own top: half its
               // height above the mid-point.
               double upper = ( i + 1 ) == storyHeights.Count ? 0.5 * storyHeights[ i ] : 0.5 * ( storyHeights[ i ] + storyHeights[ i + 1 ] );
               double trib = lower + upper;
               return new SingleStory(
                  $"Level {i + 1}",
                  i + 1,
                  h,
                  storyHeights.Take( i + 1 ).Sum(),
                  lower,
                  trib,
                  erNS[ i ],
                  erEW[ i ] );
            } );
         }

         /// <summary>
         /// The base level is numbered 0, sits at height 0 and covers from the ground to the
         /// mid-height of Level 1. For a Level 1 that is 10 high, its story height and tributary
         /// end are both 5, which matches Level 1's tributary start.
         /// </summary>
         public static SingleStory BaseLevel( bool includeForceAtGround, double level1Height, double erNS, double erEW )
         {
            if ( !includeForceAtGround ) return null;
            return new SingleStory( "Base Level", 0, 0.5 * level1Height, 0, 0, 0.5 * level1Height, erNS, erEW );
         }

         #endregion Methods

         #region Fields

         [DisplayName( "Plan North-South Dimension" )]
         [Category( "Building Dimensions" )]
         [IXRARIX.Core.Utility.Reflection.Units( ETUnit.LENGTH_LARGE_UNIT, ETUnitRange.POSITIVE_VALUE )]
         [Description( "The building plan dimension in the North/South direction." )]
         public double PlanNSDim { get; set; }

         [DisplayName( "Plan East-West Dimension" )]
         [Category( "Building Dimensions" )]
         [IXRARIX.Core.Utility.Reflection.Units( ETUnit.LENGTH_LARGE_UNIT, ETUnitRange.POSITIVE_VALUE )]
         [Description( "The building plan dimension in the East/West direction." )]
         public double PlanEWDim { get; set; }

         [DisplayName( "Mean Roof Height" )]
         [Category( "Building Dimensions" )]
         [IXRARIX.Core.Utility.Reflection.Units( ETUnit.LENGTH_LARGE_UNIT, ETUnitRange.POSITIVE_VALUE )]
         [Description( "The value used for the mean roof height in the wind calculations." )]
         public double MeanRoofHt { get; set; }

         [DisplayName( "Definitions" )]
         [Category( "Building Dimensions" )]
         [IXRARIX.Core.Utility.Reflection.DialogControl]
         public string Definitions => "View Building Definitions";

         [DisplayName( "Define Story Levels" )]
         [Category( "Story Information" )]
         [Description( "Add, Edit, or Remove building stories from the calculation." )]
         [IXRARIX.Core.Utility.Reflection.DialogControl]
         public string EditStoryInformation => "Edit";

         [DisplayName( "Include force at ground?" )]
         [Category( "Story Information" )]
         [IXRARIX.Core.Utility.Reflection.BooleanText( "Yes", "No" )]
         [Description( "Should the forces tributary to the ground be included when determining the Wind Base Shear?" )]
         public bool IncludeForceAtGround { get; set; }

         /// <summary>
         /// These three lists hold one entry per story and must stay the same length. ToImmutable
         /// passes them to BuildStories, which asserts that the counts match.
         /// </summary>
         private List<double> mStoryHeights;

         private List<double> mEsubRNS;

         private List<double> mEsubREW;

         #endregion Fields

         #region Read/Write

         /// <summary>
         /// The field order here is the stream format, and Read consumes the same values in the
         /// same order.
         /// </summary>
         public void Write( BinaryWriter stream )
         {
            stream.Write( kPickleVersion );
            stream.Write( PlanNSDim );
            stream.Write( PlanEWDim );
            stream.Write( MeanRoofHt );
            stream.Write( IncludeForceAtGround );
            ReadFile.WriteSeq( stream, mStoryHeights );
            ReadFile.WriteSeq( stream, mEsubRNS );
            ReadFile.WriteSeq( stream, mEsubREW );
            stream.Write( kPickleVersion );
         }

         /// <summary>
         /// The version returned by the leading check is passed to DoubleCheckVersion after the
         /// payload, so the trailing version in the stream is checked against it.
         /// </summary>
         public void Read( BinaryReader stream )
         {
            int version = ReadFile.CheckVersion( stream, nameof( Builder ), kPickleVersion );
            PlanNSDim = stream.ReadDouble();
            PlanEWDim = stream.ReadDouble();
            MeanRoofHt = stream.ReadDouble();
            IncludeForceAtGround = stream.ReadBoolean();
            ReadFile.ReadSeq( stream, mStoryHeights );
            ReadFile.ReadSeq( stream, mEsubRNS );
            ReadFile.ReadSeq( stream, mEsubREW );
            ReadFile.DoubleCheckVersion( stream, version );
         }

         #endregion Read/Write
      }

      /// <summary>
      /// A single story or level of a building.
      /// </summary>
      public class SingleStory : UIObject
      {
         #region Constructor

         public SingleStory( string name, int level, double storyHeight, double levelHeight, double tribStart, double tribEnd, double erNS, double erEW )
         {
            mName = name;
            mLevel = level;
            mStoryHeight = storyHeight;
            mLevelHeight = levelHeight;
            mTribStart = tribStart;
            mTribEnd = tribEnd;
            mEsubRNS = erNS;
            mEsubREW = erEW;
         }

         #endregion Constructor

         #region Methods

         /// <summary>
         /// Returns the first rule that fails as a message, or null when all pass. Zero eR values
         /// are allowed, but a zero story height is not, so a base level built from a zero-height
         /// Level 1 also fails.
         /// </summary>
         public string IsValid()
         {
            if ( StoryHeight <= 0 ) return "Story height must be positive.";
            if ( LevelHeight < 0 ) return "Level height cannot be negative.";
            if ( TributaryStart < 0 ) return "Tributary start height cannot be negative.";
            if ( TributaryEnd < 0 ) return "Tributary end height cannot be negative.";
            if ( TributaryEnd < TributaryStart ) return "Tributary end height must be greater than tributary start height.";
            if ( EsubRNorthSouth < 0 ) return "eR in the North/South direction cannot be negative.";
            if ( EsubREastWest < 0 ) return "eR in the East/West direction cannot be negative.";
            return null;
         }

         #endregion Methods

         #region Properties
         [Description( "The level within the building." )]
         [DisplayName( "Name" )]
         public string Name => mName;

         [Browsable( false )]
         public int Level => mLevel;
         [Description( "The height of the story." )]
         [IXRARIX.Core.Utility.Reflection.Units( ETUnit.LENGTH_LARGE_UNIT )]
         [DisplayName( "Story Height" )]
         public double StoryHeight => mStoryHeight;
         [Description( "The height from the ground to the story level." )]
         [IXRARIX.Core.Utility.Reflection.Units( ETUnit.LENGTH_LARGE_UNIT )]
         [DisplayName( "Level Height" )]
         public double LevelHeight => mLevelHeight;
         [DisplayName( "Trib Start" )]
         [Description( "The height from the ground to the start of the area tributary to the level." )]
         [IXRARIX.Core.Utility.Reflection.Units( ETUnit.LENGTH_LARGE_UNIT )]
         public double TributaryStart => mTribStart;
         [DisplayName( "Trib End" )]
         [Description( "The height from the ground to the end of the area tributary to the level." )]
         [IXRARIX.Core.Utility.Reflection.Units( ETUnit.LENGTH_LARGE_UNIT )]
         public double TributaryEnd => mTribEnd;
         [DisplayName( "eR N/S Dir." )]
         [Description( SingleStory.EsubRDESCRIPTION )]
         [IXRARIX.Core.Utility.Reflection.Units( ETUnit.LENGTH_LARGE_UNIT )]
         public double EsubRNorthSouth => mEsubRNS;
         [Description( SingleStory.EsubRDESCRIPTION )]
         [DisplayName( "eR E/W Dir." )]
         [IXRARIX.Core.Utility.Reflection.Units( ETUnit.LENGTH_LARGE_UNIT )]
         public double EsubREastWest => mEsubREW;

         /// <summary>
         /// Kept as a const so that both eR properties can use it in their Description attributes.
         /// </summary>
         public const string EsubRDESCRIPTION =
         "The distance between the elastic shear center and the center of mass of the level, measured in the given direction.\r\n\r\nNote: The eccentricty only applies when the Building Flexibility in the direction being considered is classified as 'Flexible'.\r\nThe value may be left as zero for 'Rigid' buildings.\r\n\r\nWhen forces at the ground level are included, the Base Level is assumed to have eR equal to the Level 1 value";
         private readonly string mName;
         private readonly int mLevel;
         private readonly double mStoryHeight;
         private readonly double mLevelHeight;
         private readonly double mTribStart;
         private readonly double mTribEnd;
         private readonly double mEsubRNS;
         private readonly double mEsubREW;

         #endregion Properties

         #region Standard methods

         public override bool Equals( object obj )
         {
            return Equals( obj as SingleStory );
         }

         /// <summary>
         /// Level is part of Equals, so equal stories share a hash code.
         /// </summary>
         public override int GetHashCode()
         {
            return Level;
         }

         /// <summary>
         /// Every field is compared. Name and level must match exactly, while the doubles go
         /// through DoubleUtility.Equals.
         /// </summary>
         public bool Equals( SingleStory other )
         {
            return other != null
                   && Name == other.Name
                   && Level == other.Level
                   && DoubleUtility.Equals( StoryHeight, other.StoryHeight )
                   && DoubleUtility.Equals( LevelHeight, other.LevelHeight )
                   && DoubleUtility.Equals( TributaryStart, other.TributaryStart )
                   && DoubleUtility.Equals( TributaryEnd, other.TributaryEnd )
                   && DoubleUtility.Equals( EsubRNorthSouth, other.EsubRNorthSouth )
                   && DoubleUtility.Equals( EsubREastWest, other.EsubREastWest );
         }

         /// <summary>
         /// The reference check covers two nulls. A single null side returns false before Equals is
         /// reached.
         /// </summary>
         public static bool operator ==( SingleStory a, SingleStory b )
         {
            if ( ReferenceEquals( a, b ) ) return true;
            if ( ReferenceEquals( a, null ) || ReferenceEquals( b, null ) ) return false;
            return a.Equals( b );
         }

         public static bool operator !=( SingleStory a, SingleStory b )
         {
            return !( a == b );
         }

         #endregion Standard methods
      }

      #endregion Nested types
   }
}
