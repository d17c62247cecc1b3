using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using IXRARIX.Core.Utility;
using IXRARIX.Data.Report;

namespace IXRARIX.VisualAnalysis.Data.Reporting
{
    /// <summary>
    /// The report styles (templates): the built-in ones and those the user saved on this machine.
    /// The user's styles are kept in 'ReportStyles.xml' in the program's folder under the user's
    /// application data; each style is stored there as its report written in binary (base 64).
    /// </summary>
    public class ReportStyleManager
    {
        private const string FileName = "ReportStyles.xml";

        private static ReportStyleManager sInstance = new ReportStyleManager(null);

        private readonly string mFilePath;
        private readonly List<VATextReport> mCustomerStyles = new List<VATextReport>();
        private readonly List<VATextReport> mIXRARIXStyles = new List<VATextReport>();
        private bool mDirty;

        private ReportStyleManager(string filePath)
        {
            mFilePath = filePath;
        }

        /// <summary>The styles of the running program (set up by <see cref="LoadDatabase"/>).</summary>
        public static ReportStyleManager Instance => sInstance;

        /// <summary>
        /// Sets up the built-in styles (the table factory must be initialised) and reads the
        /// user's styles of this product; returns the problems met.
        /// </summary>
        public static IReadOnlyList<BaseDataError> LoadDatabase(string productName)
        {
            var folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), productName ?? "VisualAnalysis");
            return LoadDatabase(new ReportStyleManager(Path.Combine(folder, FileName)));
        }

        private static IReadOnlyList<BaseDataError> LoadDatabase(ReportStyleManager manager)
        {
            var errors = new List<BaseDataError>();
            manager.mIXRARIXStyles.AddRange(VAReportTypeDefinitions.BuiltInStyles());
            if (manager.mFilePath != null && File.Exists(manager.mFilePath))
            {
                try
                {
                    manager.ReadFile(errors);
                }
                catch (Exception ex)
                {
                    errors.Add(new BaseDataError("Your report styles could not be read from " + manager.mFilePath + ": " + ex.Message, new FileInfo(manager.mFilePath)));
                }
            }
            sInstance = manager;
            return errors;
        }

        /// <summary>The styles the user saved, in the order saved.</summary>
        public IReadOnlyList<ITextReport> CustomerList => mCustomerStyles;

        /// <summary>The built-in styles.</summary>
        public IReadOnlyList<ITextReport> IXRARIXList => mIXRARIXStyles;

        /// <summary>The user's styles, then the built-in ones.</summary>
        public IReadOnlyList<ITextReport> FullList => mCustomerStyles.Concat(mIXRARIXStyles).Cast<ITextReport>().ToList();

        /// <summary>The style with this name (the user's first), or null.</summary>
        public ITextReport FindStyleByName(string name)
        {
            return FullList.FirstOrDefault(s => s.Name == name);
        }

        /// <summary>
        /// Saves a copy of the report as a style of the user's under its name, replacing the
        /// user's style of that name.
        /// </summary>
        public void SaveStyle(ITextReport report)
        {
            var style = new VATextReport(null, report) { Status = ReportStatus.CustomerStyle };
            int index = mCustomerStyles.FindIndex(s => s.Name == style.Name);
            if (index >= 0)
            {
                mCustomerStyles[index] = style;
            }
            else
            {
                mCustomerStyles.Add(style);
            }
            mDirty = true;
        }

        /// <summary>Removes these styles of the user's (others are ignored).</summary>
        public void RemoveStyles(IEnumerable<ITextReport> styles)
        {
            foreach (var style in styles.ToList())
            {
                if (style is VATextReport own && mCustomerStyles.Remove(own))
                {
                    mDirty = true;
                }
                else if (style != null && mCustomerStyles.RemoveAll(s => s.Name == style.Name) > 0)
                {
                    mDirty = true;
                }
            }
        }

        /// <summary>
        /// Writes the user's styles to their file if they changed since read.
        /// </summary>
        public void SaveUserChanges()
        {
            if (!mDirty || mFilePath == null)
            {
                return;
            }
            Directory.CreateDirectory(Path.GetDirectoryName(mFilePath));
            var root = new XElement("ReportStyles");
            foreach (var style in mCustomerStyles)
            {
                using (var memory = new MemoryStream())
                {
                    using (var writer = new BinaryWriter(memory))
                    {
                        style.Write(writer);
                    }
                    root.Add(new XElement("Style", new XAttribute("Name", style.Name ?? string.Empty), Convert.ToBase64String(memory.ToArray())));
                }
            }
            new XDocument(root).Save(mFilePath);
            mDirty = false;
        }

        private void ReadFile(List<BaseDataError> errors)
        {
            var root = XDocument.Load(mFilePath).Root;
            foreach (var element in root.Elements("Style"))
            {
                try
                {
                    using (var reader = new BinaryReader(new MemoryStream(Convert.FromBase64String(element.Value))))
                    {
                        var style = new VATextReport(null, reader) { Status = ReportStatus.CustomerStyle };
                        mCustomerStyles.Add(style);
                    }
                }
                catch (Exception ex)
                {
                    errors.Add(new BaseDataError("The report style '" + (string)element.Attribute("Name") + "' could not be read: " + ex.Message, new FileInfo(mFilePath)));
                }
            }
        }
    }
}
