using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Xml.Linq;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Core.Licensing;
using IXRARIX.Data.Report;
using IXRARIX.Core.Units;
using System.Collections.Generic;
using System;

namespace IXRARIX.Data.Load.ASCE7
{
    public class UserLoadDatabase : BaseDatabase
    {
        private readonly List<UserLoad> mLoads = new List<UserLoad>();
        private System.IO.FileInfo mDataPath = null;
        private static UserLoadDatabase mDB;
        /// <summary>
        /// Static access asserts that LoadDatabase has run first. There is one instance per
        /// process.
        /// </summary>
        public static UserLoadDatabase DB
        {
            get
            {
                Debugging.AssertObject( mDB, "Must load User Load database before using them." );
                return mDB;
            }
        }
        private UserLoadDatabase()
            :
            base( "User Loads" )
        { }
        public static IReadOnlyList<BaseDataError> LoadDatabase()
        {
            // LoadDatabase may be called only once; a second call trips the assertion before the
            // instance is replaced.
            Debugging.AssertCondition( mDB == null, "User Loads have already been loaded." );
            mDB = new UserLoadDatabase();
            return mDB.ReadDatabase();
        }
        /// <summary>
        /// Intentionally empty: read errors in this database do not mark anything as needing to
        /// close.
        /// </summary>
        protected override void SetNeedToClose(IEnumerable<BaseDataError> errors)
        {
        }
        protected override void SetData(bool user, XElement xdata, System.IO.FileInfo fileInfo)
        {
            // -------------------------------------------------- OVERVIEW -------------------------------------------------
            // Only user data holds loads
            // Remember the file the loads were read from
            // Read in the list of all user loads
            // ------------------------------------------------ END OVERVIEW -----------------------------------------------
            if ( user == false )
                return;
            mDataPath = fileInfo;

            // The legacy check is made once for the whole document and applied to every UserLoad
            // element, so a file cannot mix the two formats.
            var isLegacyFormat = UserLoad.IsLegacyFormat( xdata );
            // Distinct relies on UserLoad equality, so duplicate definitions in the file are
            // dropped on read. Loads from an earlier SetData call are appended, not replaced.
            mLoads.AddRange( xdata.Elements( "UserLoad" ).Select( l => new UserLoad( l, isLegacyFormat ) ).Distinct() );
        }
        protected override List<BaseDataError> ReadDatabase(bool user)
        {
            // -------------------------------------------------- OVERVIEW -------------------------------------------------
            // If this is not data from the user, then we are done and don't need to read anything.
            // Read in the table of values
            // If we don't have a fileInfo object, then create one to read/write to the version in the user data folder.
            // ------------------------------------------------ END OVERVIEW -----------------------------------------------

            // If we don't have user data, then we don't need to load anything else (nothing originally defined in translation tables)
            if ( !user )
                return new List<BaseDataError>();

            // Passing true forces the base read to treat this as user data; only the user branch
            // reaches here.
            var errors = base.ReadDatabase( true );

            // Set the file to the local user file if there isn't an existing one.
            if ( mDataPath == null )
                mDataPath = new System.IO.FileInfo( GetDirectory( true ).FullName + "//UserLoads.xml" );

            return errors;
        }

        #region Public Interface

        public override int ItemCount => mLoads.Count;
        public IReadOnlyList<UserLoad> AllLoads => mLoads;

        /// <summary>
        /// Each access runs a fresh filter over the current list, so the result is a snapshot that
        /// will not track later adds or deletes.
        /// </summary>
        public IReadOnlyList<UserLoad> DeadLoads => mLoads.Where( l => l.Source == LoadSource.Dead_Loads ).Execute();
        public IReadOnlyList<UserLoad> LiveLoads => mLoads.Where( l => l.Source == LoadSource.Live_Loads ).Execute();
        public IReadOnlyList<UserLoad> LoadsBySource( LoadSource ls ) => mLoads.Where( l => l.Source == ls ).Execute();

        public UserLoad FindLoadByName( UserLoad load ) => FindLoadByName( load.Source, load.Name );
        public UserLoad FindLoadByName( LoadSource loadSource, string loadName ) => mLoads.FirstOrDefault
        (
            l => l.Source == loadSource && string.Equals( l.Name, loadName, StringComparison.CurrentCultureIgnoreCase )
        );
        public string AddLoad( UserLoad load )
        {
            // -------------------------------------------------- OVERVIEW -------------------------------------------------
            // Replace any existing load
            // Don't add the load if an identical one already exists.
            // Save the database
            // ------------------------------------------------ END OVERVIEW -----------------------------------------------

            // Verify we want to replace any existing loads with the same name
            var replaceResult = ReplaceExisting( load );
            // A non-null result is a user-facing message: the user declined the replace or the old
            // load could not be removed. Nothing has been added or saved in that case.
            if ( replaceResult != null )
                return replaceResult;

            // Don't add duplicate definitions, but don't throw an error here either.
            string alreadyExists = CanAdd( load );
            // This runs after ReplaceExisting, so any same-named load is already gone. A hit here
            // means an equal load under a different name or source, and the add is refused without
            // an exception.
            if ( alreadyExists != null )
                return alreadyExists;

            mLoads.Add( load );
            // Every successful add rewrites the whole file. When an existing load was replaced,
            // DeleteLoad has already saved once, so a replace causes two writes and the file
            // briefly lacks both loads.
            SaveChanges();

            return null;
        }
        /// <summary>
        /// Returns true only when at least one equal load was removed, and saves only in that case,
        /// so deleting a load that is not present never touches the file.
        /// </summary>
        public bool DeleteLoad( UserLoad load )
        {
            // -------------------------------------------------- OVERVIEW -------------------------------------------------
            // Find the load and try to delete it. This is an expensive way to do it, but deleting loads shouldn't happen
            // often (or at all).
            // If we found a load, then save changes.
            // ------------------------------------------------ END OVERVIEW -----------------------------------------------

            // Look for the load to delete
            if ( mLoads.RemoveAll( l => l == load ) > 0 )
            {
                SaveChanges();
                return true;
            }
            return false;
        }
        #endregion

        #region Utilities
        /// <summary>
        /// Returns null when adding may proceed, otherwise a message explaining why it must stop.
        /// Matching is by source and name, ignoring case under the current culture, so "Slab" and
        /// "slab" collide.
        /// </summary>
        private string ReplaceExisting( UserLoad load )
        {
            // -------------------------------------------------- OVERVIEW -------------------------------------------------
            // Check if a load already exists with the same name.
            // If it does, return if the user chooses to abort the process.
            // Otherwise, delete the existing load.
            // ------------------------------------------------ END OVERVIEW -----------------------------------------------

            // Verify if we want to overwrite
            var existing = FindLoadByName( load );
            if ( existing == null )
                return null;
            // This is a blocking UI prompt, so AddLoad must run on a thread that can show a
            // message box.
            if ( MessageBoxLink.AskYesOrNo( "A load with this name already exists. Would you like to replace it?", Product.Information.Name ) == false )
                return "Please change the name or delete the corresponding load before adding a load with the same name.";

            // We can delete the existing load.
            if ( !DeleteLoad( existing ) )
                return "Failed to delete the current load.";

            // No error, we can proceed with adding this load.
            return null;
        }
        private string CanAdd( UserLoad load )
        {
            return mLoads.Any( l => l == load ) ? "A load with the same definition already exists." : null;
        }
        private void SaveChanges()
        {
            // -------------------------------------------------- OVERVIEW -------------------------------------------------
            // If the database isn't writable, then abort
            // Create a new XML document
            // For each user load, write it to the Xml document
            // Save the document
            // ------------------------------------------------ END OVERVIEW -----------------------------------------------

            // We don't have anywhere to write it to, or we don't want to write it.
            if ( mDataPath == null )
                return;

            var xml = new XElement( "UserLoads" );
            // The version stamp is written with every save, so even a file read in the legacy
            // format is rewritten in the current format on the next change.
            xml.Add( new XElement( "Version", 20201105 ) );

            foreach ( var l in mLoads )
            {
                var loadXml = new XElement( "UserLoad" );

                XElement name = new XElement( "Name", l.Name );
                // The source is written as the helper's display name, so reading must map that
                // same text back to a LoadSource.
                XElement source = new XElement( "Source", LoadUtilities.LoadHelperSourceName( l.Source ) );
                XElement magnitude = new XElement( "TotalLoad", l.Magnitude );
                loadXml.Add( name );
                loadXml.Add( source );
                loadXml.Add( magnitude );

                // Components are projected lazily and materialised by Add on the next lines. An
                // empty component list still writes an empty ContributingLoads element.
                var components = l.Components.Select
                (
                    c =>
                    {
                        XElement contributingLoad = new XElement( "Load" );
                        contributingLoad.Add( new XElement( "Name", c.Name ) );
                        contributingLoad.Add( new XElement( "Magnitude", c.Magnitude ) );
                        return contributingLoad;
                    }
                );
                XElement contributingLoads = new XElement( "ContributingLoads" );
                contributingLoads.Add( components );
                loadXml.Add( contributingLoads );

                xml.Add( loadXml );
            }

            mDataPath.Directory.Create();
            var xmlDoc = new XDocument( xml );
            // Save overwrites the file in place. An exception, such as a locked file or no write
            // access, propagates to the caller after the in-memory list has already changed.
            xmlDoc.Save( mDataPath.FullName );
        }
        #endregion
    }
    [DisplayName( "Seismic Design Category" )]
    public class DesignCategory : UIObject
    {
        private string mFvFootnote;
        /// <summary>
        /// The order of parameters is sdc, sdcShort, sdcLong, which differs from the order of
        /// assignment below. Callers must pass short before long.
        /// </summary>
        public DesignCategory(double fa, double fv, string fvFootnote, double sms, double sm1, double sds, double sd1, string risk, SeismicDesignCategory sdc, SeismicDesignCategory sdcShort, SeismicDesignCategory sdcLong)
        {
            mFa = fa;
            mFv = fv;
            mFvFootnote = fvFootnote;
            mSMS = sms;
            mSM1 = sm1;
            mSDS = sds;
            mSD1 = sd1;
            mRiskCategory = risk;
            mSDC = sdc;
            mSDCLong = sdcLong;
            mSDCShort = sdcShort;
        }

        #region Properties

        // -------------------------------------------------- OVERVIEW -------------------------------------------------
        // Use tags to organize the properties into a hierarchy grouping.
        // Ex: 
        // > Maximum Considered Earthquake
        //      Fa : ... Fv : ...
        // > Design Spectral Response
        //      SMS : ... SM1 : ...
        //      SDS : ... SD1 : ...
        // > Seismic Design Category
        //      SDC
        //      SDC_Short : ...
        //      SDC_Long : ...
        // ------------------------------------------------ END OVERVIEW -----------------------------------------------

        #region Maximum Considered Earthquake

        [Category( "Maximum Considered Earthquake" )]
        [DisplayName( "Fa" )]
        [Description( "The short-period site coefficient." )]
        [Units( ETUnit.UNITLESS_UNIT )]
        public double Fa => mFa;

        [Category( "Maximum Considered Earthquake" )]
        [DisplayName( "Fv" )]
        [Description( "The long-period site coefficient." )]
        [Units( ETUnit.UNITLESS_UNIT )]
        public double Fv => mFv;

        [Category( "Maximum Considered Earthquake" )]
        [DisplayName( "SMs, g" )]
        [Description( "The site modified maximum considered earthquake spectral response acceleration at short periods, 5% damped." )]
        [Units( ETUnit.UNITLESS_UNIT )]
        public double SMS => mSMS;

        [Category( "Maximum Considered Earthquake" )]
        [DisplayName( "SM1, g" )]
        [Description( "The site modified maximum considered earthquake spectral response acceleration at a 1-second period, 5% damped." )]
        [Units( ETUnit.UNITLESS_UNIT )]
        public double SM1 => mSM1;
        #endregion

        #region Design Spectral Response

        [Category( "Design Spectral Response" )]
        [DisplayName( "SDs, g" )]
        [Description( "The design spectral response acceleration at short periods, 5% damped." )]
        [Units( ETUnit.UNITLESS_UNIT )]
        public double SDS => mSDS;

        [Category( "Design Spectral Response" )]
        [DisplayName( "SD1, g" )]
        [Description( "The design spectral response acceleration at a 1-second period, 5% damped." )]
        [Units( ETUnit.UNITLESS_UNIT )]
        public double SD1 => mSD1;
        #endregion

        #region Seismic Design Category

        [Category( "Seismic Design Category" )]
        [DisplayName( "Risk Category" )]
        [Description( "The Risk Category assigned to the structure." )]
        public string RiskCategory => mRiskCategory;

        [Category( "Seismic Design Category" )]
        [DisplayName( "SDC" )]
        [Description( "The seismic design category of the structure." )]
        public string SDCDisplay => SDC.GetNiceName();
        /// <summary>
        /// The enum is hidden from the property grid; the display-name property above shows it
        /// instead. The same applies to the short and long properties.
        /// </summary>
        [Browsable( false )]
        public SeismicDesignCategory SDC => mSDC;

        [Category( "Seismic Design Category" )]
        [DisplayName( "SDC - Short Period" )]
        [Description( "The seismic design category of the structure, based on SDs." )]
        public string SDCShortDisplay => SDC_Short.GetNiceName();
        [Browsable( false )]
        public SeismicDesignCategory SDC_Short => mSDCShort;

        [Category( "Seismic Design Category" )]
        [DisplayName( "SDC - 1-second Period" )]
        [Description( "The seismic design category of the structure, based on SD1." )]
        public string SDCLongDisplay => SDC_Long.GetNiceName();
        [Browsable( false )]
        public SeismicDesignCategory SDC_Long => mSDCLong;
        #endregion
        #endregion

        // -------------------------------------------------- OVERVIEW -------------------------------------------------
        // Displays the property as the base class does, appending the Fv footnote (if any) to the Fv value.
        // ------------------------------------------------ END OVERVIEW -----------------------------------------------

        public override string DisplayValue( string propertyName, bool showUnit )
        {
            var baseData = base.DisplayValue( propertyName, showUnit );
            // The footnote is appended only to the Fv row and only when it has visible text. For
            // example, "1.5" with footnote "a" displays as "1.5 (a)".
            if ( ( propertyName == "Fv" ) && ( string.IsNullOrWhiteSpace( mFvFootnote ) == false ) )
                return baseData + " (" + mFvFootnote + ")";

            return baseData;
        }
        #region Fields
        private readonly double mFa;
        private readonly double mFv;
        private readonly double mSMS;
        private readonly double mSM1;
        private readonly double mSDS;
        private readonly double mSD1;
        private readonly string mRiskCategory;
        private readonly SeismicDesignCategory mSDC;
        private readonly SeismicDesignCategory mSDCShort;
        private readonly SeismicDesignCategory mSDCLong;
        #endregion
    }
    [DisplayName( "Distribution of Forces" )]
    public class DistributionOfForces : UIObject
    {
        public class ForceAtLevel : UIObject
        {
            public ForceAtLevel( int level, double w, double h, double whk, double cv, double f )
            {
                // Levels are zero-based internally but shown one-based, so level 0 is displayed as
                // "Level 1". Level keeps the zero-based value for sorting.
                mName = $"Level {level + 1}";
                mLevel = level;
                mW = w;
                mH = h;
                mWHk = whk;
                mCv = cv;
                mF = f;
            }

            #region Properties
            [Description( "The level within the structure." )]
            public string Name => mName;
            [Browsable( false )]
            public int Level => mLevel;
            [DisplayName( "wx" )]
            [Description( "The portion of the total effective seismic weight at each level." )]
            [Units( ETUnit.FORCE_UNIT )]
            public double W => mW;
            [DisplayName( "hx" )]
            [Description( "The height from the base to the indicated level." )]
            [Units( ETUnit.LENGTH_LARGE_UNIT )]
            public double H => mH;
            [DisplayName( "wx*hx^k" )]
            [Description( "The numerator of the Cvx factor at the indicated level." )]
            [Units( ETUnit.UNITLESS_UNIT )]
            public double WHk => mWHk;
            [DisplayName( "Cvx" )]
            [Description( "The vertical distribution factor, Cvx, at the indicated level." )]
            [Units( ETUnit.UNITLESS_UNIT )]
            public double Cv => mCv;
            [DisplayName( "Fx" )]
            [Description( "The laterial seismic force at the indicated level." )]
            [Units( ETUnit.FORCE_UNIT )]
            [Format( ETUnitFormat.NICE_UNIT, -1 )]
            public double F => mF;
            #endregion

            #region Fields
            private readonly string mName;
            private readonly int mLevel;
            private readonly double mW;
            private readonly double mH;
            private readonly double mWHk;
            private readonly double mCv;
            private readonly double mF;
            #endregion
        }
        /// <summary>
        /// The constructor does not check that each Cv equals its WHk divided by sum_whk, or that
        /// the F values add up to baseShear; these values are stored as given. For example, WHk 200
        /// with sum 800 gives Cv 0.25, and with V 100 gives F 25.
        /// </summary>
        public DistributionOfForces( double t, double k, double baseShear, double sum_whk, IReadOnlyList<ForceAtLevel> forces )
        {
            mT = t;
            mK = k;
            mBaseShear = baseShear;
            mSum_WHK = sum_whk;
            // Forces are stored as a lazy ordered query over the list passed in, sorted top level
            // first by Level. Each enumeration re-sorts, and later changes to that list would show
            // up here, so callers should hand over a list they no longer modify.
            mForces = forces.OrderByDescending( f => f.Level );
        }

        #region Properties

        /// <summary>
        /// The attribute is placed before the doc comment, so the summary may not attach to the
        /// property in generated docs.
        /// </summary>
        [Browsable( false )]
        /// <summary>
        /// The vertical force and distribution for each story
        /// </summary>
        public IOrderedEnumerable<ForceAtLevel> Forces => mForces;
        [DisplayName( "Period, T" )]
        [Description( "The approximate fundamental period of the structure." )]
        [Units( ETUnit.TIME_UNIT )]
        public double T => mT;
        [DisplayName( "k" )]
        [Description( "The distribution exponent based on the structure's period." )]
        [Units( ETUnit.UNITLESS_UNIT )]
        public double Kexponent => mK;
        [DisplayName( "Seismic Base Shear, V" )]
        [Description( "The total design seismic shear force at the base of the structure." )]
        [Units( ETUnit.FORCE_UNIT )]
        public double V => mBaseShear;
        [DisplayName( "Sum( wi*hi^k )" )]
        [Description( "The denominator of the Cvx factor." )]
        [Units( ETUnit.UNITLESS_UNIT )]
        public double SumWHk => mSum_WHK;

        #endregion

        #region Override Utilities

        // -------------------------------------------------- OVERVIEW -------------------------------------------------
        // This method is used to categorize the properties with their own header in the user interface. 
        // This can be overridden to group properties in whichever manner is desired.
        // ------------------------------------------------ END OVERVIEW -----------------------------------------------

        public override string Category( string propertyName ) => "Distribution of Forces";

        #endregion

        #region Public Methods/Properties
        /// <summary>
        /// Returns a table with the loads per floor
        /// </summary>
        /// <returns></returns>
        public DataTable GetForcesTable() => Utilities.GetDataTable( "Vertical Distribution of Forces", TableColumns, Forces.Select( SingleRow ) );
        #endregion

        #region Utilities Methods / Properties
        /// <summary>
        /// A new array is built on every access. SingleRow therefore reads it six times per row,
        /// and the cells reference distinct but equal column objects.
        /// </summary>
        private static IReadOnlyList<ITableColumn> TableColumns
        {
            get
            {
                return new TableColumn[]
                {
                    new TableColumn( "Name", null, true ),
                    new TableColumn( "wx", ETUnit.FORCE_UNIT, true ),
                    new TableColumn( "hx", ETUnit.LENGTH_LARGE_UNIT, true ),
                    new TableColumn( "wx*hx^k", ETUnit.UNITLESS_UNIT, true ),
                    new TableColumn( "Cv", ETUnit.UNITLESS_UNIT, true ),
                    new TableColumn( "Force", ETUnit.FORCE_UNIT, true ),
                };
            }
        }
        /// <summary>
        /// The cell order must match the column order in TableColumns, because the shared index
        /// pairs each value with the column at the same position.
        /// </summary>
        private static TableCell[] SingleRow( ForceAtLevel f )
        {
            int i = 0;
            return new TableCell[]
            {
                new TableCell( TableColumns[i++], f.Name ),
                new TableCell( TableColumns[i++], f.W ),
                new TableCell( TableColumns[i++], f.H ),
                new TableCell( TableColumns[i++], f.WHk ),
                new TableCell( TableColumns[i++], f.Cv ),
                new TableCell( TableColumns[i++], f.F )
            };
        }
        #endregion

        #region Fields
        private readonly IOrderedEnumerable<ForceAtLevel> mForces;
        private readonly double mT;
        private readonly double mK;
        private readonly double mBaseShear;
        private readonly double mSum_WHK;
        #endregion
    }
    [DisplayName( "Building Period" )]
    public class Period : UIObject
    {
        public Period( PeriodCalculation mode, double ta )
        {
            // The mode is turned into its display name once, at construction, so only that text is
            // kept.
            mMode = LoadUtilities.Name( mode );
            mTa = ta;
        }

        #region Properties

        [Category( "Building Period" )]
        [DisplayName( "Calculation Mode" )]
        [Description( "The method used to calculate the approximate fundamental period of the structure." )]
        public string Mode => mMode;
        [Category( "Building Period" )]
        [DisplayName( "Period, Ta" )]
        [Description( "The approximate fundamental period of the structure." )]
        [Units( ETUnit.TIME_UNIT )]
        public double Ta => mTa;
        #endregion

        #region Fields
        private readonly string mMode;
        private readonly double mTa;
        #endregion
    }
}
