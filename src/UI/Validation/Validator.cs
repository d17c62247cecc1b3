using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace IXRARIX.UI.Validation
{
    /// <summary>
    /// The validation run: started with "-validate &lt;validation file&gt; [&lt;report file&gt;]" on the
    /// command line, it reads the validation file line by line, opens the projects it names and
    /// runs every other line through the registered <see cref="ActionCommand"/> whose command word
    /// starts the line, and writes PASS or FAIL for each line to the report.
    /// </summary>
    /// <remarks>
    /// A validation file holds one command a line. Blank lines and lines starting with "//" are
    /// skipped. A line ending in the project extension names a project to open (relative to the
    /// validation file's folder). Tokens are split at white space; text in double quotes or in
    /// parentheses stays one token, so result case names with spaces are written "Dead Load".
    /// A token "$name" stands for the value a Get command stored under that name.
    /// </remarks>
    public class Validator
    {
        #region Fields

        /// <summary>
        /// The command-line switches that start validation mode.
        /// </summary>
        private static readonly string[] kSwitches = { "-validate", "/validate" };

        private const string kComment = "//";

        private const char kVariablePrefix = '$';

        private readonly List<ActionCommand> mActions = new List<ActionCommand>();

        private readonly Dictionary<string, double> mVariables = new Dictionary<string, double>(StringComparer.InvariantCultureIgnoreCase);

        /// <summary>
        /// The names stored while the current line ran, shown beside its result.
        /// </summary>
        private readonly List<string> mStoredThisLine = new List<string>();

        private string mValidationFile;

        private string mReportFile;

        #endregion

        public static Validator Process { get; } = new Validator();

        #region Properties

        /// <summary>
        /// The largest relative error allowed, as a fraction (0.01 is 1%), for expected values of
        /// 1 or more in size.
        /// </summary>
        public double TolerancePercent { get; set; } = 0.01;

        /// <summary>
        /// The largest absolute error allowed for expected values smaller than 1 in size.
        /// </summary>
        public double ToleranceHard { get; set; } = 0.01;

        /// <summary>
        /// The validation file that WantValidationMode found on the command line.
        /// </summary>
        public string ValidationFile => mValidationFile;

        /// <summary>
        /// Where the PASS/FAIL report is written: the file given after the validation file, or the
        /// validation file's name with ".results.txt".
        /// </summary>
        public string ReportFile => mReportFile;

        #endregion

        #region Command line

        /// <summary>
        /// True when the arguments are "-validate" (or "/validate") followed by an existing
        /// validation file and, optionally, a report file; the paths are kept for RunValidation.
        /// </summary>
        public bool WantValidationMode(string[] args)
        {
            if (args == null || args.Length < 2 || args.Length > 3)
            {
                return false;
            }
            if (!kSwitches.Any(s => string.Equals(s, args[0]?.Trim(), StringComparison.OrdinalIgnoreCase)))
            {
                return false;
            }
            if (string.IsNullOrWhiteSpace(args[1]) || !File.Exists(args[1]))
            {
                return false;
            }
            mValidationFile = Path.GetFullPath(args[1]);
            mReportFile = args.Length == 3 && !string.IsNullOrWhiteSpace(args[2])
                ? Path.GetFullPath(args[2])
                : Path.Combine(Path.GetDirectoryName(mValidationFile), Path.GetFileNameWithoutExtension(mValidationFile) + ".results.txt");
            return true;
        }

        #endregion

        #region Commands and variables

        /// <summary>
        /// Registers a command. A line is run by the command with the longest command word that
        /// starts it, so "ValMemberHasResults" is not taken by "ValMember".
        /// </summary>
        public void AddAction(ActionCommand action)
        {
            mActions.Add(action);
        }

        /// <summary>
        /// A variable name starts with a letter or '_' and holds only letters, digits, '_' and '.'.
        /// </summary>
        public bool IsVariableNameInvalid(string name)
        {
            if (string.IsNullOrWhiteSpace(name))
            {
                return true;
            }
            if (!char.IsLetter(name[0]) && name[0] != '_')
            {
                return true;
            }
            return name.Any(c => !char.IsLetterOrDigit(c) && c != '_' && c != '.');
        }

        /// <summary>
        /// Keeps the value under the name (replacing an earlier one) for later lines that write
        /// "$name", in this project or the next.
        /// </summary>
        public void StoreVariable(string name, double value)
        {
            mVariables[name] = value;
            mStoredThisLine.Add(name);
        }

        #endregion

        #region Run

        /// <summary>
        /// Runs the validation file found by WantValidationMode, writes the report and then ends
        /// the program with exit code 0 when every line passed and -1 otherwise.
        /// </summary>
        /// <param name="productName">The program's name, written at the head of the report.</param>
        /// <param name="open">Opens a project; returns null on success and the reason otherwise.</param>
        /// <param name="projectExtension">The extension of the project files, e.g. ".vap".</param>
        public async void RunValidation(string productName, Func<string, string> open, string projectExtension)
        {
            bool passed = await RunValidationAsync(productName, open, projectExtension);
            EndProgram(passed ? 0 : -1);
        }

        /// <summary>
        /// Runs the validation file found by WantValidationMode and writes the report; true when
        /// every line passed. The lines run one after another, each awaiting its command.
        /// </summary>
        public async Task<bool> RunValidationAsync(string productName, Func<string, string> open, string projectExtension)
        {
            var report = new StringBuilder();
            report.AppendLine($"{productName} validation of {mValidationFile}");
            report.AppendLine(DateTime.Now.ToString("F", CultureInfo.InvariantCulture));
            report.AppendLine();

            int passes = 0;
            int failures = 0;
            string[] lines;
            try
            {
                lines = File.ReadAllLines(mValidationFile);
            }
            catch (Exception e)
            {
                report.AppendLine($"FAIL  Unable to read the validation file: {e.Message}");
                WriteReport(report, 0, 1);
                return false;
            }

            string folder = Path.GetDirectoryName(mValidationFile);
            for (int i = 0; i < lines.Length; ++i)
            {
                string line = lines[i].Trim();
                if (line.Length == 0 || line.StartsWith(kComment, StringComparison.Ordinal))
                {
                    continue;
                }

                mStoredThisLine.Clear();
                string error = line.EndsWith(projectExtension, StringComparison.OrdinalIgnoreCase)
                    ? OpenProject(line, folder, open)
                    : await RunLine(line);

                if (error == null)
                {
                    ++passes;
                    report.AppendLine($"PASS  {i + 1}: {line}{StoredText()}");
                }
                else
                {
                    ++failures;
                    report.AppendLine($"FAIL  {i + 1}: {line}");
                    report.AppendLine($"      {error}");
                }
            }

            WriteReport(report, passes, failures);
            return failures == 0;
        }

        private static string OpenProject(string line, string folder, Func<string, string> open)
        {
            string path = line.Trim('"');
            if (!Path.IsPathRooted(path))
            {
                path = Path.Combine(folder, path);
            }
            try
            {
                return open(path);
            }
            catch (Exception e)
            {
                return $"Failed to open project: {e.Message}";
            }
        }

        /// <summary>
        /// Runs one command line; null when it passed. An exception thrown by the command fails
        /// the line and the run goes on with the next one.
        /// </summary>
        private async Task<string> RunLine(string line)
        {
            ActionCommand action = mActions
                .Where(a => a.IsMatch(line))
                .OrderByDescending(a => a.Command.Length)
                .FirstOrDefault();
            if (action == null)
            {
                return $"Unknown command '{Tokenize(line).FirstOrDefault()}'.";
            }

            List<string> tokens = Tokenize(line);
            for (int i = 1; i < tokens.Count; ++i)
            {
                if (tokens[i].Length > 1 && tokens[i][0] == kVariablePrefix)
                {
                    string name = tokens[i].Substring(1);
                    if (!mVariables.TryGetValue(name, out double value))
                    {
                        return $"Unknown variable '{name}'.";
                    }
                    tokens[i] = value.ToString("R", CultureInfo.InvariantCulture);
                }
            }

            try
            {
                return await action.ValidateAsync(tokens);
            }
            catch (Exception e)
            {
                return $"{action.Command} stopped with an error: {e.Message}";
            }
        }

        /// <summary>
        /// Splits at white space; "quoted text" (without its quotes) and (parenthesised text) (with
        /// its parentheses) stay one token.
        /// </summary>
        private static List<string> Tokenize(string line)
        {
            var tokens = new List<string>();
            var token = new StringBuilder();
            bool inQuotes = false;
            int depth = 0;
            bool quoted = false;
            foreach (char c in line)
            {
                if (c == '"' && depth == 0)
                {
                    inQuotes = !inQuotes;
                    quoted = true;
                    continue;
                }
                if (!inQuotes)
                {
                    if (c == '(')
                    {
                        ++depth;
                    }
                    else if (c == ')' && depth > 0)
                    {
                        --depth;
                    }
                    else if (char.IsWhiteSpace(c) && depth == 0)
                    {
                        if (token.Length > 0 || quoted)
                        {
                            tokens.Add(token.ToString());
                        }
                        token.Clear();
                        quoted = false;
                        continue;
                    }
                }
                token.Append(c);
            }
            if (token.Length > 0 || quoted)
            {
                tokens.Add(token.ToString());
            }
            return tokens;
        }

        private string StoredText()
        {
            if (mStoredThisLine.Count == 0)
            {
                return string.Empty;
            }
            return "   (" + string.Join(", ", mStoredThisLine.Select(n => $"{n} = {mVariables[n].ToString("G6", CultureInfo.InvariantCulture)}")) + ")";
        }

        private void WriteReport(StringBuilder report, int passes, int failures)
        {
            report.AppendLine();
            report.AppendLine($"{passes} passed, {failures} failed.");
            File.WriteAllText(mReportFile, report.ToString());
        }

        /// <summary>
        /// Validation mode has no window whose closing would end the program, so the run ends the
        /// process itself, as batch mode does.
        /// </summary>
        private static void EndProgram(int exitCode)
        {
            Environment.Exit(exitCode);
        }

        #endregion
    }
}
