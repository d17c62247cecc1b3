/*
 * Wraps a plot view as an editable property object. Four properties read and write straight
 * through to the PlotBase, and component-model attributes label and group them. ShowDialog and
 * EnumConverter answer per-property requests keyed by property name. The constructor builds the
 * label-to-enum maps for GridLines and Shadows, and the customize dialog opens only through the
 * CustomizeDialog property name.
 */
using Gigasoft.ProEssentials.Enums;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data;
using IXRARIX.UI.Graphics.Plotting;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace IXRARIX.VisualAnalysis
{
    public class UIPlot : UIObject
    {
        private PlotBase mView;

        /// <summary>
        /// Maps display labels to grid styles, e.g. "Dotted" maps to GridStyle.Dot; EnumConverter
        /// returns it for GridLines.
        /// </summary>
        private Dictionary<string, Enum> mGridLinesMap;

        /// <summary>
        /// Maps display labels to shadow styles, e.g. "3D" maps to DataShadows.ThreeDimensional;
        /// EnumConverter returns it for Shadows.
        /// </summary>
        private Dictionary<string, Enum> mPlotShadowMap;

        public UIPlot(PlotBase view)
        {
            mGridLinesMap = new Dictionary<string, Enum>()
            {
                { "Thin" , GridStyle.Thin },
                { "Thick" , GridStyle.Thick},
                { "Dotted", GridStyle.Dot },
                { "Dashed", GridStyle.Dash }
            };

            mPlotShadowMap = new Dictionary<string, Enum>()
            {
                { "None" , DataShadows.None },
                { "Shadow" , DataShadows.Shadows},
                { "3D", DataShadows.ThreeDimensional }
            };

            Debugging.AssertObject(view, "null view in UIPlot");

            mView = view;
        }

        [Category("Graph Details")]
        [DisplayName("Annotations")]
        [Description("Should key data points be labeled?")]
        public bool Annotations
        {
            get => mView.Annotations;
            set
            {
                // Writes only when the value differs, so assigning the current value leaves the
                // view untouched; the other setters below follow the same pattern.
                if (mView.Annotations != value)
                {
                    mView.Annotations = value;
                }
            }
        }

        [Description("Should data points have symbols displayed?")]
        [Category("Graph Details")]
        [DisplayName("Data Points")]
        public bool DataPoints
        {
            get => mView.DataPoints;
            set
            {
                if (mView.DataPoints != value)
                {
                    mView.DataPoints = value;
                }
            }
        }

        [Category("Graph Details")]
        [Description("What type of grid lines should be used?")]
        [DisplayName("Grid Lines")]
        public GridStyle GridLines
        {
            get => mView.GridLines;
            set
            {
                if (mView.GridLines != value)
                {
                    mView.GridLines = value;
                }
            }
        }

        [Description("What type of shadows should be used?")]
        [Category("Graph Details")]
        [DisplayName("Shadows")]
        public DataShadows Shadows
        {
            get => mView.Shadows;
            set
            {
                if (mView.Shadows != value)
                {
                    mView.Shadows = value;
                }
            }
        }

        /// <summary>
        /// The returned text is constant; the property exists so that its name can be matched in
        /// ShowDialog, which then opens the view's customize dialog.
        /// </summary>
        [Category("Graph Details")]
        [Description("Change specific graph format information like colors and fonts as well as the basic type of plot used.")]
        [DialogControl]
        [DisplayName("Details Dialog")]
        public string CustomizeDialog => "Customize";

        public override void ShowDialog(string propertyName)
        {
            if (propertyName == nameof(CustomizeDialog))
            {
                // Guards against a null view, since the constructor's assertion is the only other
                // check on it.
                if (mView != null)
                {
                    mView.DoCustomizeDialog();
                }
            }
        }


        /// <summary>
        /// Answers by property name: GridLines and Shadows get their label maps, e.g. a request for
        /// "Shadows" returns the three-entry shadow map, and any other property gets null.
        /// </summary>
        public override IReadOnlyDictionary<string, Enum> EnumConverter(string propertyName)
        {
            if (propertyName == nameof(GridLines))
            {
                return mGridLinesMap;
            }
            if (propertyName == nameof(Shadows))
            {
                return mPlotShadowMap;
            }
            return null;
        }

        public override bool Visible(string propertyName, string categoryName)
        {
            return base.Visible(propertyName, categoryName);
        }

        protected override void OnPropertyChanged(string propertyName)
        {
            base.OnPropertyChanged(propertyName);
        }
    }
}
