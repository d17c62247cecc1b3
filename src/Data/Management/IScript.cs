using System.Threading.Tasks;

namespace IXRARIX.Data.Management
{
    /// <summary>
    /// The script engine behind the script console.
    /// </summary>
    public interface IScript
    {
        /// <summary>
        /// Runs one line (or the script file it names) and returns the text to show.
        /// </summary>
        Task<string> Evaluate(string input);

        /// <summary>
        /// Forgets every variable and definition made so far.
        /// </summary>
        void Clear();

        /// <summary>
        /// Stops the running evaluation after an error elsewhere in the program.
        /// </summary>
        void OnError();

        /// <summary>
        /// Stops the running evaluation at the user's request.
        /// </summary>
        void Quit();

        void OnChange(IChange change);
    }
}
