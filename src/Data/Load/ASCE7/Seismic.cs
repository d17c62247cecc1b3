using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data.Load.Building_Codes.ASCE7;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility.Reporting;

namespace IXRARIX.Data.Load.ASCE7
{
    #region Responses

    /// <summary>
    /// All the calculations that are actually output by the seismic calculator. There are just a couple of dependencies
    /// that can be wired up together externally.
    /// </summary>
    [DisplayName("Seismic Response Coefficient")]
    public class ResponseCoefficient : UIObject
    {
        private readonly double _sds;
        private readonly double _sd1;
        private readonly bool _useReducedSDS;
        private readonly double _t;
        private readonly double _tl;
        private readonly double _ie;
        private readonly double _r;
        private readonly double _cs;
        private readonly CodeValue _csCalc;
        private readonly CodeValue _csMax;
        private readonly CodeValue _csMin;

        #region Constructors

        /// <summary>
        /// This object only stores values that were already worked out elsewhere, including the
        /// final Cs. Nothing here checks that cs lies between csMin and csMax, or that it agrees
        /// with csCalc.
        /// </summary>
        public ResponseCoefficient(double sds, double sd1, bool useReducedSDS, double t, double tl,
            double ie, double r, CodeValue csCalc, CodeValue csMax, CodeValue csMin, double cs)
        {
            _sds = sds;
            _sd1 = sd1;
            _useReducedSDS = useReducedSDS;
            _t = t;
            _tl = tl;
            _ie = ie;
            _r = r;
            _csCalc = csCalc;
            _csMax = csMax;
            _csMin = csMin;
            _cs = cs;
        }
        #endregion

        #region Public Properties

        /// <summary>The design spectral response acceleration at short periods, 5% damped.</summary>
        [Units(ETUnit.UNITLESS_UNIT)]
        [Description("The design spectral response acceleration at short periods, 5% damped.")]
        [Category("Spectral Response Accelerations")]
        [DisplayName("SDs, g")] public double SDS => _sds;

        /// <summary>The design spectral response acceleration at a 1-second period, 5% damped.</summary>
        [Units(ETUnit.UNITLESS_UNIT)]
        [Description("The design spectral response acceleration at a 1-second period, 5% damped.")]
        [Category("Spectral Response Accelerations")]
        [DisplayName("SD1, g")] public double SD1 => _sd1;

        /// <summary>Whether the reduced <see cref="SDS"/> was used to calculate the response coefficient per section 12.8.1.3.</summary>
        [DisplayName("Reduced SDs per 12.8.1.3")]
        [Category("Spectral Response Accelerations")]
        [BooleanText("Yes", "No")]
        [Description("Per Section 12.8.1.3, was a reduced value of SDs used for determining Cs")]
        public bool UseReducedSDS => _useReducedSDS;

        /// <summary>The fundamental period of the structure.</summary>
        [Units(ETUnit.TIME_UNIT)]
        [DisplayName("Fundamental Period, T")]
        [Description("The fundamental period of the structure.")]
        [Category("Period")]
        public double T => _t;

        /// <summary>The mapped long-period transition period.</summary>
        [DisplayName("Long-Period Transition, TL")]
        [Description("The mapped long-period transition period.")]
        [Category("Period")]
        [Units(ETUnit.TIME_UNIT)]
        public double TL => _tl;

        /// <summary>The seismic importance factor of the structure.</summary>
        [Category("Seismic Response Coefficient")]
        [Units(ETUnit.UNITLESS_UNIT)]
        [DisplayName("Importance Factor, Ie")]
        [Description("The seismic importance factor of the structure.")]
        public double Ie => _ie;

        /// <summary>The response modification coefficient for the seismic force resisting system.</summary>
        [Category("Seismic Response Coefficient")]
        [Units(ETUnit.UNITLESS_UNIT)]
        [DisplayName("Response Modification Factor, R")]
        [Description("The response modification coefficient for the seismic force resisting system.")]
        public double R => _r;

        /// <summary>The calculated seismic response coefficient.</summary>
        [DisplayName("Cs, Calculated")]
        [Category("Seismic Response Coefficient")]
        [Description("The calculated seismic response coefficient.")]
        public string CsCalcDisplay => this.CsCalc.Display;

        /// <summary>The upper limit of the seismic response coefficient.</summary>
        [Description("The upper limit of the seismic response coefficient.")]
        [Category("Seismic Response Coefficient")]
        [DisplayName("Cs, Max")]
        public string CsMaxDisplay => this.CsMax.Display;

        /// <summary>The lower limit of the seismic response coefficient.</summary>
        [Description("The lower limit of the seismic response coefficient.")]
        [Category("Seismic Response Coefficient")]
        [DisplayName("Cs, Min")]
        public string CsMinDisplay => this.CsMin.Display;

        /// <summary>The design seismic response coefficient.</summary>
        [DisplayName("Cs, Design")]
        [Description("The design seismic response coefficient.")]
        [Units(ETUnit.UNITLESS_UNIT)]
        [Category("Seismic Response Coefficient")]
        public double CsDesign => _cs;

        /// <summary>
        /// The CodeValue objects are hidden from the property grid. They are shown through the
        /// string Display properties instead.
        /// </summary>
        [Browsable(false)]
        public CodeValue CsCalc => _csCalc;

        [Browsable(false)]
        public CodeValue CsMax => _csMax;

        [Browsable(false)]
        public CodeValue CsMin => _csMin;

        #endregion
    }

    /// <summary>
    /// An acceleration spectrum per ASCE 7-05.
    /// </summary>
    [DisplayName("Response Spectrum")]
    public class Spectrum : UIObject
    {
        private readonly double _sds;
        private readonly double _sd1;
        private readonly double _t0;
        private readonly double _ts;
        private readonly double _tl;

        public override string Category(string propertyName)
        {
            return "Response Spectrum";
        }

        #region Properties

        /// <summary>The design short period spectral acceleration.</summary>
        [Units(ETUnit.UNITLESS_UNIT)]
        [DisplayName("SDs, g")]
        [Description("The design spectral response acceleration at short periods, 5% damped.")]
        public double SDS => _sds;

        /// <summary>The design 1 second spectral acceleration.</summary>
        [DisplayName("SD1, g")]
        [Units(ETUnit.UNITLESS_UNIT)]
        [Description("The design spectral response acceleration at a 1-second period, 5% damped.")]
        public double SD1 => _sd1;

        /// <summary>The inflection period of the first portion of the spectrum.</summary>
        [DisplayName("Period, T0")]
        [Units(ETUnit.TIME_UNIT)]
        [Description("0.2 * SDs / SD1")]
        public double T0 => _t0;

        /// <summary>The second inflection period of the spectrum.</summary>
        [DisplayName("Period, Ts")]
        [Units(ETUnit.TIME_UNIT)]
        [Description("SDs / SD1")]
        public double Ts => _ts;

        [Description("The mapped long-period transition period.")]
        [DisplayName("Period, TL")]
        [Units(ETUnit.TIME_UNIT)]
        public double TL => _tl;

        #endregion

        #region Public Methods

        /// <summary>
        /// Generates a piecewise linear representation of the spectrum, as (period, acceleration) pairs, suitable
        /// for plotting.
        /// </summary>
        public void GetPoints(out double[] period, out double[] acceleration)
        {
            // Periods 0, T0 and Ts mark the corners of the plateau, then 101 evenly spaced points
            // run from Ts to TL, so Ts shows up twice. With Ts = 0.5 and TL = 8 the step is 0.075.
            // If TL equals Ts the step is zero, which the constructor assertion is there to rule
            // out.
            period = MoreLinq
                .Enumerate(new[] {0d, this.T0, this.Ts})
                .Concat(MoreLinq.InclusiveRange_Step(this.Ts, this.TL, (this.TL - this.Ts) / 100.0))
                .ToArray();
            // Each acceleration is taken at the period in the same slot, so the two arrays always
            // have the same length and can be plotted as pairs.
            acceleration = period.Select(InverseFunction).ToArray();
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Gives the spectral acceleration at period t in three pieces. Below T0 it rises in a
        /// straight line from 0.4 SDS at t = 0 up to SDS at T0. From T0 to Ts it stays flat at SDS.
        /// Past Ts it falls off as SD1 / t.
        /// </summary>
        private double InverseFunction(double t)
        {
            // Dividing by T0 here is why T0 has to be positive. For example, with SDS = 1.0 and t
            // = T0 / 2 the result is 1.0 * (0.4 + 0.3) = 0.7.
            if (t < this.T0)
                return (this.SDS * (0.4 + (0.6 * t / this.T0)));
            if (t <= this.Ts)
                return this.SDS;
            // This branch only ever sees t greater than Ts, and Ts is greater than T0, which is
            // positive, so the division cannot be by zero. For example, SD1 = 0.6 at t = 1.2 gives
            // 0.5.
            return (this.SD1 / t);
        }
        #endregion

        #region Constructors

        /// <summary>
        /// T0, Ts and TL are stored as given and are not recomputed from SDS and SD1. The caller
        /// has to pass them in increasing order for both GetPoints and the piecewise curve to hold.
        /// </summary>
        public Spectrum(double sds, double sd1, double t0, double ts, double tl)
        {
            // These checks go through Debugging.AssertCondition. How they behave outside debug
            // builds is not shown here, so do not count on them to reject bad input.
            Debugging.AssertCondition(t0 > 0, "t0 must be positive.");
            Debugging.AssertCondition(ts > t0, "ts must be greater than t0.");
            Debugging.AssertCondition(tl > ts, "tl must be greater than ts.");
            _sds = sds;
            _sd1 = sd1;
            _t0 = t0;
            _ts = ts;
            _tl = tl;
        }
        #endregion
    }

    /// <summary>
    /// A structure representing all the calculations required by Chapter 12 of ASCE 7-05.
    /// </summary>
    [DisplayName("ASCE 7: Seismic Calculations")]
    public class SeismicCalculation : UIObject
    {
        private readonly string _error;
        private readonly DesignCategory _sdc;
        private readonly ResponseCoefficient _cs;
        private readonly BaseShear _v;
        private readonly DistributionOfForces _fx;
        private readonly Period _t;
        private readonly Spectrum _spectrum;

        #region Properties

        /// <summary>The error that prevented the calculation, or null.</summary>
        [Browsable(false)]
        public string Error => _error;

        /// <summary>Whether the calculation has an error.</summary>
        [Browsable(false)]
        public bool HasError => this.Error != null;

        /// <summary>The Seismic Design Category.</summary>
        public DesignCategory SDC => _sdc;

        /// <summary>The seismic response coefficient calculation.</summary>
        public ResponseCoefficient Cs => _cs;

        /// <summary>The base-shear calculation.</summary>
        public BaseShear V => _v;

        /// <summary>The distribution of forces calculation, that is a per-floor representation of the base shear.</summary>
        public DistributionOfForces Fx => _fx;

        /// <summary>The period calculation.</summary>
        public Period T => _t;

        /// <summary>The ASCE 7 Response Spectrum.</summary>
        public Spectrum Spectrum => _spectrum;

        #endregion

        #region Public Methods

        public DataTable GetReportTable()
        {
            // The report sections follow the order the entries go into the dictionary built by
            // Results. A calculation built with the error constructor holds only nulls, so it must
            // not reach this path.
            return Utilities.ThreeColumnDataTable("Seismic Results", this.Results().Values.Select(i => i.BuildReport()));
        }

        /// <summary>
        /// This is keyed by the type of each section, so each part of the calculation can appear
        /// only once.
        /// </summary>
        private IReadOnlyDictionary<Type, UIObject> Results()
        {
            return new Dictionary<Type, UIObject>
            {
                {typeof (DesignCategory), this.SDC},
                {typeof (ResponseCoefficient), this.Cs},
                {typeof (BaseShear), this.V},
                {typeof (DistributionOfForces), this.Fx},
                {typeof (Period), this.T},
                {typeof (Spectrum), this.Spectrum},
            };
        }
        #endregion

        #region Constructors

        public SeismicCalculation(DesignCategory sdc, ResponseCoefficient responseCoefficient, BaseShear baseShear,
            DistributionOfForces fx, Period t, Spectrum spectrum)
        {
            _sdc = sdc;
            _cs = responseCoefficient;
            _v = baseShear;
            _fx = fx;
            _t = t;
            _spectrum = spectrum;
            _error = null;
        }

        /// <summary>
        /// Every part of the result is left null and only Error is set, so HasError is true.
        /// Callers should check HasError before they touch SDC, Cs, V, Fx, T or Spectrum.
        /// </summary>
        public SeismicCalculation(string error)
            : this(null, null, null, null, null, null)
        {
            Debugging.AssertString(error, "should not use error constructor without an error");
            _error = error;
        }
        #endregion

    }
    #endregion

}
