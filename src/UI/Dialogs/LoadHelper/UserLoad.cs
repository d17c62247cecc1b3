/*
 * Splits load display text of the form "name (value)". LoadValue parses the text between the last
 * parentheses as a positive pressure and falls back to 0.0 on any unit error. stripLoadName keeps
 * the part before them. The remaining classes are plain field holders for loads and report lines.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace IXRARIX.UI.Dialogs.LoadHelper
{
    public static class LoadHelpers
    {
        public static double LoadValue(string load)
        {
            string stripped = load;
            double value;

            stripped = LoadHelpers.stripLoadValue(load);
            var error = IXRARIX.Core.Units.ETUnitError.NO_UNIT_ERROR;
            value = IXRARIX.Core.Units.Unit.parse(IXRARIX.Core.Units.ETUnit.PRESSURE_UNIT, stripped, ref error, IXRARIX.Core.Units.ETUnitRange.POSITIVE_VALUE);

            if (error != IXRARIX.Core.Units.ETUnitError.NO_UNIT_ERROR)
            {
                // Any parse error yields 0.0, so callers see a failed parse the same as a zero
                // load.
                return 0.0;
            }

            return value;
        }

        public static string stripLoadName(string fullText)
        {
            int char1;
            string remove;

            remove = @"(";

            if (fullText.StartsWith(remove))
            {
                fullText = fullText.Remove(0, remove.Length);
            }

            char1 = fullText.LastIndexOf('(');

            if (char1 > 0)
            {
                // Remove(char1-1) also drops the character before '(', expected to be a space:
                // "Dead (2 kPa)" has '(' at 5, so Remove(4) gives "Dead".
                fullText = fullText.Remove(char1-1);
            }

            return fullText;
        }

        public static string stripLoadValue(string fullText)
        {
            int char1;
            int char2;

            char1 = fullText.LastIndexOf('(');
            char2 = fullText.LastIndexOf(')');

            // A '(' at index 0 is not accepted, and text without a closing ')' after the last '('
            // gives "". Example: "Dead (2 kPa)" has char1=5 and char2=11, so Substring(6, 5) gives
            // "2 kPa".
            if (char1 > 0 & char2 > char1)
            {
                fullText = fullText.Substring(char1+1, char2-char1-1);
            }
            else
            {
                fullText = @"";
            }

            return fullText;
        }
    }

    public class UserLoad
    {
        public string LoadSource;
        public string LoadName;
        public string LoadMagnitude;
        public List<string> ChildLoads;
    }

    public class ReportLine
    {
        public string Text;
        public bool Bold;
        public int Spaces;
    }

    public class LoadReport
    {
        public string Title;
        public List<ReportLine> Loads;
    }

}
