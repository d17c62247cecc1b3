using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Engineering.Results;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Units;
using IXRARIX.UI.Controls;
using IXRARIX.UI.Graphics;
using IXRARIX.VisualAnalysis.Data.Results;
using IXRARIX.VisualAnalysis.Management;

namespace IXRARIX.VisualAnalysis.Graphics
{
	public partial class ResultLayers : GraphicObjectLayer
	{
		public ColorContourBar mMemberColorBar;
		public VerticalColorContourBar mPlateColorBar;
		public VerticalColorContourBar mAreaSideColorBar;
		public ColorContourBar mCableColorBar;
		/// <summary>  Event handler for color band changes in color contour bar graphics </summary>
		private LinearGradientBrushChangedEventHandler mMemberBrushHandler;
		private LinearGradientBrushChangedEventHandler mPlateBrushHandler;
		private LinearGradientBrushChangedEventHandler mAreaSideBrushHandler;
		private LinearGradientBrushChangedEventHandler mCableBrushHandler;
		/// <summary>Contains the Visual3D objects associated with each NodeResult in the mResultCase. </summary>
		private readonly GraphicObjectLayer mNodalResultLayer;
		/// <summary>Contains the Visual3D objects associated with each MeshedNode in all loaded results. </summary>
		private readonly GraphicObjectLayer mMeshedNodalResultLayer;
		/// <summary>Contains the Visual3D objects associated with each MemberResult in the mResultCase. </summary>
		private readonly GraphicObjectLayer mMemberResultLayer;
		/// <summary>Contains the Visual3D objects associated with each PlateResult in the mResultCase. </summary>
		private readonly GraphicObjectLayer mPlateResultLayer;
		/// <summary>Contains the Visual3D objects associated with each MeshedPlate in all loaded results. </summary>
		private readonly GraphicObjectLayer mMeshedPlateResultLayer;
		/// <summary>Contains the Visual3D objects associated with each SpringResult in the mResultCase. </summary>
		private readonly GraphicObjectLayer mSpringResultLayer;
		/// <summary>Contains the Visual3D objects associated with each CableResult in the mResultCase. </summary>
		private readonly GraphicObjectLayer mCableResultLayer;
		/// <summary>Contains the Visual3D objects associated with each AreaResult in the mResultCase. </summary>
		private readonly GraphicObjectLayer mAreaResultLayer;
		/// <summary>The result case to be visualized by the object. </summary>
		private ResultCase mResultCase;
		/// <summary>The factor to amplify the displaced-shape forms of each node in this layer by (default is no amplification). </summary>
		private double mDisplacementAmplification;
		private double mLastFilterDisplacementAmplification;
		private string mLastDisplacementAmplificationCase;
		private VAResultFilter.DispAmplificationType mLastDisplacementAmplificationType;
		/// <summary>Indexes the NodalResultVisuals by node name. </summary>
		private Dictionary<string, NodalResultVisual> mNodeResultVisuals;
		private Dictionary<string, AreaSideResultVisual> mAreaSideResultVisuals;
		private Dictionary<string, MemberResultVisual> mMemberResultVisuals;
		private Dictionary<string, PlateResultVisual> mPlateResultVisuals;
		private Dictionary<string, SpringResultVisual> mSpringResultVisuals;
		private Dictionary<string, CableResultVisual> mCableResultVisuals;
		private bool mNeedColorTextureValues;
		private bool mNeedCableTextureValues;

		protected override void visiblePropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "VisibleResultCase")
			{
				SetResultCaseLayer(VAResultFilter.Filter.VisibleResultCase);
			}
			else if (e.PropertyName == "SizeDisplacementFactor" ||
				e.PropertyName == "AbsoluteDisplacementFactor" ||
				e.PropertyName == "ShowDisplaced" ||
				e.PropertyName == "DisplacementAmplificationType")
			{
				if (mResultCase != null)
				{
					if (VAResultFilter.Filter.ShowDisplaced)
					{
						DisplacementAmplificationFactor = VAResultFilter.Filter.ModelSizeBasedDisplacementFactor;
					}
					else
					{
						DisplacementAmplificationFactor = 0;
					}
				}
			}
			else if (e.PropertyName == "MemberResultLegend")
			{
				UpdateMemberLegends();
			}
			else if (e.PropertyName == "PlateResultLegend")
			{
				UpdatePlateLegends();
			}
			else if (e.PropertyName == "AreaSideResultLegend")
			{
				UpdateAreaSideLegends();
			}
			else
			{
				if (mResultCase != null)
				{
					Filter_PropertyChanged(sender, e);
				}
				else
				{
					base.visiblePropertyChanged(sender, e);
				}
			}
		}

		private void UpdatePlateLegends()
		{
			if (NeedsVerticalContourBar == true)
			{
				mPlateColorBar.Visibility = VAResultFilter.Filter.PlateResultLegend ? Visibility.Visible : Visibility.Hidden;
			}
			else
			{
				mPlateColorBar.Visibility = System.Windows.Visibility.Hidden;
			}
		}

		private void UpdateMemberLegends()
		{
			if (NeedsHorizontalContourBar == true)
			{
				mMemberColorBar.Visibility = VAResultFilter.Filter.MemberResultLegend ? Visibility.Visible : Visibility.Hidden;
			}
			else
			{
				mMemberColorBar.Visibility = System.Windows.Visibility.Hidden;
			}
		}

		private void UpdateAreaSideLegends()
		{
			if (NeedsSideContourBar == true)
			{
				mAreaSideColorBar.Visibility = VAResultFilter.Filter.AreaSideResultLegend ? Visibility.Visible : Visibility.Hidden;
			}
			else
			{
				mAreaSideColorBar.Visibility = System.Windows.Visibility.Hidden;
			}
		}

		private void UpdateCableLegends()
		{
			if (NeedsCableContourBar == true)
			{
				mCableColorBar.Visibility = VAResultFilter.Filter.CableResultLegend ? Visibility.Visible : Visibility.Hidden;
			}
			else
			{
				mCableColorBar.Visibility = System.Windows.Visibility.Hidden;
			}
		}

		public void SetResultCaseLayer(ResultCase rc)
		{
			if (rc == null)
			{
				return;
			}

			// Setting the same case again does nothing, so visuals and diagrams are not rebuilt
			// for no change.
			if (mResultCase == rc)
			{
				return;
			}

			mResultCase = rc;

			// recalculate all results as needed
			foreach (Result r in mResultCase.Results)
			{
				VABaseVisual3D vis = r.Visual as VABaseVisual3D;
				if (vis != null && vis.DataObject != r)
				{
					vis.UpdateResult(r);
				}
			}

			// Goes through the setter so the amplification cache is checked against the new case
			// name.
			if (VAResultFilter.Filter.ShowDisplaced)
			{
				DisplacementAmplificationFactor = VAResultFilter.Filter.ModelSizeBasedDisplacementFactor;
			}
			else
			{
				DisplacementAmplificationFactor = 0;
			}

			UpdateAllLegendsAndDiagrams();
		}

		public void UpdateAllLegendsAndDiagrams()
		{
			if (mResultCase == null)
			{
				return;
			}

			UpdateMemberDiagrams();
			UpdatePlateDiagrams();
			UpdateAreaDiagrams();
			UpdateCableDiagrams();
		}

		private NodalResultVisual MakeNodalResultVisual(NodeResult nr)
		{
			NodalResultVisual rv = null;

			// Meshed nodes go to their own layer but share the name index with model nodes, so a
			// meshed node and a model node with the same name resolve to the same visual.
			if (nr.ModelObject is Data.Meshing.MeshedNode)
			{
				if (mNodeResultVisuals.ContainsKey(nr.NodeName))
				{
					rv = mNodeResultVisuals[nr.NodeName];
				}
				else
				{
					// These aren't in the menus, so we don't track them.
					rv = new NodalResultVisual(nr, mMeshedNodalResultLayer);
					mNodeResultVisuals.Add(nr.NodeName, rv);
				}
			}
			else if (mNodeResultVisuals.ContainsKey(nr.NodeName))
			{
				rv = mNodeResultVisuals[nr.NodeName];
			}
			else
			{
				// In the result case, nodes aren't added to the layer until the menus appear AFTER result case is calculated and visualized
				rv = new NodalResultVisual(nr, mNodalResultLayer);
				mNodeResultVisuals.Add(nr.NodeName, rv);
			}

			return rv;
		}

		private MemberResultVisual MakeMemberResultVisual(MemberResult nr)
		{
			MemberResultVisual rv = null;

			if (mMemberResultVisuals.ContainsKey(nr.MemberName))
			{
				rv = mMemberResultVisuals[nr.MemberName];
			}
			else
			{
				rv = new MemberResultVisual(nr, mMemberResultLayer);
				mMemberResultVisuals.Add(nr.MemberName, rv);
			}

			return rv;
		}

		private PlateResultVisual MakePlateResultVisual(PlateResult nr)
		{
			PlateResultVisual rv = null;

			if (nr.ModelObject is Data.Meshing.MeshedPlate)
			{
				if (mPlateResultVisuals.ContainsKey(nr.ModelObject.Name))
				{
					rv = mPlateResultVisuals[nr.ModelObject.Name];
				}
				else
				{
					// Won't be added to the menu, untracked
					rv = new PlateResultVisual(nr, mMeshedPlateResultLayer);
					mPlateResultVisuals.Add(nr.ModelObject.Name, rv);
				}
			}
			else if (mPlateResultVisuals.ContainsKey(nr.ModelObject.Name))
			{
				rv = mPlateResultVisuals[nr.ModelObject.Name];
			}
			else
			{
				rv = new PlateResultVisual(nr, mPlateResultLayer);
				mPlateResultVisuals.Add(nr.ModelObject.Name, rv);
			}

			return rv;
		}

		private SpringResultVisual MakeSpringResultVisual(SpringResult nr)
		{
			SpringResultVisual rv = null;

			if (mSpringResultVisuals.ContainsKey(nr.Spring.Name))
			{
				rv = mSpringResultVisuals[nr.Spring.Name];
			}
			else
			{
				rv = new SpringResultVisual(nr, mSpringResultLayer);
				mSpringResultVisuals.Add(nr.Spring.Name, rv);
			}

			return rv;
		}

		private CableResultVisual MakeCableResultVisual(CableResult nr)
		{
			CableResultVisual rv = null;

			if (mCableResultVisuals.ContainsKey(nr.CableName))
			{
				rv = mCableResultVisuals[nr.CableName];
			}
			else
			{
				rv = new CableResultVisual(nr, mCableResultLayer);
				mCableResultVisuals.Add(nr.CableName, rv);
			}

			return rv;
		}

		private AreaSideResultVisual MakeAreaSideResultVisual(AreaSideResult nr)
		{
			AreaSideResultVisual rv = null;

			// Area name and side name are joined with no separator, so distinct pairs that join to
			// the same text share one visual.
			string visName = nr.Area.Name + nr.SideName;
			if (mAreaSideResultVisuals.ContainsKey(visName))
			{
				rv = mAreaSideResultVisuals[visName];
			}
			else
			{
				rv = new AreaSideResultVisual(nr, mAreaResultLayer);
				mAreaSideResultVisuals.Add(visName, rv);
			}

			return rv;
		}

		private void SetNodeResultVisual(NodeResult nr)
		{
			nr.SetVisual(MakeNodalResultVisual(nr));
		}

		private void SetMemberResultVisual(MemberResult mr)
		{
			mr.SetVisual(MakeMemberResultVisual(mr));
		}

		private void SetPlateResultVisual(PlateResult pr)
		{
			pr.SetVisual(MakePlateResultVisual(pr));
		}

		private void SetSpringResultVisual(SpringResult sr)
		{
			sr.SetVisual(MakeSpringResultVisual(sr));
		}

		private void SetCableResultVisual(CableResult cr)
		{
			cr.SetVisual(MakeCableResultVisual(cr));
		}

		private void SetAreaSideResultVisual(AreaSideResult ar)
		{
			ar.SetVisual(MakeAreaSideResultVisual(ar));
		}

		public void ClearLayers()
		{
			RemoveAllVisuals();
			ClearVisuals();
			mResultCase = null;
			mLastFilterDisplacementAmplification = 0;
			mLastDisplacementAmplificationCase = null;
		}

		public void ClearVisuals()
		{
			mNodeResultVisuals.Clear();
			mAreaSideResultVisuals.Clear();
			mMemberResultVisuals.Clear();
			mPlateResultVisuals.Clear();
			mSpringResultVisuals.Clear();
			mCableResultVisuals.Clear();
		}

		public double DisplacementAmplificationFactor
		{
			get { return mDisplacementAmplification; }
			set
			{
				double filterFactor = VAResultFilter.Filter.ModelSizeBasedDisplacementFactor;
				if (VAResultFilter.Filter.ShowDisplaced == false)
				{
					filterFactor = 0;
				}
				// Geometry is rebuilt only when the filter factor, the amplification type or the
				// case name changed since the last build, since rebuilding every result visual is
				// costly. The value passed to the setter is ignored; the factor is always
				// recalculated. mResultCase must not be null here.
				if (mLastFilterDisplacementAmplification != filterFactor || mLastDisplacementAmplificationCase != mResultCase.FullName ||
					mLastDisplacementAmplificationType != VAResultFilter.Filter.DisplacementAmplificationType)
				{
					mDisplacementAmplification = CalculateDisplacementAmplification();
					// Rebuilds every result-object visual so nodes move to the new amplified
					// positions.
					VABaseVisual3D.CreateVisualGeometry(BaseVisual3D.VisualObjectType.RESULT_OBJECT);
					// Record the inputs after the rebuild so a failed rebuild is retried on the
					// next set.
					mLastFilterDisplacementAmplification = filterFactor;
					mLastDisplacementAmplificationCase = mResultCase.FullName;
					mLastDisplacementAmplificationType = VAResultFilter.Filter.DisplacementAmplificationType;

					// Diagrams sit on the deflected member lines, so they are redrawn after the
					// geometry moves.
					if (VAResultFilter.Filter.MemberResultDisplay == VAResultFilter.MemberResultDisplayType.Diagram)
					{
						UpdateMemberDiagrams();
					}
				}
			}
		}

		/// <summary>
		/// Sets the factor directly, bypassing the filter and the change cache; the cached inputs
		/// are left as they are, so the next DisplacementAmplificationFactor set may put back the
		/// calculated value.
		/// </summary>
		public void OverrideDisplacementAmplification(double factor)
		{
			if (mDisplacementAmplification != factor)
			{
				mDisplacementAmplification = factor;
				VABaseVisual3D.CreateVisualGeometry(BaseVisual3D.VisualObjectType.RESULT_OBJECT);
			}
		}

		#region Determination Routines

		public bool NeedsHorizontalContourBar
		{
			get
			{
				if (VA.Controller.Project.Model.Members.Count() >= 1 &&
					VAResultFilter.Filter.MemberResult != VAResultFilter.MemberResultType.None &&
					VAResultFilter.Filter.MemberResultDisplay != VAResultFilter.MemberResultDisplayType.Diagram)
				{
					return true;
				}
				return false;
			}
		}

		public bool NeedsVerticalContourBar
		{
			get
			{
				// Plates and also Areas since auto-meshing areas may make meshed plates
				if (VA.Controller.Project.Model.Plates.Count() >= 1 ||
					VA.Controller.Project.Model.Areas.Count() >= 1)
				{ 
					if (VAResultFilter.Filter.PlateResult != VAResultFilter.PlateResultType.None)
					{
						return true;
					}
				}
				return false;
			}
		}

		public bool NeedsSideContourBar
		{
			get
			{
				// Side results are coloured only when some area auto-meshes plates.
				if (VAResultFilter.Filter.SideResultType != VAResultFilter.AreaSideResultType.None &&
					VA.Controller.Project.Model.AreaSides.Any() == true &&
					VA.Controller.Project.Model.Areas.Any(a => a.AutoMeshPlates == true) == true)
				{
					return true;
				}
				return false;
			}
		}

		public bool NeedsCableContourBar
		{
			get
			{
				if (VA.Controller.Project.Model.Cables.Count() >= 1 &&
					VAResultFilter.Filter.CableResult != VAResultFilter.CableResultType.None)
				{
					return true;
				}
				return false;
			}
		}

		#endregion

		#region Event Handlers

		/// <summary>
		/// Handles the result case results filter update
		/// </summary>
		/// <param name="sender">The sender of the event</param>
		/// <param name="e">The event arguments</param>
		public void Filter_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "MemberResult" ||
				e.PropertyName == "MemberResultDisplay" ||
				e.PropertyName == "ShowMembers" ||
				e.PropertyName == "MemberResultExtremeLabels" ||
				e.PropertyName == "MemberResultLegend" ||
				e.PropertyName == "UseMemberResultColorBands" ||
				e.PropertyName == "MemberResultColorBands" ||
				e.PropertyName == "SelectedMembersOnly")
			{
				UpdateMemberDiagrams();
			}
			else if (e.PropertyName == "PlateResult" ||
				e.PropertyName == "PlateResultPlane" ||
				e.PropertyName == "ShowPlates" ||
				e.PropertyName == "UsePlateResultColorBands" ||
				e.PropertyName == "PlateResultColorBands")
			{
				UpdatePlateDiagrams();
			}
			else if (e.PropertyName == "ShowFxReaction" ||
				e.PropertyName == "ShowFyReaction" ||
				e.PropertyName == "ShowFzReaction" ||
				e.PropertyName == "ShowMxReaction" ||
				e.PropertyName == "ShowMyReaction" ||
				e.PropertyName == "ShowMzReaction" ||
				e.PropertyName == "ShowNodeDisplacements" ||
				e.PropertyName == "ShowNodalReactions" ||
				e.PropertyName == "ShowNodes")
			{
				ResetNodeResults();
			}
			else if (e.PropertyName == "AreaResult" ||
				e.PropertyName == "SideResultType" ||
				e.PropertyName == "AreaResultSubType" ||
				e.PropertyName == "UseAreaSideResultColorBands" ||
				e.PropertyName == "AreaSideResultColorBands")
			{
				UpdateAreaDiagrams();
			}
			else if (e.PropertyName == "CableResult" ||
				e.PropertyName == "CableResultDisplay" ||
				e.PropertyName == "ShowCables" ||
				e.PropertyName == "CableResultExtremeLabels" ||
				e.PropertyName == "CableResultLegend" ||
				e.PropertyName == "UseCableResultColorBands" ||
				e.PropertyName == "CableResultColorBands")
			{
				UpdateCableDiagrams();
			}
			else if (e.PropertyName == "ShowMemberShrink")
			{
				// Member visuals are reset before updating so shrink geometry is rebuilt from the
				// start.
				foreach (MemberResultVisual mrv in mMemberResultLayer.Children.Where(v => v is MemberResultVisual))
				{
					mrv.Reset();
					mrv.Update();
				}
			}
			else if (e.PropertyName == "ShowPlateShrink" ||
					 e.PropertyName == "ShowPlateBoundaries")
			{
				foreach (PlateResultVisual prv in mPlateResultLayer.Children)
				{
					prv.Update();
				}
				foreach (PlateResultVisual prv in mMeshedPlateResultLayer.Children)
				{
					prv.Update();
				}
			}

			// Other filter properties don't cause an action
		}

		public void SelectionChanged()
		{
			if (VAResultFilter.Filter.SelectedMembersOnly == true)
			{
				UpdateMemberDiagrams();
			}
		}
		#endregion

		#region Redisplay Result Sets

		/// <summary>Colors the children of mMemberResultLayer according to the currently set filter options.</summary>
		private void UpdateMemberDiagrams()
		{
			if (mResultCase == null)
			{
				return;
			}

			UpdateMemberLegends();

			if (!VA.Controller.Project.Model.Members.Any())	// Nothing to color
			{
				return;
			}

			ResetMemberResults();

			if (VAResultFilter.Filter.MemberResult == VAResultFilter.MemberResultType.None)	// No problem, no need to update
			{
				return;
			}

			string wName = VAFilterUtility.DisplayName(VAResultFilter.Filter.MemberResult);

			// Update slider and colorBar bounds, update color brush
			if (VAResultFilter.Filter.MemberResultDisplay == VAResultFilter.MemberResultDisplayType.Colors)
			{
				ResultRange wResultRange = GetMemberExtremes(false);
				if (wResultRange == null)
				{
					return;
				}
				if (VAResultFilter.Filter.UseMemberResultColorBands)
				{
					mMemberColorBar.SetColorBandSteps(VAResultFilter.Filter.MemberResultColorBands);
				}
				else
				{
					mMemberColorBar.SetColorBandSteps(0);
				}
				wName = "Members : " + wName;
				SetMemberResultBounds(wResultRange.Min, wResultRange.Max, wName, wResultRange.Unit);
			}
			else if (VAResultFilter.Filter.MemberResultDisplay == VAResultFilter.MemberResultDisplayType.Diagram)
			{
				ResultRange wResultRange = GetMemberExtremes(VAResultFilter.Filter.SelectedMembersOnly);
				if (wResultRange == null)
				{
					return;
				}

				bool local = LocalZ();
				// Outer Math.Abs is redundant; this is the larger magnitude of Min and Max.
				// Example: range -40..25 gives 40, so diagram values fall in -1..1.
				double maxValue = Math.Abs(Math.Max(Math.Abs(wResultRange.Min), Math.Abs(wResultRange.Max)));

				// No calculated extreme values, likely no results just yet
				if (maxValue <= 0.0)
				{
					return;
				}
				
				foreach (MemberResultVisual memberResultVisual in mMemberResultLayer.Children)
				{
					if (VAResultFilter.Filter.SelectedMembersOnly == false || memberResultVisual.DataObject.IsSelected == true)
					{
						// Raw values, not normalized to the colour bar, are taken so they can be
						// scaled by the diagram extreme instead.
						double[] textureValues = MemberTextureValues(memberResultVisual, false);
						for (int i = 0; i < textureValues.Length; i++)
						{
							textureValues[i] /= maxValue;
						}
						memberResultVisual.OverlayDiagram(textureValues, local);
					}
				}
			}
		}

		private ResultRange GetMemberExtremes(bool selectedOnly)
		{
			var memberExtremes = mResultCase.MemberExtremes;
			if (selectedOnly)
			{
				// Extremes are rebuilt from the selected results only, so diagrams scale to the
				// selection; no selection returns null and nothing is drawn.
				var selectedResults = mResultCase.MemberResults.Where(mr => !selectedOnly || mr.IsSelected).ToArray();
				if (!selectedResults.Any())
				{
					return null;
				}
				memberExtremes = new MemberExtremes(selectedResults);
			}

			switch (VAResultFilter.Filter.MemberResult)
			{
				case VAResultFilter.MemberResultType.Dx:
					return memberExtremes.Displacements.Dx;
				case VAResultFilter.MemberResultType.Dy:
					return memberExtremes.Displacements.Dy;
				case VAResultFilter.MemberResultType.Dz:
					return memberExtremes.Displacements.Dz;
				case VAResultFilter.MemberResultType.fa:
					return memberExtremes.Stresses.Fa;
				case VAResultFilter.MemberResultType.fbymz:
					return memberExtremes.Stresses.Fbmz;
				case VAResultFilter.MemberResultType.fbypz:
					return memberExtremes.Stresses.Fbpz;
				case VAResultFilter.MemberResultType.fbzmy:
					return memberExtremes.Stresses.Fbmy;
				case VAResultFilter.MemberResultType.fbzpy:
					return memberExtremes.Stresses.Fbpy;
				case VAResultFilter.MemberResultType.fcmax:
					return memberExtremes.Stresses.Fcmax;
				case VAResultFilter.MemberResultType.fcmin:
					return memberExtremes.Stresses.Fcmin;
				case VAResultFilter.MemberResultType.fcmymz:
					return memberExtremes.Stresses.Fcmzmy;
				case VAResultFilter.MemberResultType.fcmypz:
					return memberExtremes.Stresses.Fcpzmy;
				case VAResultFilter.MemberResultType.fcpymz:
					return memberExtremes.Stresses.Fcmzpy;
				case VAResultFilter.MemberResultType.fcpypz:
					return memberExtremes.Stresses.Fcpzpy;
				case VAResultFilter.MemberResultType.fn:
					// fn has no stored extreme, so its range is computed from the results each
					// time, with the same selection rule.
					var fnResults = mResultCase.MemberResults.
						Where(mr => !selectedOnly || mr.IsSelected).ToArray();
					if (!fnResults.Any())
					{
						return null;
					}
					return MemberNormal.GetRangeForFn(fnResults);
				case VAResultFilter.MemberResultType.Fx:
					return memberExtremes.Forces.Fx;
				case VAResultFilter.MemberResultType.Mx:
					return memberExtremes.Forces.Mx;
				case VAResultFilter.MemberResultType.My:
					return memberExtremes.Forces.My;
				case VAResultFilter.MemberResultType.Mz:
					return memberExtremes.Forces.Mz;
				case VAResultFilter.MemberResultType.Vy:
					return memberExtremes.Forces.Vy;
				case VAResultFilter.MemberResultType.Vz:
					return memberExtremes.Forces.Vz;
				case VAResultFilter.MemberResultType.DX:
					return memberExtremes.Displacements.GlobalX;
				case VAResultFilter.MemberResultType.DY:
					return memberExtremes.Displacements.GlobalY;
				case VAResultFilter.MemberResultType.DZ:
					return memberExtremes.Displacements.GlobalZ;
				default:
					return null;
			}
		}


		/// <summary>
		/// These result types are plotted in the member's local z plane; all others use the default
		/// plane.
		/// </summary>
		private static bool LocalZ()
		{
			switch(VAResultFilter.Filter.MemberResult)
			{
			case VAResultFilter.MemberResultType.Vz:
			case VAResultFilter.MemberResultType.My:
			case VAResultFilter.MemberResultType.fbypz:
			case VAResultFilter.MemberResultType.fbymz:
				return true;
			default:
				return false;
			}
		}


		/// <summary>Colors the children of mPlateResultLayer according to the currently set filter options.</summary>
		private void UpdatePlateDiagrams()
		{
			if (mResultCase == null)
			{
				return;
			}

			UpdatePlateLegends();

			ResetPlateResults();

			if (NeedsVerticalContourBar == false)	// Nothing to see
			{
				return;
			}

			string wName = VAFilterUtility.ShortDisplayName(VAResultFilter.Filter.PlateResult);
			ResultRange wResultRange = new ResultRange(0, ETUnit.MOMENT_UNIT, "test");

			PlateGlobalStressSummary globalStresses = mResultCase.PlateExtremes.MiddleGlobal;
			PlateLocalStressSummary localStresses = mResultCase.PlateExtremes.MiddleLocal;
			PlatePrincipalStressSummary principalStresses = mResultCase.PlateExtremes.MiddlePrincipal;

			if (VAResultFilter.Filter.PlateResultPlane == VAResultFilter.PlateResultPlaneType.BottomPlane)
			{
				globalStresses = mResultCase.PlateExtremes.BottomGlobal;
				localStresses = mResultCase.PlateExtremes.BottomLocal;
				principalStresses = mResultCase.PlateExtremes.BottomPrincipal;
			}
			else if (VAResultFilter.Filter.PlateResultPlane == VAResultFilter.PlateResultPlaneType.TopPlane)
			{
				globalStresses = mResultCase.PlateExtremes.TopGlobal;
				localStresses = mResultCase.PlateExtremes.TopLocal;
				principalStresses = mResultCase.PlateExtremes.TopPrincipal;
			}

			switch (VAResultFilter.Filter.PlateResult)
			{
				case VAResultFilter.PlateResultType.dz:
					wResultRange = mResultCase.PlateExtremes.LocalDisplacements;
					break;

				case VAResultFilter.PlateResultType.Mx:
					wResultRange = mResultCase.PlateExtremes.LocalForces.Moment_x;
					break;
				case VAResultFilter.PlateResultType.MX:
					wResultRange = mResultCase.PlateExtremes.GlobalForces.MomentX;
					break;
				case VAResultFilter.PlateResultType.Mxy:
					wResultRange = mResultCase.PlateExtremes.LocalForces.Moment_xy;
					break;
				case VAResultFilter.PlateResultType.MXY:
					wResultRange = mResultCase.PlateExtremes.GlobalForces.MomentXY;
					break;
				case VAResultFilter.PlateResultType.My:
					wResultRange = mResultCase.PlateExtremes.LocalForces.Moment_y;
					break;
				case VAResultFilter.PlateResultType.MY:
					wResultRange = mResultCase.PlateExtremes.GlobalForces.MomentY;
					break;
				case VAResultFilter.PlateResultType.MZ:
					wResultRange = mResultCase.PlateExtremes.GlobalForces.MomentZ;
					break;

				case VAResultFilter.PlateResultType.Sigmamax:
					wResultRange = principalStresses.Sigma1;
					break;
				case VAResultFilter.PlateResultType.Sigmamin:
					wResultRange = principalStresses.Sigma2;
					break;
				case VAResultFilter.PlateResultType.Sigmax:
					wResultRange = localStresses.Sigma_x;
					break;
				case VAResultFilter.PlateResultType.SigmaX:
					wResultRange = globalStresses.Sigma_X;
					break;
				case VAResultFilter.PlateResultType.Sigmay:
					wResultRange = localStresses.Sigma_y;
					break;
				case VAResultFilter.PlateResultType.SigmaY:
					wResultRange = globalStresses.Sigma_Y;
					break;
				case VAResultFilter.PlateResultType.SigmaZ:
					wResultRange = globalStresses.Sigma_Z;
					break;
				case VAResultFilter.PlateResultType.Taumax:
					wResultRange = principalStresses.TauMax;
					break;
				case VAResultFilter.PlateResultType.Tauxy:
					wResultRange = localStresses.Tau_xy;
					break;
				case VAResultFilter.PlateResultType.TauXY:
					wResultRange = globalStresses.Tau_XY;
					break;
				case VAResultFilter.PlateResultType.TauYZ:
					wResultRange = globalStresses.Tau_YZ;
					break;
				case VAResultFilter.PlateResultType.TauZX:
					wResultRange = globalStresses.Tau_ZX;
					break;

				case VAResultFilter.PlateResultType.Vx:
					wResultRange = mResultCase.PlateExtremes.LocalForces.Shear_x;
					break;
				case VAResultFilter.PlateResultType.VX:
					wResultRange = mResultCase.PlateExtremes.GlobalForces.ShearX;
					break;
				case VAResultFilter.PlateResultType.Vy:
					wResultRange = mResultCase.PlateExtremes.LocalForces.Shear_y;
					break;
				case VAResultFilter.PlateResultType.VY:
					wResultRange = mResultCase.PlateExtremes.GlobalForces.ShearY;
					break;
				case VAResultFilter.PlateResultType.VZ:
					wResultRange = mResultCase.PlateExtremes.GlobalForces.ShearZ;
					break;


				case VAResultFilter.PlateResultType.Bearing:
					wResultRange = mResultCase.PlateExtremes.BearingPressure;
					break;
				case VAResultFilter.PlateResultType.VonMises:
					wResultRange = principalStresses.VonMises;
					break;


			}

			if (VAResultFilter.Filter.UsePlateResultColorBands)
			{
				mPlateColorBar.SetColorBandSteps(VAResultFilter.Filter.PlateResultColorBands);
			}
			else
			{
				mPlateColorBar.SetColorBandSteps(0);
			}
			wName = "Plates\n" + wName;
			SetPlateResultBounds(wResultRange.Min, wResultRange.Max, wName, wResultRange.Unit);

		}

		/// <summary>Colors the children of mAreaResultLayer according to the currently set filter options.</summary>
		private void UpdateAreaDiagrams()
		{
			if (mResultCase == null)
			{
				return;
			}
			UpdateAreaSideLegends();

			ResetAreaSideResults();

			// no textures for no area sides
			if (!NeedsSideContourBar)
			{
				foreach (var pair in mAreaSideResultVisuals)
				{
					pair.Value.SetTexture(null);
				}
				return;
			}
			string wName = VAFilterUtility.DisplayName(VAResultFilter.Filter.SideResultType);
			ResultRange wResultRange = new ResultRange(0, ETUnit.MOMENT_UNIT, "test");

			AreaSideResultSummary resultRange = mResultCase.AreaSideExtremes;

			switch (VAResultFilter.Filter.SideResultType)
			{
				case VAResultFilter.AreaSideResultType.FlexuralMoment:
					if (VAResultFilter.Filter.SideResultSubType == VAResultFilter.AreaSideResultSubType.ResultantResults)
					{
						wResultRange = resultRange.FlexuralMomentResultant;
					}
					else if (VAResultFilter.Filter.SideResultSubType == VAResultFilter.AreaSideResultSubType.AverageResults)
					{
						wResultRange = resultRange.FlexuralMomentAverage;
					}
					else
					{
						wResultRange = resultRange.FlexuralMoment;
					}
					break;

				case VAResultFilter.AreaSideResultType.FlexuralShear:
					if (VAResultFilter.Filter.SideResultSubType == VAResultFilter.AreaSideResultSubType.ResultantResults)
					{
						wResultRange = resultRange.FlexuralShearResultant;
					}
					else if (VAResultFilter.Filter.SideResultSubType == VAResultFilter.AreaSideResultSubType.AverageResults)
					{
						wResultRange = resultRange.FlexuralShearAverage;
					}
					else
					{
						wResultRange = resultRange.FlexuralShear;
					}
					break;

				case VAResultFilter.AreaSideResultType.InPlaneAxial:
					if (VAResultFilter.Filter.SideResultSubType == VAResultFilter.AreaSideResultSubType.ResultantResults)
					{
						wResultRange = resultRange.InPlaneAxialResultant;
					}
					else if (VAResultFilter.Filter.SideResultSubType == VAResultFilter.AreaSideResultSubType.AverageResults)
					{
						wResultRange = resultRange.InPlaneAxialAverage;
					}
					else
					{
						wResultRange = resultRange.InPlaneAxial;
					}
					break;

				case VAResultFilter.AreaSideResultType.InPlaneShear:
					if (VAResultFilter.Filter.SideResultSubType == VAResultFilter.AreaSideResultSubType.ResultantResults)
					{
						wResultRange = resultRange.InPlaneShearResultant;
					}
					else if (VAResultFilter.Filter.SideResultSubType == VAResultFilter.AreaSideResultSubType.AverageResults)
					{
						wResultRange = resultRange.InPlaneShearAverage;
					}
					else
					{
						wResultRange = resultRange.InPlaneShear;
					}
					break;

				case VAResultFilter.AreaSideResultType.OverturningMoment:
					wResultRange = resultRange.OverturningMoment;
					break;
			}

			if (VAResultFilter.Filter.UseAreaSideResultColorBands)
			{
				mAreaSideColorBar.SetColorBandSteps(VAResultFilter.Filter.AreaSideResultColorBands);
			}
			else
			{
				mAreaSideColorBar.SetColorBandSteps(0);
			}
			wName = "Area Sides\n" + wName;
			SetAreaSideResultBounds(wResultRange.Min, wResultRange.Max, wName, wResultRange.Unit);
		}

		/// <summary>Colors the children of mCableResultLayer according to the currently set filter options.</summary>
		private void UpdateCableDiagrams()
		{
			if (mResultCase == null)
			{
				return;
			}

			UpdateCableLegends();

			// Returns before resetting cable brushes, so stale colours stay when cable results are
			// missing.
			if (VA.Controller.Project.Model.Cables.Count() < 1 ||
				mResultCase.CableResults == null ||
				mResultCase.CableResults.Count() == 0 ||
				mResultCase.CableExtremes == null)
			{
				return;
			}

			ResetCableResults();

			if (VAResultFilter.Filter.CableResult == VAResultFilter.CableResultType.None)
			{
				return;
			}

			string wName = VAFilterUtility.DisplayName(VAResultFilter.Filter.CableResult);
			ResultRange wResultRange = new ResultRange(0, ETUnit.FORCE_UNIT, "test");

			switch (VAResultFilter.Filter.CableResult)
			{
				case VAResultFilter.CableResultType.Dx:
					wResultRange = mResultCase.CableExtremes.Dx;
					break;

				case VAResultFilter.CableResultType.Dy:
					wResultRange = mResultCase.CableExtremes.Dy;
					break;
				
				case VAResultFilter.CableResultType.Dz:
					wResultRange = mResultCase.CableExtremes.Dz;
					break;

				case VAResultFilter.CableResultType.fa:
					wResultRange = mResultCase.CableExtremes.Fa;
					break;

				case VAResultFilter.CableResultType.Fx:
					wResultRange = mResultCase.CableExtremes.Fx;
					break;
			}

			if (NeedsCableContourBar == true)
			{
				if (VAResultFilter.Filter.UseCableResultColorBands)
				{
					mCableColorBar.SetColorBandSteps(VAResultFilter.Filter.CableResultColorBands);
				}
				else
				{
					mCableColorBar.SetColorBandSteps(0);
				}
				wName = "Cables : " + wName;
				SetCableResultBounds(wResultRange.Min, wResultRange.Max, wName, wResultRange.Unit);
			}
		}

		/// <summary>
		/// Establishes the layer's visuals in the driving result and colors them.
		/// </summary>
		public void UpdateDiagrams()
		{
			if (mResultCase == null)
			{
				return;
			}

			UpdateMemberDiagrams();
			UpdatePlateDiagrams();
			UpdateAreaDiagrams();
			UpdateCableDiagrams();
		}
		#endregion

		#region Displacement Amplification and Positioning


		/// <summary>
		/// Calculates the factor required to make node displacement positions match
		/// the filter's amplification setting based on current contents of the mResultCase.
		/// <seealso cref="DisplacementAmplificationType"/>
		/// </summary>
		/// <returns>Returns the acceptable max amplification factor in the scene.</>
		private double CalculateDisplacementAmplification()
		{
			// Model-size mode scales the deflected shape to the model's extent; the sign of the
			// filter factor is kept only at the end, so a negative setting mirrors the shape.
			// Returns 0 when displaced shape is off, no project is open, no case is set or the
			// factor is zero.
			double wNodalAmplification = Math.Abs(VAResultFilter.Filter.ModelSizeBasedDisplacementFactor);
			if (VAResultFilter.Filter.ShowDisplaced == false || VA.Controller.IsProjectOpen == false ||
				mResultCase == null || wNodalAmplification <= 0.0)
			{
				return 0;
			}

			if (VAResultFilter.Filter.DisplacementAmplificationType == VAResultFilter.DispAmplificationType.SizeAmplification)
			{
				// Unamplified visuals have to operate in the rendering scene environment, so any
				// displacement amplification needs to be chosen so that the amplified deformation's
				// extended bounds also fit into the scene. To do this we find the maximum node deformation
				// and restrict the node amplification such that all of the nodes in each direction
				// have a chance to register visibly by themselves.

				double wMaxAmp = double.MaxValue;  // Maximum acceptable amplification
				IXRARIX.Core.Geometry.Point3D scale = VA.Controller.Project.Model.Size;
				double vmax = scale.X;
				if (scale.Y > vmax)
				{
					vmax = scale.Y;
				}
				if (scale.Z > vmax)
				{
					vmax = scale.Z;
				}
				/* Note that this procedure eliminates the smallest scale dimension by
				 * clamping the amplification factor so that a node's displacement
				 * does not reach the largest dimension in the scene.  If the scene
				 * is 10m high, 30m wide, and 5m thick, a node displacement of 0.03 m
				 * would cause an amplification factor of 10000000, and that node would
				 * show up at 300m wide.
				 */

				// X
				double wMax = mResultCase.MaximumDisplacement(GlobalDOF.DX);
				double wMin = mResultCase.MinimumDisplacement(GlobalDOF.DX);
				double wMag = Math.Max(Math.Abs(wMax), Math.Abs(wMin));
				// Work backwards from the amplification that would cause one of the nodes to hit a 'wall'
				// We want a model-size displacement amplification; then clamp it down across all dimensions
				if (wMag > 1.0e-8)
				{
					// A dimension under 1% of the largest one (for example 0.1 m thick in a 30 m
					// model) is replaced by the largest dimension, so a thin direction does not
					// clamp the factor almost to zero.
					if (scale.X / vmax < 0.01)
					{
						wMaxAmp = (wNodalAmplification * vmax) / wMag;
					}
					else
					{
						// Example: factor 0.1, X extent 30 m, max |DX| 0.03 m gives (0.1 * 30) /
						// 0.03 = 100, so the largest X displacement is drawn as 3 m, one tenth of
						// the model width.
						wMaxAmp = (wNodalAmplification * scale.X) / wMag;
					}
				}

				// Y
				wMax = mResultCase.MaximumDisplacement(GlobalDOF.DY);
				wMin = mResultCase.MinimumDisplacement(GlobalDOF.DY);
				wMag = Math.Max(Math.Abs(wMax), Math.Abs(wMin));
				if (wMag > 1.0e-8)
				{
					if (scale.Y / vmax < 0.01)
					{
						// Each axis can only lower the running minimum, so the tightest axis sets
						// the factor for all three.
						wMaxAmp = Math.Min(wMaxAmp, (wNodalAmplification * vmax) / wMag);
					}
					else
					{
						wMaxAmp = Math.Min(wMaxAmp, (wNodalAmplification * scale.Y) / wMag);
					}
				}

				// Z
				wMax = mResultCase.MaximumDisplacement(GlobalDOF.DZ);
				wMin = mResultCase.MinimumDisplacement(GlobalDOF.DZ);
				wMag = Math.Max(Math.Abs(wMax), Math.Abs(wMin));
				if (wMag > 1.0e-8)
				{
					if (scale.Z / vmax < 0.01)
					{
						wMaxAmp = Math.Min(wMaxAmp, (wNodalAmplification * vmax) / wMag);
					}
					else
					{
						wMaxAmp = Math.Min(wMaxAmp, (wNodalAmplification * scale.Z) / wMag);
					}
				}
				// In the extreme case of no results: Therefore if the model has zero
				// displacements, we will turn off the displaced shape.
				if (wMaxAmp >= 9.99e+09)
				{
					wMaxAmp = 0;
				}
				return wMaxAmp * Math.Sign(VAResultFilter.Filter.ModelSizeBasedDisplacementFactor);
			}

			// In absolute mode the user's factor is used as is, with no fitting to model size.
			return VAResultFilter.Filter.AbsoluteDisplacementFactor;
		}


		/// <summary>
		/// Calculates the factor required to make node displacement positions match
		/// the filter's amplification setting based on a collection of result cases.
		/// </summary>
		/// <returns>Returns the acceptable max amplification factor in the scene.</>
		public static double GroupAmplificationFactor(IEnumerable<ResultCase> cases)
		{
			// Same fitting as CalculateDisplacementAmplification, but one factor is shared by all
			// cases so they are drawn at a common scale.
			double wNodalAmplification = Math.Abs(VAResultFilter.Filter.ModelSizeBasedDisplacementFactor);
			double wCompositeMaxAmp = double.MaxValue;  // Maximum acceptable amplification

			if (VAResultFilter.Filter.ShowDisplaced == false || VA.Controller.IsProjectOpen == false || wNodalAmplification <= 0.0)
			{  // Then the composite factor doesn't matter anyway.
				return 0;
			}
			
			if (VAResultFilter.Filter.DisplacementAmplificationType == VAResultFilter.DispAmplificationType.SizeAmplification)
			{
				// Unamplified visuals have to operate in the rendering scene environment, so any
				// displacement amplification needs to be chosen so that the amplified deformation's
				// extended bounds also fit into the scene. To do this we find the maximum node deformation
				// and restrict the node amplification such that all of the nodes in each direction
				// have a chance to register visibly by themselves.

				IXRARIX.Core.Geometry.Point3D scale = VA.Controller.Project.Model.Size;
				double vmax = scale.X;
				if (scale.Y > vmax)
				{
					vmax = scale.Y;
				}
				if (scale.Z > vmax)
				{
					vmax = scale.Z;
				}

				/* Note that this procedure eliminates the smallest scale dimension by
				 * clamping the amplification factor so that a node's displacement
				 * does not reach the largest dimension in the scene.  If the scene
				 * is 10m high, 30m wide, and 5m thick, a node displacement of 0.03 m
				 * would cause an amplification factor of 10000000, and that node would
				 * show up at 300m wide.
				 */

				foreach (ResultCase rc in cases)
				{
					// Reset per case; cases with no measurable displacement are skipped below and
					// do not affect the shared factor.
					double wMaxAmp = double.MaxValue;  // Maximum acceptable amplification for this case

					// X
					double wMax = rc.MaximumDisplacement(GlobalDOF.DX);
					double wMin = rc.MinimumDisplacement(GlobalDOF.DX);
					double wMag = Math.Max(Math.Abs(wMax), Math.Abs(wMin));
					// Work backwards from the amplification that would cause one of the nodes to hit a 'wall'
					// We want a model-size displacement amplification; then clamp it down across all dimensions
					if (wMag > 1.0e-8)
					{
						if (scale.X / vmax < 0.01)
						{
							wMaxAmp = (wNodalAmplification * vmax) / wMag;
						}
						else
						{
							wMaxAmp = (wNodalAmplification * scale.X) / wMag;
						}
					}

					// Y
					wMax = rc.MaximumDisplacement(GlobalDOF.DY);
					wMin = rc.MinimumDisplacement(GlobalDOF.DY);
					wMag = Math.Max(Math.Abs(wMax), Math.Abs(wMin));
					if (wMag > 1.0e-8)
					{
						if (scale.Y / vmax < 0.01)
						{
							wMaxAmp = Math.Min(wMaxAmp, (wNodalAmplification * vmax) / wMag);
						}
						else
						{
							wMaxAmp = Math.Min(wMaxAmp, (wNodalAmplification * scale.Y) / wMag);
						}
					}

					// Z
					wMax = rc.MaximumDisplacement(GlobalDOF.DZ);
					wMin = rc.MinimumDisplacement(GlobalDOF.DZ);
					wMag = Math.Max(Math.Abs(wMax), Math.Abs(wMin));
					if (wMag > 1.0e-8)
					{
						if (scale.Z / vmax < 0.01)
						{
							wMaxAmp = Math.Min(wMaxAmp, (wNodalAmplification * vmax) / wMag);
						}
						else
						{
							wMaxAmp = Math.Min(wMaxAmp, (wNodalAmplification * scale.Z) / wMag);
						}
					}
					// In the extreme case of no results: Therefore if the model has zero
					// displacements, we will turn off the displaced shape.
					if (wMaxAmp < 9.99e+09)
					{
						// The sign is applied before the minimum, so with a negative filter factor
						// Math.Min picks the largest-magnitude value instead of the smallest.
						wCompositeMaxAmp = Math.Min(wCompositeMaxAmp, wMaxAmp * Math.Sign(VAResultFilter.Filter.ModelSizeBasedDisplacementFactor));
					}
				}
				
				// If every case was skipped this returns double.MaxValue, not 0; callers need to
				// handle that.
				return wCompositeMaxAmp;
			}

			return VAResultFilter.Filter.AbsoluteDisplacementFactor;
		}


		/// <summary>Calculates and returns the 3D position of an amplified NodeResult based on the result's undisplaced position,
		/// global displacements, and this AgregatedResult object's displacement amplification factor.</summary>
		/// <param name="n">The NodeResult for which to calculate amplified 3D position.</param>
		/// <returns>The displacement amplified 3D position of the NodeResult.</returns>
		public Point3D DeflectedNodePosition(NodeResult n)
		{
			double vx = n.UndisplacedLocation.X + n.DX() * DisplacementAmplificationFactor;
			double vy = n.UndisplacedLocation.Y + n.DY() * DisplacementAmplificationFactor;
			double vz = n.UndisplacedLocation.Z + n.DZ() * DisplacementAmplificationFactor;
			return new Point3D(vx, vy, vz);
		}

		/// <summary>
		/// Finds de-amplified and centered positions for the endpoints of a member result's line.
		/// </summary>
		/// <param name="m">The member result to compute a position for.</param>
		/// <param name="pt">The computed position of the member.</param>
		/// <param name="axis">The member line result's axis.</param>
		public void DeflectedMemberPosition(MemberResult m, out Point3D pt, out Vector3D axis)
		{
			ILine3D line = m.UndisplacedLocation;
			double vx = line.StartPoint.X + m.ValueAtRatio(MemberDisplacement.GlobalDX, 0.0) * DisplacementAmplificationFactor;
			double vy = line.StartPoint.Y + m.ValueAtRatio(MemberDisplacement.GlobalDY, 0.0) * DisplacementAmplificationFactor;
			double vz = line.StartPoint.Z + m.ValueAtRatio(MemberDisplacement.GlobalDZ, 0.0) * DisplacementAmplificationFactor;
			double vx2 = line.EndPoint.X + m.ValueAtRatio(MemberDisplacement.GlobalDX, 1.0) * DisplacementAmplificationFactor;
			double vy2 = line.EndPoint.Y + m.ValueAtRatio(MemberDisplacement.GlobalDY, 1.0) * DisplacementAmplificationFactor;
			double vz2 = line.EndPoint.Z + m.ValueAtRatio(MemberDisplacement.GlobalDZ, 1.0) * DisplacementAmplificationFactor;
			pt = new Point3D((vx + vx2) / 2, (vy + vy2) / 2, (vz + vz2) / 2);
			axis = new Vector3D(vx2 - vx, vy2 - vy, vz2 - vz);
		}
		#endregion

		#region Member Result Updating

		/// <summary>Resets all member results to use undisplacement coloring with no diagrams.</summary>
		private void ResetMemberResults()
		{
			foreach (MemberResultVisual rv in mMemberResultLayer.Children)
			{
				rv.ReplaceNormalBrush(null);
				rv.OverlayDiagram(null, false);
			}
		}

		#endregion


		#region Plate Result Updating

		/// <summary>Erases any diagram textures currently on plate result visuals.</summary>
		private void ResetPlateResults()
		{
			foreach (PlateResultVisual rv in mPlateResultLayer.Children)
			{
				rv.ReplaceNormalBrush(null);
			}
			foreach (PlateResultVisual rv in mMeshedPlateResultLayer.Children)
			{
				rv.ReplaceNormalBrush(null);
			}
		}
		#endregion

		#region Node Result Updating

		/// <summary>
		/// Updates visibility and sizes for all NodalResultVisuals in the node layers
		/// based on the currently selected displacement and reaction filters.
		/// </summary>
		private void ResetNodeResults()
		{
			foreach (NodalResultVisual rv in mNodalResultLayer.Children)
			{
				rv.Update();
			}
			foreach (NodalResultVisual rv in mMeshedNodalResultLayer.Children)
			{
				rv.Update();
			}
		}
		#endregion

		#region AreaSide Result Updating

		/// <summary>Erases any diagram textures currently on area result visuals.</summary>
		private void ResetAreaSideResults()
		{
			foreach (AreaSideResultVisual rv in mAreaResultLayer.Children)
			{
				rv.ReplaceNormalBrush(null);
			}
		}
		#endregion

		#region Cable Result Updating

		/// <summary>Resets all cable results to use undisplacement coloring with no diagrams.</summary>
		private void ResetCableResults()
		{
			foreach (CableResultVisual rv in mCableResultLayer.Children)
			{
				rv.ReplaceNormalBrush(null);
			}
		}
		#endregion

		#region Slider Event Handlers

		public void MemberRangeSliderChanged(object sender, LinearGradientBrushChangedEventArgs e)
		{
			Brush newBrush = e.NewGradientBrush.Clone();
			if (VAResultFilter.Filter.MemberResult != VAResultFilter.MemberResultType.None
				&& VAResultFilter.Filter.MemberResultDisplay == VAResultFilter.MemberResultDisplayType.Colors)
			{
				// The first slider change after new bounds builds full textures; later changes
				// only swap the brush, since the values are still valid.
				if (mNeedColorTextureValues)
				{
					foreach (MemberResultVisual rv in mMemberResultLayer.Children)
					{
						// note: this may or may not create textures, depending on colors
						double[] texture = MemberTextureValues(rv, true);
						rv.SetTexture(texture, newBrush);
					}
					// Cleared only after every visual has its texture, so textures are not rebuilt
					// until SetMemberResultBounds sets the flag again.
					mNeedColorTextureValues = false;
				}
				else
				{
					foreach (MemberResultVisual rv in mMemberResultLayer.Children)
					{
						rv.ReplaceNormalBrush(newBrush);
					}
				}
			}
		}

		public void PlateRangeSliderChanged(object sender, LinearGradientBrushChangedEventArgs e)
		{
			Brush newBrush = e.NewGradientBrush.Clone();
			if (VAResultFilter.Filter.PlateResult != VAResultFilter.PlateResultType.None)
			{
				double[] textureValues;
				foreach (PlateResultVisual rv in mPlateResultLayer.Children)
				{
					textureValues = PlateTextureValues(rv);
					rv.SetTexture(textureValues, newBrush);
				}
				foreach (PlateResultVisual rv in mMeshedPlateResultLayer.Children)
				{
					textureValues = PlateTextureValues(rv);
					rv.SetTexture(textureValues, newBrush);
				}
			}
		}

		public void AreaSideRangeSliderChanged(object sender, LinearGradientBrushChangedEventArgs e)
		{
			Brush newBrush = e.NewGradientBrush.Clone();
			if (VAResultFilter.Filter.SideResultType != VAResultFilter.AreaSideResultType.None)
			{
				foreach (AreaSideResultVisual rv in mAreaResultLayer.Children)
				{
					Color[] textureValues = AreaSideTextureValues(rv);
					rv.SetTexture(textureValues);
				}
			}
		}

		public void CableRangeSliderChanged(object sender, LinearGradientBrushChangedEventArgs e)
		{
			Brush newBrush = e.NewGradientBrush.Clone();
			if (VAResultFilter.Filter.CableResult != VAResultFilter.CableResultType.None)
			{
				// Same one-time texture build as for members; the extreme per cable is also stored
				// with its unit for labels.
				if (mNeedCableTextureValues)
				{
					foreach (CableResultVisual rv in mCableResultLayer.Children)
					{
						ETUnit unit;
						double[] textureValues = CableTextureValues(rv, out unit);
						double extreme = 0;
						for (int i = 0; i < textureValues.Length; i++)
						{
							// Keeps the signed value with the largest magnitude. Example: values
							// -8, 3, 5 give extreme -8.
							double value = textureValues[i];
							if ((mCableColorBar.RangeEnd - mCableColorBar.RangeStart) > 0.0)
							{
								value = value * (mCableColorBar.RangeEnd - mCableColorBar.RangeStart) + mCableColorBar.RangeStart;
							}
							if (Math.Abs(value) > Math.Abs(extreme))
							{
								extreme = value;
							}
						}
						rv.SetExtreme(extreme, unit);
						rv.SetTexture(textureValues, newBrush);
					}
					mNeedCableTextureValues = false;
				}
				else
				{
					foreach (CableResultVisual rv in mCableResultLayer.Children)
					{
						rv.ReplaceNormalBrush(newBrush);
					}
				}
			}
		}
		#endregion

		#region Data Acquisition and Parameter Display Routines
		/// <summary>Computes the (0, 1) valued members of a member result visual based on the currently selected member filter.</summary>
		/// <param name="vis"> The member result visual containing the member result of interest.</param>
		/// <param name="normalize">Normalize to 0-1?</param>
		/// <returns> An array of texture values.</returns>
		private double[] MemberTextureValues(MemberResultVisual vis, bool normalize)
		{
			IReadOnlyList<double> ratios = vis.SectionRatios;
			MemberResult mr = (MemberResult)vis.DataObject;

			IReadOnlyList<double> values;

			switch (VAResultFilter.Filter.MemberResult)
			{
				case VAResultFilter.MemberResultType.Dx:
					values = mr.Values<MemberDisplacement>(MemberDisplacement.Dx, ratios);
					break;
				case VAResultFilter.MemberResultType.Dy:
					values = mr.Values<MemberDisplacement>(MemberDisplacement.Dy, ratios);
					break;
				case VAResultFilter.MemberResultType.Dz:
					values = mr.Values<MemberDisplacement>(MemberDisplacement.Dz, ratios);
					break;
				case VAResultFilter.MemberResultType.fa:
				case VAResultFilter.MemberResultType.fn:
					values = mr.Values<MemberStress>(MemberStress.Fa, ratios);
					break;
				case VAResultFilter.MemberResultType.fbymz:
					values = mr.Values<MemberStress>(MemberStress.Fbmz, ratios);
					break;
				case VAResultFilter.MemberResultType.fbypz:
					values = mr.Values<MemberStress>(MemberStress.Fbpz, ratios);
					break;
				case VAResultFilter.MemberResultType.fbzmy:
					values = mr.Values<MemberStress>(MemberStress.Fbmy, ratios);
					break;
				case VAResultFilter.MemberResultType.fbzpy:
					values = mr.Values<MemberStress>(MemberStress.Fbpy, ratios);
					break;
				case VAResultFilter.MemberResultType.fcmax:
					values = mr.Values<MemberStress>(MemberStress.Fcmax, ratios);
					break;
				case VAResultFilter.MemberResultType.fcmin:
					values = mr.Values<MemberStress>(MemberStress.Fcmin, ratios);
					break;
				case VAResultFilter.MemberResultType.fcmymz:
					values = mr.Values<MemberStress>(MemberStress.Fcmzmy, ratios);
					break;
				case VAResultFilter.MemberResultType.fcmypz:
					values = mr.Values<MemberStress>(MemberStress.Fcpzmy, ratios);
					break;
				case VAResultFilter.MemberResultType.fcpymz:
					values = mr.Values<MemberStress>(MemberStress.Fcmzpy, ratios);
					break;
				case VAResultFilter.MemberResultType.fcpypz:
					values = mr.Values<MemberStress>(MemberStress.Fcpzpy, ratios);
					break;
				case VAResultFilter.MemberResultType.Fx:
					values = mr.Values<MemberForce>(MemberForce.Fx, ratios);
					break;
				case VAResultFilter.MemberResultType.Mx:
					values = mr.Values<MemberForce>(MemberForce.Mx, ratios);
					break;
				case VAResultFilter.MemberResultType.My:
					values = mr.Values<MemberForce>(MemberForce.My, ratios);
					break;
				case VAResultFilter.MemberResultType.Mz:
					values = mr.Values<MemberForce>(MemberForce.Mz, ratios);
					break;
				case VAResultFilter.MemberResultType.Vy:
					values = mr.Values<MemberForce>(MemberForce.Vy, ratios);
					break;
				case VAResultFilter.MemberResultType.Vz:
					values = mr.Values<MemberForce>(MemberForce.Vz, ratios);
					break;
				case VAResultFilter.MemberResultType.DX:
					values = mr.Values<MemberDisplacement>(MemberDisplacement.GlobalDX, ratios);
					break;
				case VAResultFilter.MemberResultType.DY:
					values = mr.Values<MemberDisplacement>(MemberDisplacement.GlobalDY, ratios);
					break;
				case VAResultFilter.MemberResultType.DZ:
					values = mr.Values<MemberDisplacement>(MemberDisplacement.GlobalDZ, ratios);
					break;
				default:
					throw new IXRARIXException("Add new VAResultFilter.MemberResultType?");
			}

			// Maps values onto the colour bar: 0 at RangeStart, 1 at RangeEnd. Example: range
			// 10..50, value 30 gives 0.5.
			if ( normalize && values.Any())
			{
				// When the bar range and all values collapse to the bar end, every point gets
				// mid-scale 0.5 instead of dividing by a zero range.
				if (Compare(mMemberColorBar.RangeEnd, mMemberColorBar.RangeStart) && 
					values.All(Compare))
				{
					return Enumerable.Repeat(0.5, values.Count()).ToArray();
				}
				
					double[] wWeights = new double[values.Count()];
					for (int i = 0; i < values.Count(); i++)
					{
						// If the range is zero but some values differ, this divides by zero and
						// gives infinities or NaN.
						wWeights[i] = (values[i] - mMemberColorBar.RangeStart) / 
							(mMemberColorBar.RangeEnd - mMemberColorBar.RangeStart);
					}
					return wWeights;
				
			}
			else
			{
				return values.ToArray();
			}
		}

		/// <summary>Sets the member result brush bounds, Color bar min and max values and units, 
		/// and renders the color bar visible or not.</summary>
		/// <param name="_wMin"> The smallest relevent value in the result set.</param>
		/// <param name="_wMax"> The largest relevent value in the result set.</param>
		/// <param name="_resultName"> The name of the result to be diagrammed.</param>
		/// <param name="_units"> The standard enumerated unit of the result.</param>
		private void SetMemberResultBounds(double _wMin, double _wMax, string _resultName, ETUnit _units)
		{
			// A range where max equals min still passes, so a constant result keeps its legend;
			// only an inverted range hides the bar.
			if (_wMax - _wMin >= 0.0)
			{
				mNeedColorTextureValues = true;
				mMemberColorBar.SetData(_wMin, _wMax, _resultName, _units, Colors.Red);
			}
			else
			{
				mMemberColorBar.Visibility = Visibility.Hidden;
			}
		}

		/// <summary>Computes the (0, 1) valued members of a plate result visual based on the currently selected plate filter.</summary>
		/// <param name="vis"> The plate result visual containing the plate result of interest.</param>
		/// <returns> An array of texture values.</returns>
		private double[] PlateTextureValues(PlateResultVisual vis)
		{
			PlateResult pr = (PlateResult)vis.DataObject;
			IReadOnlyList<double> values;

			PlatePlane requestedPlane = PlatePlane.MidPlane;
			if (VAResultFilter.Filter.PlateResultPlane == VAResultFilter.PlateResultPlaneType.TopPlane)
			{
				requestedPlane = PlatePlane.TopPlane;
			}
			else if (VAResultFilter.Filter.PlateResultPlane == VAResultFilter.PlateResultPlaneType.BottomPlane)
			{
				requestedPlane = PlatePlane.BottomPlane;
			}

			switch (VAResultFilter.Filter.PlateResult)
			{
				case VAResultFilter.PlateResultType.dz:
					values = pr.Displacements(PlateDisplacement.LocalZ);
					break;
				case VAResultFilter.PlateResultType.Mx:
					values = pr.Forces(PlateLocalForce.MomentX);
					break;
				case VAResultFilter.PlateResultType.MX:
					values = pr.Forces(PlateGlobalForce.MomentX);
					break;
				case VAResultFilter.PlateResultType.Mxy:
					values = pr.Forces(PlateLocalForce.MomentXY);
					break;
				case VAResultFilter.PlateResultType.MXY:
					values = pr.Forces(PlateGlobalForce.MomentXY);
					break;
				case VAResultFilter.PlateResultType.My:
					values = pr.Forces(PlateLocalForce.MomentY);
					break;
				case VAResultFilter.PlateResultType.MY:
					values = pr.Forces(PlateGlobalForce.MomentY);
					break;
				case VAResultFilter.PlateResultType.MZ:
					values = pr.Forces(PlateGlobalForce.MomentZ);
					break;
				case VAResultFilter.PlateResultType.Sigmamax:
					values = pr.Stresses(PlatePrincipalStress.MaxPrincipal, requestedPlane);
					break;
				case VAResultFilter.PlateResultType.Sigmamin:
					values = pr.Stresses(PlatePrincipalStress.MinPrincipal, requestedPlane);
					break;
				case VAResultFilter.PlateResultType.Sigmax:
					values = pr.Stresses(PlateLocalStress.SigmaX, requestedPlane);
					break;
				case VAResultFilter.PlateResultType.SigmaX:
					values = pr.Stresses(PlateGlobalStress.SigmaX, requestedPlane);
					break;
				case VAResultFilter.PlateResultType.Sigmay:
					values = pr.Stresses(PlateLocalStress.SigmaY, requestedPlane);
					break;
				case VAResultFilter.PlateResultType.SigmaY:
					values = pr.Stresses(PlateGlobalStress.SigmaY, requestedPlane);
					break;
				case VAResultFilter.PlateResultType.SigmaZ:
					values = pr.Stresses(PlateGlobalStress.SigmaZ, requestedPlane);
					break;
				case VAResultFilter.PlateResultType.Taumax:
					values = pr.Stresses(PlatePrincipalStress.TauPrincipal, requestedPlane);
					break;
				case VAResultFilter.PlateResultType.VonMises:
					values = pr.Stresses(PlatePrincipalStress.VonMises, requestedPlane);
					break;
				case VAResultFilter.PlateResultType.Tauxy:
					values = pr.Stresses(PlateLocalStress.TauXY, requestedPlane);
					break;
				case VAResultFilter.PlateResultType.TauXY:
					values = pr.Stresses(PlateGlobalStress.TauXY, requestedPlane);
					break;
				case VAResultFilter.PlateResultType.TauYZ:
					values = pr.Stresses(PlateGlobalStress.TauYZ, requestedPlane);
					break;
				case VAResultFilter.PlateResultType.TauZX:
					values = pr.Stresses(PlateGlobalStress.TauZX, requestedPlane);
					break;
				case VAResultFilter.PlateResultType.Vx:
					values = pr.Forces(PlateLocalForce.ShearX);
					break;
				case VAResultFilter.PlateResultType.VX:
					values = pr.Forces(PlateGlobalForce.ShearX);
					break;
				case VAResultFilter.PlateResultType.Vy:
					values = pr.Forces(PlateLocalForce.ShearY);
					break;
				case VAResultFilter.PlateResultType.VY:
					values = pr.Forces(PlateGlobalForce.ShearY);
					break;
				case VAResultFilter.PlateResultType.VZ:
					values = pr.Forces(PlateGlobalForce.ShearZ);
					break;
				case VAResultFilter.PlateResultType.Bearing:
					values = pr.BearingPressures();
					break;
				default:
					throw new IXRARIXException("Add new VAResultFilter.PlateResultType?");
			}

			// With a zero or inverted bar range, raw values are returned unnormalized.
			if ((mPlateColorBar.RangeEnd - mPlateColorBar.RangeStart) > 0.0 && values.Count() > 0)
			{
				double[] wWeights = new double[values.Count()];
				for (int i = 0; i < values.Count(); i++)
				{
					wWeights[i] = (values[i] - mPlateColorBar.RangeStart) / (mPlateColorBar.RangeEnd - mPlateColorBar.RangeStart);
				}
				return wWeights;
			}
			else
			{
				return values.ToArray();
			}
		}

		/// <summary>Sets the plate result brush bounds, Color bar min and max values and units, 
		/// and renders the color bar visible or not.</summary>
		/// <param name="_wMin"> The smallest relevent value in the result set.</param>
		/// <param name="_wMax"> The largest relevent value in the result set.</param>
		/// <param name="_resultName"> The name of the result to be diagrammed.</param>
		/// <param name="_units"> The standard enumerated unit of the result.</param>
		private void SetPlateResultBounds(double _wMin, double _wMax, string _resultName, ETUnit _units)
		{
			if (_wMax - _wMin >= 0.0)
			{
				mPlateColorBar.SetData(_wMin, _wMax, _resultName, _units, Colors.Red);
			}
			else
			{
				mPlateColorBar.Visibility = Visibility.Hidden;
			}
		}


		/// <summary>Computes the color for each area unit based on the currently selected side result.</summary>
		/// <param name="vis"> The side result visual containing the side result of interest.</param>
		/// <returns> An array of colors.</returns>
		private Color[] AreaSideTextureValues(AreaSideResultVisual vis)
		{
			AreaSideResult sr = (AreaSideResult)vis.DataObject;
			Color[] textures = new Color[sr.UnitResults.Count];

			SideUnitResult requestedResult; 
			switch (VAResultFilter.Filter.SideResultType)
			{
				case VAResultFilter.AreaSideResultType.FlexuralMoment:
					requestedResult = SideUnitResult.FlexuralMoment;
					break;
				case VAResultFilter.AreaSideResultType.FlexuralShear:
					requestedResult = SideUnitResult.FlexuralShear;
					break;
				case VAResultFilter.AreaSideResultType.InPlaneAxial:
					requestedResult = SideUnitResult.Axial;
					break;
				case VAResultFilter.AreaSideResultType.InPlaneShear:
					requestedResult = SideUnitResult.InplaneShear;
					break;
				case VAResultFilter.AreaSideResultType.OverturningMoment:
					if (VAResultFilter.Filter.SideResultSubType == VAResultFilter.AreaSideResultSubType.ResultantResults)
					{
						// Overturning moment has one value per side; only the resultant subtype
						// colours it, other subtypes return all-default colours.
						double value = sr.OverturningMoment;
						// Resultant result gives all side units one color
						Color oneOfMany = mAreaSideColorBar.GetColorForValue(value, 0.01);
						for (int i = 0; i < sr.UnitResults.Count; i++)
						{
							textures[i] = oneOfMany;
						}
					}
					return textures;
				default:
					throw new IXRARIXException("Add new VAResultFilter.AreaSideResultType?");
			}

			double resultant = 0;
			double[] wValues = new double[sr.UnitResults.Count];
			switch (VAResultFilter.Filter.SideResultSubType)
			{
				case VAResultFilter.AreaSideResultSubType.ResultantResults:
					resultant = sr.Resultant(requestedResult);
					for (int i = 0; i < sr.UnitResults.Count; i++)
					{
						wValues[i] = resultant;
					}
					break;
				case VAResultFilter.AreaSideResultSubType.DetailedResults:
					for (int i = 0; i < sr.UnitResults.Count; i++)
					{
						wValues[i] = sr.UnitResults[i][requestedResult];
					}
					break;
				case VAResultFilter.AreaSideResultSubType.AverageResults:
					resultant = sr.Average(requestedResult);
					for (int i = 0; i < sr.UnitResults.Count; i++)
					{
						wValues[i] = resultant;
					}
					break;
			}

			// When the range is zero or empty the colour array is returned unfilled, left at
			// default colours.
			if ((mAreaSideColorBar.RangeEnd - mAreaSideColorBar.RangeStart) > 0.0 && wValues.Count() > 0)
			{
				for (int i = 0; i < textures.Count(); i++)
				{
					textures[i] = mAreaSideColorBar.GetColorForValue(wValues[i], 0.01);
				}
				return textures;
			}
			else
			{
				return textures;
			}
		}

		/// <summary>Sets the plate result brush bounds, Color bar min and max values and units, 
		/// and renders the color bar visible or not.</summary>
		/// <param name="_wMin"> The smallest relevent value in the result set.</param>
		/// <param name="_wMax"> The largest relevent value in the result set.</param>
		/// <param name="_resultName"> The name of the result to be diagrammed.</param>
		/// <param name="_units"> The standard enumerated unit of the result.</param>
		private void SetAreaSideResultBounds(double _wMin, double _wMax, string _resultName, ETUnit _units)
		{
			if (_wMax - _wMin >= 0.0)
			{
				mAreaSideColorBar.SetData(_wMin, _wMax, _resultName, _units, Colors.Red);
			}
			else
			{
				mAreaSideColorBar.Visibility = Visibility.Hidden;
			}
		}

		/// <summary>Computes the (0, 1) valued members of a cable result visual based on the currently selected result filter.</summary>
		/// <param name="vis"> The cable result visual containing the cable result of interest.</param>
		/// <param name="unit">Returns the unit value along with the values, for scaling and texturing.</param>
		/// <returns> An array of texture values.</returns>
		private double[] CableTextureValues(CableResultVisual vis, out ETUnit unit)
		{
			// One more sample than divisions, so both cable ends are included.
			int numDivisions = CableVisual.nDivisions + 1;
			CableResult cr = (CableResult)vis.DataObject;

			IReadOnlyList<double> values = null;
			unit = ETUnit.UNITLESS_UNIT;

			switch (VAResultFilter.Filter.CableResult)
			{
				case VAResultFilter.CableResultType.Dx:
					values = cr.Values<CableResults>(CableResults.GlobalDX, numDivisions);
					unit = ETUnit.LENGTH_SMALL_UNIT;
					break;
				case VAResultFilter.CableResultType.Dy:
					values = cr.Values<CableResults>(CableResults.GlobalDY, numDivisions);
					unit = ETUnit.LENGTH_SMALL_UNIT;
					break;
				case VAResultFilter.CableResultType.Dz:
					values = cr.Values<CableResults>(CableResults.GlobalDZ, numDivisions);
					unit = ETUnit.LENGTH_SMALL_UNIT;
					break;
				case VAResultFilter.CableResultType.fa:
					values = cr.Values<CableResults>(CableResults.Stress, numDivisions);
					unit = ETUnit.STRESS_UNIT;
					break;
				case VAResultFilter.CableResultType.Fx:
					values = cr.Values<CableResults>(CableResults.Force, numDivisions);
					unit = ETUnit.FORCE_UNIT;
					break;
			}

			// Divide by the range to make the values on a scale from 0.0 to 1.0
			if ((mCableColorBar.RangeEnd - mCableColorBar.RangeStart) > 0.0 && values.Count() > 0)
			{
				double[] wWeights = new double[values.Count()];
				for (int i = 0; i < values.Count(); i++)
				{
					wWeights[i] = (values[i] - mCableColorBar.RangeStart) / (mCableColorBar.RangeEnd - mCableColorBar.RangeStart);
				}
				return wWeights;
			}
			else
			{
				return values.ToArray();
			}
		}

		/// <summary>Sets the cable result brush bounds, Color bar min and max values and units, 
		/// and renders the color bar visible or not.</summary>
		/// <param name="_wMin"> The smallest relevent value in the result set.</param>
		/// <param name="_wMax"> The largest relevent value in the result set.</param>
		/// <param name="_resultName"> The name of the result to be diagrammed.</param>
		/// <param name="_units"> The standard enumerated unit of the result.</param>
		private void SetCableResultBounds(double _wMin, double _wMax, string _resultName, ETUnit _units)
		{
			// Marks cable textures for rebuild on the next slider change; an inverted range
			// instead clears each cable's extreme label and hides the legend.
			if (_wMax - _wMin >= 0.0)
			{
				mNeedCableTextureValues = true;
				mCableColorBar.SetData(_wMin, _wMax, _resultName, _units, Colors.Red);
			}
			else
			{
				foreach (CableResultVisual rv in mCableResultLayer.Children)
				{
					rv.SetExtreme(0, _units);
				}
				mCableColorBar.Visibility = Visibility.Hidden;
			}
		}

		/// <summary>
		/// Compares a value with the end of the member color bar range.
		/// </summary>
		/// <param name="v">The value to compare.</param>
		/// <returns>Are the numbers the same or not.</returns>
		private bool Compare(double v)
		{
			return Compare(v, mMemberColorBar.RangeEnd);
		}

		internal static bool Compare(double a, double b)
		{
			// Values within 0.00001 count as equal.
			return DoubleUtility.EqualsWithTolerance(a, b, 0.00001);
		}
		#endregion
	}
}
