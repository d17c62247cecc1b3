/*
 * Two property-grid editing objects for dynamic load cases, both derived from UIObject.
 * UITimeHistoryCase copies a TimeHistoryCase into private fields when it is built. The grid then
 * edits those fields through properties that raise change notifications, and CreateNewCase writes
 * the edited values into a fresh TimeHistoryCase. UIResponseCase wraps a ResponseCase in the same
 * way, and resolves spectrum and mode shape case names against Controller.Project.LoadManager.
 * Each class overrides base hooks such as Visible, EnumConverter and ShowDialog to decide which
 * rows appear, which drop-down text maps to which enum value, and what the button-style rows do.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data;
using IXRARIX.VisualAnalysis.Data.Loads;
using VA = IXRARIX.VisualAnalysis.Management.VA; using static IXRARIX.VisualAnalysis.Management.VA;

namespace IXRARIX.VisualAnalysis.Dialogs;

/// <summary>
/// Edits a time history case without touching the source object. Changes stay in this object's
/// fields until CreateNewCase copies them into a new TimeHistoryCase. Properties are grouped into
/// categories, and Visible hides the harmonic group or the user-data group depending on LoadSource.
/// </summary>
public class UITimeHistoryCase : UIObject
{
    private string mName;

    /// <summary>
    /// Chooses between the harmonic Ao*Sin(W*t) function and imported user data. It drives
    /// visibility, the read-only state of LoadType, and the value that the LoadSource setter forces
    /// into mLoadType.
    /// </summary>
    private TimeHistoryCase.ForcingFunctionSource mLoadSource;

    private TimeHistoryCase.ForcingFunctionType mLoadType;

    private double mAo;

    private double mOmega;

    /// <summary>
    /// The time and factor arrays are index-aligned: entry i of each X, Y or Z array belongs to
    /// mUserTimes[i]. Y and Z can be null while times and X are present, which happens after an
    /// applied-forces import.
    /// </summary>
    private double[] mUserTimes;

    private double[] mUserXFactors;

    private double[] mUserYFactors;

    private double[] mUserZFactors;

    private int mTimeSteps;

    private double mTimeStepSize;

    /// <summary>
    /// These defaults apply only until the constructor runs. The constructor overwrites both with
    /// the values of the wrapped case.
    /// </summary>
    private double mNewmarkGamma = 0.5;

    private double mNewmarkBeta = 0.25;

    private double mNewmarkDelta;

    private bool mIncludeInAnalysis;

    /// <summary>
    /// Mass case settings are held in a separate UIMassCase, built once in the constructor.
    /// CreateNewCase reads its Case and Direction back out.
    /// </summary>
    private readonly UIMassCase mMass;

    /// <summary>
    /// Maps display text to enum values for the LoadSource drop-down. The map is static, so every
    /// instance shares the same dictionary that EnumConverter returns.
    /// </summary>
    private static Dictionary<string, Enum> mForcingMap = new Dictionary<string, Enum> { 
    { "Harmonic Forcing Function", TimeHistoryCase.ForcingFunctionSource.Harmonic }, { "User Defined Data", TimeHistoryCase.ForcingFunctionSource.UserData }
};

    /// <summary>
    /// Display text for LoadType. Under a harmonic source only AppliedForces applies, because the
    /// LoadSource setter forces it.
    /// </summary>
    private static Dictionary<string, Enum> mTypeMap = new Dictionary<string, Enum>
{
    { "Applied Forces", TimeHistoryCase.ForcingFunctionType.AppliedForces },
    { "Support Accelerations", TimeHistoryCase.ForcingFunctionType.SupportAccelerations },
    { "Support Displacements", TimeHistoryCase.ForcingFunctionType.SupportDisplacements }
};

    [Category("Time History Case")]
    [DisplayName("Name")]
    [Description("Case Name")]
    public string Name
    {
        get
        {
            return mName;
        }
        set
        {
            // Leading spaces are removed before the length check. An input such as "   " trims to
            // an empty string and keeps the old name. The change notification is raised in either
            // case, so the grid redisplays the value that was kept.
            string text = value.TrimStart(' ');
            if (text.Length > 0)
            {
                mName = text;
            }
            OnPropertyChanged("Name");
        }
    }

    [Description("The source of the forcing function to use for this case.  For harmonic loading the applied forces will be scaled by this value.  To apply base accelerations or displacements you must choose a user defined data source.")]
    [Category("Time History Case")]
    [DisplayName("Forcing Function")]
    public TimeHistoryCase.ForcingFunctionSource LoadSource
    {
        get
        {
            return mLoadSource;
        }
        set
        {
            mLoadSource = value;
            // Harmonic loading only applies forces, so the type is reset to AppliedForces here.
            // IsPropertyReadOnly then locks LoadType, so the type cannot drift away from the
            // source. Only a LoadSource notification is raised, even though LoadType may also have
            // changed.
            if (mLoadSource == TimeHistoryCase.ForcingFunctionSource.Harmonic)
            {
                mLoadType = TimeHistoryCase.ForcingFunctionType.AppliedForces;
            }
            OnPropertyChanged("LoadSource");
        }
    }

    [DisplayName("Load Type")]
    [Category("Time History Case")]
    [Description("The type of loading that will be used for this case.  This entry is only valid for user defined data.")]
    public TimeHistoryCase.ForcingFunctionType LoadType
    {
        get
        {
            return mLoadType;
        }
        set
        {
            mLoadType = value;
            OnPropertyChanged("LoadType");
        }
    }

    /// <summary>
    /// The Units attribute marks a zero amplitude as out of range. The setter itself stores any
    /// value it is given.
    /// </summary>
    [DisplayName("Amplitude")]
    [Category("Harmonic Forcing Function")]
    [Description("The amplitude factor (Ao) for the function Ao*Sin(W*t)")]
    [Units(ETUnit.UNITLESS_UNIT, ETUnitRange.NOT_ZERO_VALUE)]
    public double HarmonicAmplitude
    {
        get
        {
            return mAo;
        }
        set
        {
            mAo = value;
            OnPropertyChanged("HarmonicAmplitude");
        }
    }

    [DisplayName("Frequency")]
    [Category("Harmonic Forcing Function")]
    [Description("The frequency  (W) for the function Ao*Sin(W*t).  Units are radians/second.")]
    [Units(ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
    public double HarmonicFrequency
    {
        get
        {
            return mOmega;
        }
        set
        {
            mOmega = value;
            OnPropertyChanged("HarmonicFrequency");
        }
    }

    /// <summary>
    /// Appears as a button-like row whose fixed text is the label. A click reaches ShowDialog with
    /// the property name "ImportData", and that method runs the import.
    /// </summary>
    [DisplayName("  ")]
    [Category("User Defined Data")]
    [Description("Select this to allow importing of forcing function data in a text file.")]
    [DialogControl]
    public string ImportData => "Import Forcing Function...";

    [DisplayName("Data Point Count")]
    [Description("Number of data points in the user data.")]
    [Category("User Defined Data")]
    public int UserPointCount
    {
        get
        {
            // A null time array counts as zero points, so the count never throws before any data
            // has been imported.
            if (mUserTimes != null)
            {
                return mUserTimes.Length;
            }
            return 0;
        }
    }

    [DisplayName("Times")]
    [Description("Information about the user defined load points.")]
    [Category("User Defined Data")]
    public string UserTimes
    {
        get
        {
            // Shows only the first and last values, not every point. For example, times 0, 0.01,
            // ..., 2.5 display as "0-->2.5", and a single point 0.5 displays as "0.5-->0.5". A
            // null or empty array displays as "None".
            if (mUserTimes != null && mUserTimes.Length != 0)
            {
                return mUserTimes[0].ToString() + "-->" + mUserTimes[mUserTimes.Length - 1].ToString();
            }
            return "None";
        }
    }

    [Category("User Defined Data")]
    [Description("Information about the user defined load points.")]
    [DisplayName("Factors-X")]
    public string UserXFactors
    {
        get
        {
            if (mUserXFactors != null && mUserXFactors.Length != 0)
            {
                return mUserXFactors[0].ToString() + "-->" + mUserXFactors[mUserXFactors.Length - 1].ToString();
            }
            return "None";
        }
    }

    [Category("User Defined Data")]
    [Description("Information about the user defined load points.")]
    [DisplayName("Factors-Y")]
    public string UserYFactors
    {
        get
        {
            if (mUserYFactors != null && mUserYFactors.Length != 0)
            {
                return mUserYFactors[0].ToString() + "-->" + mUserYFactors[mUserYFactors.Length - 1].ToString();
            }
            return "None";
        }
    }

    [DisplayName("Factors-Z")]
    [Description("Information about the user defined load points.")]
    [Category("User Defined Data")]
    public string UserZFactors
    {
        get
        {
            if (mUserZFactors != null && mUserZFactors.Length != 0)
            {
                return mUserZFactors[0].ToString() + "-->" + mUserZFactors[mUserZFactors.Length - 1].ToString();
            }
            return "None";
        }
    }

    /// <summary>
    /// Raw arrays hidden from the grid so callers can read the full series. The same array
    /// instances held in the fields are returned.
    /// </summary>
    [Browsable(false)]
    public double[] UserTimeData => mUserTimes;

    [Browsable(false)]
    public double[] UserXFactorData => mUserXFactors;

    [Browsable(false)]
    public double[] UserYFactorData => mUserYFactors;

    [Browsable(false)]
    public double[] UserZFactorData => mUserZFactors;

    [Category("Time History Case")]
    [DisplayName("Time Steps")]
    [Description("The number of time steps to use in the analysis.")]
    public int TimeSteps
    {
        get
        {
            return mTimeSteps;
        }
        set
        {
            // Zero or negative counts are ignored without any notification, so the grid shows the
            // previous count again. The import path in ShowDialog writes mTimeSteps directly and
            // skips this check.
            if (value > 0)
            {
                mTimeSteps = value;
                OnPropertyChanged("TimeSteps");
            }
        }
    }

    /// <summary>
    /// The Units attribute declares a positive range, but the setter stores whatever it receives.
    /// </summary>
    [DisplayName("Time Step Size")]
    [Category("Time History Case")]
    [Description("The time step size to be used in seconds.")]
    [Units(ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
    public double TimeStepSize
    {
        get
        {
            return mTimeStepSize;
        }
        set
        {
            mTimeStepSize = value;
            OnPropertyChanged("TimeStepSize");
        }
    }

    /// <summary>
    /// The Units attribute limits Gamma and Beta to the range 0.001 to 1.0. The defaults of 0.5 and
    /// 0.25 fall inside it.
    /// </summary>
    [DisplayName("Gamma")]
    [Category("Newmark Integration")]
    [Description("The Newmark integration Gamma value")]
    [Units(ETUnit.UNITLESS_UNIT, ETUnitRange.SPECIFIED_RANGE, 0.001, 1.0)]
    public double NewmarkGamma
    {
        get
        {
            return mNewmarkGamma;
        }
        set
        {
            mNewmarkGamma = value;
            OnPropertyChanged("NewmarkGamma");
        }
    }

    [DisplayName("Beta")]
    [Category("Newmark Integration")]
    [Description("The Newmark integration Beta value")]
    [Units(ETUnit.UNITLESS_UNIT, ETUnitRange.SPECIFIED_RANGE, 0.001, 1.0)]
    public double NewmarkBeta
    {
        get
        {
            return mNewmarkBeta;
        }
        set
        {
            mNewmarkBeta = value;
            OnPropertyChanged("NewmarkBeta");
        }
    }

    [Category("Newmark Integration")]
    [DisplayName("Delta")]
    [Units(ETUnit.UNITLESS_UNIT, ETUnitRange.NOT_NEGATIVE_VALUE)]
    [Description("The Newmark integration damping Delta value")]
    public double NewmarkDelta
    {
        get
        {
            return mNewmarkDelta;
        }
        set
        {
            mNewmarkDelta = value;
            OnPropertyChanged("NewmarkDelta");
        }
    }

    [DisplayName("Include in Analysis")]
    [Category("Time History Case")]
    [Description("Should this time history case be included in the analysis?")]
    public bool IncludeInAnalysis
    {
        get
        {
            return mIncludeInAnalysis;
        }
        set
        {
            // Notifies only on an actual change, so assigning the current value raises no event.
            if (value != mIncludeInAnalysis)
            {
                mIncludeInAnalysis = value;
                OnPropertyChanged("IncludeInAnalysis");
            }
        }
    }

    public UIMassCase Mass => mMass;

    /// <summary>
    /// Copies every scalar and array reference from the given case into this object. Unlike the
    /// setters, it applies no trimming or range checks, so values are shown exactly as stored.
    /// </summary>
    public UITimeHistoryCase(TimeHistoryCase timeHistoryCase)
    {
        mName = timeHistoryCase.Name;
        mLoadSource = timeHistoryCase.LoadSource;
        mLoadType = timeHistoryCase.LoadType;
        mAo = timeHistoryCase.HarmonicAmplitude;
        mOmega = timeHistoryCase.HarmonicFrequency;
        mUserXFactors = timeHistoryCase.UserXFactorData;
        mUserYFactors = timeHistoryCase.UserYFactorData;
        mUserZFactors = timeHistoryCase.UserZFactorData;
        mUserTimes = timeHistoryCase.UserTimeData;
        mTimeSteps = timeHistoryCase.TimeSteps;
        mTimeStepSize = timeHistoryCase.TimeStepSize;
        mNewmarkBeta = timeHistoryCase.NewmarkBeta;
        mNewmarkDelta = timeHistoryCase.NewmarkDelta;
        mNewmarkGamma = timeHistoryCase.NewmarkGamma;
        mIncludeInAnalysis = timeHistoryCase.IncludeInAnalysis;
        mMass = new UIMassCase(timeHistoryCase.MassCombination, timeHistoryCase.MassDirection);
    }

    /// <summary>
    /// Builds a new case from the current field values. The arrays are passed as they are held, so
    /// the new case and this object refer to the same array instances. Delta is read through its
    /// property, which returns the same field.
    /// </summary>
    public TimeHistoryCase CreateNewCase()
    {
        return new TimeHistoryCase
        {
            Name = mName,
            LoadSource = mLoadSource,
            LoadType = mLoadType,
            HarmonicAmplitude = mAo,
            HarmonicFrequency = mOmega,
            UserXFactorData = mUserXFactors,
            UserYFactorData = mUserYFactors,
            UserZFactorData = mUserZFactors,
            UserTimeData = mUserTimes,
            TimeSteps = mTimeSteps,
            TimeStepSize = mTimeStepSize,
            NewmarkBeta = mNewmarkBeta,
            NewmarkDelta = NewmarkDelta,
            NewmarkGamma = mNewmarkGamma,
            IncludeInAnalysis = mIncludeInAnalysis,
            MassCombination = Mass.Case,
            MassDirection = Mass.Direction
        };
    }

    public override bool Visible(string propertyName, string categoryName)
    {
        // Category rules run first. Harmonic rows are hidden for user data, and user-data rows are
        // hidden for harmonic loading. Any other category falls through to the property-name
        // checks below.
        switch (categoryName)
        {
            case "Harmonic Forcing Function":
                if (LoadSource == TimeHistoryCase.ForcingFunctionSource.UserData)
                {
                    return false;
                }
                break;
            case "User Defined Data":
                if (LoadSource == TimeHistoryCase.ForcingFunctionSource.Harmonic)
                {
                    return false;
                }
                break;
        }
        // Every property other than the Y and Z factor summaries is left to the base class. For
        // example, with a harmonic source, UserYFactors has already returned false in the category
        // check above.
        if (!(propertyName == "UserYFactors") && !(propertyName == "UserZFactors"))
        {
            return base.Visible(propertyName, categoryName);
        }
        // Y and Z factor summaries show only for support displacements or support accelerations;
        // for applied forces they are hidden, matching the import, which does not fill them.
        if (mLoadType != TimeHistoryCase.ForcingFunctionType.SupportDisplacements)
        {
            return mLoadType == TimeHistoryCase.ForcingFunctionType.SupportAccelerations;
        }
        return true;
    }

    public override bool IsPropertyReadOnly(string propertyName)
    {
        // LoadType is locked while the source is harmonic. This mirrors the LoadSource setter,
        // which has already forced AppliedForces.
        if (propertyName == "LoadType" && mLoadSource == TimeHistoryCase.ForcingFunctionSource.Harmonic)
        {
            return true;
        }
        return base.IsPropertyReadOnly(propertyName);
    }

    public override System.Collections.Generic.IReadOnlyDictionary<string, Enum> EnumConverter(string propertyName)
    {
        // Returns the display-text map for the two enum properties. All other properties are left
        // to the base conversion.
        if (propertyName == "LoadSource")
        {
            return mForcingMap;
        }
        if (propertyName == "LoadType")
        {
            return mTypeMap;
        }
        return base.EnumConverter(propertyName);
    }

    public override void ShowDialog(string propertyName)
    {
        if (propertyName == "ImportData")
        {
            // The import dialog is modal. Its result is read only when DialogResult is true, and a
            // cancelled or closed dialog leaves every field unchanged.
            ImportTimeHistoryDialog importTimeHistoryDialog = new ImportTimeHistoryDialog();
            importTimeHistoryDialog.ShowDialog();
            bool? dialogResult = importTimeHistoryDialog.DialogResult;
            if (dialogResult.GetValueOrDefault() && dialogResult.HasValue)
            {
                TimeHistoryImport.Result result = importTimeHistoryDialog.Result;
                // The import replaces the step count, step size and load type, and switches the
                // source to UserData. This makes the user-data rows visible and LoadType editable.
                mTimeSteps = result.TimeSteps;
                mTimeStepSize = result.TimeStep;
                mLoadType = result.Type;
                mLoadSource = TimeHistoryCase.ForcingFunctionSource.UserData;
                // Fresh arrays are allocated at the imported step count, so arrays shared with the
                // original case are not overwritten. For example, 3 steps of applied forces give a
                // 3-entry time array and a 3-entry X array, while Y and Z stay null.
                mUserXFactors = new double[mTimeSteps];
                mUserYFactors = null;
                mUserZFactors = null;
                // Y and Z columns are read only for support accelerations and support displacements;
                // for applied forces they stay null and display as "None".
                if (mLoadType == TimeHistoryCase.ForcingFunctionType.SupportAccelerations || mLoadType == TimeHistoryCase.ForcingFunctionType.SupportDisplacements)
                {
                    mUserYFactors = new double[mTimeSteps];
                    mUserZFactors = new double[mTimeSteps];
                }
                mUserTimes = new double[mTimeSteps];
                // Copies one row per step from result.Function. This assumes Function holds at
                // least TimeSteps entries.
                for (int i = 0; i < mTimeSteps; i++)
                {
                    mUserTimes[i] = result.Function[i].Time;
                    mUserXFactors[i] = result.Function[i].X;
                    if (mLoadType == TimeHistoryCase.ForcingFunctionType.SupportAccelerations || mLoadType == TimeHistoryCase.ForcingFunctionType.SupportDisplacements)
                    {
                        mUserYFactors[i] = result.Function[i].Y;
                        mUserZFactors[i] = result.Function[i].Z;
                    }
                }
                // One LoadSource notification stands in for all the fields changed above, none of
                // which raised its own event.
                OnPropertyChanged("LoadSource");
            }
        }
        // The base handler runs for every property name, after any import has finished.
        base.ShowDialog(propertyName);
    }
}

/// <summary>
/// Edits a response spectrum case. Spectrum and mode shape case are held as object references, but
/// they are edited by name. The names are matched against the project's LoadManager lists, and
/// names that do not match are ignored.
/// </summary>
public class UIResponseCase : UIObject
{
    private string mName;

    private ResponseSpectrum mSpectrum;

    private ModeShapeCase mModeShapeCase;

    private double mXScale;

    private double mYScale;

    private double mZScale;

    private ResponseAnalysisMethod mMethod;

    private double mDamping;

    private bool mIncludeInAnalysis;

    private bool mCreateSignedResults;

    /// <summary>
    /// Display text for the CombinationMethod drop-down. The map is static and shared by every
    /// instance.
    /// </summary>
    private static Dictionary<string, Enum> mMethodMap = new Dictionary<string, Enum>
{
    { "CQC Method", ResponseAnalysisMethod.CQC_Method },
    { "SRSS Method", ResponseAnalysisMethod.SRSS_Method }
};

    [DisplayName("Name")]
    [Category("Response Case")]
    [Description("Case Name")]
    public string Name
    {
        get
        {
            return mName;
        }
        set
        {
            // Follows the same rule as the time history name: an input that is blank after
            // trimming keeps the previous name, but the change notification is still raised.
            string text = value.TrimStart(' ');
            if (text.Length > 0)
            {
                mName = text;
            }
            OnPropertyChanged(nameof(Name));
        }
    }

    [Category("Response Case")]
    [Description("The response spectrum that will be used with this case.")]
    [DisplayName("Response Spectrum")]
    [StringComboBox]
    public string SpectrumName
    {
        get
        {
            return mSpectrum.Name;
        }
        set
        {
            // Only a name found in CurrentSpectra is accepted. If two spectra share a name, the
            // first match wins. An unknown name leaves mSpectrum unchanged and raises no
            // notification.
            if (Controller.Project.LoadManager.CurrentSpectra.Any((ResponseSpectrum c) => c.Name == value))
            {
                mSpectrum = Controller.Project.LoadManager.CurrentSpectra.First((ResponseSpectrum c) => c.Name == value);
                OnPropertyChanged("SpectrumName");
            }
        }
    }

    [Browsable(false)]
    public ResponseSpectrum Spectrum => mSpectrum;

    /// <summary>
    /// Button-like row. A click reaches ShowDialog with "AddSpectrum", which opens the spectrum
    /// generator.
    /// </summary>
    [DialogControl]
    [DisplayName("  ")]
    [Category("Response Case")]
    [Description("Add a response spectrum to be used by this response case.")]
    public string AddSpectrum => "Create New Spectrum...";

    [Units(ETUnit.UNITLESS_UNIT, ETUnitRange.ANY_VALUE)]
    [DisplayName("X Scale Factor")]
    [Category("Response Case")]
    [Description("The scale factor for the response spectrum value to be applied in the global X direction.")]
    public double XScale
    {
        get
        {
            return mXScale;
        }
        set
        {
            mXScale = value;
            OnPropertyChanged("XScale");
        }
    }

    [DisplayName("Y Scale Factor")]
    [Category("Response Case")]
    [Description("The scale factor for the response spectrum value to be applied in the global Y direction.")]
    [Units(ETUnit.UNITLESS_UNIT, ETUnitRange.ANY_VALUE)]
    public double YScale
    {
        get
        {
            return mYScale;
        }
        set
        {
            mYScale = value;
            OnPropertyChanged("YScale");
        }
    }

    [Units(ETUnit.UNITLESS_UNIT, ETUnitRange.ANY_VALUE)]
    [DisplayName("Z Scale Factor")]
    [Category("Response Case")]
    [Description("The scale factor for the response spectrum value to be applied in the global Z direction.")]
    public double ZScale
    {
        get
        {
            return mZScale;
        }
        set
        {
            mZScale = value;
            OnPropertyChanged("ZScale");
        }
    }

    [DisplayName("Combination Method")]
    [Description("The combination method to use for these cases.")]
    [Category("Response Case")]
    public ResponseAnalysisMethod CombinationMethod
    {
        get
        {
            return mMethod;
        }
        set
        {
            mMethod = value;
            OnPropertyChanged("CombinationMethod");
        }
    }

    /// <summary>
    /// Damping is entered as a fraction: 5% is 0.05. Visible shows this row only while the CQC
    /// method is selected.
    /// </summary>
    [Units(ETUnit.UNITLESS_UNIT, ETUnitRange.SPECIFIED_RANGE, 0.0, 1.0)]
    [Description("The percent damping to be used in the CQC method, entered as a decimal.\r\n(e.g. 5% damping = 0.05)")]
    [DisplayName("Damping")]
    [Category("Response Case")]
    public double Damping
    {
        get
        {
            return mDamping;
        }
        set
        {
            mDamping = value;
            OnPropertyChanged("Damping");
        }
    }

    [Category("Mode Shape Case")]
    [StringComboBox]
    [DisplayName("Mode Shape Case")]
    [Description("The Mode Shape Case this Response is built on")]
    public string ModeShapeCaseName
    {
        get
        {
            return mModeShapeCase.Name;
        }
        set
        {
            // The first mode shape case whose name matches is used. No match leaves the current
            // case in place. This setter raises no change notification.
            ModeShapeCase modeShapeCase = Controller.Project.LoadManager.ModeShapeCases.FirstOrDefault((ModeShapeCase c) => c.Name == value);
            if (modeShapeCase != null)
            {
                mModeShapeCase = modeShapeCase;
            }
        }
    }

    [Browsable(false)]
    public ModeShapeCase ModeShapeCase => mModeShapeCase;

    /// <summary>
    /// Read-only rows derived from the selected mode shape case. They change whenever
    /// ModeShapeCaseName selects another case.
    /// </summary>
    [Description("The number of mode shapes to use in the resposne combination.")]
    [Category("Mode Shape Case")]
    [DisplayName("Mode Shape Count")]
    public int ModeShapes => mModeShapeCase.Modes;

    /// <summary>
    /// A null mass combination is shown as "None" instead of an empty row.
    /// </summary>
    [Description("The load combination that will be used for additional mass.")]
    [DisplayName("Mass Case")]
    [Category("Mode Shape Case")]
    public string MassCaseName => mModeShapeCase.MassCombination ?? "None";

    [Category("Mode Shape Case")]
    [Description("The gravity direction for the mass case.  Only loading in this direction will be treated as mass.")]
    [DisplayName("Mass Direction")]
    public string MassDirection => mModeShapeCase.MassLoadDirection.ToString();

    [Category("Response Case")]
    [Description("Should the signs of the dominate mode shape results be used for the signs of the modal results?")]
    [DisplayName("Create Signed Results?")]
    public bool CreateSignedResults
    {
        get
        {
            return mCreateSignedResults;
        }
        set
        {
            if (value != mCreateSignedResults)
            {
                mCreateSignedResults = value;
                OnPropertyChanged("CreateSignedResults");
            }
        }
    }

    [Description("Should this response case be included in the analysis?")]
    [Category("Response Case")]
    [DisplayName("Include in Analysis?")]
    public bool IncludeInAnalysis
    {
        get
        {
            return mIncludeInAnalysis;
        }
        set
        {
            if (value != mIncludeInAnalysis)
            {
                mIncludeInAnalysis = value;
                OnPropertyChanged("IncludeInAnalysis");
            }
        }
    }

    /// <summary>
    /// Copies the wrapped response case's values. The spectrum and mode shape case are kept as
    /// references, not copied.
    /// </summary>
    public UIResponseCase(ResponseCase responseCase)
    {
        mModeShapeCase = responseCase.ModeShapeCase;
        mName = responseCase.Name;
        mSpectrum = responseCase.Spectrum;
        mXScale = responseCase.XScale;
        mYScale = responseCase.YScale;
        mZScale = responseCase.ZScale;
        mMethod = responseCase.ResponseMethod;
        mDamping = responseCase.CQCPercentDamping;
        mIncludeInAnalysis = responseCase.IncludeInAnalysis;
        mCreateSignedResults = responseCase.CreateSignedResults;
    }

    public override bool Visible(string propertyName, string categoryName)
    {
        // Visibility here depends only on the property name. The Z scale shows only when the
        // project criteria allow nodal displacement in global Z. Damping shows only for CQC. Every
        // other row is always visible.
        switch (propertyName)
        {
            case "ZScale":
                return Controller.Project.Criteria.CanNodesDisplace(GlobalDOF.DZ);
            case "Damping":
                return mMethod == ResponseAnalysisMethod.CQC_Method;
            default:
                return true;
        }
    }

    public override System.Collections.Generic.IReadOnlyList<string> StringDropDownOptions(string propertyName)
    {
        // Spectrum options are rebuilt from CurrentSpectra on every call, so a spectrum added
        // through AddSpectrum appears in the list on the next request.
        if (propertyName == "SpectrumName")
        {
            System.Collections.Generic.List<string> list = new System.Collections.Generic.List<string>();
            foreach (ResponseSpectrum item in Controller.Project.LoadManager.CurrentSpectra)
            {
                list.Add(item.Name);
            }
            return list;
        }
        if (propertyName == "ModeShapeCaseName")
        {
            return Controller.Project.LoadManager.ModeShapeCases.Select((ModeShapeCase c) => c.Name).ToList();
        }
        // Properties without a name list get an empty list.
        return new System.Collections.Generic.List<string>();
    }

    public override System.Collections.Generic.IReadOnlyDictionary<string, Enum> EnumConverter(string propertyName)
    {
        if (propertyName == "CombinationMethod")
        {
            return mMethodMap;
        }
        return base.EnumConverter(propertyName);
    }

    public override void ShowDialog(string propertyName)
    {
        if (propertyName == "AddSpectrum")
        {
            // The generator is opened with a null argument. Its new spectrum is selected only when
            // the dialog returns true and reports a LastSpectrum.
            SpectrumGeneratorDialog spectrumGeneratorDialog = new SpectrumGeneratorDialog(null);
            if (spectrumGeneratorDialog.ShowDialog().Value && spectrumGeneratorDialog.LastSpectrum != null)
            {
                // Assigning through the SpectrumName setter means the new spectrum is selected
                // only if its name is found in CurrentSpectra. Otherwise the current spectrum
                // stays.
                SpectrumName = spectrumGeneratorDialog.LastSpectrum.Name;
            }
        }
        // The base handler is called for every property name, whether or not a spectrum was
        // created.
        base.ShowDialog(propertyName);
    }
}
