using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using IXRARIX.Core.Utility;

namespace IXRARIX.Core.Interfaces
{
    /// <summary>
    /// Helpers for the binary files. Each block is framed by its version number, written before
    /// and after its fields: <see cref="CheckVersion"/> reads the first, <see cref="DoubleCheckVersion"/>
    /// the second, so a block read out of step is caught. Callers use both ReadFile.CheckVersion
    /// and a "using static" of this class, which does not import extension methods as plain
    /// names, so the extension forms are in <see cref="ReadFileExtensions"/>.
    /// </summary>
    public static class ReadFile
    {
        /// <summary>
        /// Reads a block's version number and returns it, so the caller can skip fields older
        /// files lack. A version newer than the one this program writes throws.
        /// </summary>
        public static int CheckVersion(BinaryReader stream, string name, int version)
        {
            int found = stream.ReadInt32();
            if (found > version)
                throw new IXRARIXException($"The {name} data is from version {found}, newer than this program can read ({version}).");
            return found;
        }

        /// <summary>
        /// The version a file header ends with ("… Version 20"): the number after its last space,
        /// or null when the header ends in no number.
        /// </summary>
        public static int? ParseHeaderVersion(string header)
        {
            var last = header?.Trim().Split(' ').LastOrDefault();
            return int.TryParse(last, out var version) ? version : (int?)null;
        }

        /// <summary>
        /// Reads the closing version number of a block; it must equal the opening one.
        /// </summary>
        public static void DoubleCheckVersion(BinaryReader stream, int version)
        {
            int found = stream.ReadInt32();
            if (found != version)
                throw new IXRARIXException($"The file is damaged: a block opened with version {version} closed with {found}.");
        }

        /// <summary>
        /// Writes the count and then the items.
        /// </summary>
        public static void WriteSeq(this BinaryWriter stream, List<double> items)
        {
            stream.Write(items.Count);
            foreach (double item in items)
                stream.Write(item);
        }

        public static void WriteSeq(this BinaryWriter stream, List<int> items)
        {
            stream.Write(items.Count);
            foreach (int item in items)
                stream.Write(item);
        }

        /// <summary>
        /// Replaces the list's items with those <see cref="WriteSeq(BinaryWriter, List{double})"/> wrote.
        /// </summary>
        public static void ReadSeq(this BinaryReader stream, List<double> items)
        {
            items.Clear();
            int count = stream.ReadInt32();
            for (int i = 0; i < count; i++)
                items.Add(stream.ReadDouble());
        }

        public static void ReadSeq(this BinaryReader stream, List<int> items)
        {
            items.Clear();
            int count = stream.ReadInt32();
            for (int i = 0; i < count; i++)
                items.Add(stream.ReadInt32());
        }

        /// <summary>
        /// Writes whether there is a value, then the value when there is one.
        /// </summary>
        public static void WriteOptional(this BinaryWriter stream, double? value)
        {
            stream.Write(value.HasValue);
            if (value.HasValue)
                stream.Write(value.Value);
        }

        public static double? ReadOptional(this BinaryReader stream) => stream.ReadBoolean() ? stream.ReadDouble() : default(double?);

        /// <summary>
        /// Writes the number of items, then the name of each, so that they can be found again by name.
        /// </summary>
        public static void WriteNames<T>(this BinaryWriter stream, IReadOnlyCollection<T> items, Func<T, string> name)
        {
            stream.Write(items.Count);
            foreach (T item in items)
                stream.Write(name(item));
        }

        /// <summary>
        /// Reads what <see cref="WriteNames"/> wrote: the items that <paramref name="find"/> gives for the
        /// names, leaving out the names it finds nothing for (null).
        /// </summary>
        public static List<T> ReadNamed<T>(this BinaryReader stream, Func<string, T> find)
            where T : class
        {
            int count = stream.ReadInt32();
            var items = new List<T>();
            for (int i = 0; i < count; i++)
            {
                var item = find(stream.ReadString());
                if (item != null)
                    items.Add(item);
            }
            return items;
        }
    }
}
