using System;
using System.IO;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Data;
using IXRARIX.VisualAnalysis.Data.Structure;

namespace IXRARIX.VisualAnalysis.Data
{
    /// <summary>
    /// A sticky note placed in a view: its text, where it sits (a screen point for 2D notes, a
    /// model point for 3D notes), the object it points to (relative notes) and the views it
    /// shows in.
    /// </summary>
    public class StickeyNote : BaseData
    {
        private const int VERSION = 1;

        /// <summary>
        /// How the note is placed.
        /// </summary>
        public enum NoteType
        {
            /// <summary>At a fixed point on the screen.</summary>
            Absolute2D,
            /// <summary>At a fixed point in the model.</summary>
            Absolute3D,
            /// <summary>On the screen, with a leader to its object.</summary>
            Relative2D,
            /// <summary>In the model, with a leader to its object.</summary>
            Relative3D,
            /// <summary>An annotation the program adds (for example an analysis error).</summary>
            Annotation
        }

        /// <summary>
        /// The views the note shows in.
        /// </summary>
        public enum NoteView
        {
            AllViewsNote,
            ModelViewNote,
            ResultViewNote,
            DesignViewNote
        }

        public StickeyNote(string name, string text, Point3D location, StructureObject connectedTo, NoteType type, NoteView viewType)
            : base(name)
        {
            Text = text;
            Location = location ?? new Point3D();
            // Without a location the note waits for a view to place it.
            LocationHasBeenInitialized = location != null;
            ConnectedTo = connectedTo;
            Type = type;
            ViewType = viewType;
        }

        /// <summary>
        /// A copy of the note (to edit and hand to ModifyNote).
        /// </summary>
        public StickeyNote(StickeyNote other)
            : this(other.Name, other.Text, new Point3D(other.Location.X, other.Location.Y, other.Location.Z), other.ConnectedTo, other.Type, other.ViewType)
        {
            LocationHasBeenInitialized = other.LocationHasBeenInitialized;
        }

        public string Text { get; set; }

        public Point3D Location
        {
            get => mLocation;
            set
            {
                mLocation = value;
                LocationHasBeenInitialized = true;
            }
        }

        /// <summary>
        /// False while the note's location is still a screen point a view has to place (a note
        /// made without a location); setting <see cref="Location"/> makes it true.
        /// </summary>
        public bool LocationHasBeenInitialized { get; set; }

        private Point3D mLocation;

        /// <summary>
        /// The object a relative note points to, or null.
        /// </summary>
        public StructureObject ConnectedTo { get; set; }

        public NoteType Type { get; set; }

        public NoteView ViewType { get; set; }

        /// <summary>
        /// Drawn highlighted (the mouse is over it); not saved.
        /// </summary>
        public bool IsHighlighted { get; set; }

        /// <summary>
        /// Copies the template's text, place, object and kind (ModifyNote).
        /// </summary>
        public void CopyFrom(StickeyNote template)
        {
            Text = template.Text;
            Location = new Point3D(template.Location.X, template.Location.Y, template.Location.Z);
            ConnectedTo = template.ConnectedTo;
            Type = template.Type;
            ViewType = template.ViewType;
        }

        public void Write(BinaryWriter stream)
        {
            stream.Write(VERSION);
            stream.Write(Name ?? string.Empty);
            stream.Write(Text ?? string.Empty);
            stream.Write(Location.X);
            stream.Write(Location.Y);
            stream.Write(Location.Z);
            stream.Write((int)Type);
            stream.Write((int)ViewType);
            stream.Write(ConnectedTo != null);
            if (ConnectedTo != null)
            {
                stream.Write(ConnectedTo.GetType().Name);
                stream.Write(ConnectedTo.Name ?? string.Empty);
            }
            stream.Write(VERSION);
        }

        /// <summary>
        /// Reads a note written by <see cref="Write"/>; <paramref name="findObject"/> finds the
        /// connected object from its type name and name (null when it is gone).
        /// </summary>
        public static StickeyNote Read(BinaryReader stream, Func<string, string, StructureObject> findObject)
        {
            int version = ReadFile.CheckVersion(stream, "StickeyNote", VERSION);
            string name = stream.ReadString();
            string text = stream.ReadString();
            var location = new Point3D(stream.ReadDouble(), stream.ReadDouble(), stream.ReadDouble());
            var type = (NoteType)stream.ReadInt32();
            var view = (NoteView)stream.ReadInt32();
            StructureObject connected = null;
            if (stream.ReadBoolean())
            {
                string typeName = stream.ReadString();
                string objectName = stream.ReadString();
                connected = findObject(typeName, objectName);
            }
            ReadFile.DoubleCheckVersion(stream, version);
            return new StickeyNote(name, text, location, connected, type, view);
        }
    }
}
