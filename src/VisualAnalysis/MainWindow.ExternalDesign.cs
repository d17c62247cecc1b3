/*
 * Main-window handlers start connection design and QuickFooting export through the controller, and
 * two helpers show or hide a busy indicator. Connection design goes ahead only when exactly one
 * connection group holds elements. Both handlers await LetUIClose before calling the controller.
 */
using ActiproSoftware.Windows;
using ActiproSoftware.Windows.Controls.Docking.Serialization;
using IXRARIX.VisualAnalysis.Data;
using IXRARIX.VisualAnalysis.Data.Design.Connections;
using IXRARIX.VisualAnalysis.Data.Loads;
using IXRARIX.VisualAnalysis.Management;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security.Policy;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Ribbon;
using System.Windows.Input;
using WW.Math;
using Button = System.Windows.Controls.Button;
using CheckBox = System.Windows.Controls.CheckBox;
using Grid = System.Windows.Controls.Grid;
using MessageBox = System.Windows.MessageBox;
using Point = System.Windows.Point;
using TextBlock = System.Windows.Controls.TextBlock;
using Timer = System.Threading.Timer;
using ToolBar = System.Windows.Controls.ToolBar;
using TreeView = System.Windows.Controls.TreeView;


namespace IXRARIX.VisualAnalysis
{
	public partial class MainWindow : RibbonWindow, IVAMessageBroadcaster, ICutPlaneGraphics
	{
		private async void DesignConnectionBtn_Click(object sender, RoutedEventArgs e)
		{



			// Empty groups are dropped first, so three groups with only one populated count as one
			// and the design proceeds.
			List<ConnectionGroup> cgTemp = VA.Controller.Project.Design.ConnectionGroups.Where(x => x.Elements.Count != 0).ToList();
			// Zero and several populated groups get the same message.
			if (cgTemp.Count != 1)
			{
				BroadcastMessage("Connection design requires a single connection group to be selected.");
				return;
			}
			await LetUIClose();
			VA.Controller.DesignConnectionGroup(cgTemp.First());
		}
		// ON-SCREEN CONTROLS #############################################################################################################################
		private async void ExportQuickFooting(object sender, RoutedEventArgs e)
		{

			await LetUIClose();
			VA.Controller.ExportToQuickFooting();
		}


        public async Task ShowWorkingButtonVis()
        {
            mLoadingButton.Visibility = Visibility.Visible;
            // The override cursor applies across the whole application until HideWorkingButtonVis
            // clears it.
            System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
            // Awaiting the delay hands control back to the dispatcher, so the indicator and cursor
            // can render before the caller starts work.
            await Task.Delay(100);
        }
        public async Task HideWorkingButtonVis()
        {
            mLoadingButton.Visibility = Visibility.Hidden;
            // Setting null restores each control's own cursor.
            System.Windows.Input.Mouse.OverrideCursor = null;
            await Task.Delay(100);
        }
    }
}
