using System.IO;
using System.Linq;
using System.Xml.Linq;
using IXRARIX.Core.Interfaces;
using IXRARIX.VisualAnalysis.Data.Design;
using IXRARIX.VisualAnalysis.Data.Loads;
using IXRARIX.VisualAnalysis.Data.Structure;

namespace IXRARIX.VisualAnalysis.Data
{
    /// <summary>
    /// Reading and writing the project file (.vap). The file starts with a header naming the
    /// program and the major file version (legacy files, older than version 12, are converted
    /// by the legacy converter and arrive as XML); the body follows with its own version: the
    /// settings, the model, the loads, the design data and the notes.
    /// </summary>
    public partial class VAProject
    {
        /// <summary>
        /// The text before the version number in the header.
        /// </summary>
        public const string HeaderPrefix = "VisualAnalysis Project Version ";

        /// <summary>
        /// The major version of the files this program writes (12 and later are read natively).
        /// </summary>
        public const int FileVersion = 20;

        /// <summary>
        /// The version of the project body.
        /// </summary>
        private const int BodyVersion = 2;

        /// <summary>
        /// Writes the header: the program and the file's major version.
        /// </summary>
        public static void WriteHeader(BinaryWriter stream)
        {
            stream.Write(HeaderPrefix + FileVersion);
        }

        /// <summary>
        /// Reads the header written by <see cref="WriteHeader"/> (ReadFile.ParseHeaderVersion
        /// takes the version from it).
        /// </summary>
        public static string ReadHeader(BinaryReader stream)
        {
            return stream.ReadString();
        }

        /// <summary>
        /// An empty project to read a project into before it is merged into the open one: it runs
        /// no background work of its own.
        /// </summary>
        public static VAProject GetMergeProject()
        {
            var project = new VAProject(null, null);
            project.DisableAutomaticAnalysis();
            project.BlastAllWork();
            return project;
        }

        /// <summary>
        /// True when the project holds no object that the legacy (VA 10 to 12) formats lack:
        /// cables and foundations.
        /// </summary>
        public bool CanExportToLegacy => !mModel.Cables.Any() && !mModel.Foundations.Any();

        /// <summary>
        /// Writes the project body.
        /// </summary>
        public void Write(BinaryWriter stream)
        {
            stream.Write(BodyVersion);
            mCriteria.Write(stream);
            mModel.Write(stream);
            mLoadManager.Write(stream);
            mDesign.Write(stream);
            stream.Write(mNotes.Count);
            foreach (var note in mNotes)
            {
                note.Write(stream);
            }
            WriteReports(stream);
            WriteMaterials(stream);
            stream.Write(mAutomaticAnalysis);
            stream.Write(BodyVersion);
        }

        /// <summary>
        /// Reads a project body written by <see cref="Write"/> into this (new) project. Errors
        /// throw; the return is a warning for the user, or null.
        /// </summary>
        public string Read(BinaryReader stream)
        {
            int version = ReadFile.CheckVersion(stream, "VAProject", BodyVersion);
            mCriteria = new VACriteria(stream);
            mModel = new VAModel(mCriteria);
            mModel.Read(stream);
            mLoadManager = new LoadManager(stream, mModel);
            mDesign = new DesignProject(stream, mModel);
            mNotes.Clear();
            int noteCount = stream.ReadInt32();
            for (int i = 0; i < noteCount; i++)
            {
                mNotes.Add(StickeyNote.Read(stream, FindModelObject));
            }
            ReadReports(stream);
            ReadMaterials(stream);
            mAutomaticAnalysis = stream.ReadBoolean();
            ReadFile.DoubleCheckVersion(stream, version);

            int lostNotes = mNotes.Count(n => n.ConnectedTo == null && (n.Type == StickeyNote.NoteType.Relative2D || n.Type == StickeyNote.NoteType.Relative3D));
            StartAfterRead();
            return lostNotes > 0 ? $"{lostNotes} note(s) lost the object they pointed to." : null;
        }

        /// <summary>
        /// The model object of this kind (type name) and name, or null.
        /// </summary>
        private StructureObject FindModelObject(string typeName, string name)
        {
            return AllModelObjects().FirstOrDefault(o => o.GetType().Name == typeName && o.Name == name);
        }

        /// <summary>
        /// Reads a project converted from a legacy file (XML from the legacy converter): its
        /// settings, nodes and members. Errors and warnings come back through the out parameters.
        /// </summary>
        public void Read(XElement project, out string errors, out string warnings)
        {
            errors = null;
            warnings = null;
            if (project == null)
            {
                errors = "The legacy converter returned no project.";
                return;
            }

            var title = project.Element("Title")?.Value;
            if (title != null)
            {
                mCriteria.ProjectTitle = title;
            }

            int skipped = 0;
            foreach (var element in project.Descendants("Node"))
            {
                if (TryDouble(element, "X", out double x) && TryDouble(element, "Y", out double y) && TryDouble(element, "Z", out double z))
                {
                    mModel.Add((StructureObject)new Node(x, y, z, (string)element.Attribute("Name") ?? string.Empty));
                }
                else
                {
                    skipped++;
                }
            }
            foreach (var element in project.Descendants("Member"))
            {
                var node1 = mModel.Nodes.FirstOrDefault(n => n.Name == (string)element.Attribute("Node1"));
                var node2 = mModel.Nodes.FirstOrDefault(n => n.Name == (string)element.Attribute("Node2"));
                if (node1 != null && node2 != null && node1 != node2)
                {
                    mModel.Add((StructureObject)NewMember((string)element.Attribute("Name") ?? string.Empty, node1, node2));
                }
                else
                {
                    skipped++;
                }
            }
            if (skipped > 0)
            {
                warnings = $"{skipped} object(s) of the legacy project could not be converted.";
            }
            StartAfterRead();
        }

        private static bool TryDouble(XElement element, string name, out double value)
        {
            return double.TryParse((string)element.Attribute(name), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out value);
        }
    }
}
