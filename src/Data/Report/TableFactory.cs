using System;
using System.Collections.Generic;
using System.Linq;

namespace IXRARIX.Data.Report
{
    /// <summary>
    /// Knows every kind of report table the program offers. It is initialised once at start-up
    /// with the program's table definitions; after that <see cref="Instance"/> holds one table of
    /// each kind, with default settings, in definition order (the tables a report can add).
    /// </summary>
    public class TableFactory
    {
        private static readonly object sLock = new object();
        private static TableFactory sInstance = new TableFactory(new TableType[0]);

        private readonly IReadOnlyList<TableType> mTypes;
        private readonly Dictionary<Type, TableType> mByClass;
        private IReadOnlyList<ReportTable> mTables;

        private TableFactory(IEnumerable<TableType> types)
        {
            mTypes = types.ToList();
            mByClass = new Dictionary<Type, TableType>();
            foreach (var type in mTypes)
            {
                mByClass[type.TableClass] = type;
            }
        }

        /// <summary>
        /// Sets the kinds of table the program offers (a second call replaces the first).
        /// </summary>
        public static void InitializeTableFactory(IEnumerable<TableType> tableTypes)
        {
            lock (sLock)
            {
                sInstance = new TableFactory(tableTypes);
            }
        }

        public static TableFactory Instance => sInstance;

        /// <summary>
        /// The definition of the table class, or null when it is not one of the program's tables.
        /// </summary>
        public static TableType TypeOf(Type tableClass)
        {
            return sInstance.mByClass.TryGetValue(tableClass, out var type) ? type : null;
        }

        /// <summary>The table definitions, in the order they were given.</summary>
        public IReadOnlyList<TableType> Types => mTypes;

        /// <summary>
        /// One table of each kind, with default settings. They are shared: a report adds a copy.
        /// </summary>
        public IReadOnlyList<ReportTable> Tables
        {
            get
            {
                if (mTables == null)
                {
                    mTables = mTypes.Select(Create).ToList();
                }
                return mTables;
            }
        }

        /// <summary>
        /// A new table of the kind with this title (ignoring case), or null when there is none.
        /// </summary>
        public ReportTable Create(string typeTitle)
        {
            var type = mTypes.FirstOrDefault(t => string.Equals(t.Title, typeTitle, StringComparison.OrdinalIgnoreCase));
            return type == null ? null : Create(type);
        }

        private static ReportTable Create(TableType type)
        {
            return (ReportTable)Activator.CreateInstance(type.TableClass, true);
        }
    }
}
