/*
 * Computes the main window's title and window geometry, and supplies the CanExecute handlers that
 * decide whether ribbon and menu commands are enabled. Most handlers start with CanExecute false
 * and turn it on only when a project is open, often also requiring an active model, design, result
 * or graphics view. They then test the current selection, the model's contents, license flags, or
 * the visible load or result case. Every handler sets Handled so WPF stops routing the query. The
 * load-adding handlers reuse the selection handlers and then AND in VisibleCaseAcceptsLoads.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Controls.Ribbon;

using Application = System.Windows.Application;
using Clipboard = System.Windows.Clipboard;
using MessageBox = System.Windows.MessageBox;
using OpenFileDialog = Microsoft.Win32.OpenFileDialog;
using DragEventArgs = System.Windows.DragEventArgs;

using IXRARIX.Core;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Licensing;
using IXRARIX.UI.Utilities;
using IXRARIX.Data;
using IXRARIX.VisualAnalysis.Data;
using IXRARIX.VisualAnalysis.Data.Design;
using IXRARIX.VisualAnalysis.Data.Loads;
using IXRARIX.VisualAnalysis.Data.Results;
using IXRARIX.VisualAnalysis.Data.Structure;
using IXRARIX.VisualAnalysis.Graphics;
using IXRARIX.VisualAnalysis.Management;
using IXRARIX.FEA;
using Ab3d.DirectX;
using IXRARIX.VisualAnalysis;
using Ab3d.Visuals;
using CombinationType = IXRARIX.VisualAnalysis.Data.Loads.CombinationType;
using Assembly = System.Reflection.Assembly;
using UnloadedMember = IXRARIX.VisualAnalysis.Data.Structure.Member;

namespace IXRARIX.VisualAnalysis
{
    public partial class MainWindow : RibbonWindow, IVAMessageBroadcaster, ICutPlaneGraphics
    {
        /// <summary>
        /// Hidden from property browsers; the getter joins the product build with either the
        /// project's full path or "Unsaved Project", separated by " - ". For example, build B with
        /// path P gives "B - P", and build B with no path gives "B - Unsaved Project".
        /// </summary>
        [Browsable(false)]
        public String WindowTitle
        {
            get
            {
                List<String> elements = new List<string>();
                elements.Add(IXRARIX.Core.Licensing.Product.Information.ProductBuild);

                // A null path means the project has no file yet, so the placeholder text is used
                // instead.
                if (VA.Controller.FullFileNameAndPath != null)
                {
                    elements.Add(VA.Controller.FullFileNameAndPath);
                }
                else
                {
                    elements.Add("Unsaved Project");
                }

                return String.Join(" - ", elements);
            }
        }

        /// <summary>
        /// Passes whether the window is currently maximized to mWinLocation; what is stored besides
        /// that flag is decided there.
        /// </summary>
        private void SaveWindowSettings()
        {
            mWinLocation.SaveLocation(WindowState == WindowState.Maximized);
        }

        /// <summary>
        /// This property and the three that follow read and write mWinLocation directly, with no
        /// copy kept here, so bound values and the location store never diverge.
        /// </summary>
        public double WindowHeight
        {
            get
            {
                return mWinLocation.Height;
            }

            set
            {
                mWinLocation.Height = value;
            }
        }

        public double WindowWidth
        {
            get
            {
                return mWinLocation.Width;
            }

            set
            {
                mWinLocation.Width = value;
            }
        }

        public double WindowLeft
        {
            get
            {
                return mWinLocation.Left;
            }

            set
            {
                mWinLocation.Left = value;
            }
        }

        public double WindowTop
        {
            get
            {
                return mWinLocation.Top;
            }

            set
            {
                mWinLocation.Top = value;
            }
        }

        #region Access Restriction Check Methods

        /// <summary>
        /// Enabled only while a graphic window is active and the project reports at least one
        /// selected item of any kind.
        /// </summary>
        private void HaveSelection(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;

            if (VA.Controller.IsProjectOpen && GraphicsViewport.IsActiveGraphicWindow)
            {
                e.CanExecute = VA.Controller.Project.SelectedItems().Any();
            }

            e.Handled = true;
        }

        /// <summary>
        /// Only members, plates and areas count here; a selection of nothing but nodes or loads
        /// leaves the command disabled.
        /// </summary>
        private void HaveElementSelection(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;

            if (VA.Controller.IsProjectOpen && GraphicsViewport.IsActiveGraphicWindow)
            {
                e.CanExecute = VA.Controller.Project.Model.Members.Any(item => item.IsSelected) ||
                               VA.Controller.Project.Model.Plates.Any(item => item.IsSelected) ||
                               VA.Controller.Project.Model.Areas.Any(item => item.IsSelected);
            }

            e.Handled = true;
        }

        /// <summary>
        /// Uses the project's model-object selection, which is a different query from SelectedItems
        /// used by HaveSelection.
        /// </summary>
        private void HaveModelSelection(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;

            if (VA.Controller.IsProjectOpen && GraphicsViewport.IsActiveGraphicWindow)
            {
                e.CanExecute = VA.Controller.Project.SelectedModelObjects().Any();
            }

            e.Handled = true;
        }

        /// <summary>
        /// A license with VAHas2DDesign disables this command whatever the selection; otherwise the
        /// project decides whether the selected items share a plane.
        /// </summary>
        private void HaveSelectionInAPlane(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;

            if (VA.Controller.IsProjectOpen && GraphicsViewport.IsActiveGraphicWindow &&
                !LicenseeInformation.VAHas2DDesign)
            {
                e.CanExecute = VA.Controller.Project.SelectedItemsAreInAPlane();
            }

            e.Handled = true;
        }

        /// <summary>
        /// Merging needs at least two selected areas: one selected area gives Count 1, which is not
        /// greater than 1, so the command stays disabled.
        /// </summary>
        private void CanMergeSelectedAreas(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;

            if (OpenWithModelViewActive)
            {
                e.CanExecute = VA.Controller.Project.Model.Areas.Count(a => a.IsSelected) > 1;
            }

            e.Handled = true;
        }

        /// <summary>
        /// Because &amp;&amp; short-circuits, the area list is read only when
        /// OpenWithModelViewActive is true.
        /// </summary>
        private void HaveAreas(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = OpenWithModelViewActive && VA.Controller.Project.Model.Areas.Any();

            e.Handled = true;
        }

        /// <summary>
        /// Needs three or more nodes, since two nodes give Count 2, which fails the test. It is
        /// also blocked by the VAHas2DDesign license flag.
        /// </summary>
        private void CanCreateAutoAreas(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;

            if (OpenWithModelViewActive && !LicenseeInformation.VAHas2DDesign)
            {
                e.CanExecute = VA.Controller.Project.Model.Nodes.Count > 2;
            }

            e.Handled = true;
        }

        private void HaveNodes(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;

            if (VA.Controller.IsProjectOpen)
            {
                e.CanExecute = VA.Controller.Project.Model.Nodes.Any();
            }

            e.Handled = true;
        }

        /// <summary>
        /// Only non-orphan nodes count, so a model whose nodes are all orphans leaves spring
        /// generation disabled.
        /// </summary>
        private void CanGenerateSprings(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;

            if (VA.Controller.IsProjectOpen && !LicenseeInformation.VAHas2DDesign)
            {
                e.CanExecute = VA.Controller.Project.Model.Nodes.Any(node => !node.Orphan);
            }

            e.Handled = true;
        }

        private void HaveMembers(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;

            if (VA.Controller.IsProjectOpen)
            {
                e.CanExecute = VA.Controller.Project.Model.Members.Any();
            }

            e.Handled = true;
        }

        private void HavePlates(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;

            if (VA.Controller.IsProjectOpen)
            {
                e.CanExecute = VA.Controller.Project.Model.Plates.Any();
            }

            e.Handled = true;
        }

        /// <summary>
        /// The mesh is null when no project is open. The &amp;&amp; then stops before Project.Model
        /// is touched, and the command also needs at least one area flagged GenerateMesh.
        /// </summary>
        private void HaveAutoMesh(object sender, CanExecuteRoutedEventArgs e)
        {
            MeshData mesh = VA.Controller.IsProjectOpen ? VA.Controller.Project.Mesh : null;
            e.CanExecute = mesh != null && VA.Controller.Project.Model.Areas.Any(area => area.GenerateMesh);

            e.Handled = true;
        }

        /// <summary>
        /// Only loads belonging to the currently visible service case count; loads in any other
        /// case leave this disabled.
        /// </summary>
        private void HaveLoads(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;

            if (VA.Controller.IsProjectOpen)
            {
                LoadCase visibleCase = VAModelFilter.Filter.VisibleServiceCase;

                e.CanExecute = VA.Controller.Project.LoadManager.Loads.Any(l => l.LoadCase == visibleCase);
            }

            e.Handled = true;
        }

        private void IsNodeSelected(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;

            if (VA.Controller.IsProjectOpen)
            {
                e.CanExecute = VA.Controller.Project.SelectedNodes().Any();
            }

            e.Handled = true;
        }

        private void IsPlateSelected(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;

            if (VA.Controller.IsProjectOpen)
            {
                e.CanExecute = VA.Controller.Project.Model.Plates.Any(plate => plate.IsSelected);
            }

            e.Handled = true;
        }

        private void IsAreaSelected(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;

            if (VA.Controller.IsProjectOpen)
            {
                e.CanExecute = VA.Controller.Project.Model.Areas.Any(area => area.IsSelected);
            }

            e.Handled = true;
        }

        /// <summary>
        /// Enabled if either an area itself or any embedment inside any area is selected.
        /// </summary>
        private void IsAreaOrEmbedSelected(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;

            if (VA.Controller.IsProjectOpen)
            {
                e.CanExecute = VA.Controller.Project.Model.Areas.Any(area => area.IsSelected) ||
                    VA.Controller.Project.Model.Areas.SelectMany(area => area.Embedments).Any(embed => embed.IsSelected);
            }

            e.Handled = true;
        }

        private void IsAreaSideSelected(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;

            if (VA.Controller.IsProjectOpen)
            {
                e.CanExecute = VA.Controller.Project.Model.AreaSides.Any(side => side.IsSelected);
            }

            e.Handled = true;
        }

        /// <summary>
        /// Exactly one cable must be selected: zero or two or more selected cables both disable the
        /// command.
        /// </summary>
        private void IsCableSelected(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;

            if (VA.Controller.IsProjectOpen)
            {
                e.CanExecute = VA.Controller.Project.Model.Cables.Count(item => item.IsSelected) == 1;
            }

            e.Handled = true;
        }

        private void IsSpringSelected(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;

            if (VA.Controller.IsProjectOpen)
            {
                e.CanExecute = VA.Controller.Project.Model.Springs.Any(item => item.IsSelected);
            }

            e.Handled = true;
        }

        private void IsLoadSelected(object sender,  CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;

            if (OpenWithModelViewActive)
            {
                e.CanExecute = VA.Controller.Project.SelectedLoads().Any();
            }
            
            e.Handled = true;
        }

        /// <summary>
        /// Collects the elements carrying the selected loads and their runtime types. It then looks
        /// for an unselected object of one of those types that does not already carry a selected
        /// load. For example, with a load selected on member M1 and member M2 unselected, M2
        /// qualifies and the command is enabled. If the only unselected objects are plates, no type
        /// matches and it stays disabled.
        /// </summary>
        private void IsLoadSelectedAndHaveOtherObjects(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;
            if (OpenWithModelViewActive && VA.Controller.Project.SelectedLoads().Any())
            {
                HashSet<BaseData> loadedElements = VA.Controller.Project.SelectedLoads().Select(l => l.AssociatedData)
                    .ToHashSet();
                HashSet<Type> elementTypes = loadedElements.Select(l => l.GetType()).ToHashSet();
                e.CanExecute = VA.Controller.Project.Model.AllSelectableObjects.Any(o =>
                    !o.IsSelected && elementTypes.Contains(o.GetType()) && !loadedElements.Contains(o));
            }

            e.Handled = true;
        }

        /// <summary>
        /// Depends only on whether the external load helper is installed, checked once a model view
        /// is open.
        /// </summary>
        private void IsLoadHelperInstalled(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;

            if (OpenWithModelViewActive)
            {
                e.CanExecute = LoadHelper.IsInstalled;
            }

            e.Handled = true;
        }

        /// <summary>
        /// ModelCheck is tested for null before NeedsFixing is read, so a project without a check
        /// result simply disables the command.
        /// </summary>
        private void HaveModelFixes(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = VA.Controller.IsProjectOpen &&
                           VA.Controller.Project.ModelCheck != null &&
                           VA.Controller.Project.ModelCheck.NeedsFixing;

            e.Handled = true;
        }

        /// <summary>
        /// Builds a MemberCombiner from the selected members and treats a null result from IsValid
        /// as "combinable". Any non-null result disables the command, and an empty selection is
        /// handed to the combiner as is.
        /// </summary>
        private void CanCombineMembers(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;

            if (OpenWithModelViewActive)
            {
                MemberCombiner combine = new MemberCombiner(
                                        VA.Controller.Project.Model.Members.Where(m => m.IsSelected).ToList());
                if ( combine.IsValid() == null )
                    e.CanExecute = true;
            }

            e.Handled = true;
        }

        /// <summary>
        /// The format-paint source must still exist in the current model or design, compared with
        /// ==. A stored member enables the command only in the model view, and a stored design
        /// group only in the design view. A source that has since been removed leaves it disabled.
        /// </summary>
        private void CanFormatPaint(object sender, CanExecuteRoutedEventArgs e)
        {
            bool can = false;
            if (VA.Controller.IsProjectOpen)
            {
                if (GraphicsViewport.IsActiveModelView || GraphicsViewport.IsActiveDesignView)
                {
                    if (mFormatPaintMember != null &&
                        VA.Controller.Project.Model.Members.Any(m => m == mFormatPaintMember) &&
                        GraphicsViewport.IsActiveModelView)
                        can = true;
                    else if (mFormatDesignGroup != null && VA.Controller.Project.Design.DesignGroups.Any(dg => dg == mFormatDesignGroup) &&
                             GraphicsViewport.IsActiveDesignView)
                        can = true;
                }
            }

            e.CanExecute = can;
            e.Handled = true;
        }

        /// <summary>
        /// With nodes in the model, export is always allowed once a model view is open. With no
        /// nodes, it is allowed only if some factored combination has Type User, so there is still
        /// something to export.
        /// </summary>
        private bool CanClipboardExport
        {
            get
            {
                if (OpenWithModelViewActive)
                {
                    if (!VA.Controller.Project.Model.Nodes.Any())
                        return VA.Controller.Project.LoadManager.FactoredCombinations.Any(t => t.Type == CombinationType.User);
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Enabled only when the clipboard holds text that TextImport says it could import.
        /// </summary>
        private bool CanClipboardImport
        {
            get
            {
                try
                {
                    if (OpenWithModelViewActive && Clipboard.ContainsText())
                    {
                        return TextImport.CouldImportText(Clipboard.GetText());
                    }
                }
                catch
                {

                }

                return false;
            }
        }

        private void CanClipboardExchangeImport(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CanClipboardImport;

            e.Handled = true;
        }

        private void CanClipboardExchangeExport(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CanClipboardExport;

            e.Handled = true;
        }



        /// <summary>
        /// Animation needs stored results and an active result view; the visible result case is not
        /// checked here.
        /// </summary>
        private void CanAnimate(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = VA.Controller.IsProjectOpen &&
                           VA.Controller.Project.Results.Any() &&
                           GraphicsViewport.IsActiveResultlView;

            e.Handled = true;
        }

        /// <summary>
        /// A node plot needs a visible result case of type TimeStep and exactly one selected node,
        /// so selecting two nodes disables it.
        /// </summary>
        private void CanCreateNodePlot(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = VA.Controller.IsProjectOpen &&
                           VA.Controller.Project.Results.Any() &&
                           GraphicsViewport.IsActiveResultlView &&
                           VAResultFilter.Filter.VisibleResultCase != null &&
                           VAResultFilter.Filter.VisibleResultCase.ResultCaseType == ResultCaseType.TimeStep && 
                           VA.Controller.Project.SelectedNodes().Count() == 1;

            e.Handled = true;
        }

        /// <summary>
        /// Mode-shape cases are excluded. At least one selected object must be either of the two
        /// member types imported here, Member or the aliased UnloadedMember.
        /// </summary>
        private void CanCreateMemberPlot(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = VA.Controller.IsProjectOpen &&
                           VA.Controller.Project.Results.Any() &&
                           GraphicsViewport.IsActiveResultlView &&
                           VAResultFilter.Filter.VisibleResultCase != null &&
                           VAResultFilter.Filter.VisibleResultCase.ResultCaseType != ResultCaseType.ModeShape &&
                           VA.Controller.Project.SelectedModelObjects().Count(t => t is Member || t is UnloadedMember) > 0;

            e.Handled = true;
        }

        /// <summary>
        /// Needs a visible result case and at least one moving load case that has vehicles. The
        /// current selection is not considered.
        /// </summary>
        private void CanCreateInfluenceDiagram(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = VA.Controller.IsProjectOpen &&
                           VA.Controller.Project.Results.Any() &&
                           GraphicsViewport.IsActiveResultlView &&
                           VAResultFilter.Filter.VisibleResultCase != null &&
                           VA.Controller.Project.LoadManager.MovingLoadCases.Count(mcase => mcase.Multivehicles.Count() > 0) > 0;

            e.Handled = true;
        }

        /// <summary>
        /// Enabled when any member reports a visible member; selection is not required for split or
        /// extend.
        /// </summary>
        private void CanSplitOrExtend(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;

            if (OpenWithModelViewActive)
            {
                e.CanExecute = VA.Controller.Project.Model.Members.Any(m => m.IsAnyMemberVisible);
            }
            
            e.Handled = true;
        }

        private void CanTrim(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = OpenWithModelViewActive && VA.Controller.Project.Model.Members.Any(m => m.IsSelected);
            e.Handled = true;
        }
        
        /// <summary>
        /// The selection handler is called first because it resets CanExecute to false and then
        /// sets it from the selection. The &amp;= afterwards only narrows that result, so swapping
        /// the order would lose the load-case check.
        /// </summary>
        private void CanAddNodeLoad(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;

            if (OpenWithModelViewActive)
            {
                IsNodeSelected(sender, e);

                e.CanExecute &= VisibleCaseAcceptsLoads;
            }

            e.Handled = true;
        }

        /// <summary>
        /// Same pattern as node loads: the member-selection result is narrowed by whether the
        /// visible case accepts loads.
        /// </summary>
        private void CanAddMemberLoad(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;

            if (OpenWithModelViewActive)
            {
                IsMemberSelected(sender, e);

                e.CanExecute &= VisibleCaseAcceptsLoads;
            }

            e.Handled = true;
        }

        /// <summary>
        /// Plate loads are blocked entirely for plane structures, before selection is even checked.
        /// </summary>
        private void CanAddPlateLoad(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;

            if (OpenWithModelViewActive && !VA.Controller.Project.Criteria.IsPlaneStructure)
            {
                IsPlateSelected(sender, e);

                e.CanExecute &= VisibleCaseAcceptsLoads;
            }

            e.Handled = true;
        }

        /// <summary>
        /// Area loads share the plane-structure restriction used for plate loads.
        /// </summary>
        private void CanAddAreaLoad(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;

            if (OpenWithModelViewActive && !VA.Controller.Project.Criteria.IsPlaneStructure)
            {
                IsAreaSelected(sender, e);

                e.CanExecute &= VisibleCaseAcceptsLoads;
            }

            e.Handled = true;
        }

        /// <summary>
        /// Unlike plate and area loads, area-side loads are not blocked for plane structures.
        /// </summary>
        private void CanAddAreaSideLoad(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;

            if (OpenWithModelViewActive)
            {
                IsAreaSideSelected(sender, e);

                e.CanExecute &= VisibleCaseAcceptsLoads;
            }

            e.Handled = true;
        }

        /// <summary>
        /// A missing visible service case gives false, so every load-adding command depending on
        /// this is disabled until a case is shown.
        /// </summary>
        private bool VisibleCaseAcceptsLoads
        {
            get
            {
                LoadCase visibleCase = VAModelFilter.Filter.VisibleServiceCase;

                return visibleCase != null && visibleCase.AcceptsNewLoads;
            }
        }
        #endregion
    }
}
