/*
 * Models one editable row of a WPF DataGrid that lists new nodes by name and x, y, z text.
 * Coordinate text is parsed in the large length unit and rewritten in its display form when it
 * parses. Status checks the row against the model's nodes and against the grid's other rows, so
 * every edit raises a Status change on all rows. Once any coordinate is entered, blank ones count
 * as zero. BeginEdit keeps a snapshot that CancelEdit restores, and the IDataErrorInfo indexer
 * flags coordinate cells whose text does not parse.
 */
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;
using IXRARIX.Data;
using IXRARIX.VisualAnalysis.Data;
using IXRARIX.VisualAnalysis.Data.Structure;
using IXRARIX.VisualAnalysis.Management;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace IXRARIX.VisualAnalysis.Dialogs
{
    public class NodeGroup : System.ComponentModel.INotifyPropertyChanged, System.ComponentModel.IEditableObject, System.ComponentModel.IDataErrorInfo
    {
        /// <summary>
        /// The grid whose Items are the sibling rows used for duplicate checks and status refresh.
        /// It is null in copies made by the copy constructor.
        /// </summary>
        private readonly System.Windows.Controls.DataGrid mParent;
        private string mName;
        private string mXs, mYs, mZs;

        /// <summary>
        /// Constructor for new NodeGroup
        /// </summary>
        public NodeGroup(System.Windows.Controls.DataGrid parent)
        {
            mParent = parent;
            // Every field starts empty, so a fresh row reports a null Status.
            mName = mXs = mYs = mZs = "";
        }

        /// <summary>
        /// Copy constructor
        /// </summary>
        public NodeGroup(NodeGroup other)
        {
            // Copies only the name and the coordinate text. The copy has no grid and no snapshot,
            // so it never refreshes other rows.
            Assign(this, other);
            mParent = null;
            mCopy = null;
        }

        /// <summary>
        /// Assigns the given values (usually from a node that already exists)
        /// </summary>
        public void Assign(string nodeName, double x, double y, double z)
        {
            mName = nodeName;
            // The values are formatted in the large length unit so they read the same way as typed
            // entries.
            mXs = Core.Units.Unit.show(Core.Units.ETUnit.LENGTH_LARGE_UNIT, x);
            mYs = Core.Units.Unit.show(Core.Units.ETUnit.LENGTH_LARGE_UNIT, y);
            mZs = Core.Units.Unit.show(Core.Units.ETUnit.LENGTH_LARGE_UNIT, z);
        }

        private static void Assign(NodeGroup to, NodeGroup from)
        {
            to.mName = from.mName;
            to.mXs = from.mXs;
            to.mYs = from.mYs;
            to.mZs = from.mZs;
        }

        public string Name
        {
            get { return mName; }
            set
            {
                mName = value;
                OnPropertyChanged("Name");

                // Renaming can make a duplicate-name error appear or vanish on another row, so
                // every row's Status is refreshed, not just this one.
                UpdateStatusBinding();
            }
        }

        public string XCoordinate
        {
            get { return mXs; }
            set
            {
                SetCoordinate(ref mXs, value);
                OnPropertyChanged("XCoordinate");

                UpdateStatusBinding();
            }
        }

        public string YCoordinate
        {
            get { return mYs; }
            set
            {
                SetCoordinate(ref mYs, value);
                OnPropertyChanged("YCoordinate");

                UpdateStatusBinding();
            }
        }

        public string ZCoordinate
        {
            get { return mZs; }
            set
            {
                SetCoordinate(ref mZs, value);
                OnPropertyChanged("ZCoordinate");

                UpdateStatusBinding();
            }
        }

        public string Status
        {
            get
            {
                // A row with neither a name nor any coordinate text is blank and gets a null
                // Status. Otherwise Status is "OK" or the first error message.
                if (HasName() || HasLocationEntry())
                {
                    string error = IsValid();
                    return error != null ? error : "OK";
                }
                else
                {
                    return null;
                }
            }
        }

        #region Helper Methods

        private static void SetCoordinate(ref string coord, string value)
        {
            // Text that fails to parse is kept as typed so the user can see and correct it.
            // Parsable text is replaced by its display form, and blank text stays blank.
            coord = value;

            if (!string.IsNullOrWhiteSpace(value))
            {
                Core.Units.ETUnitError error = Core.Units.ETUnitError.NO_UNIT_ERROR;
                double number = Core.Units.Unit.parse(Core.Units.ETUnit.LENGTH_LARGE_UNIT, value, ref error);

                if (error == Core.Units.ETUnitError.NO_UNIT_ERROR)
                    coord = Core.Units.Unit.show(Core.Units.ETUnit.LENGTH_LARGE_UNIT, number);
            }
        }

        private void UpdateStatusBinding()
        {
            if (mParent != null)
            {
                // force each item to update on its validity status in the data grid
                foreach (object item in mParent.Items)
                {
                    NodeGroup group = item as NodeGroup;
                    if (group != null)
                        group.OnPropertyChanged("Status");
                }
            }
        }

        public string IsValid()
        {
            string result;

            // Checks run in order: the name (only when one is entered), then the point if the
            // coordinates form one. If they do not form a point, the per-coordinate parse messages
            // are reported instead.
            if (HasName() && (result = IsNameValid()) != null)
                return result;

            if (HasLocation())
            {
                if ((result = IsLocationValid()) != null)
                    return result;
            }
            else
            {
                if ((result = AreCoordinatesValid()) != null)
                    return result;
            }

            return null;
        }

        public bool HasName()
        {
            return !string.IsNullOrWhiteSpace(Name);
        }

        public bool HasLocation()
        {
            return Location() != null;
        }

        public bool HasLocationEntry()
        {
            // True when at least one of the three coordinate texts is not blank.
            return new[] { mXs, mYs, mZs }.Enumerate().Any(s => !string.IsNullOrWhiteSpace(s));
        }

        public Core.Interfaces.IPoint3D Location()
        {
            if (HasLocationEntry())
            {
                // Each text is paired with its parsed value. TryGetDouble gives 0 for blank text
                // and null for text that does not parse, so ("3", "", "2") becomes (3, 0, 2),
                // while ("3", "abc", "") produces no point.
                List<Tuple<string, double?>> pairs = new[] { mXs, mYs, mZs }.Enumerate().Select(c => Tuple.Create(c, TryGetDouble(c))).ToList();

                // if there's two entered coordinates, that's ok, assume the missing one is zero
                if (pairs.Where(p => p.Item2.HasValue).Count() == 2)
                {
                    int blankIndex = pairs.FindIndex(p => !p.Item2.HasValue);
                    if (string.IsNullOrWhiteSpace(pairs[blankIndex].Item1))
                        pairs[blankIndex] = new Tuple<string, double?>("0", 0);
                }

                // A point is built only when all three coordinates have a value.
                if (pairs.All(p => p.Item2 != null))
                {
                    List<double> vals = pairs.Select(p => p.Item2.Value).ToList();
                    return new Core.Geometry.Point3D(vals[0], vals[1], vals[2]);
                }
            }
            
            return null;
        }

        /// <summary>
        /// Returns error message or null
        /// </summary>
        private string IsNameValid()
        {
            // Checks against the model's existing nodes first, then against the other named rows.
            // This row is left out so it does not match itself.
            NameComparer comparer = new NameComparer(VA.Controller.Project.Model.Nodes);

            if (comparer.Contains(mName))
                return "Node name is alredy used in the model.";

            comparer = new NameComparer();

            foreach (object item in mParent.Items)
            {
                NodeGroup group = item as NodeGroup;
                if (group != null && group != this && group.HasName())
                    comparer.Add(group.Name);
            }

            if (comparer.Contains(mName))
                return "Node name is alredy used in the list.";

            return null;
        }

        /// <summary>
        /// Returns error message or null
        /// </summary>
        private string IsLocationValid()
        {
            Core.Interfaces.IPoint3D loc = Location();

            if (loc != null)
            {
                // Both the model's nodes and the other rows' points count as duplicates when they
                // lie within the project's nodal tolerance.
                double tol = VA.Controller.Project.Criteria.NodalTolerance;

                if (VA.Controller.Project.Model.Nodes.AnyAt(loc, tol))
                    return "Node already exists at this location.";

                List<Core.Interfaces.IPoint3D> locations = new List<Core.Interfaces.IPoint3D>();

                foreach (object item in mParent.Items)
                {
                    NodeGroup group = item as NodeGroup;
                    if (group != null && group != this && group.HasLocation())
                        locations.Add(group.Location());
                }

                if (locations.AnyAt(loc, tol))
                    return "You have already used this node location in your list.";
            }

            return null;
        }

        private string AreCoordinatesValid()
        {
            // The coordinates are checked in x, y, z order and the first parse message is
            // returned. The pattern test fails on null, so an all-valid row returns null.
            if (new[] { mXs, mYs, mZs }.Enumerate().Select(s => IsCoordinateValid(s)).FirstOrDefault(e => e != null) is string error)
                return error;

            return null;
        }

        private static string IsCoordinateValid(string entry)
        {
            if (!string.IsNullOrWhiteSpace(entry))
            {
                Core.Units.ETUnitError error = Core.Units.ETUnitError.NO_UNIT_ERROR;
                Core.Units.Unit.parse(Core.Units.ETUnit.LENGTH_LARGE_UNIT, entry, ref error);

                if (error != Core.Units.ETUnitError.NO_UNIT_ERROR)
                    return Core.Units.Unit.LastParseMessage;
            }

            return null;
        }

        private static double? TryGetDouble(string sValue)
        {
            if (!string.IsNullOrWhiteSpace(sValue))
            {
                double value = Core.Units.Unit.parse(Core.Units.ETUnit.LENGTH_LARGE_UNIT, sValue);
                // LastParseError is read immediately after the parse, which ties it to this value.
                // Blank text falls to the else branch and counts as a zero coordinate.
                return Core.Units.Unit.LastParseError == Core.Units.ETUnitParseError.NONE ? (double?)value : null;
            }
            else
            {
                return 0;
            }
        }
        #endregion

        #region INotifyPropertyChanged Members

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            // The handler is copied to a local so that an unsubscription between the check and the
            // call cannot leave it null.
            System.ComponentModel.PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        #endregion

        #region IDataErrorInfo Members

        // makes the TextBox red by its validation error control template
        string System.ComponentModel.IDataErrorInfo.this[string columnName]
        {
            get
            {
                // Only the three coordinate columns are checked. For any other column propValue
                // stays null and IsCoordinateValid returns null, so there is no error.
                string propValue = null;

                if (columnName == "XCoordinate")
                    propValue = mXs;
                else if (columnName == "YCoordinate")
                    propValue = mYs;
                else if (columnName == "ZCoordinate")
                    propValue = mZs;

                return IsCoordinateValid(propValue);
            }
        }

        string System.ComponentModel.IDataErrorInfo.Error
        {
            // No row-level error is reported here; problems that involve the whole row are shown
            // through Status.
            get { return null; }
        }

        #endregion

        #region IEditableObject Members

        NodeGroup mCopy;

        public void BeginEdit()
        {
            // Snapshots the current name and coordinate text for CancelEdit to restore.
            mCopy = new NodeGroup(this);
        }

        public void CancelEdit()
        {
            if (mCopy != null)
            {
                Assign(this, mCopy);
                mCopy = null;
                // An empty property name tells bindings that every property changed, because
                // Assign writes the fields without raising per-property events. Sibling rows are
                // then refreshed, since the restored values change their duplicate checks.
                OnPropertyChanged(string.Empty);
                UpdateStatusBinding();
            }
        }

        /// <summary>
        /// Edits are written straight to the fields, so committing does nothing here.
        /// </summary>
        public void EndEdit()
        {
        }

        #endregion
    }
}
