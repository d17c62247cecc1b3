using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using IXRARIX.Core.Utility;

namespace IXRARIX.Core.Units
{
    /// <summary>
    /// The unit system. Values are held in internal units: kips, inches, seconds, radians and
    /// degrees Fahrenheit, so stresses and pressures are in ksi and masses in kip-s^2/in. Each unit
    /// style gives every <see cref="ETUnit"/> the unit it is shown and typed in; a factor turns an
    /// internal value into that unit (12 in shows as 1 ft, so the foot factor is 1/12).
    /// </summary>
    public static class Unit
    {
        private const string mUSCustomary = "US Customary";
        private const string mMetric = "Metric";

        private const double mMM = 25.4;
        private const double mM = 0.0254;
        private const double mKN = 4.4482216152605;
        private const double mMPa = 6.894757293168361;

        /// <summary>
        /// For each kind: the unit names it knows, each with its factor, the US Customary name
        /// first. Temperatures are differences (loads), so Celsius is a plain factor of 5/9.
        /// </summary>
        private static readonly Dictionary<ETUnit, (string Name, double Factor)[]> mOptions = new Dictionary<ETUnit, (string, double)[]>
        {
            { ETUnit.UNITLESS_UNIT, new[] { ("", 1.0) } },
            { ETUnit.LENGTH_LARGE_UNIT, new[] { ("ft", 1 / 12.0), ("in", 1.0), ("m", mM), ("cm", 2.54), ("mm", mMM) } },
            { ETUnit.LENGTH_SMALL_UNIT, new[] { ("in", 1.0), ("ft", 1 / 12.0), ("mm", mMM), ("cm", 2.54), ("m", mM) } },
            { ETUnit.AREA_LARGE_UNIT, new[] { ("ft^2", 1 / 144.0), ("in^2", 1.0), ("m^2", mM * mM) } },
            { ETUnit.AREA_SMALL_UNIT, new[] { ("in^2", 1.0), ("mm^2", mMM * mMM), ("cm^2", 2.54 * 2.54) } },
            { ETUnit.VOLUME_UNIT, new[] { ("ft^3", 1 / 1728.0), ("in^3", 1.0), ("m^3", mM * mM * mM) } },
            { ETUnit.SECTION_MODULUS_UNIT, new[] { ("in^3", 1.0), ("mm^3", mMM * mMM * mMM), ("cm^3", 2.54 * 2.54 * 2.54) } },
            { ETUnit.INERTIA_UNIT, new[] { ("in^4", 1.0), ("mm^4", mMM * mMM * mMM * mMM), ("cm^4", 2.54 * 2.54 * 2.54 * 2.54) } },
            { ETUnit.FORCE_UNIT, new[] { ("kips", 1.0), ("lbs", 1000.0), ("kN", mKN), ("N", mKN * 1000) } },
            { ETUnit.MOMENT_UNIT, new[] { ("k-ft", 1 / 12.0), ("k-in", 1.0), ("kN-m", mKN * mM), ("N-m", mKN * 1000 * mM) } },
            { ETUnit.LINEAR_FORCE_UNIT, new[] { ("k/ft", 12.0), ("k/in", 1.0), ("lbs/ft", 12000.0), ("kN/m", mKN / mM) } },
            { ETUnit.LINEAR_MOMENT_UNIT, new[] { ("k-ft/ft", 1.0), ("kN-m/m", mKN) } },
            { ETUnit.FORCE_PER_LENGTH_UNIT, new[] { ("k/in", 1.0), ("k/ft", 12.0), ("kN/mm", mKN / mMM), ("kN/m", mKN / mM) } },
            { ETUnit.TORQUE_PER_ANGLE_UNIT, new[] { ("k-ft/rad", 1 / 12.0), ("k-in/rad", 1.0), ("kN-m/rad", mKN * mM) } },
            { ETUnit.ROTATIONAL_STIFFNESS_UNIT, new[] { ("k-ft/rad", 1 / 12.0), ("k-in/rad", 1.0), ("kN-m/rad", mKN * mM) } },
            { ETUnit.STRESS_UNIT, new[] { ("ksi", 1.0), ("psi", 1000.0), ("MPa", mMPa), ("kPa", mMPa * 1000) } },
            { ETUnit.PRESSURE_UNIT, new[] { ("psf", 144000.0), ("ksf", 144.0), ("psi", 1000.0), ("kPa", mMPa * 1000), ("Pa", mMPa * 1e6) } },
            { ETUnit.DENSITY_UNIT, new[] { ("pcf", 1728000.0), ("kcf", 1728.0), ("kN/m^3", mKN / (mM * mM * mM)) } },
            { ETUnit.MASS_UNIT, new[] { ("k-s^2/in", 1.0), ("kg", mKN * 1000 / mM) } },
            { ETUnit.TIME_UNIT, new[] { ("sec", 1.0) } },
            { ETUnit.ANGLE_UNIT, new[] { ("deg", 180 / Math.PI), ("rad", 1.0) } },
            { ETUnit.TEMPERATURE_UNIT, new[] { ("°F", 1.0), ("°C", 5 / 9.0) } },
            { ETUnit.TEMPERATURE_GRADIENT_UNIT, new[] { ("°F/in", 1.0), ("°C/mm", 5 / 9.0 / mMM) } },
            { ETUnit.THERMAL_COEFFICIENT_UNIT, new[] { ("/°F", 1.0), ("/°C", 9 / 5.0) } },
            { ETUnit.VELOCITY_UNIT, new[] { ("in/s", 1.0), ("ft/s", 1 / 12.0), ("mm/s", mMM), ("m/s", mM) } },
            { ETUnit.ACCELERATION_UNIT, new[] { ("in/s^2", 1.0), ("ft/s^2", 1 / 12.0), ("mm/s^2", mMM), ("m/s^2", mM) } },
        };

        /// <summary>
        /// Metric names; a kind not listed keeps its US Customary unit.
        /// </summary>
        private static readonly Dictionary<ETUnit, string> mMetricNames = new Dictionary<ETUnit, string>
        {
            { ETUnit.LENGTH_LARGE_UNIT, "m" }, { ETUnit.LENGTH_SMALL_UNIT, "mm" }, { ETUnit.AREA_LARGE_UNIT, "m^2" },
            { ETUnit.AREA_SMALL_UNIT, "mm^2" }, { ETUnit.VOLUME_UNIT, "m^3" }, { ETUnit.SECTION_MODULUS_UNIT, "mm^3" },
            { ETUnit.INERTIA_UNIT, "mm^4" }, { ETUnit.FORCE_UNIT, "kN" }, { ETUnit.MOMENT_UNIT, "kN-m" },
            { ETUnit.LINEAR_FORCE_UNIT, "kN/m" }, { ETUnit.LINEAR_MOMENT_UNIT, "kN-m/m" }, { ETUnit.FORCE_PER_LENGTH_UNIT, "kN/mm" },
            { ETUnit.TORQUE_PER_ANGLE_UNIT, "kN-m/rad" }, { ETUnit.ROTATIONAL_STIFFNESS_UNIT, "kN-m/rad" }, { ETUnit.STRESS_UNIT, "MPa" },
            { ETUnit.PRESSURE_UNIT, "kPa" }, { ETUnit.DENSITY_UNIT, "kN/m^3" }, { ETUnit.MASS_UNIT, "kg" },
            { ETUnit.TEMPERATURE_UNIT, "°C" }, { ETUnit.TEMPERATURE_GRADIENT_UNIT, "°C/mm" }, { ETUnit.THERMAL_COEFFICIENT_UNIT, "/°C" },
            { ETUnit.VELOCITY_UNIT, "mm/s" }, { ETUnit.ACCELERATION_UNIT, "mm/s^2" },
        };

        private static string mUnitStyle = mUSCustomary;
        private static int mDisplayDecimalPlaces = 3;

        /// <summary>
        /// The start-up loader of the unit system (the name is the one the start-up list uses).
        /// The unit tables are built when the class is first used; this makes sure they are,
        /// starts in the US Customary style, and reports each kind of unit that has no unit to
        /// show it in and each metric unit name its kind does not know.
        /// </summary>
        public static IReadOnlyList<BaseDataError> InitializeUnitsStystem()
        {
            var errors = new List<BaseDataError>();
            foreach (ETUnit unit in Enum.GetValues(typeof(ETUnit)))
            {
                if (!mOptions.TryGetValue(unit, out var options) || options.Length == 0)
                    errors.Add(new BaseDataError($"The unit system has no unit for {unit}."));
            }
            foreach (var metric in mMetricNames)
            {
                if (mOptions.ContainsKey(metric.Key) && Find(metric.Key, metric.Value) == null)
                    errors.Add(new BaseDataError($"The metric unit \"{metric.Value}\" is not a unit of {metric.Key}."));
            }
            mUnitStyle = mUSCustomary;
            return errors;
        }

        /// <summary>
        /// The names a unit style can be set to.
        /// </summary>
        public static IEnumerable<string> UnitStyleNames => new[] { mUSCustomary, mMetric };

        /// <summary>
        /// The current unit style; setting a name that is not in <see cref="UnitStyleNames"/> throws.
        /// </summary>
        public static string UnitStyle
        {
            get { return mUnitStyle; }
            set
            {
                if (!UnitStyleNames.Contains(value))
                    throw new IXRARIXException("Unknown unit style: " + value);
                mUnitStyle = value;
            }
        }

        /// <summary>
        /// The decimals a value is shown with when the caller passes -1.
        /// </summary>
        public static int DisplayDecimalPlaces
        {
            get { return mDisplayDecimalPlaces; }
            set { mDisplayDecimalPlaces = Math.Max(0, value); }
        }

        /// <summary>
        /// The name of the unit the current style shows this kind in, e.g. "ft" or "m".
        /// </summary>
        public static string showUnit(ETUnit unit) => Current(unit).Name;

        /// <summary>
        /// The factor that turns an internal value into the current style's unit.
        /// </summary>
        public static double unitFactor(ETUnit unit) => Current(unit).Factor;

        /// <summary>
        /// The factor that turns an internal value into the named unit of this kind, e.g. 1/12 for
        /// "ft" as a length. The name is matched ignoring case; an unknown name throws.
        /// </summary>
        public static double unitFactor(ETUnit unit, string unitName)
        {
            var option = Find(unit, unitName);
            if (option == null)
                throw new IXRARIXException("Unknown unit '" + unitName + "' for " + unit);
            return option.Value.Factor;
        }

        /// <summary>
        /// An internal value in the current style's unit, e.g. 30 (in) as a large length is 2.5
        /// (ft) in US Customary.
        /// </summary>
        public static double ConvertToCurrent(double value, ETUnit unit) => value * unitFactor(unit);

        /// <summary>
        /// A value in the current style's unit turned into internal units, e.g. 2.5 (ft) as a
        /// large length is 30 (in) in US Customary.
        /// </summary>
        public static double ToInternal(ETUnit unit, double value) => value / unitFactor(unit);

        /// <summary>
        /// Every unit name this kind can be shown or typed in.
        /// </summary>
        public static IEnumerable<string> unitOptionNames(ETUnit unit) => mOptions[unit].Select(o => o.Name);

        /// <summary>
        /// Shows an internal value in the current style, e.g. 30 (in) as a large length shows as
        /// "2.5 ft". A negative decimals uses <see cref="DisplayDecimalPlaces"/>.
        /// </summary>
        public static string show(ETUnit unit, double value, ETUnitFormat format = ETUnitFormat.NICE_UNIT, int decimals = -1, ETShowUnit showUnit = ETShowUnit.SHOW_UNIT)
        {
            string text = Nice(value * unitFactor(unit), decimals < 0 ? DisplayDecimalPlaces : decimals);
            string name = Unit.showUnit(unit);
            return showUnit == ETShowUnit.SHOW_UNIT && name.Length > 0 ? text + " " + name : text;
        }

        public static string show(ETUnit unit, double value, ETUnitFormat format, ETShowUnit showUnit) => show(unit, value, format, -1, showUnit);

        public static string ShowWithUnit(this double value, ETUnit unit) => show(unit, value, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT);

        /// <summary>
        /// Shows an area per length (internal in^2/in, e.g. a slab's reinforcement per unit width)
        /// as the small area per large length of the current style, e.g. 0.02 in^2/in as "0.24 in^2/ft".
        /// </summary>
        public static string showLinearArea(double areaPerLength)
        {
            double value = areaPerLength * unitFactor(ETUnit.AREA_SMALL_UNIT) / unitFactor(ETUnit.LENGTH_LARGE_UNIT);
            return Nice(value, DisplayDecimalPlaces) + " " + showUnit(ETUnit.AREA_SMALL_UNIT) + "/" + showUnit(ETUnit.LENGTH_LARGE_UNIT);
        }

        /// <summary>
        /// Reads a value typed by the user and returns it in internal units. The text is a number,
        /// in the current style's unit, or a number followed by any unit name of this kind ("20 psf"
        /// and "0.96 kPa" both read as pressures). On failure error says why and 0 is returned. The
        /// range is checked on the internal value; SPECIFIED_RANGE uses minValue and maxValue, which
        /// are internal values too.
        /// </summary>
        public static double parse(ETUnit unit, string text, ref ETUnitError error, ETUnitRange range = ETUnitRange.ANY_VALUE, double minValue = 0, double maxValue = 0)
        {
            double value = Parse(unit, text, out error, range, minValue, maxValue);
            Record(unit, error, range, minValue, maxValue);
            return value;
        }

        /// <summary>
        /// Reads a value typed by the user, as the overload with the error argument does, and records
        /// the outcome only in <see cref="LastParseError"/> and <see cref="LastParseMessage"/>; read them
        /// right after this call, before any other parse overwrites them.
        /// </summary>
        public static double parse(ETUnit unit, string text, ETUnitRange range = ETUnitRange.ANY_VALUE, double minValue = 0, double maxValue = 0)
        {
            double value = Parse(unit, text, out ETUnitError error, range, minValue, maxValue);
            Record(unit, error, range, minValue, maxValue);
            return value;
        }

        /// <summary>
        /// The outcome of the last <see cref="parse(ETUnit, string, ETUnitRange, double, double)"/> (of
        /// either overload): <see cref="ETUnitParseError.NONE"/> when the text was read.
        /// </summary>
        public static ETUnitParseError LastParseError { get; private set; }

        /// <summary>
        /// Why the last parse failed, as a message for the user; null when it succeeded.
        /// </summary>
        public static string LastParseMessage { get; private set; }

        private static void Record(ETUnit unit, ETUnitError error, ETUnitRange range, double minValue, double maxValue)
        {
            LastParseError = (ETUnitParseError)error;
            LastParseMessage = ParseMessage(unit, error, range, minValue, maxValue);
        }

        private static string ParseMessage(ETUnit unit, ETUnitError error, ETUnitRange range, double minValue, double maxValue)
        {
            switch (error)
            {
                case ETUnitError.NO_UNIT_ERROR:
                    return null;
                case ETUnitError.NOT_A_NUMBER_ERROR:
                    return "Not a number";
                case ETUnitError.UNKNOWN_UNIT_ERROR:
                    return "Unknown unit (use " + string.Join(", ", unitOptionNames(unit).Where(n => n.Length > 0)) + ")";
                case ETUnitError.NEGATIVE_VALUE_ERROR:
                    return "The value must not be negative";
                case ETUnitError.ZERO_VALUE_ERROR:
                    return "The value must not be zero";
                case ETUnitError.NOT_POSITIVE_VALUE_ERROR:
                    return "The value must be greater than zero";
                default:
                    return "The value must be between " + show(unit, minValue) + " and " + show(unit, maxValue);
            }
        }

        private static double Parse(ETUnit unit, string text, out ETUnitError error, ETUnitRange range, double minValue, double maxValue)
        {
            text = (text ?? string.Empty).Trim();
            double factor = unitFactor(unit);
            if (!TryNumber(text, out double number))
            {
                var option = mOptions[unit].Where(o => o.Name.Length > 0 && text.EndsWith(o.Name, StringComparison.OrdinalIgnoreCase))
                                           .OrderByDescending(o => o.Name.Length).FirstOrDefault();
                if (option.Name == null)
                {
                    error = text.Length > 0 && char.IsLetter(text[text.Length - 1]) ? ETUnitError.UNKNOWN_UNIT_ERROR : ETUnitError.NOT_A_NUMBER_ERROR;
                    return 0;
                }
                if (!TryNumber(text.Substring(0, text.Length - option.Name.Length).Trim(), out number))
                {
                    error = ETUnitError.NOT_A_NUMBER_ERROR;
                    return 0;
                }
                factor = option.Factor;
            }

            double value = number / factor;
            error = RangeError(value, range, minValue, maxValue);
            return error == ETUnitError.NO_UNIT_ERROR ? value : 0;
        }

        private static ETUnitError RangeError(double value, ETUnitRange range, double minValue, double maxValue)
        {
            switch (range)
            {
                case ETUnitRange.NOT_NEGATIVE_VALUE: return value < 0 ? ETUnitError.NEGATIVE_VALUE_ERROR : ETUnitError.NO_UNIT_ERROR;
                case ETUnitRange.NOT_ZERO_VALUE: return value == 0 ? ETUnitError.ZERO_VALUE_ERROR : ETUnitError.NO_UNIT_ERROR;
                case ETUnitRange.POSITIVE_VALUE: return value > 0 ? ETUnitError.NO_UNIT_ERROR : ETUnitError.NOT_POSITIVE_VALUE_ERROR;
                case ETUnitRange.SPECIFIED_RANGE: return value >= minValue && value <= maxValue ? ETUnitError.NO_UNIT_ERROR : ETUnitError.OUT_OF_RANGE_ERROR;
                default: return ETUnitError.NO_UNIT_ERROR;
            }
        }

        private static bool TryNumber(string text, out double number)
            => double.TryParse(text, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.CurrentCulture, out number) && !double.IsNaN(number) && !double.IsInfinity(number);

        /// <summary>
        /// Rounds to the decimals and drops trailing zeros. A value too small to show at those
        /// decimals is written in exponent form rather than as 0, e.g. 0.0001389 as "1.389E-4".
        /// </summary>
        private static string Nice(double value, int decimals)
        {
            double rounded = Math.Round(value, Math.Min(decimals, 15));
            if (rounded == 0 && value != 0 && !double.IsNaN(value))
                return value.ToString("0.###E+0", CultureInfo.CurrentCulture);
            // Adding 0 turns a negative zero from rounding into a plain zero.
            return (rounded + 0.0).ToString(decimals == 0 ? "0" : "0." + new string('#', decimals), CultureInfo.CurrentCulture);
        }

        private static (string Name, double Factor) Current(ETUnit unit)
        {
            if (mUnitStyle == mMetric && mMetricNames.TryGetValue(unit, out string name))
                return Find(unit, name).Value;
            return mOptions[unit][0];
        }

        private static (string Name, double Factor)? Find(ETUnit unit, string unitName)
        {
            foreach (var option in mOptions[unit])
            {
                if (string.Equals(option.Name, unitName?.Trim(), StringComparison.OrdinalIgnoreCase))
                    return option;
            }
            return null;
        }
    }
}
