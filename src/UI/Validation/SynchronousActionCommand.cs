using System.Collections.Generic;
using System.Threading.Tasks;

namespace IXRARIX.UI.Validation
{
	/// <summary>
	/// A validation command whose check runs at once: it reads what the project holds now and needs
	/// no waiting for background work.
	/// </summary>
	public abstract class SynchronousActionCommand : ActionCommand
	{
		protected SynchronousActionCommand (string command)
			: base (command)
		{
		}

		/// <summary>
		/// Runs the check on the calling thread and hands back its result as a finished task.
		/// </summary>
		public override Task<string> ValidateAsync (IReadOnlyList<string> tokens)
		{
			return Task.FromResult (Validate (tokens));
		}

		/// <summary>
		/// Returns null when the line passes, and the failure message when it does not.
		/// </summary>
		protected abstract string Validate (IReadOnlyList<string> tokens);
	}
}
