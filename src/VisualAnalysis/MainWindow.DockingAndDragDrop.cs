/*
 * Saves and restores the window's docking layout, opens a single file dropped onto the window, and
 * drives a random drawing and deleting simulation over the open project. ReadDocking runs from
 * Window_Loaded and fills in the layout file path when it is empty; WriteDocking saves only when
 * that path is non-empty, so it relies on the path having been set. The layout file is the
 * serializer's text followed by a fixed numeric marker that ReadDocking checks and strips. The
 * simulation steps share mSimulator, the controller's selection and the global draw mode.
 */
using ActiproSoftware.Windows.Controls.Docking.Serialization;
using IXRARIX.Core.Utility;
using IXRARIX.Data.Management;
using IXRARIX.UI.Utilities;
using IXRARIX.VisualAnalysis.Data;
using IXRARIX.VisualAnalysis.Data.Structure;
using IXRARIX.VisualAnalysis.Management;
using Microsoft.CodeAnalysis.CSharp.Scripting;
using Microsoft.CodeAnalysis.Scripting;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Ribbon;
using System.Windows.Input;
using System.Windows.Media;
using WW.Math;
using WW.Math.Geometry;

namespace IXRARIX.VisualAnalysis
{
    /// <summary>
    /// The main window of the standard Visual Analysis
    /// It's used to change the design core and to add more data and visualization to 
    /// Visual Analysis.
    /// </summary>
    public partial class MainWindow : RibbonWindow, IVAMessageBroadcaster, ICutPlaneGraphics
    {

		#region Private Functions

		#region Reading and Writing Docking Layouts

		/// <summary>
		/// Read the dock layout from the customer data folder
		/// </summary>
		private void ReadDocking()
			{
			// Get the file path
			if (mDockManagerLayoutFile == "")
				mDockManagerLayoutFile = IXRARIX.Core.Utility.DataFolders.GetCustomerFilePath("VA.DockingLayout.xml");


			// File paths
			if (File.Exists(mDockManagerLayoutFile))
				{
				// Holding either Shift key while the layout loads discards the saved layout, and
				// the early return also skips the find tool setup below.
				if (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift))
					{
					File.Delete(mDockManagerLayoutFile);
					return;
					}
				}


			// Try and get the content of the file
			try
				{
				// A missing file makes this constructor throw; the catch then finds no file and
				// falls through, so the default layout stays and the find tool setup still runs.
				StreamReader tStreamReader = new StreamReader(mDockManagerLayoutFile);
				string tFullLayout = tStreamReader.ReadToEnd();
				tStreamReader.Close();

				// The marker is written as decimal text, so its length is the number of trailing
				// characters to check and cut. A file shorter than that makes Substring throw, and
				// the catch deletes it.
				int lTotalOffset = 20211215.ToString().Length;
				if (!int.TryParse(tFullLayout.Substring(tFullLayout.Length - lTotalOffset), out int lVersion) || lVersion != 20211215)
					{
					File.Delete(mDockManagerLayoutFile);
					return;
					}

				// Removes the marker so that only serializer text reaches LoadFromString.
				tFullLayout = tFullLayout.Substring(0, tFullLayout.Length - lTotalOffset);
				if (tFullLayout != null && tFullLayout.Length > 0)
					{
					// ToolWindowsOnly matches the behavior WriteDocking uses, so only tool windows
					// are restored.
					DockSiteLayoutSerializer lDockingLayoutSerializer = new DockSiteLayoutSerializer() { SerializationBehavior = DockSiteSerializationBehavior.ToolWindowsOnly };
					lDockingLayoutSerializer.LoadFromString(tFullLayout, mDockingSite);
					// OnDockingLayoutLoaded is queued on the dispatcher at Send priority rather
					// than called directly, so it runs after this method returns.
					this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Send, new System.Windows.Threading.DispatcherOperationCallback(OnDockingLayoutLoaded), null);
					}
				}
			catch (Exception)
				{
				// Any read or parse failure removes the file so the next start begins from the
				// default layout. The return also skips the find tool setup.
				if (File.Exists(mDockManagerLayoutFile))
					{
					File.Delete(mDockManagerLayoutFile);
					return;
					}
				}

			// Set findtool as a true tool window
			mFindToolParent.DockSite.UseDragFloatPreviews = true;

			// Only applies when the find tool sits in a floating host. Its host window is shown
			// when the find tool's state is Docked and hidden otherwise.
			if (mFindToolParent.DockSite.FloatingDockHosts.Contains(mFindToolParent.DockHost))
				{
				if (mFindToolParent.State == ActiproSoftware.Windows.Controls.Docking.DockingWindowState.Docked)
					((Window)mFindToolParent.DockHost.Parent).Visibility = Visibility.Visible;
				else
					((Window)mFindToolParent.DockHost.Parent).Visibility = Visibility.Hidden;
				}

			}

		/// <summary>
		/// Write the dock layout to the customer data folder
		/// </summary>
		private void WriteDocking()
			{
			// If findtool is hidden for the report, dock it back
			if (mFindToolIsHiddenForReport && mFindToolLastState != ActiproSoftware.Windows.Controls.Docking.DockingWindowState.Document)
				{
				// Both the find tool and the script window are docked before saving, so the stored
				// layout does not record them as hidden for the report.
				mFindToolParent.Dock();
				mScriptParent.Dock();
				}

			// An empty path means no layout path was ever set, and nothing is written.
			if (mDockManagerLayoutFile.Length > 0)
				{
				try
					{
					DockSiteLayoutSerializer lDockingLayoutSerializer = new DockSiteLayoutSerializer() { SerializationBehavior = DockSiteSerializationBehavior.ToolWindowsOnly };
					string lSettings = lDockingLayoutSerializer.SaveToString(mDockingSite);
					// Appends the same marker ReadDocking expects. A file without it is deleted on
					// the next read.
					lSettings += 20211215.ToString();

					// Passing false overwrites any earlier layout instead of appending to it.
					StreamWriter tStreamWriter = new StreamWriter(mDockManagerLayoutFile, false);
					tStreamWriter.Write(lSettings);
					tStreamWriter.Close();

					}
				catch (System.Exception e)
					{
					// A failed save is only logged, and the window keeps running.
					Log.Error("Failed to write docking layout. Details: " + e.Message);
					}
				}
			}

		#endregion

		/// <summary>
		/// When the FindTool pops up from auto hide, handle it as made visible.
		/// </summary>
		private void mDockingSite_WindowAutoHidePopupOpened(object sender, ActiproSoftware.Windows.Controls.Docking.DockingWindowEventArgs e)
			{
			// Auto-hide popups for other windows are ignored.
			if (e.Window == mFindToolParent) // FindTool
				{
				OnOnFindToolMadeVisible(null, null);
				}
			}

		private void Window_Loaded(object sender, RoutedEventArgs e)
			{
			// Pads the preview window's top edge by the system caption height.
			mPreviewWindow.Padding = new Thickness(0, System.Windows.SystemParameters.WindowCaptionHeight, 0, 0);
			ReadDocking();

			// Find the title controls, and center them
			if (Content is Grid lGrid)
				{
				foreach (FrameworkElement lVisual in FindVisualChildren<FrameworkElement>(lGrid))
					{
					// The check is a case-sensitive substring match on the element name, so
					// "subtitle" matches and "Title" does not.
					if (lVisual.Name.Contains("title"))
						{
						lVisual.VerticalAlignment = VerticalAlignment.Center;
						}
					}
				}
			}

		/// <summary>
		/// Walks the visual tree depth first and lazily. Each matching child is yielded before its
		/// own descendants, and the starting object itself is never yielded.
		/// </summary>
		private static IEnumerable<T> FindVisualChildren<T>(DependencyObject depObj) where T : DependencyObject
			{
			if (depObj != null)
				{
				for (int i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
					{
					var child = VisualTreeHelper.GetChild(depObj, i);
					// Non-matching children are still descended into, so matches nested under
					// other element types are found.
					if (child != null && child is T)
						{
						yield return (T)child;
						}

					foreach (T childOfChild in FindVisualChildren<T>(child))
						{
						yield return childOfChild;
						}
					}
				}
			}

		#region Public Functions

		#region Drag and Drop

		/// <summary>
		/// Enter drag mode
		/// </summary>
		private void FileDragEnter(object sender, System.Windows.DragEventArgs e)
			{
			//Dragged files are only accepted when they come from another source
			if (!e.Data.GetDataPresent(System.Windows.DataFormats.FileDrop) || sender == e.Source)
				e.Effects = System.Windows.DragDropEffects.None;
			else
				Cursor = System.Windows.Input.Cursors.AppStarting;
			}

		/// <summary>
		/// Drag a file and on drop open the file in a VA
		/// </summary>
		private void FileDrop(object sender, System.Windows.DragEventArgs e)
			{
			// Resets the cursor that FileDragEnter set to AppStarting.
			Cursor = System.Windows.Input.Cursors.Arrow;
			if (e.Data.GetDataPresent(System.Windows.DataFormats.FileDrop))
				{
				string[] lFiles = (string[])e.Data.GetData(System.Windows.DataFormats.FileDrop);

				// Only accept one file
				if (lFiles.Length == 1)
					{
					// Drops of several files, or of a path that is not an existing file such as a
					// folder, do nothing.
					if (File.Exists(lFiles[0]))
						{
						HandleProjectOpen(null, lFiles[0], false);
						}
					}
				}
			}

		#endregion

        #region simulator

                /// <summary>
                /// Returns at once when no project is open. Otherwise it shows mLoadingButton while
                /// the simulation runs, then hides it and restores its saved content once
                /// StartSimulation returns.
                /// </summary>
                private void RunSimulation()
                        {
                        if (!VA.Controller.IsProjectOpen)
                                return;

                        var lMessageVisibility = mLoadingButton.Content;
                        mLoadingButton.Visibility = Visibility.Visible;
                        // Three steps are registered: drawing plates, drawing members and
                        // deleting, each added with the value 1 and a label.
                        mSimulator = new Simulator(mLoadingButton, this);
                        mSimulator.Actions.Add(new Tuple<Action, int, string>(SimDrawPlate, 1, "draw plates"));
                        mSimulator.Actions.Add(new Tuple<Action, int, string>(SimDrawMember, 1, "draw members"));
                        mSimulator.Actions.Add(new Tuple<Action, int, string>(SimDelete, 1, "delete"));
                        mSimulator.StartSimulation(2 * 3600);
                        mLoadingButton.Visibility = Visibility.Hidden;
                        mLoadingButton.Content = lMessageVisibility;
                        }

                private void SimDelete()
                        {
                        // The deletion depends on the node count. With more than 100 nodes, all
                        // nodes are deleted and the method returns before touching members, plates
                        // or areas. With 2 to 100 nodes, one random node is deleted and the checks
                        // below continue. With one node or none, nothing is deleted here. For
                        // example, 150 nodes removes every node, while 50 nodes removes one.
                        if (VA.Controller.Project.Model.Nodes.Count() > 1)
                                {
                                // Delete a lot of nodes
                                if (VA.Controller.Project.Model.Nodes.Count() > 100)
                                        {
                                        VA.Controller.ChangeSelection(VA.Controller.Project.Model.Nodes);
                                        mSimulator.PressKey(Key.Delete);
                                        return;
                                        }
                                // Delete a single node
                                else
                                        {
                                        Node lNode = (Node)mSimulator.Random(VA.Controller.Project.Model.Nodes);
                                        VA.Controller.ChangeSelection(lNode);
                                        mSimulator.PressKey(Key.Delete);
                                        }
                                }
                        // Delete member
                        if (VA.Controller.Project.Model.Members.Count() > 1)
                                {
                                // Members, plates and areas are each deleted only when more than
                                // one exists. Members and plates lose one random item each, while
                                // all areas are selected and deleted together.
                                Member lMember = (Member)mSimulator.Random(VA.Controller.Project.Model.Members);
                                VA.Controller.ChangeSelection(lMember);
                                mSimulator.PressKey(Key.Delete);
                                }
                        // Delete plate
                        if (VA.Controller.Project.Model.Plates.Count() > 1)
                                {
                                Plate lPlate = (Plate)mSimulator.Random(VA.Controller.Project.Model.Plates);
                                VA.Controller.ChangeSelection(lPlate);
                                mSimulator.PressKey(Key.Delete);
                                }
                        // Delete area
                        if (VA.Controller.Project.Model.Areas.Count() > 1)
                                {
                                VA.Controller.ChangeSelection(VA.Controller.Project.Model.Areas);
                                mSimulator.PressKey(Key.Delete);
                                }
                        }

                /// <summary>
                /// Unlike SimDelete, this clears every node and every vertex whenever any exist.
                /// </summary>
                private void SimDeleteAllNodes()
                        {
                        // Delete a lot of nodes
                        if (VA.Controller.Project.Model.Nodes.Count() > 0)
                                {
                                VA.Controller.ChangeSelection(VA.Controller.Project.Model.Nodes);
                                mSimulator.PressKey(Key.Delete);
                                }
                        // Delete vertices
                        if (VA.Controller.Project.Model.Vertices.Count() > 0)
                                {
                                VA.Controller.ChangeSelection(VA.Controller.Project.Model.Vertices);
                                mSimulator.PressKey(Key.Delete);
                                }
                        }

                /// <summary>
                /// Draws members with a random mouse drag in the tabbed frame's graphic view, then
                /// removes all nodes and vertices.
                /// </summary>
                private void SimDrawMember()
                        {

                        // Choose members
                        VAModelFilter.Filter.DrawMode = DrawMode.DRAW_MEMBERS;
                        // Clearing the selection first keeps an earlier selection from affecting
                        // the drag.
                        VA.Controller.UnselectAll();
                        mSimulator.RandomDragMouse(mTabbedWindowFrame.GraphicController);

                        // Delete nodes
                        SimDeleteAllNodes();
                        }

                private void SimDrawPlate()
                        {
                        VAModelFilter.Filter.DrawMode = DrawMode.DRAW_PLATES;
                        // Plates are drawn as a random four-point polygon.
                        mSimulator.RandomDragMousePolygon(mTabbedWindowFrame.GraphicController, 4);

                        // Delete nodes
                        VA.Controller.UnselectAll();
                        SimDeleteAllNodes();
                        }

                /// <summary>
                /// Like SimDrawPlate, but the polygon's point count comes from RandomInt(4, 8).
                /// </summary>
                private void SimDrawArea()
                        {
                        int lSize = mSimulator.RandomInt(4, 8);
                        VAModelFilter.Filter.DrawMode = DrawMode.DRAW_AREAS;
                        mSimulator.RandomDragMousePolygon(mTabbedWindowFrame.GraphicController, lSize);

                        // Delete nodes
                        VA.Controller.UnselectAll();
                        SimDeleteAllNodes();
                        }
                #endregion
                #endregion

		#endregion
        }
}
