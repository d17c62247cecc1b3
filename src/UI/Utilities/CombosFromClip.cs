/*
 * Turns tab-separated clipboard text into combinations, each a list of (combination name, service
 * case, factor) entries, and hands them all to a caller-supplied add function. ImportFromClipboard
 * first parses the clipboard as a dry run and shows a format help message unless at least one line
 * parsed and none failed. It then reads and parses the clipboard again and reports how many
 * combinations were added or that adding failed.
 */
using IXRARIX.Core.Utility;
using IXRARIX.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace IXRARIX.UI.Utilities
{
    public class CombosFromClip
    {
        /// <summary>
        /// add receives every parsed combination at once; its boolean result alone decides which
        /// message is shown.
        /// </summary>
        public static void ImportFromClipboard<TServiceCase>(string ProductName, IEnumerable<TServiceCase> serviceCases, IEnumerable<BaseData> factoredCombos, Func<List<List<Tuple<string, TServiceCase, double>>>, bool> add) where TServiceCase : BaseData
        {
            // One bad line fails the dry run, so nothing is imported and the help text is shown.
            if (!CanImportFromClipboard(serviceCases, factoredCombos))
            {
                MessageBox.Show("Imported nothing?  Put text on the clipboard in this format:\n  ComboName\t1.2\tD\t1.6\tL\n  MyCombo\t0.9\tD\t1.3\tW+X\nwhere D, L, and W+X are the names of service cases.  All values \nare separated by tabs or are in separate spreadsheet columns.\nLines beginning with '#' are are ignored.  See the help file for details.", ProductName, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }

            var toAdd = ParseClipboard(Clipboard.GetText(), serviceCases, factoredCombos, out int failedCases);
            if (toAdd.Count > 0)
            {
                if (add(toAdd))
                    MessageBox.Show(toAdd.Count + " custom combination cases have been added.", ProductName, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                else
                    MessageBox.Show("The custom combinations could not be added.", ProductName, MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
            else if (failedCases > 0)
            {
                MessageBox.Show(failedCases + " combination(s) could not be added.  Please check the data format.", ProductName, MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        private static bool CanImportFromClipboard<TServiceCase>(IEnumerable<TServiceCase> serviceCases, IEnumerable<BaseData> factoredCombos) where TServiceCase : BaseData
        {
            string text = Clipboard.GetText();
            if (text.Length < 4)  //minimum # of chars required for a valid combination
                return false;
            // Duplicate-named lines and lines with too few cells are skipped silently and do not
            // count as failures here.
            return ParseClipboard(text, serviceCases, factoredCombos, out int failedCases).Count > 0 && failedCases == 0;
        }

        /// <summary>
        /// Static, so numbering of generated names carries over between calls and parses.
        /// </summary>
        private static int gLastCustomInt;

        private static List<List<Tuple<string, TServiceCase, double>>> ParseClipboard<TServiceCase>(string text, IEnumerable<TServiceCase> serviceCases, IEnumerable<BaseData> factoredCombos, out int failedCases) where TServiceCase : BaseData
        {
            var toAdd = new List<List<Tuple<string, TServiceCase, double>>>();
            // Splitting on both \n and \r with empty entries removed handles LF and CRLF endings
            // and drops blank lines.
            var lines = text.Split("\n\r".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
            List<string> newNames = new List<string>();
            failedCases = 0;
            foreach (var line in lines)
            {
                string str = line;
                // Only lines containing '#' are trimmed, so an indented '#' line is still treated
                // as a comment.
                if (str.Contains('#'))
                    str = str.TrimStart(' ');
                if (!str.StartsWith("#"))
                {
                    // Empty cells are dropped, so consecutive tabs collapse; a usable line needs
                    // more than two cells: a name plus at least one factor and case.
                    string[] vals = str.Split("\t".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                    if (vals.Count() > 2)
                    {
                        string caseName = vals[0];
                        caseName = caseName.TrimStart(' ');
                        // Reached only when the first cell holds just spaces; "Combination Case N"
                        // is raised until N is unused by service cases, existing combinations and
                        // names earlier in this text.
                        if (caseName == "")
                        {
                            caseName = "Combination Case " + gLastCustomInt;
                            while (serviceCases.Any((c) => c.Name == caseName) || factoredCombos.Any((c) => c.Name == caseName) || newNames.Contains(caseName))
                            {
                                gLastCustomInt++;
                                caseName = "Combination Case " + gLastCustomInt;
                            }
                        }
                        // A name that already exists or repeats an earlier line skips the line
                        // without counting a failure.
                        if (caseName.Length > 0 &&
                            !serviceCases.Any((c) => c.Name == caseName) &&
                            !factoredCombos.Any((c) => c.Name == caseName) &&
                            !newNames.Contains(caseName))
                        {
                            //combination named
                            var combo = new List<Tuple<string, TServiceCase, double>>();
                            bool encounteredError = false;
                            // Cells after the name are read in pairs, factor then case; e.g.
                            // "MyCombo\t0.9\tD\t1.3\tW+X" gives (MyCombo, D, 0.9) and (MyCombo,
                            // W+X, 1.3).
                            for (int i = 1; i < vals.Count(); i += 2)
                            {
                                //combination needs val and case
                                try
                                {
                                    if (double.TryParse(vals[i], out double val))
                                    {
                                        string svcCase = "";
                                        if (i + 1 < vals.Count())
                                            svcCase = vals[i + 1];
                                        var serviceCase = serviceCases.FirstOrDefault((c) => c.Name == svcCase);
                                        if (serviceCase != null)
                                        {
                                            // A factor that DoubleUtility.IsZero treats as zero
                                            // fails the whole line.
                                            if (!DoubleUtility.IsZero(val))
                                                combo.Add(new Tuple<string, TServiceCase, double>(caseName, serviceCase, val));
                                            else
                                                encounteredError = true;
                                        }
                                        else
                                            encounteredError = true;
                                    }
                                    else
                                        encounteredError = true;
                                }
                                catch
                                {
                                    encounteredError = true;
                                }
                                // The first bad pair stops the line; the entries already collected
                                // for it are discarded below.
                                if (encounteredError)
                                    break;
                            }
                            // A combination is kept, and its name reserved for later lines, only
                            // when every pair parsed.
                            if (!encounteredError)
                            {
                                toAdd.Add(combo);
                                newNames.Add(caseName);
                            }
                            else
                                failedCases++;
                        }
                    }
                }
            }
            return toAdd;
        }
    }
}
