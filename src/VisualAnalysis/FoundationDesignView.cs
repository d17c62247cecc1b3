using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using IXRARIX.QuickFooting;
using IXRARIX.VisualAnalysis.Data;
using IXRARIX.VisualAnalysis.Data.Structure;
using VA = IXRARIX.VisualAnalysis.Management.VA;

namespace IXRARIX.VisualAnalysis
{
    /// <summary>
    /// The foundation design view: the options handed to QuickFooting, the footing design program.
    /// It lists the project's foundations and lets the user say how each is designed (as a footing,
    /// a pier shaft, a mat, or not at all); the Design button runs the DesignFoundation command, which
    /// hands the three lists to QuickFooting. Here QuickFooting is a stand-in that designs nothing;
    /// its answer for each foundation is shown under the list.
    /// </summary>
    public class FoundationDesignView : UserControl
    {
        /// <summary>
        /// How a foundation is designed.
        /// </summary>
        public enum DesignAs
        {
            Footing,
            PierShaft,
            Mat,
            NotDesigned
        }

        /// <summary>
        /// One row of the list: a foundation and how it is designed.
        /// </summary>
        public class Row
        {
            public string Name { get; set; }
            public DesignAs Kind { get; set; }
        }

        public FoundationDesignView()
        {
            mRows = new ObservableCollection<Row>();

            var list = new DataGrid
            {
                ItemsSource = mRows,
                AutoGenerateColumns = false,
                CanUserAddRows = false,
                CanUserDeleteRows = false,
                HeadersVisibility = DataGridHeadersVisibility.Column,
                MinHeight = 120
            };
            list.Columns.Add(new DataGridTextColumn { Header = "Foundation", Binding = new Binding(nameof(Row.Name)), IsReadOnly = true, Width = new DataGridLength(1, DataGridLengthUnitType.Star) });
            list.Columns.Add(new DataGridComboBoxColumn
            {
                Header = "Design As",
                ItemsSource = Enum.GetValues(typeof(DesignAs)),
                SelectedItemBinding = new Binding(nameof(Row.Kind)) { Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged },
                Width = new DataGridLength(120)
            });

            var design = new Button
            {
                Content = "Design",
                Command = UICommands.DesignFoundation,
                Margin = new Thickness(0, 6, 0, 6),
                Padding = new Thickness(12, 2, 12, 2),
                HorizontalAlignment = HorizontalAlignment.Right
            };

            mMessages = new TextBlock { TextWrapping = TextWrapping.Wrap };

            mOptions = new DockPanel { LastChildFill = true };
            DockPanel.SetDock(design, Dock.Bottom);
            mOptions.Children.Add(design);
            mOptions.Children.Add(list);

            var root = new DockPanel { Margin = new Thickness(8) };
            DockPanel.SetDock(mMessages, Dock.Bottom);
            root.Children.Add(mMessages);
            root.Children.Add(mOptions);
            Content = root;

            Reset();
        }

        /// <summary>
        /// The foundations to design as spread footings.
        /// </summary>
        public IEnumerable<Foundation> FootingsToDesign => Chosen(DesignAs.Footing);

        /// <summary>
        /// The foundations to design as pier shafts.
        /// </summary>
        public IEnumerable<Foundation> PierShaftsToDesign => Chosen(DesignAs.PierShaft);

        /// <summary>
        /// The foundations to design as mats.
        /// </summary>
        public IEnumerable<Foundation> MatsToDesign => Chosen(DesignAs.Mat);

        /// <summary>
        /// Re-reads the project's foundations. Foundations listed before keep their choice; new ones
        /// are designed as footings.
        /// </summary>
        public void Reset()
        {
            var before = mRows.ToDictionary(r => r.Name, r => r.Kind);
            mRows.Clear();
            if (!VA.Controller.IsProjectOpen)
                return;

            foreach (var f in VA.Controller.Project.Model.Foundations)
            {
                mRows.Add(new Row { Name = f.Name, Kind = before.TryGetValue(f.Name, out var kind) ? kind : DesignAs.Footing });
            }
        }

        /// <summary>
        /// Turns the options off (while QuickFooting takes the project) or on again; turning them on
        /// re-reads the project's foundations.
        /// </summary>
        public void SetOptionsEnabled(bool enabled)
        {
            if (enabled)
                Reset();
            mOptions.IsEnabled = enabled;
        }

        /// <summary>
        /// After a foundation design the answer of QuickFooting for each foundation is shown; a new
        /// or changed project re-reads the list.
        /// </summary>
        public void OnChange(Change change)
        {
            switch (change.Type)
            {
                case ChangeType.FoundationDesign:
                    ShowDesignAnswers();
                    break;
                case ChangeType.Project:
                case ChangeType.Data:
                    Reset();
                    mMessages.Text = string.Empty;
                    break;
            }
        }

        void ShowDesignAnswers()
        {
            if (!VA.Controller.IsProjectOpen)
                return;

            var project = VA.Controller.Project;
            string projectName = Path.GetFileNameWithoutExtension(VA.Controller.FullFileNameAndPath ?? string.Empty);
            int cases = project.Results.Count();
            var lines = new List<string>();
            foreach (var f in FootingsToDesign.Concat(PierShaftsToDesign).Concat(MatsToDesign))
            {
                string answer = FootingDesigner.Design(projectName, f.Name, f.NetArea, f.Thickness, cases);
                lines.Add(answer ?? ("Foundation \"" + f.Name + "\" was designed."));
            }
            mMessages.Text = lines.Any() ? string.Join(Environment.NewLine, lines) : "No foundation was chosen for design.";
        }

        IEnumerable<Foundation> Chosen(DesignAs kind)
        {
            if (!VA.Controller.IsProjectOpen)
                return Enumerable.Empty<Foundation>();

            var names = new HashSet<string>(mRows.Where(r => r.Kind == kind).Select(r => r.Name));
            return VA.Controller.Project.Model.Foundations.Where(f => names.Contains(f.Name)).ToList();
        }

        readonly ObservableCollection<Row> mRows;
        readonly DockPanel mOptions;
        readonly TextBlock mMessages;
    }
}
