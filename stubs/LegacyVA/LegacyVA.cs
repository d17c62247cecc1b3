// Stand-in for the maker's legacy converter (assembly LegacyVA, not served here). The real converter reads
// VisualAnalysis projects older than version 12 and writes VA 12/11/10 project files and SketchUp models; this
// stand-in converts nothing: every call refuses with a message that says why, which the callers show to the user.
using System.Xml.Linq;

namespace IXRARIX.VisualAnalysis.Converting
{
    /// <summary>
    /// The legacy converter: project data goes between the legacy formats and XML. Commands are
    /// "ReadVAP" (read a project older than version 12), "WriteVA12", "WriteVA11", "WriteVA10"
    /// (save as that version) and "WriteSketchUp" (save the model as a SketchUp file).
    /// </summary>
    public static class LegacyVA
    {
        /// <summary>
        /// Reads the legacy file at <paramref name="path"/> with the given command and hands back
        /// the project as XML.
        /// </summary>
        /// <returns>A description of the error, or null on success. The stand-in always refuses.</returns>
        public static string ImportProject(string path, string command, out XElement project)
        {
            project = null;
            return Refusal(command, path);
        }

        /// <summary>
        /// Writes the project (as XML) to <paramref name="path"/> in the format the command names.
        /// </summary>
        /// <returns>A description of the error, or null on success. The stand-in always refuses.</returns>
        public static string ExportProject(string command, string path, XElement project)
        {
            return Refusal(command, path);
        }

        private static string Refusal(string command, string path)
        {
            string what;
            switch (command)
            {
                case "ReadVAP":
                    what = "Projects older than VisualAnalysis 12 cannot be opened";
                    break;
                case "WriteVA12":
                    what = "Projects cannot be saved as VisualAnalysis 12 files";
                    break;
                case "WriteVA11":
                    what = "Projects cannot be saved as VisualAnalysis 11 files";
                    break;
                case "WriteVA10":
                    what = "Projects cannot be saved as VisualAnalysis 10 files";
                    break;
                case "WriteSketchUp":
                    what = "Models cannot be exported to SketchUp";
                    break;
                default:
                    what = $"The legacy command \"{command}\" cannot be run";
                    break;
            }
            return $"{what} (\"{path}\"): the legacy converter is not installed with this version of VisualAnalysis.";
        }
    }
}
