/*
 * Sets up the results layer: eight sub-layers, each a child of this layer and each following the
 * same result filter; one empty dictionary for each visual type; and handlers that recolour
 * results when a colour bar's range sliders move. Any of the four colour bars may be null, and
 * only the non-null bars are subscribed.
 */
using System.Collections.Generic;
using IXRARIX.UI.Controls;
using IXRARIX.UI.Graphics;

namespace IXRARIX.VisualAnalysis.Graphics
{
	public partial class ResultLayers
	{
		/// <summary>
		/// The layers of the results view: one sub-layer per kind of result visual, following the
		/// result filter. The colour bars show the member, plate, area side and cable legends; moving
		/// their range sliders recolours the matching results.
		/// </summary>
		public ResultLayers(ColorContourBar memberColorBar, VerticalColorContourBar plateColorBar, VerticalColorContourBar areaSideColorBar, ColorContourBar cableColorBar)
			: base("Results", VAResultFilter.Filter, "true", null, "Results")
		{
			mMemberColorBar = memberColorBar;
			mPlateColorBar = plateColorBar;
			mAreaSideColorBar = areaSideColorBar;
			mCableColorBar = cableColorBar;

			// Passing this as the parent makes each sub-layer a child of Results, with the same
			// filter and "true" argument as the parent.
			mNodalResultLayer = new GraphicObjectLayer("Nodal Results", VAResultFilter.Filter, "true", this, "Results");
			mMeshedNodalResultLayer = new GraphicObjectLayer("Meshed Nodal Results", VAResultFilter.Filter, "true", this, "Results");
			mMemberResultLayer = new GraphicObjectLayer("Member Results", VAResultFilter.Filter, "true", this, "Results");
			mPlateResultLayer = new GraphicObjectLayer("Plate Results", VAResultFilter.Filter, "true", this, "Results");
			mMeshedPlateResultLayer = new GraphicObjectLayer("Meshed Plate Results", VAResultFilter.Filter, "true", this, "Results");
			mSpringResultLayer = new GraphicObjectLayer("Spring Results", VAResultFilter.Filter, "true", this, "Results");
			mCableResultLayer = new GraphicObjectLayer("Cable Results", VAResultFilter.Filter, "true", this, "Results");
			// Area side results go to mAreaResultLayer, and their visuals are kept in
			// mAreaSideResultVisuals.
			mAreaResultLayer = new GraphicObjectLayer("Area Side Results", VAResultFilter.Filter, "true", this, "Results");

			// Every visual dictionary starts empty and is keyed by string.
			mNodeResultVisuals = new Dictionary<string, NodalResultVisual>();
			mAreaSideResultVisuals = new Dictionary<string, AreaSideResultVisual>();
			mMemberResultVisuals = new Dictionary<string, MemberResultVisual>();
			mPlateResultVisuals = new Dictionary<string, PlateResultVisual>();
			mSpringResultVisuals = new Dictionary<string, SpringResultVisual>();
			mCableResultVisuals = new Dictionary<string, CableResultVisual>();

			// The handlers are held in fields so that the very same delegates can later be
			// detached with -=.
			mMemberBrushHandler = MemberRangeSliderChanged;
			mPlateBrushHandler = PlateRangeSliderChanged;
			mAreaSideBrushHandler = AreaSideRangeSliderChanged;
			mCableBrushHandler = CableRangeSliderChanged;
			// The member and cable bars raise LinearGradientBrushChanged, while the vertical plate
			// and area side bars raise VerticalLinearGradientBrushChanged.
			if (mMemberColorBar != null)
				mMemberColorBar.LinearGradientBrushChanged += mMemberBrushHandler;
			if (mPlateColorBar != null)
				mPlateColorBar.VerticalLinearGradientBrushChanged += mPlateBrushHandler;
			if (mAreaSideColorBar != null)
				mAreaSideColorBar.VerticalLinearGradientBrushChanged += mAreaSideBrushHandler;
			if (mCableColorBar != null)
				mCableColorBar.LinearGradientBrushChanged += mCableBrushHandler;
		}
	}
}
