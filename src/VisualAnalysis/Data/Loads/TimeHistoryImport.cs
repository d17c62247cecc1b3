using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace IXRARIX.VisualAnalysis.Data.Loads
{
    /// <summary>
    /// Reads a user forcing function for a time-history case from a text file. The file holds
    /// one line naming the data type (Applied Forces, Support Displacements, Support
    /// Accelerations or Applied Acceleration; Applied Forces when there is none), then one line
    /// per time: the time in seconds and the X factor, optionally followed by the Y and Z
    /// factors (0 when missing). Values are separated by spaces, tabs, commas or semicolons;
    /// blank lines and lines starting with '#' or "//" are skipped.
    /// </summary>
    public static class TimeHistoryImport
    {
        /// <summary>
        /// One row of the forcing function: a time and the factors along X, Y and Z.
        /// </summary>
        public class Sample
        {
            public Sample(double time, double x, double y, double z)
            {
                Time = time;
                X = x;
                Y = y;
                Z = z;
            }

            /// <summary>The time, in seconds.</summary>
            public double Time { get; }

            public double X { get; }

            public double Y { get; }

            public double Z { get; }
        }

        /// <summary>
        /// What a file gave: the data type and the rows, or the reason it could not be read.
        /// </summary>
        public class Result
        {
            private readonly List<Sample> mFunction;

            internal Result(TimeHistoryCase.ForcingFunctionType type, List<Sample> function)
            {
                Type = type;
                mFunction = function;
            }

            internal Result(string error)
            {
                Error = error;
                mFunction = new List<Sample>();
            }

            /// <summary>
            /// Why the file could not be read; null when it was read.
            /// </summary>
            public string Error { get; }

            /// <summary>
            /// What the factors scale.
            /// </summary>
            public TimeHistoryCase.ForcingFunctionType Type { get; }

            /// <summary>
            /// The rows, in increasing time.
            /// </summary>
            public IReadOnlyList<Sample> Function => mFunction;

            /// <summary>
            /// The number of rows read.
            /// </summary>
            public int TimeSteps => mFunction.Count;

            /// <summary>
            /// The mean interval between the times read (the interval itself when they are evenly
            /// spaced), in seconds.
            /// </summary>
            public double TimeStep => mFunction.Count < 2 ? 0.0
                : (mFunction[mFunction.Count - 1].Time - mFunction[0].Time) / (mFunction.Count - 1);
        }

        private static readonly char[] mSeparators = { ' ', '\t', ',', ';' };

        /// <summary>
        /// Reads the file; a file that cannot be opened or parsed gives a result with an
        /// <see cref="Result.Error"/>.
        /// </summary>
        public static Result Read(string fileName)
        {
            string[] lines;
            try
            {
                lines = File.ReadAllLines(fileName);
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is ArgumentException || e is NotSupportedException)
            {
                return new Result($"The file \"{fileName}\" could not be read: {e.Message}");
            }
            return Parse(lines);
        }

        /// <summary>
        /// Parses the lines of a time-history file (see the class summary for the layout).
        /// </summary>
        public static Result Parse(IEnumerable<string> lines)
        {
            TimeHistoryCase.ForcingFunctionType? type = null;
            var function = new List<Sample>();
            int lineNumber = 0;
            foreach (string rawLine in lines)
            {
                ++lineNumber;
                string line = rawLine.Trim();
                if (line.Length == 0 || line.StartsWith("#") || line.StartsWith("//"))
                    continue;

                string[] parts = line.Split(mSeparators, StringSplitOptions.RemoveEmptyEntries);
                if (!TryParse(parts[0], out double time))
                {
                    // A line that does not start with a number names the data type, once and
                    // before the data.
                    var named = ParseType(line);
                    if (named == null)
                        return new Result($"Line {lineNumber}: \"{line}\" is neither a data type ({TypeNames()}) nor a row of numbers.");
                    if (type != null || function.Count > 0)
                        return new Result($"Line {lineNumber}: the data type must be given once, before the data.");
                    type = named;
                    continue;
                }

                if (parts.Length < 2)
                    return new Result($"Line {lineNumber}: a row needs a time and at least an X value.");
                if (parts.Length > 4)
                    return new Result($"Line {lineNumber}: a row holds at most a time and the X, Y and Z values.");
                var values = new double[3];
                for (int i = 1; i < parts.Length; ++i)
                {
                    if (!TryParse(parts[i], out values[i - 1]))
                        return new Result($"Line {lineNumber}: \"{parts[i]}\" is not a number.");
                }
                if (time < 0.0)
                    return new Result($"Line {lineNumber}: the time cannot be negative.");
                if (function.Count > 0 && time <= function[function.Count - 1].Time)
                    return new Result($"Line {lineNumber}: the times must increase from row to row.");
                function.Add(new Sample(time, values[0], values[1], values[2]));
            }

            if (function.Count < 2)
                return new Result("The file must hold at least two rows of time and value.");
            return new Result(type ?? TimeHistoryCase.ForcingFunctionType.AppliedForces, function);
        }

        private static bool TryParse(string text, out double value)
        {
            return double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value)
                && !double.IsNaN(value) && !double.IsInfinity(value);
        }

        /// <summary>
        /// The data type a header line names (spaces, underscores and case ignored), or null.
        /// </summary>
        private static TimeHistoryCase.ForcingFunctionType? ParseType(string line)
        {
            string key = Squeeze(line);
            foreach (TimeHistoryCase.ForcingFunctionType type in Enum.GetValues(typeof(TimeHistoryCase.ForcingFunctionType)))
            {
                if (Squeeze(type.ToString()) == key)
                    return type;
            }
            return null;
        }

        private static string Squeeze(string text)
        {
            return new string(text.Where(c => !char.IsWhiteSpace(c) && c != '_' && c != '-' && c != ':').ToArray()).ToUpperInvariant();
        }

        private static string TypeNames()
        {
            return string.Join(", ", Enum.GetValues(typeof(TimeHistoryCase.ForcingFunctionType)).Cast<object>().Select(t => t.ToString()));
        }
    }
}
