/*
 * Lets the user edit an area's ordered boundary vertices in a modal inspector dialog. Modify
 * builds the dialog from the current boundary and the full vertex set, and on OK returns the
 * nested UIBoundary's edited list; Cancel or any exception returns null. UIBoundary shows one
 * drop-down per boundary position. Each offers every vertex by name, optionally with its location,
 * plus a removal entry, and each choice is written back into UIBoundary's own copy of the
 * boundary.
 */
using IXRARIX.VisualAnalysis.Data.Structure;
using System.Windows;
using IXRARIX.UI.Inspector;
using IXRARIX.Data;
using IXRARIX.Core.Utility.Reflection;
using System.ComponentModel;
using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Interfaces;

namespace IXRARIX.VisualAnalysis.Dialogs
{
    #region Classes

    /// <summary>
    /// Interaction logic for AreaBoundaryDialog.xaml
    /// </summary>

    public partial class AreaBoundaryDialog : Window
    {
        #region Constructors/destructors

        #endregion

        #region Methods

        public static List<Vertex> Modify(IEnumerable<Vertex> original, IEnumerable<Vertex> all)
        {
            // Any exception raised while building or showing the dialog is swallowed and reported
            // as null, the same as Cancel.
            try
            {
                AreaBoundaryDialog dialog = new AreaBoundaryDialog(original, all);

                if (dialog.ShowDialog() == true)
                {
                    return dialog.GetBoundary();
                }

                return null;
            }
            catch
            {
                return null;
            }
        }

        private AreaBoundaryDialog(IEnumerable<Vertex> original, IEnumerable<Vertex> all)
        {
            Owner = Application.Current.MainWindow;

            InitializeComponent();

            mInspector.Inspector = new SingleInspector<UIBoundary>(new UIBoundary(original, all));
            // Widens the inspector's name column to one and a quarter times its current width.
            mInspector.NameWidth *= 1.25;
        }

        private List<Vertex> GetBoundary()
        {
            // Returns the list that UIBoundary.SetDynamicValue edited in place.
            return ((SingleInspector<UIBoundary>)mInspector.Inspector).Single.Boundary;
        }

        private void OKClick(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void CancelClick(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        #endregion

        private class UIBoundary : UIObject
        {
            #region Fields

            private const string RemoveString = "**Remove**";

            /// <summary>
            /// Holds a copy of the original vertices. Edits replace or remove entries here, so the
            /// caller's sequence is left unchanged.
            /// </summary>
            public readonly List<Vertex> Boundary;
            private readonly List<Vertex> mAll;
            
            /// <summary>
            /// Holds the drop-down choices: all vertices sorted by name in the current display
            /// format, ending with RemoveString.
            /// </summary>
            private List<string> mNames;

            private bool mShowLocations;

            #endregion

            public UIBoundary(IEnumerable<Vertex> original, IEnumerable<Vertex> all)
            {
                Debugging.AssertObject(original, "original sent to UIBoundary");
                Debugging.AssertCondition(original.Any(), "empty original sent to UIBoundary");
                Debugging.AssertObject(all, "all sent to UIBoundary");
                Debugging.AssertCondition(all.Any(), "all sent to UIBoundary");

                Boundary = original.ToList();
                mAll = all.ToList();

                mNames = BuildNames();
                mShowLocations = false;
            }

            #region Accessors

            [BooleanText("Yes", "No")]
            [DisplayName("Show Location")]
            [Category("Display")]
            [Description("Show each vert's location in addition to its name.")]
            public bool ShowLocations
            {
                get => mShowLocations;
                set
                {
                    mShowLocations = value;
                    // The names are rebuilt so the drop-down strings match the new display format,
                    // which Parse relies on when it maps a choice back to a vertex.
                    mNames = BuildNames();
                    InvalidateCategories();
                }
            }

            /// <summary>
            /// Keys are one-based position labels and values are display strings. For example, a
            /// three-vertex boundary gives Vertex 1 to Vertex 3, which SetDynamicValue parses back
            /// to list indices.
            /// </summary>
            [StringComboBox]
            [Category("Boundary Points")]
            [Description("Select the vertices that define the area's boundary.")]
            public Dictionary<string, string> Vertices => Boundary.Select((x, i) => (key: $"Vertex {i + 1}", value: Display(x))).ToDictionary(p => p.key, p => p.value);

            #endregion

            #region Methods

            public override void SetDynamicValue(string propertyName, string key, object value)
            {
                if (propertyName == nameof(Vertices))
                {
                    // Skips the six characters of the Vertex prefix. For the key Vertex 3 this
                    // leaves " 3", which int.TryParse accepts despite the leading space, giving
                    // index 3 and list slot 2.
                    if (int.TryParse(key.Substring(6), out int index))
                    {
                        string name = (string) value;

                        if (name == RemoveString)
                        {
                            // Removing an entry shifts the later entries down, so the categories
                            // are rebuilt to renumber the keys.
                            Boundary.RemoveAt(index - 1);
                            InvalidateCategories();
                        }
                        else
                        {
                            // The chosen string is reduced to a name and matched against all
                            // vertices. The first vertex with that name wins, and a choice that
                            // matches nothing leaves the boundary unchanged.
                            var vertex = mAll.FirstOrDefault(x => x.Name == Parse(name));

                            if(vertex != null)
                            {
                                Boundary[index - 1] = vertex;
                            }
                        }
                    }
                }
            }

            private string Display(Vertex v)
            {
                if (!mShowLocations)
                {
                    return v.Name;
                }

                // Name and location are separated by a tab so that Parse can recover the name by
                // splitting on it.
                return v.Name + "\t" + v.Print();
            }
            
            private string Parse(string display)
            {
                if (!mShowLocations)
                {
                    return display;
                }

                return display.Split('\t')[0];
            }

            private List<string> BuildNames()
            {
                return mAll.OrderBy(x => x.Name).Select(Display).Append(RemoveString).ToList();
            }

            public override IReadOnlyList<string> StringDropDownOptions(string propertyName)
            {
                if (propertyName == nameof(Vertices))
                {
                    return mNames;
                }

                return base.StringDropDownOptions(propertyName);
            }

            #endregion
        }
    }
    #endregion
}
