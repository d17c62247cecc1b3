/*
 * Base class for validation commands: a subclass is picked when a script line starts with its
 * Command text, and it checks the line's tokens in ValidateAsync. Every helper follows one
 * convention, with null meaning success and a non-null string carrying a message prefixed with the
 * command name by Fail. Numeric checks switch between an absolute and a relative tolerance taken
 * from Validator.Process.
 */
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace IXRARIX.UI.Validation
{
	public abstract class ActionCommand
	{
		public readonly string Command;

		public ActionCommand (string command)
		{
			Debugging.AssertString (command, "command");
			Command = command;
		}

		/// <summary>
		/// The prefix match ignores case, so the command Check matches both "check 1" and
		/// "Checker".
		/// </summary>
		public bool IsMatch (string line)
		{
			if (!string.IsNullOrEmpty (line) && line.StartsWith (Command, true, null))
			{
				return true;
			}

			return false;
		}

		public abstract Task<string> ValidateAsync (IReadOnlyList<string> tokens);

		/// <summary>
		/// When a failure was expected but error is null or empty, a message is returned instead.
		/// In every other case error comes back unchanged.
		/// </summary>
		protected string ErrorWithFailure (string error, bool expectFailure)
		{
			if (expectFailure && string.IsNullOrEmpty (error))
			{
				return "Expected failure for " + Command + ", but got success.";
			}
			return error;
		}

		protected string FailOrNull (string msg)
		{
			if (msg == null)
			{
				return null;
			}
			return Fail (msg);
		}

		protected string Fail (string msg)
		{
			return "Failed " + Command + ": " + msg;
		}

		protected string CheckNumberOfTokens (IReadOnlyList<string> tokens, int expectedTokenCount)
		{
			if (tokens.Count != expectedTokenCount)
			{
				return Fail (String.Format ("Expecting {0} tokens but received {1} instead.", expectedTokenCount, tokens.Count));
			}

			return null;
		}

		/// <summary>
		/// For |expected| &lt; 1 the absolute test is used, which also keeps the relative test from
		/// dividing by zero. Example: expected 200, actual 202 gives 202/200 - 1 = 0.01, and that
		/// 0.01 is compared with TolerancePercent.
		/// </summary>
		protected string ValidateValue (double expected, double actual)
		{
			if (Math.Abs (expected) < 1.0)
			{
				return ValidateValueAbsolute (expected, actual);
			}

			return ValidateValueRelative (expected, actual);
		}

		protected string ValidateValueRelative (double expected, double actual)
		{
			if (Math.Abs (actual / expected - 1.0) > Validator.Process.TolerancePercent)
			{
				return ValidateValueErrorString (expected, actual);
			}

			return null;
		}

		protected string ValidateValueAbsolute (double expected, double actual)
		{
			if (Math.Abs (actual - expected) > Validator.Process.ToleranceHard)
			{
				return ValidateValueErrorString (expected, actual);
			}

			return null;
		}

		protected string ValidateTimeSpan (TimeSpan actual, TimeSpan maxAllowed)
		{
			string result = null;
			// A maxAllowed of zero or less turns the time limit off.
			if (maxAllowed > TimeSpan.Zero && actual > maxAllowed)
			{
				result = string.Format ("The Analysis duration was {0}, which exceeds the maximum time allowed of {1}.",
					actual, maxAllowed);
			}
			return result;
		}

		protected string CheckSingleInputToken (string checkString, IEnumerable<string> validStrings)
		{
			// This guard also ensures BuildString never gets an empty list, where removing the
			// trailing two characters would fail.
			if (!validStrings.Any())
			{
				return Fail ("No valid string parameters available to check.");
			}

			if (!validStrings.Any (s => s.Equals (checkString, StringComparison.CurrentCultureIgnoreCase)))
			{
				return Fail ("Unknown parameter. Expected " + BuildString (validStrings) + " but got " + checkString + " instead.");
			}
			return null;
		}

		protected string CheckSingleInputToken (string checkString, params string[] validStrings)
		{
			return CheckSingleInputToken (checkString, validStrings.ToList());
		}

		private string ValidateValueErrorString (double expected, double actual)
		{
			string exp = Unit.show (ETUnit.UNITLESS_UNIT, expected, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.NO_UNIT);
			string act = Unit.show (ETUnit.UNITLESS_UNIT, actual, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.NO_UNIT);
			double errAbs = Math.Abs (actual - expected);
			// Example: expected 200, actual 202 gives an error of "2.0000 or 1.000%".
			double errPer = Math.Abs (actual / expected - 1.0);
			string err = string.Format ("{0:F4} or {1:F3}%", errAbs, errPer * 100.0);
			return Fail ("Expected = " + exp + ", Actual = " + act + ", Error = " + err);
		}

		private string BuildString (IEnumerable<string> s)
		{
			string result = "(";
			foreach (string i in s)
			{
				result += i + ", ";
			}
			// This strips the final ", ", so the input a, b becomes "(a, b)".
			result = result.Remove (result.Count() - 2);
			result += ")";
			return result;
		}
	}
}
