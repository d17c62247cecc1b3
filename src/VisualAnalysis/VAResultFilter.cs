/*
 * Holds the single set of display options for the results view. These options cover which result
 * case is shown, whether and how strongly the displaced shape is drawn, which object kinds appear,
 * and how plate, member, area-side, cable, node and spring results are coloured or labelled. Each
 * setter stores a changed value and calls OnFilterPropertyChanged, often with a data type, so
 * dependent graphics redraw. OnChange keeps the result case list in step with the open project.
 * Visible(property, category) decides which options the property grid offers, and EnumConverter
 * supplies enum display names. Write and Read persist the fields in one fixed order framed by a
 * version marker.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing.Design;
using System.IO;
using System.Linq;

using IXRARIX.Core.Engineering;
using IXRARIX.Core.Engineering.Results;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.FEA;
using IXRARIX.VisualAnalysis.Data.Meshing;
using IXRARIX.UI.Utilities;
using IXRARIX.VisualAnalysis.Data.Results;
using IXRARIX.VisualAnalysis.Data.Structure;
using IXRARIX.VisualAnalysis.Data;
using IXRARIX.VisualAnalysis.Management;
using Boolean = System.Boolean;
using Double = System.Double;
using Int16 = System.Int16;
using Int32 = System.Int32;
using IXRARIX.Core.Interfaces;
using IXRARIX.Data;
#pragma warning disable 618

namespace IXRARIX.VisualAnalysis
{
	/// <summary>
	/// One instance is shared through Filter. ResetInstance discards it so that the next access
	/// builds a fresh one from VAPreferences.
	/// </summary>
	public class VAResultFilter : VAFilter
	{
		#region Enums
		/// <summary>
		/// None means no plate result is drawn. Values are saved by their Int32 position, so
		/// inserting or reordering members changes what existing saved files load as.
		/// </summary>
		public enum PlateResultType
		{
			None,
			dz,
			Mx,
			My,
			Mxy,
			Vx,
			Vy,
			Sigmax,
			Sigmay,
			Tauxy,
			Sigmamax,
			Sigmamin,
			Taumax,
			MX,
			MY,
			MZ,
			VX,
			VY,
			VZ,
			SigmaX,
			SigmaY,
			TauXY,
			SigmaZ,
			TauYZ,
			TauZX,
			Bearing,
			VonMises,
			MXY,
			Total
		}

		/// <summary>
		/// None means no member result is drawn. Like the other result enums, it is saved by Int32
		/// position, so member order is part of the file format.
		/// </summary>
		public enum MemberResultType
		{
			None,
			Dx,
			Dy,
			Dz,
			Fx,
			Vy,
			Vz,
			Mx,
			My,
			Mz,
			fa,
			fbypz,
			fbymz,
			fbzpy,
			fbzmy,
			fcpypz,
			fcmypz,
			fcpymz,
			fcmymz,
			fcmax,
			fcmin,
			fn,
			DX,
			DY,
			DZ
		}

		/// <summary>
		/// MemberResultDisplay reports Colors whenever the member result is fn, whatever value is
		/// stored here.
		/// </summary>
		public enum MemberResultDisplayType
		{
			Colors,
			Diagram
		}

		public enum AreaSideResultType
		{
			None,
			InPlaneShear,
			InPlaneAxial,
			FlexuralShear,
			FlexuralMoment,
			OverturningMoment
		}

		public enum AreaSideResultSubType
		{
			DetailedResults,
			AverageResults,
			ResultantResults
		}

		/// <summary>
		/// None means no cable result is drawn. Saved by Int32 position like the other result
		/// enums.
		/// </summary>
		public enum CableResultType
		{
			None,
			Dx,
			Dy,
			Dz,
			fa,
			Fx
		}

		/// <summary>
		/// Chooses which factor sets the displaced-shape scale: SizeDisplacementFactor relative to
		/// the largest model dimension, or AbsoluteDisplacementFactor as a plain multiplier. Saved
		/// as Int16, unlike the other enums.
		/// </summary>
		public enum DispAmplificationType
		{
			SizeAmplification,
			AbsoluteAmplification
		}
		public enum PlateResultPlaneType
		{
			MidPlane,
			TopPlane,
			BottomPlane
		}
		#endregion
		/// <summary>
		/// The case whose results are drawn. Setters accept only a case that is listed in
		/// mResultCases. InitializeResultCases replaces it with the first listed case when it drops
		/// out of the list, and it is null when no case is listed.
		/// </summary>
		private ResultCase mVisibleResultCase;
		/// <summary>
		/// Wrappers offered in the case picker. InitializeResultCases rebuilds the list, and
		/// ClearResults empties it after detaching each wrapper's Case.
		/// </summary>
		private readonly ObservableCollection<DisplayRC<ResultCase>> mResultCases;

		private Boolean mShowUnDisplaced;
		private Boolean mShowDisplaced;
		/// <summary>
		/// Largest drawn displacement as a fraction of the largest model dimension. It starts at
		/// 0.1, and CheckAmplificationFactor keeps it at 2 or below while size amplification is
		/// active.
		/// </summary>
		private Double mSizeDisplacementFactor;
		/// <summary>
		/// Plain multiplier on real displacements; 1 draws them at true scale. It is limited only
		/// by the displacement check in CheckAmplificationFactor.
		/// </summary>
		private Double mAbsoluteDisplacementFactor;
		/// <summary>
		/// Left at its default, SizeAmplification, until a user choice or Read changes it.
		/// </summary>
		private DispAmplificationType mDisplacementAmplificationType;
		private Boolean mShowLoads;
		private Boolean mShowNodes;
		private Boolean mShowMeshedNodes;
		private Boolean mShowMembers;
		private Boolean mShowPlates;
		private Boolean mShowMeshedPlates;
		private Boolean mShowPlateShrink;
		private Boolean mShowAreas;
		private Boolean mShowCables;
		private Boolean mShowSprings;
		/// <summary>
		/// Stored choice. The PlateResult getter may report None while keeping this value, and
		/// Visible reads this field directly.
		/// </summary>
		private PlateResultType mPlateResult;
		private Boolean mPlateResultLegend;
		private PlateResultPlaneType mPlateResultPlane;
		private MemberResultType mMemberResult;
		private MemberResultDisplayType mMemberResultDisplayType;
		private Boolean mMemberExtremeLabels;
		private Boolean mMemberResultLegend;
		private Boolean mUseMemberColorBands;
		/// <summary>
		/// Band count is taken from preferences. No range is enforced on assignment here.
		/// </summary>
		private Int32 mMemberResultColorBands;
		private Boolean mSelectedMembersOnly;
		private Boolean mUseCableColorBands;
		private Int32 mCableResultColorBands;
		private Boolean mUsePlateColorBands;
		private Int32 mPlateResultColorBands;
		private Boolean mUseAreaSideColorBands;
		private Int32 mAreaSideResultColorBands;
		private Boolean mShowMemberShrink;
		private Boolean mShowReactions;
		private Boolean mShowFxReaction;
		private Boolean mShowFyReaction;
		private Boolean mShowFzReaction;
		private Boolean mShowMxReaction;
		private Boolean mShowMyReaction;
		private Boolean mShowMzReaction;
		private Boolean mShowNodalDisplacements;
		private Boolean mShowSpringReaction;
		private Boolean mShowSpringDisplacement;
		private AreaSideResultType mSideResult;
		private Boolean mSideResultLegend;
		private AreaSideResultSubType mAreaSideResultSubType;
		private CableResultType mCableResult;
		private Boolean mCableExtremeLabels;
		private Boolean mCableResultLegend;
		private Boolean mShowPlateBoundaries;

		#region Construction & Singleton
		/// <summary>
		/// Created on first access to Filter and cleared by ResetInstance.
		/// </summary>
		private static VAResultFilter mInstance;
		/// <summary>
		/// Fields not set here keep their type defaults: false for areas, reactions, shrink and
		/// boundary toggles, and the first enum value (None, SizeAmplification, MidPlane,
		/// DetailedResults). Preference-based values are read once, so a later preference change
		/// does not reach an existing instance through this constructor.
		/// </summary>
		private VAResultFilter()
		{
			mResultCases = new ObservableCollection<DisplayRC<ResultCase>>();

			mShowUnDisplaced = VAPreferences.ShowUndisplaced.BoolValue;
			mShowDisplaced = VAPreferences.ShowDeformedShape.BoolValue;
			mSizeDisplacementFactor = .1;
			mAbsoluteDisplacementFactor = 1;
			mShowLoads = true;
			mShowNodes = true;
			mShowMeshedNodes = true;
			mShowMembers = true;
			mShowPlates = true;
			mShowMeshedPlates = true;
			mShowCables = true;
			mShowSprings = true;
			mPlateResultLegend = true;
			mMemberResultDisplayType = VAPreferences.ShowMemberDiagrams.BoolValue ? MemberResultDisplayType.Diagram : MemberResultDisplayType.Colors;
			mMemberExtremeLabels = true;
			mMemberResultLegend = true;
			mUseMemberColorBands = VAPreferences.UseColorBands.BoolValue;
			mMemberResultColorBands = VAPreferences.ColorBandCount.IntValue;
			mUseCableColorBands = VAPreferences.UseColorBands.BoolValue;
			mCableResultColorBands = VAPreferences.ColorBandCount.IntValue;
			mUsePlateColorBands = VAPreferences.UseColorBands.BoolValue;
			mPlateResultColorBands = VAPreferences.ColorBandCount.IntValue;
			mUseAreaSideColorBands = VAPreferences.UseColorBands.BoolValue;
			mAreaSideResultColorBands = VAPreferences.ColorBandCount.IntValue;
			mSideResultLegend = true;
			mCableExtremeLabels = true;
			mCableResultLegend = true;

			mShowDisplaced = VAPreferences.ShowDeformedShape.BoolValue;
			mShowUnDisplaced = VAPreferences.ShowUndisplaced.BoolValue;
			mMemberResultDisplayType = VAPreferences.ShowMemberDiagrams.BoolValue ? MemberResultDisplayType.Diagram : MemberResultDisplayType.Colors;
			mUseAreaSideColorBands = VAPreferences.UseColorBands.BoolValue;
			mAreaSideResultColorBands = VAPreferences.ColorBandCount.IntValue;
			mUseCableColorBands = VAPreferences.UseColorBands.BoolValue;
			mCableResultColorBands = VAPreferences.ColorBandCount.IntValue;
			mUseMemberColorBands = VAPreferences.UseColorBands.BoolValue;
			mMemberResultColorBands = VAPreferences.ColorBandCount.IntValue;
			mUsePlateColorBands = VAPreferences.UseColorBands.BoolValue;
			mPlateResultColorBands = VAPreferences.ColorBandCount.IntValue;
		}

		[Browsable(false)]
		public static VAResultFilter Filter
		{
			get
			{
				// Built lazily, so the preferences read by the constructor are those in effect at
				// first use.
				if (mInstance == null)
					mInstance = new VAResultFilter();
				return mInstance;
			}
		}

		public static void ResetInstance()
		{
			// The old wrappers are detached before the instance is dropped, so views still holding
			// them see no case. The next Filter access starts with an empty list until
			// InitializeResultCases runs.
			mInstance?.ClearResults();
			mInstance = null;
		}
		#endregion

		#region General Settings Category
		/// <summary>
		/// Rebuilds the picker from the project's results. The currently visible case is kept when
		/// it is still present. Example: with cases A and B listed and B shown, deleting B makes A
		/// visible; deleting both leaves null. The field is set directly, so no VisibleResultCase
		/// notification is raised here.
		/// </summary>
		public void InitializeResultCases()
		{
			ClearResults();
			// Reads Controller.Project, so a project must be open. Influence-line cases are left
			// out here and in StringDropDownOptions alike.
			mResultCases.AddRange(IXRARIX.VisualAnalysis.Management.VA.Controller.Project.Results.Where(r => r.ResultCaseType != ResultCaseType.InfluenceLine).Select(r => new DisplayRC<ResultCase>(r, r.FullName)));
			if (!mResultCases.Any(c => c.Case == mVisibleResultCase))
				mVisibleResultCase = mResultCases.FirstOrDefault()?.Case;
		}

		/// <summary>
		/// Nulling Case on each wrapper before clearing stops any wrapper still held by a view from
		/// pointing at a stale result case.
		/// </summary>
		private void ClearResults()
		{
			foreach (var c in mResultCases)
				c.Case = null;
			mResultCases.Clear();
		}

		public void OnChange(Change change)
		{
			// A closed project only empties the list; the visible case field is left as it is.
			if (!IXRARIX.VisualAnalysis.Management.VA.Controller.IsProjectOpen)
			{
				ClearResults();
				return;
			}
			// Analysis completion, deleted result checks, report changes, data changes and any
			// window change that is not a FilterChange all rebuild the case list. A FilterChange
			// is handled only by the branch below.
			if (change.Type == ChangeType.AnalysisDone || change.DeleteResultChecks || change.Type == ChangeType.Report
			    || change.Type == ChangeType.Data || (change.Type == ChangeType.Window && (!(change is FilterChange))))
			{
				InitializeResultCases();
			}
			else if (change is FilterChange)
			{
				// Model-filter name changes are re-announced as the matching Show property with
				// its object type, so the result view re-filters that kind. FilterChange
				// properties other than these six are ignored.
				if (((FilterChange)change).ChangedProperty == "MemberNameFilter")
					OnFilterPropertyChanged("ShowMembers", typeof(Member));
				else if (((FilterChange)change).ChangedProperty == "CableNameFilter")
					OnFilterPropertyChanged("ShowCables", typeof(Cable));
				else if (((FilterChange)change).ChangedProperty == "PlateNameFilter")
					OnFilterPropertyChanged("ShowPlates", typeof(Plate));
				else if (((FilterChange)change).ChangedProperty == "NodeNameFilter")
					OnFilterPropertyChanged("ShowNodes", typeof(Node));
				else if (((FilterChange)change).ChangedProperty == "SpringNameFilter")
					OnFilterPropertyChanged("ShowSprings", typeof(Spring));
				else if (((FilterChange)change).ChangedProperty == "AreaNameFilter")
					OnFilterPropertyChanged("ShowAreas", typeof(Area));
			}
		}

		[Browsable(false)]
		public ObservableCollection<DisplayRC<ResultCase>> VisibleResultCaseOptions => mResultCases;

		/// <summary>
		/// DisplayRC encapsulates ResultCase and adds less-qualified name to reduce name conflicts.
		/// Getting reference to "real" ResultCase: DisplayRC.Case
		/// </summary>
		[Browsable(false)]
		public DisplayRC<ResultCase> VisibleDisplayRC
		{
			// Matches on the wrapped case, so this yields null when no listed wrapper holds the
			// visible case.
			get => mResultCases.FirstOrDefault(c => c?.Case == mVisibleResultCase);
			// Routed through VisibleResultCase, so a null wrapper or a wrapper whose Case is
			// unlisted changes nothing.
			set => VisibleResultCase = value?.Case;
		}

		/// <summary>
		/// This simply a helper function. It operates on the variable mVisibleResultCase.
		/// </summary>
		[Browsable(false)]
		public ResultCase VisibleResultCase
		{
			// Reading through the wrapper list means this reports null when the stored case is no
			// longer listed, even if mVisibleResultCase still holds it.
			get => VisibleDisplayRC?.Case;
			set
			{
				// Null, unlisted or unchanged cases are ignored without notification. Only a real
				// switch notifies with type Result so that result graphics redraw.
				if (value != null && mResultCases.Select(r => r.Case).Contains(value) && mVisibleResultCase != value)
				{
					mVisibleResultCase = value;
					OnFilterPropertyChanged("VisibleResultCase", typeof(Result));
				}
			}
		}

		[Browsable(true)]
		[DisplayName("Overlay Undisplaced")]
		[Description("Show or hide undisplaced shape")]
		[Category("Results")]
		[BooleanText("Shown", "Hidden")]
		public Boolean ShowUnDisplaced
		{
			get => mShowUnDisplaced;
			set
			{
				// Like every setter in this class, this notifies only on a real change, so
				// assigning the current value causes no redraw.
				if (mShowUnDisplaced != value)
				{
					mShowUnDisplaced = value;
					OnFilterPropertyChanged("ShowUnDisplaced", typeof(Result));
				}
			}
		}

		[Browsable(true)]
		[DisplayName("Displaced")]
		[Description("Show or hide displaced shape")]
		[Category("Results")]
		[BooleanText("Shown", "Hidden")]
		public Boolean ShowDisplaced
		{
			get => mShowDisplaced;
			set
			{
				if (mShowDisplaced != value)
				{
					mShowDisplaced = value;
					OnFilterPropertyChanged("ShowDisplaced", typeof(Result));
				}
			}
		}

		[Browsable(true)]
		[DisplayName("Amplification Type")]
		[Description("Displacements may be too small or overly exaggerated in the graphics, you can adjust that with the amplification: \r\n'Size Factor' factors by the largest model dimension, while 'Absolute' factors by a constant.")]
		[Category("Results")]
		public DispAmplificationType DisplacementAmplificationType
		{
			get => mDisplacementAmplificationType;
			set
			{
				if (mDisplacementAmplificationType != value)
				{
					mDisplacementAmplificationType = value;
					// Notified without a data type. Switching type changes what
					// ModelSizeBasedDisplacementFactor returns and which factor Visible offers.
					OnFilterPropertyChanged("DisplacementAmplificationType");
				}
			}
		}

		[Browsable(true)]
		[DisplayName("Size Amplification")]
		[Description("Displacements will be amplified in the display such that the maximum displacement used will be this factor times the largest structure dimension (width/depth/height).")]
		[Category("Results")]
		[Units(ETUnit.UNITLESS_UNIT)]
		public Double SizeDisplacementFactor
		{
			get => mSizeDisplacementFactor;
			set
			{
				if (mSizeDisplacementFactor != value)
				{
					// The new value is stored before the check because CheckAmplificationFactor
					// reads the fields. A failed check quietly restores the old value with no
					// notification. Example: under size amplification, 3 exceeds the limit of 2,
					// so the factor stays at 0.1.
					var oldValue = mSizeDisplacementFactor;
					mSizeDisplacementFactor = value;
					if (CheckAmplificationFactor())
						OnFilterPropertyChanged("SizeDisplacementFactor", typeof(Result));
					else
						mSizeDisplacementFactor = oldValue;
				}
			}
		}

		[Browsable(true)]
		[DisplayName("Absolute Amplification")]
		[Description("Displacements will be amplified in the display by this factor.  Choose 1 if you want to see a 'real world' displaced shape.")]
		[Category("Results")]
		[Units(ETUnit.UNITLESS_UNIT)]
		public Double AbsoluteDisplacementFactor
		{
			get => mAbsoluteDisplacementFactor;
			set
			{
				if (mAbsoluteDisplacementFactor != value)
				{
					// The check follows the active amplification type rather than the factor being
					// set. Under absolute type with a largest dimension of 10 and a largest
					// displacement of 0.5, a factor of 100 draws 50 against a limit of 20 and
					// reverts. While size type is active, any absolute value passes as long as the
					// size factor is at most 2.
					var oldValue = mAbsoluteDisplacementFactor;
					mAbsoluteDisplacementFactor = value;
					if (CheckAmplificationFactor())
						OnFilterPropertyChanged("AbsoluteDisplacementFactor", typeof(Result));
					else
						mAbsoluteDisplacementFactor = oldValue;
				}
			}
		}
		/// <summary>
		/// Expresses the active amplification as a fraction of the largest model dimension. Size
		/// type returns the size factor unchanged. Absolute type divides the absolute factor by the
		/// largest of X, Y and Z; for example, absolute 5 on a 20 by 8 by 4 model gives 0.25.
		/// </summary>
		[Browsable(false)]
		public Double ModelSizeBasedDisplacementFactor
		{
			get
			{
				if (mDisplacementAmplificationType == DispAmplificationType.SizeAmplification)
					return SizeDisplacementFactor;

				Point3D projectSize = IXRARIX.VisualAnalysis.Management.VA.Controller.Project.Model.Size;
				Double max = projectSize.X;
				if (projectSize.Y > max)
					max = projectSize.Y;
				if (projectSize.Z > max)
					max = projectSize.Z;
				// A model with no positive extent gives 0, which avoids dividing by zero.
				if (max > 0)
					return mAbsoluteDisplacementFactor / max;

				return 0;
			}
			// Inverse of the getter: under absolute type, 0.25 on a model whose largest side is 20
			// stores an absolute factor of 5. A model with no positive extent drops the value.
			// Both paths go through the checked setters, so an oversize value can be reverted.
			set
			{
				if (mDisplacementAmplificationType == DispAmplificationType.SizeAmplification)
				{
					SizeDisplacementFactor = value;
				}
				else
				{
					Point3D projectSize = IXRARIX.VisualAnalysis.Management.VA.Controller.Project.Model.Size;
					Double max = projectSize.X;
					if (projectSize.Y > max)
						max = projectSize.Y;
					if (projectSize.Z > max)
						max = projectSize.Z;
					if (max > 0)
						AbsoluteDisplacementFactor = max * value;
				}
			}
		}

		public override IReadOnlyList<String> StringDropDownOptions(String propertyName)
		{
			// Offers full names of the same non-influence-line cases that the picker lists. Other
			// properties, or a closed project, fall back to the base options.
			if (IXRARIX.VisualAnalysis.Management.VA.Controller.IsProjectOpen && propertyName == "VisibleResultCase")
			{
				return IXRARIX.VisualAnalysis.Management.VA.Controller.Project.Results.Where(s => s.ResultCaseType != ResultCaseType.InfluenceLine).Select(s => s.FullName).ToList();
			}

			return base.StringDropDownOptions(propertyName);
		}

		#endregion

		#region Show or Hide Deformed/Undeformed Category
		[Browsable(true)]
		[DisplayName("Nodes")]
		[Description("Show or hide nodes in the graphic view.  Shift+Click to only \r\nshow nodes.")]
		[Category("Show or Hide Deformed")]
		[BooleanText("Shown", "Hidden")]
		public Boolean ShowNodes
		{
			get => mShowNodes;
			set
			{
				if (mShowNodes != value)
				{
					mShowNodes = value;
					// ShowNodalResults is derived from ShowNodes, so both names are announced.
					OnFilterPropertyChanged("ShowNodes", typeof(Node));
					OnFilterPropertyChanged("ShowNodalResults");
				}
			}
		}

		[Browsable(true)]
		[DisplayName("Meshed Nodes")]
		[Description("Show or hide auto generated nodes in the graphic view.  Shift+Click to only \r\nshow meshed nodes.")]
		[Category("Show or Hide Deformed")]
		[BooleanText("Shown", "Hidden")]
		public Boolean ShowMeshedNodes
		{
			get => mShowMeshedNodes;
			set
			{
				if (mShowMeshedNodes != value)
				{
					mShowMeshedNodes = value;
					OnFilterPropertyChanged("ShowMeshedNodes", typeof(MeshedNode));
				}
			}
		}

		[Browsable(true)]
		[DisplayName("Members")]
		[Description("Show or hide members in the graphic view.  Shift+Click to \r\nonly show members.")]
		[Category("Show or Hide Deformed")]
		[BooleanText("Shown", "Hidden")]
		public Boolean ShowMembers
		{
			get => mShowMembers;
			set
			{
				if (mShowMembers != value)
				{
					mShowMembers = value;
					OnFilterPropertyChanged("ShowMembers", typeof(Member));
				}
			}
		}

		[Browsable(true)]
		[DisplayName("Plates")]
		[Description("Show or hide plates in the graphic view.  Shift+Click to \r\nonly show plates.")]
		[Category("Show or Hide Deformed")]
		[BooleanText("Shown", "Hidden")]
		public Boolean ShowPlates
		{
			get => mShowPlates;
			set
			{
				if (mShowPlates != value)
				{
					mShowPlates = value;
					OnFilterPropertyChanged("ShowPlates", typeof(Plate));
				}
			}
		}

		[Browsable(true)]
		[DisplayName("Meshed Plates")]
		[Description("Show or hide auto generated meshed plates in the graphic view.  Shift+Click to \r\nonly show plates.")]
		[Category("Show or Hide Deformed")]
		[BooleanText("Shown", "Hidden")]
		public Boolean ShowMeshedPlates
		{
			get => mShowMeshedPlates;
			set
			{
				if (mShowMeshedPlates != value)
				{
					mShowMeshedPlates = value;
					OnFilterPropertyChanged("ShowMeshedPlates", typeof(MeshedPlate));
				}
			}
		}

		[Browsable(true)]
		[DisplayName("Area Sides")]
		[Description("Show or hide areas and their sides in the graphic view.  Shift+Click to \r\nonly show areas.")]
		[Category("Show or Hide Deformed")]
		[BooleanText("Shown", "Hidden")]
		public Boolean ShowAreas
		{
			get => mShowAreas;
			set
			{
				if (mShowAreas != value)
				{
					mShowAreas = value;
					OnFilterPropertyChanged("ShowAreas", typeof(Area));
				}
			}
		}

		[Browsable(true)]
		[DisplayName("Cables")]
		[Description("Show or hide cables in the graphic view.  Shift+Click to \r\nonly show cables.")]
		[Category("Show or Hide Deformed")]
		[BooleanText("Shown", "Hidden")]
		public Boolean ShowCables
		{
			get => mShowCables;
			set
			{
				if (mShowCables != value)
				{
					mShowCables = value;
					OnFilterPropertyChanged("ShowCables", typeof(Cable));
				}
			}
		}

		[Browsable(true)]
		[DisplayName("Springs")]
		[Description("Show or hide springs in the graphic view.  Shift+Click to \r\nonly show springs.")]
		[Category("Show or Hide Deformed")]
		[BooleanText("Shown", "Hidden")]
		public Boolean ShowSprings
		{
			get => mShowSprings;
			set
			{
				if (mShowSprings != value)
				{
					mShowSprings = value;
					OnFilterPropertyChanged("ShowSprings", typeof(Spring));
				}
			}
		}
		#endregion

		#region Plate Results Category

		[DisplayName("Result Type")]
		[Description("See 'Plate Elements' in help file for a picture of these result types and their sign-conventions!")]
		[Category("Plate Results")]
		public PlateResultType PlateResult
		{
			// Reports None while the Plate Results category is hidden, for example when no case
			// has plate results, yet keeps the stored choice so that it returns once plates are
			// visible again. Only the category name matters for this call, because the Plate
			// Results case in Visible returns before the property switch.
			get => Visible("", "Plate Results") ? mPlateResult : PlateResultType.None;
			set
			{
				if (mPlateResult != value)
				{
					mPlateResult = value;
					OnFilterPropertyChanged("PlateResult");
				}
			}
		}

		[DisplayName("Legend")]
		[Description("Toggle a box mapping colors to values, with slider controls for graphic filtering.")]
		[Category("Plate Results")]
		[BooleanText("Shown", "Hidden")]
		public Boolean PlateResultLegend
		{
			get => mPlateResultLegend;
			set
			{
				if (mPlateResultLegend != value)
				{
					mPlateResultLegend = value;
					OnFilterPropertyChanged("PlateResultLegend");
				}
			}
		}

		[DisplayName("Plane")]
		[Description("Top is the +z local face, Bottom is the -z local face. Out-of-plane bending does not affect mid-plane results.")]
		[Category("Plate Results")]
		public PlateResultPlaneType PlateResultPlane
		{
			get => mPlateResultPlane;
			set
			{
				if (mPlateResultPlane != value)
				{
					mPlateResultPlane = value;
					OnFilterPropertyChanged("PlateResultPlane");
				}
			}
		}

		[Browsable(true)]
		[DisplayName("Shrink")]
		[Description("Draws plate elements slightly smaller so that you can see \r\nall sides of the plate.  This may help you to see holes in the mesh more easily, or to work with nodes without \r\nselecting plates.")]
		[Category("Plate Results")]
		[BooleanText("Yes", "No")]
		public Boolean ShowPlateShrink
		{
			get => mShowPlateShrink;
			set
			{
				if (mShowPlateShrink != value)
				{
					mShowPlateShrink = value;
					OnFilterPropertyChanged("ShowPlateShrink", typeof(Plate));
				}
			}
		}

		[DisplayName("Color Bands")]
		[Description("Use distinct color bands for color display of plate results.")]
		[Category("Plate Results")]
		[BooleanText("Yes", "No")]
		public Boolean UsePlateResultColorBands
		{
			get => mUsePlateColorBands;
			set
			{
				if (mUsePlateColorBands != value)
				{
					mUsePlateColorBands = value;
					OnFilterPropertyChanged("UsePlateResultColorBands");
				}
			}
		}

		[DisplayName("# Color Bands")]
		[Description("The number of color bands to use.")]
		[Category("Plate Results")]
		[IntValueRange(10, 3)]
		public Int32 PlateResultColorBands
		{
			get => mPlateResultColorBands;
			set
			{
				if (mPlateResultColorBands != value)
				{
					mPlateResultColorBands = value;
					OnFilterPropertyChanged("PlateResultColorBands");
				}
			}
		}

		[DisplayName("Boundary Lines")]
		[Description("Displays the plate boundary lines.")]
		[Category("Plate Results")]
		[BooleanText("Shown", "Hidden")]
		public Boolean ShowPlateBoundaries
		{
			get => mShowPlateBoundaries;
			set
			{
				if (mShowPlateBoundaries != value)
				{
					mShowPlateBoundaries = value;
					OnFilterPropertyChanged("ShowPlateBoundaries", typeof(Plate));
				}
			}
		}

		/// <summary>
		/// Takes the first plate result in the visible case whose model object contains the point,
		/// with true passed to IsPointContained, and asks it for the value there. Returns null when
		/// no plate contains the point. A visible case must exist, because its PlateResults are
		/// read without a null check.
		/// </summary>
		public IPlateResultLocation VisiblePlateResultAtPoint(IPoint3D pt)
		{
			PlateResult visibleResult = VisibleResultCase.PlateResults.FirstOrDefault(r => r.ModelObject.IsPointContained(pt, true));
			return visibleResult?.ResultAtPoint(pt.X, pt.Y, pt.Z);
		}

		/// <summary>
		/// Built once on first use and shared by all instances. EnumConverter hands these maps to
		/// the property grid so enum values appear as display names; plate result types use the
		/// short names.
		/// </summary>
		static readonly Lazy<IReadOnlyDictionary<String, Enum>> mPlateDisplayForceMap = IXRARIX.Data.UIObject.MakeLazyMap<PlateResultType>(VAFilterUtility.PlateResultTypes, VAFilterUtility.ShortDisplayName);
		static readonly Lazy<IReadOnlyDictionary<String, Enum>> mPlatePlaneLocationMap = IXRARIX.Data.UIObject.MakeLazyMap<PlateResultPlaneType>(VAFilterUtility.PlatePlaneLocations, VAFilterUtility.DisplayName);

		#endregion

		#region Member Result Category
		[Browsable(false)]
		public String MemberNameFilter
		{
			// Read from the model filter, so the result view and the model view share one member
			// name filter.
			get => VAModelFilter.Filter.MemberNameFilter;
		}

		[DisplayName("Result Type")]
		[Category("Member Results")]
		public MemberResultType MemberResult
		{
			// Reports None while the Member Results category is hidden, with the stored value
			// kept. With a project open, that category is hidden when members are switched off or
			// no case has member results; otherwise the base Visible decides.
			get => Visible("", "Member Results") ? mMemberResult : MemberResultType.None;
			set
			{
				if (mMemberResult != value)
				{
					mMemberResult = value;
					OnFilterPropertyChanged("MemberResult");
				}
			}
		}
		[Category("Member Results")]
		[DisplayName("Graphics")]
		public MemberResultDisplayType MemberResultDisplay
		{
			// An fn result forces Colors on read without touching the stored choice, so an earlier
			// Diagram setting comes back when another result is picked. IsPropertyReadOnly locks
			// the property while fn is chosen.
			get => mMemberResult == MemberResultType.fn ? MemberResultDisplayType.Colors : mMemberResultDisplayType;
			set
			{
				if (mMemberResultDisplayType != value)
				{
					mMemberResultDisplayType = value;
					OnFilterPropertyChanged("MemberResultDisplay");
				}
			}
		}

		[DisplayName("Color Bands")]
		[Description("Use distinct color bands for color display of member results.")]
		[Category("Member Results")]
		[BooleanText("Yes", "No")]
		public Boolean UseMemberResultColorBands
		{
			get => mUseMemberColorBands;
			set
			{
				if (mUseMemberColorBands != value)
				{
					mUseMemberColorBands = value;
					OnFilterPropertyChanged("UseMemberResultColorBands");
				}
			}
		}

		[DisplayName("# Color Bands")]
		[Description("The number of color bands to use.")]
		[Category("Member Results")]
		[IntValueRange(10, 3)]
		public Int32 MemberResultColorBands
		{
			get => mMemberResultColorBands;
			set
			{
				if (mMemberResultColorBands != value)
				{
					mMemberResultColorBands = value;
					OnFilterPropertyChanged("MemberResultColorBands");
				}
			}
		}

		[DisplayName("Selected Members Only")]
		[Description("Turn on to only show result diagrams on selected members.")]
		[Category("Member Results")]
		public Boolean SelectedMembersOnly
		{
			get => mSelectedMembersOnly;
			set
			{
				// Compares through the property, which returns the same field, before storing.
				if (SelectedMembersOnly != value)
				{
					mSelectedMembersOnly = value;
					OnFilterPropertyChanged("SelectedMembersOnly");
				}
			}
		}

		[DisplayName("Extreme Labels")]
		[Description("Toggle text-lables showing the extreme value on each member.")]
		[Category("Member Results")]
		[BooleanText("Shown", "Hidden")]
		public Boolean MemberResultExtremeLabels
		{
			get => mMemberExtremeLabels;
			set
			{
				if (mMemberExtremeLabels != value)
				{
					mMemberExtremeLabels = value;
					OnFilterPropertyChanged("MemberResultExtremeLabels");
				}
			}
		}

		[DisplayName("Legend")]
		[Description("Toggle a box mapping colors to values, with slider controls for graphic filtering.")]
		[Category("Member Results")]
		[BooleanText("Shown", "Hidden")]
		public Boolean MemberResultLegend
		{
			get => mMemberResultLegend;
			set
			{
				if (mMemberResultLegend != value)
				{
					mMemberResultLegend = value;
					OnFilterPropertyChanged("MemberResultLegend");
				}
			}
		}


		/// <summary>
		/// Hidden from the grid but still saved and loaded, so a value set elsewhere survives a
		/// save.
		/// </summary>
		[DisplayName("Shrink")]
		[Description("Pulls members back to show nodes")]
		[Category("Member Results")]
		[BooleanText("Yes", "No")]
		[Browsable(false)]
		public Boolean ShowMemberShrink
		{
			get => mShowMemberShrink;
			set
			{
				if (mShowMemberShrink != value)
				{
					mShowMemberShrink = value;
					OnFilterPropertyChanged("ShowMemberShrink", typeof(Member));
				}
			}
		}

		static readonly Lazy<IReadOnlyDictionary<String, Enum>> mMemberResultMap = IXRARIX.Data.UIObject.MakeLazyMap<MemberResultType>(VAFilterUtility.MemberResultTypes, VAFilterUtility.DisplayName);
		static readonly Lazy<IReadOnlyDictionary<String, Enum>> mMemberResultDisplayMap = IXRARIX.Data.UIObject.MakeLazyMap<MemberResultDisplayType>(VAFilterUtility.MemberResultDisplayTypes, VAFilterUtility.DisplayName);
		#endregion

		#region Node Results Category
		[Browsable(false)]
		public Boolean ShowNodalResults
		{
			get
			{
				// True when nodes are shown or reactions are on. Both the ShowNodes and
				// ShowNodalReactions setters announce this name as well.
				return (ShowNodes || ShowNodalReactions);
			}
		}

		[DisplayName("Show Reactions")]
		[Description("Toggle arrows and reaction value labels at supported nodes.")]
		[Category("Nodal Reactions")]
		[BooleanText("Shown", "Hidden")]
		public Boolean ShowNodalReactions
		{
			get => mShowReactions;
			set
			{
				if (mShowReactions != value)
				{
					mShowReactions = value;

					// Turning reactions on while every component and displacements are off selects
					// a starting set: FX, FY, MZ, and FZ only when the criteria let nodes displace
					// in DZ. MX and MY stay off.
					if (mShowReactions)
					{
						// Turning reactions off leaves the component flags unchanged, so turning
						// them back on restores the earlier selection.
						if (!(mShowFxReaction || mShowFyReaction || mShowFzReaction
							  || mShowMxReaction || mShowMyReaction || mShowMzReaction || mShowNodalDisplacements))
						{
							mShowFxReaction = true;
							mShowFyReaction = true;
							mShowFzReaction = IXRARIX.VisualAnalysis.Management.VA.Controller.Project.Criteria.CanNodesDisplace(GlobalDOF.DZ);
							mShowMzReaction = true;
						}
					}


					OnFilterPropertyChanged("ShowNodalReactions");
					OnFilterPropertyChanged("ShowNodalResults");
				}
			}
		}

		[DisplayName("FX")]
		[Category("Nodal Reactions")]
		[BooleanText("Shown", "Hidden")]
		public Boolean ShowFXReaction
		{
			get => mShowFxReaction;
			set
			{
				if (mShowFxReaction != value)
				{
					mShowFxReaction = value;
					OnFilterPropertyChanged("ShowFxReaction");
				}
			}
		}

		[DisplayName("FY")]
		[Category("Nodal Reactions")]
		[BooleanText("Shown", "Hidden")]
		public Boolean ShowFYReaction
		{
			get => mShowFyReaction;
			set
			{
				if (mShowFyReaction != value)
				{
					mShowFyReaction = value;
					OnFilterPropertyChanged("ShowFyReaction");
				}
			}
		}

		[DisplayName("FZ")]
		[Category("Nodal Reactions")]
		[BooleanText("Shown", "Hidden")]
		public Boolean ShowFZReaction
		{
			get => mShowFzReaction;
			set
			{
				if (mShowFzReaction != value)
				{
					mShowFzReaction = value;
					OnFilterPropertyChanged("ShowFzReaction");
				}
			}
		}

		[DisplayName("MX")]
		[Category("Nodal Reactions")]
		[BooleanText("Shown", "Hidden")]
		public Boolean ShowMXReaction
		{
			get => mShowMxReaction;
			set
			{
				if (mShowMxReaction != value)
				{
					mShowMxReaction = value;
					OnFilterPropertyChanged("ShowMxReaction");
				}
			}
		}

		[DisplayName("MY")]
		[Category("Nodal Reactions")]
		[BooleanText("Shown", "Hidden")]
		public Boolean ShowMYReaction
		{
			get => mShowMyReaction;
			set
			{
				if (mShowMyReaction != value)
				{
					mShowMyReaction = value;
					OnFilterPropertyChanged("ShowMyReaction");
				}
			}
		}

		[DisplayName("MZ")]
		[Category("Nodal Reactions")]
		[BooleanText("Shown", "Hidden")]
		public Boolean ShowMZReaction
		{
			get => mShowMzReaction;
			set
			{
				if (mShowMzReaction != value)
				{
					mShowMzReaction = value;
					OnFilterPropertyChanged("ShowMzReaction");
				}
			}
		}

		[DisplayName("Displacements")]
		[Category("Nodal Reactions")]
		[BooleanText("Shown", "Hidden")]
		public Boolean ShowNodeDisplacements
		{
			get => mShowNodalDisplacements;
			set
			{
				if (mShowNodalDisplacements != value)
				{
					mShowNodalDisplacements = value;
					OnFilterPropertyChanged("ShowNodeDisplacements");
				}
			}
		}

		#region Spring Results Category

		[DisplayName("Show Reaction")]
		[Category("Spring Results")]
		[BooleanText("Shown", "Hidden")]
		public Boolean ShowSpringReactions
		{
			get => mShowSpringReaction;
			set
			{
				if (mShowSpringReaction != value)
				{
					mShowSpringReaction = value;
					OnFilterPropertyChanged("ShowSpringReaction");
				}
			}
		}

		[DisplayName("Show Displacement")]
		[Category("Spring Results")]
		[BooleanText("Shown", "Hidden")]
		public Boolean ShowSpringDisplacement
		{
			get => mShowSpringDisplacement;
			set
			{
				if (mShowSpringDisplacement != value)
				{
					mShowSpringDisplacement = value;
					OnFilterPropertyChanged("ShowSpringDisplacement");
				}
			}
		}

		#endregion

		#region Area Side Results Category

		[DisplayName("Result Type")]
		[Description("In-plane Shear (V) and Overturning Moment (Mot) (Resultant only) are parallel to the edge.\r\nIn-plane Axial (P) is perpendicular to the edge.\r\nOut-of-Plane Shear (V'), Out-of-Plane Moment (M') act on the face of the plate edge")]
		[Category("Area Side Results")]
		public AreaSideResultType SideResultType
		{
			// Like PlateResult, this reports None while the "Area Side Results" category is
			// hidden and keeps the stored value.
			get => Visible("", "Area Side Results") ? mSideResult : AreaSideResultType.None;
			set
			{
				if (mSideResult != value)
				{
					mSideResult = value;
					OnFilterPropertyChanged("AreaResult");
				}
			}
		}

		[DisplayName("Legend")]
		[Description("Toggle a box mapping colors to values, with slider controls for graphic filtering.")]
		[Category("Area Side Results")]
		[BooleanText("Shown", "Hidden")]
		public Boolean AreaSideResultLegend
		{
			get => mSideResultLegend;
			set
			{
				if (mSideResultLegend != value)
				{
					mSideResultLegend = value;
					OnFilterPropertyChanged("AreaSideResultLegend");
				}
			}
		}

		[DisplayName("Sub Type")]
		[Category("Area Side Results")]
		public AreaSideResultSubType SideResultSubType
		{
			get => mAreaSideResultSubType;
			set
			{
				if (mAreaSideResultSubType != value)
				{
					mAreaSideResultSubType = value;
					OnFilterPropertyChanged("AreaResultSubType");
				}
			}
		}

		[DisplayName("Color Bands")]
		[Description("Use distinct color bands for color display of area side results.")]
		[Category("Area Side Results")]
		[BooleanText("Yes", "No")]
		public Boolean UseAreaSideResultColorBands
		{
			get => mUseAreaSideColorBands;
			set
			{
				if (mUseAreaSideColorBands != value)
				{
					mUseAreaSideColorBands = value;
					OnFilterPropertyChanged("UseAreaSideResultColorBands");
				}
			}
		}

		[DisplayName("# Color Bands")]
		[Description("The number of color bands to use.")]
		[Category("Area Side Results")]
		[IntValueRange(10, 3)]
		public Int32 AreaSideResultColorBands
		{
			get => mAreaSideResultColorBands;
			set
			{
				if (mAreaSideResultColorBands != value)
				{
					mAreaSideResultColorBands = value;
					OnFilterPropertyChanged("AreaSideResultColorBands");
				}
			}
		}

		[DisplayName("Result Type")]
		[Category("Cable Results")]
		public CableResultType CableResult
		{
			// Reports None while the Cable Results category is hidden, which happens when cables
			// are switched off or no case has cable results. The stored value is kept.
			get => Visible("", "Cable Results") ? mCableResult : CableResultType.None;
			set
			{
				if (mCableResult != value)
				{
					mCableResult = value;
					OnFilterPropertyChanged("CableResult");
				}
			}
		}

		[DisplayName("Extreme Labels")]
		[Category("Cable Results")]
		[BooleanText("Shown", "Hidden")]
		public Boolean CableResultExtremeLabels
		{
			get => mCableExtremeLabels;
			set
			{
				if (mCableExtremeLabels != value)
				{
					mCableExtremeLabels = value;
					OnFilterPropertyChanged("CableResultExtremeLabels");
				}
			}
		}

		[DisplayName("Legend")]
		[Category("Cable Results")]
		[BooleanText("Shown", "Hidden")]
		public Boolean CableResultLegend
		{
			get => mCableResultLegend;
			set
			{
				if (mCableResultLegend != value)
				{
					mCableResultLegend = value;
					OnFilterPropertyChanged("CableResultLegend");
				}
			}
		}

		[DisplayName("Color Bands")]
		[Description("Use distinct color bands for color display of cable results.")]
		[Category("Cable Results")]
		[BooleanText("Yes", "No")]
		public Boolean UseCableResultColorBands
		{
			get => mUseCableColorBands;
			set
			{
				if (mUseCableColorBands != value)
				{
					mUseCableColorBands = value;
					OnFilterPropertyChanged("UseCableResultColorBands");
				}
			}
		}

		[DisplayName("# Color Bands")]
		[Description("The number of color bands to use.")]
		[Category("Cable Results")]
		[IntValueRange(10, 3)]
		public Int32 CableResultColorBands
		{
			get => mCableResultColorBands;
			set
			{
				if (mCableResultColorBands != value)
				{
					mCableResultColorBands = value;
					OnFilterPropertyChanged("CableResultColorBands");
				}
			}
		}

		#endregion

		#endregion

		#region Mapping
		/// <summary>
		/// With a project open, this first gates whole categories: a category is hidden when its
		/// object kind is switched off or no result case holds results of that kind. It then
		/// applies each property's own rule. Properties with no rule here, and every property when
		/// no project is open, go to the base Visible.
		/// </summary>
		public override Boolean Visible(String propertyName, String categoryName)
		{
			if (IXRARIX.VisualAnalysis.Management.VA.Controller.IsProjectOpen)
			{
				switch (categoryName)
				{
					case "Node Results":
						if (!mShowNodes || !IXRARIX.VisualAnalysis.Management.VA.Controller.Project.Results.Any(r => r.NodeResults.Count() > 0))
							return false;
						break;
					case "Member Results":
						if (!mShowMembers || !IXRARIX.VisualAnalysis.Management.VA.Controller.Project.Results.Any(r => r.MemberResults.Count() > 0))
							return false;
						break;
					case "Area Side Results":
						if (!mShowAreas || !IXRARIX.VisualAnalysis.Management.VA.Controller.Project.Results.Any(r => r.AreaSideResults.Count() > 0))
							return false;
						break;
					case "Plate Results":
						// Plate Results returns its answer directly instead of breaking, so the
						// property switch below is not reached for this category name. It is
						// visible when shown plates exist, or when meshed plates are shown and a
						// mesh exists.
						if (!IXRARIX.VisualAnalysis.Management.VA.Controller.Project.Results.Any(r => r.PlateResults.Count() > 0))
							return false;
						return (mShowPlates && IXRARIX.VisualAnalysis.Management.VA.Controller.Project.Model.Plates.Any()) || (mShowMeshedPlates && IXRARIX.VisualAnalysis.Management.VA.Controller.Project.Mesh != null);
					case "Cable Results":
						if (!mShowCables || !IXRARIX.VisualAnalysis.Management.VA.Controller.Project.Results.Any(r => r.CableResults.Count() > 0))
							return false;
						break;
					case "Spring Results":
						if (!mShowSprings || !IXRARIX.VisualAnalysis.Management.VA.Controller.Project.Results.Any(r => r.SpringResults.Count() > 0))
							return false;
						break;
				}

				switch (propertyName)
				{
					case nameof(ResultCase):
						return true;
					case nameof(ShowDisplaced):
						// Displacement options appear only once a case is visible and, for the
						// amplification entries, the displaced shape is on. Each factor is offered
						// only while its own amplification type is active.
						return VisibleResultCase != null;
					case nameof(DisplacementAmplificationType):
						return VisibleResultCase != null && mShowDisplaced;
					case nameof(SizeDisplacementFactor):
						return VisibleResultCase != null && mShowDisplaced && mDisplacementAmplificationType == DispAmplificationType.SizeAmplification;
					case nameof(AbsoluteDisplacementFactor):
						return VisibleResultCase != null && mShowDisplaced && mDisplacementAmplificationType == DispAmplificationType.AbsoluteAmplification;
					case nameof(ShowNodes):
						// Node and plate toggles split results by whether the object is a meshed
						// one. Each toggle is offered only when results of its own kind exist in
						// some case.
						return IXRARIX.VisualAnalysis.Management.VA.Controller.Project.Results.Any(r => r.NodeResults.Any(nr => !(nr.ModelObject is MeshedNode)));
					case nameof(ShowMeshedNodes):
						return IXRARIX.VisualAnalysis.Management.VA.Controller.Project.Results.Any(r => r.NodeResults.Any(nr => nr.ModelObject is MeshedNode));
					case nameof(ShowPlates):
						return IXRARIX.VisualAnalysis.Management.VA.Controller.Project.Results.Any(r => r.PlateResults.Any(p => !(p.ModelObject is MeshedPlate)));
					case nameof(ShowMeshedPlates):
						return IXRARIX.VisualAnalysis.Management.VA.Controller.Project.Results.Any(r => r.PlateResults.Any(nr => nr.ModelObject is MeshedPlate));
					case nameof(ShowAreas):
						return IXRARIX.VisualAnalysis.Management.VA.Controller.Project.Results.Any(r => r.AreaSideResults.Count() > 0);
					case nameof(ShowMembers):
						return IXRARIX.VisualAnalysis.Management.VA.Controller.Project.Results.Any(r => r.MemberResults.Count() > 0);
					case nameof(ShowCables):
						return IXRARIX.VisualAnalysis.Management.VA.Controller.Project.Results.Any(r => r.CableResults.Count() > 0);
					case nameof(ShowSprings):
						return IXRARIX.VisualAnalysis.Management.VA.Controller.Project.Results.Any(r => r.SpringResults.Count() > 0);

					case nameof(PlateResultPlane):
						// The plane option is offered only for the listed sigma, tau and VonMises
						// results. Every other value, including None, hides it. The stored field
						// is read, not the category-aware getter.
						if (mPlateResult == PlateResultType.Sigmamax ||
						    mPlateResult == PlateResultType.Sigmamin ||
						    mPlateResult == PlateResultType.Sigmax ||
						    mPlateResult == PlateResultType.SigmaX ||
						    mPlateResult == PlateResultType.Sigmay ||
						    mPlateResult == PlateResultType.SigmaY ||
						    mPlateResult == PlateResultType.SigmaZ ||
						    mPlateResult == PlateResultType.Taumax ||
						    mPlateResult == PlateResultType.Tauxy ||
						    mPlateResult == PlateResultType.TauXY ||
						    mPlateResult == PlateResultType.TauYZ ||
						    mPlateResult == PlateResultType.TauZX ||
						    mPlateResult == PlateResultType.VonMises)
						{
							return true;
						}
						return false;
					case nameof(UsePlateResultColorBands):
						return mPlateResult != PlateResultType.None;
					case nameof(PlateResultColorBands):
						return mPlateResult != PlateResultType.None && mUsePlateColorBands;

					// Member Results
					case nameof(MemberResultExtremeLabels):
						return mMemberResult != MemberResultType.None;
					case nameof(MemberResultDisplay):
						return mMemberResult != MemberResultType.None;
					case nameof(UseMemberResultColorBands):
						// These member rules read MemberResultDisplay, so an fn result counts as
						// Colors: the band options are offered and SelectedMembersOnly is hidden.
						return mMemberResult != MemberResultType.None && MemberResultDisplay == MemberResultDisplayType.Colors;
					case nameof(MemberResultColorBands):
						return mMemberResult != MemberResultType.None && MemberResultDisplay == MemberResultDisplayType.Colors && mUseMemberColorBands;
					case nameof(SelectedMembersOnly):
						return mMemberResult != MemberResultType.None && MemberResultDisplay == MemberResultDisplayType.Diagram;

					// Cable Results
					case nameof(CableResultExtremeLabels):
					case "CableResultDisplay":
						return mCableResult != CableResultType.None;
					case nameof(UseCableResultColorBands):
						return mCableResult != CableResultType.None;
					case nameof(CableResultColorBands):
						return mCableResult != CableResultType.None && mUseCableColorBands;

					// Nodal Reactions
					case nameof(ShowFXReaction):
						// Each reaction component is offered only while reactions are on and the
						// criteria let nodes move in the matching global degree of freedom.
						return mShowReactions && IXRARIX.VisualAnalysis.Management.VA.Controller.Project.Criteria.CanNodesDisplace(GlobalDOF.DX);
					case nameof(ShowFYReaction):
						return mShowReactions && IXRARIX.VisualAnalysis.Management.VA.Controller.Project.Criteria.CanNodesDisplace(GlobalDOF.DY);
					case nameof(ShowFZReaction):
						return mShowReactions && IXRARIX.VisualAnalysis.Management.VA.Controller.Project.Criteria.CanNodesDisplace(GlobalDOF.DZ);
					case nameof(ShowMXReaction):
						return mShowReactions && IXRARIX.VisualAnalysis.Management.VA.Controller.Project.Criteria.CanNodesDisplace(GlobalDOF.RX);
					case nameof(ShowMYReaction):
						return mShowReactions && IXRARIX.VisualAnalysis.Management.VA.Controller.Project.Criteria.CanNodesDisplace(GlobalDOF.RY);
					case nameof(ShowMZReaction):
						return mShowReactions && IXRARIX.VisualAnalysis.Management.VA.Controller.Project.Criteria.CanNodesDisplace(GlobalDOF.RZ);
					case nameof(ShowNodeDisplacements):
						return mShowReactions;

					// Side Results
					case nameof(SideResultSubType):
						return mSideResult != AreaSideResultType.None;

					// Legends
					case nameof(PlateResultLegend):
						// Legend rules go through the public getters on Filter, so a result whose
						// category is hidden counts as None here. The plate legend needs at least
						// one plate or area in the model.
						return (IXRARIX.VisualAnalysis.Management.VA.Controller.Project.Model.Plates.Count() >= 1 || IXRARIX.VisualAnalysis.Management.VA.Controller.Project.Model.Areas.Count() >= 1) && Filter.PlateResult != PlateResultType.None;
					case nameof(MemberResultLegend):
						return IXRARIX.VisualAnalysis.Management.VA.Controller.Project.Model.Members.Count() >= 1 && Filter.MemberResult != MemberResultType.None && Filter.MemberResultDisplay != MemberResultDisplayType.Diagram;
					case nameof(AreaSideResultLegend):
					case nameof(UseAreaSideResultColorBands):
						// The area-side legend and the band toggle share one rule: a side result
						// is chosen, the model has area sides, and at least one area has
						// AutoMeshPlates set.
						return Filter.SideResultType != AreaSideResultType.None && IXRARIX.VisualAnalysis.Management.VA.Controller.Project.Model.AreaSides.Any() && IXRARIX.VisualAnalysis.Management.VA.Controller.Project.Model.Areas.Any(a => a.AutoMeshPlates);
					case nameof(AreaSideResultColorBands):
						// Depends only on the band toggle, unlike the plate, member and cable band
						// counts, which also need a chosen result.
						return mUseAreaSideColorBands;
					case nameof(CableResultLegend):
						return IXRARIX.VisualAnalysis.Management.VA.Controller.Project.Model.Cables.Count() >= 1 && Filter.CableResult != CableResultType.None;

					case nameof(ModelObjectColors):
						return false;
				}
			}
			return base.Visible(propertyName, categoryName);
		}

		public override Boolean IsPropertyReadOnly(String propertyName)
		{
			// Read through the MemberResult getter, so fn locks the display choice only while the
			// Member Results category is visible.
			if (propertyName == nameof(MemberResultDisplay))
				return MemberResult == MemberResultType.fn;
			return base.IsPropertyReadOnly(propertyName);
		}

		[Browsable(false)]
		public override Boolean HaveAnyText
		{
			// Answers whether any text labels will be drawn. It returns false without a project or
			// without results. Otherwise it returns true when any of these hold: member extreme
			// labels with members present, nodal displacements with nodes shown, spring labels
			// with springs present, cable extreme labels with cables present, or reactions
			// switched on.
			get
			{
				if (!IXRARIX.VisualAnalysis.Management.VA.Controller.IsProjectOpen)
					return false;
				if (IXRARIX.VisualAnalysis.Management.VA.Controller.Project.Results.Count() > 0)
				{
					if (mShowMembers && mMemberExtremeLabels && IXRARIX.VisualAnalysis.Management.VA.Controller.Project.Model.Members.Any())
						return true;
					if (mShowNodes && mShowNodalDisplacements)
						return true;
					if (mShowSprings && (mShowSpringReaction || mShowSpringDisplacement) && IXRARIX.VisualAnalysis.Management.VA.Controller.Project.Model.Springs.Any())
						return true;
					if (mShowCables && mCableExtremeLabels && IXRARIX.VisualAnalysis.Management.VA.Controller.Project.Model.Cables.Any())
						return true;
					if (mShowReactions)
						return true;
				}
				return false;
			}
		}

		#endregion
		#region Converting
		/// <summary>
		/// These maps are built lazily like the plate and member maps, and are handed out by
		/// EnumConverter for their properties.
		/// </summary>
		static readonly Lazy<IReadOnlyDictionary<String, Enum>> mAreaSideResultTypeMap = IXRARIX.Data.UIObject.MakeLazyMap<AreaSideResultType>(VAFilterUtility.AreaSideResultTypes, VAFilterUtility.DisplayName);
		static readonly Lazy<IReadOnlyDictionary<String, Enum>> mAreaSideResultSubTypeMap = IXRARIX.Data.UIObject.MakeLazyMap<AreaSideResultSubType>(VAFilterUtility.AreaSideResultSubTypes, VAFilterUtility.DisplayName);
		static readonly Lazy<IReadOnlyDictionary<String, Enum>> mCableResultTypeMap = IXRARIX.Data.UIObject.MakeLazyMap<CableResultType>(VAFilterUtility.CableResultTypes, VAFilterUtility.DisplayName);
		static readonly Lazy<IReadOnlyDictionary<String, Enum>> mDisplacementAmplificationMap = IXRARIX.Data.UIObject.MakeLazyMap<DispAmplificationType>(VAFilterUtility.DisplacementAmplificationTypes, VAFilterUtility.DisplayName);

		public override IReadOnlyDictionary<String, Enum> EnumConverter(String propertyName)
		{
			// Each listed enum property gets its display-name map; any other property gets the
			// base converter.
			if (propertyName == nameof(PlateResult))
				return mPlateDisplayForceMap.Value;
			if (propertyName == nameof(PlateResultPlane))
				return mPlatePlaneLocationMap.Value;
			if (propertyName == nameof(MemberResult))
				return mMemberResultMap.Value;
			if (propertyName == nameof(MemberResultDisplay))
				return mMemberResultDisplayMap.Value;
			if (propertyName == nameof(SideResultType))
				return mAreaSideResultTypeMap.Value;
			if (propertyName == nameof(SideResultSubType))
				return mAreaSideResultSubTypeMap.Value;
			if (propertyName == nameof(CableResult))
				return mCableResultTypeMap.Value;
			if (propertyName == nameof(DisplacementAmplificationType))
				return mDisplacementAmplificationMap.Value;

			return base.EnumConverter(propertyName);
		}

		#endregion
		#region Filtering

		public override Boolean PassesNameFilter(IBaseData data)
		{
			// Data that is not a Result always passes. A result passes when the model filter
			// passes its underlying DataObject, so results follow the model view's name filters.
			var result = data as Result;
			return result == null || VAModelFilter.Filter.PassesNameFilter(result.DataObject);
		}

		public override Boolean Visible(IBaseData dataObj)
		{
			// Only results contained in the visible case can show, and only if the base filter
			// also accepts them. With no visible case nothing shows.
			return dataObj is Result && (mVisibleResultCase != null && mVisibleResultCase.Contains((Result)dataObj) && base.Visible(dataObj));
		}
		#endregion

		#region read-write

		/// <summary>
		/// Under size type the factor must be at most 2, limiting drawn displacement to twice the
		/// model size. Under absolute type with a visible case, the largest absolute nodal extreme
		/// among DX, DY and DZ times the factor must be at most twice the largest model dimension.
		/// With no visible case, any absolute value passes.
		/// </summary>
		private Boolean CheckAmplificationFactor()
		{
			if (mDisplacementAmplificationType == DispAmplificationType.SizeAmplification)
			{
				return mSizeDisplacementFactor <= 2;
			}

			if (mVisibleResultCase != null)
			{
				Point3D projectSize = IXRARIX.VisualAnalysis.Management.VA.Controller.Project.Model.Size;
				Double max = projectSize.X;
				if (projectSize.Y > max)
					max = projectSize.Y;
				if (projectSize.Z > max)
					max = projectSize.Z;

				var disp = mVisibleResultCase.Extremes.NodeExtremes.DisplacementResults;
				Double maxValue = Math.Max(Math.Max(Math.Abs(disp.DX.MostExtreme), Math.Abs(disp.DY.MostExtreme)), Math.Abs(disp.DZ.MostExtreme));
				// Under absolute type this multiplies back to the absolute factor itself. On a
				// model with no positive extent both sides are 0, so the test passes.
				Double newValue = ModelSizeBasedDisplacementFactor * max;
				return maxValue * newValue <= 2 * max;
			}

			return true;
		}

		public override void Write(BinaryWriter stream)
		{
			// The same marker is written first and last. Read passes its reader to CheckVersion
			// and DoubleCheckVersion, which receive this marker value.
			stream.Write(20230127);
			// Base data comes right after the marker, and Read calls base.Read at the same point,
			// so the two orders must stay matched.
			base.Write(stream);

			// Fields follow in a fixed order that Read consumes one for one. A new field belongs
			// just before the trailing marker, with a matching version-guarded read. The visible
			// case and the case list are not saved.
			stream.Write(mShowDisplaced);
			stream.Write(mSizeDisplacementFactor);
			stream.Write(mAbsoluteDisplacementFactor);
			// Written as Int16 while the other enums use Int32; Read reads it back with ReadInt16.
			stream.Write((Int16)mDisplacementAmplificationType);
			stream.Write(mShowPlates);
			stream.Write(mShowNodes);
			stream.Write(mShowMembers);
			stream.Write(mShowCables);
			stream.Write(mShowSprings);
			stream.Write(mShowUnDisplaced);
			stream.Write(mShowLoads);
			stream.Write(mShowAreas);
			stream.Write((Int32)mPlateResult);
			stream.Write(mPlateResultLegend);
			stream.Write((Int32)mPlateResultPlane);
			stream.Write((Int32)mMemberResult);
			stream.Write((Int32)mMemberResultDisplayType);
			stream.Write(mMemberExtremeLabels);
			stream.Write(mMemberResultLegend);
			stream.Write(mShowReactions);
			stream.Write(mShowFxReaction);
			stream.Write(mShowFyReaction);
			stream.Write(mShowFzReaction);
			stream.Write(mShowMxReaction);
			stream.Write(mShowMyReaction);
			stream.Write(mShowMzReaction);
			stream.Write(mShowNodalDisplacements);
			stream.Write(mShowSpringReaction);
			stream.Write(mShowSpringDisplacement);
			stream.Write((Int32)mSideResult);
			stream.Write(mSideResultLegend);
			stream.Write((Int32)mAreaSideResultSubType);
			stream.Write((Int32)mCableResult);
			stream.Write(mCableExtremeLabels);
			stream.Write(mCableResultLegend);
			stream.Write(mShowMeshedNodes);
			stream.Write(mShowMeshedPlates);
			stream.Write(mShowMemberShrink);
			stream.Write(mShowPlateShrink);
			stream.Write(mUseMemberColorBands);
			stream.Write(mMemberResultColorBands);
			stream.Write(mUsePlateColorBands);
			stream.Write(mPlateResultColorBands);
			stream.Write(mUseCableColorBands);
			stream.Write(mCableResultColorBands);
			stream.Write(mUseAreaSideColorBands);
			stream.Write(mAreaSideResultColorBands);
			stream.Write(mShowPlateBoundaries);
			stream.Write(mSelectedMembersOnly);

			stream.Write(20230127);
		}

		public override void Read(BinaryReader stream)
		{
			// Returns the file's version, which gates each later block so that older files are
			// read without running past their end.
			Int32 version = IXRARIX.Core.Interfaces.ReadFile.CheckVersion(stream, "VAResultFilter", 20230127);

			base.Read(stream);

			mShowDisplaced = stream.ReadBoolean();
			mSizeDisplacementFactor = stream.ReadDouble();
			// Files predating this block get absolute factor 1 and size amplification.
			if (version >= 20160227)
			{
				mAbsoluteDisplacementFactor = stream.ReadDouble();
				mDisplacementAmplificationType = (DispAmplificationType)stream.ReadInt16();
			}
			else
			{
				mAbsoluteDisplacementFactor = 1;
				mDisplacementAmplificationType = DispAmplificationType.SizeAmplification;
			}
			mShowPlates = stream.ReadBoolean();
			mShowNodes = stream.ReadBoolean();
			mShowMembers = stream.ReadBoolean();
			mShowCables = stream.ReadBoolean();
			// Files older than this threshold have no springs flag, so springs default to shown.
			if (version >= 20150219)
				mShowSprings = stream.ReadBoolean();
			else
				mShowSprings = true;
			// Older files skip this whole block, and those fields keep their current values, such
			// as constructor or preference defaults.
			if (version >= 20150513)
			{
				mShowUnDisplaced = stream.ReadBoolean();
				mShowLoads = stream.ReadBoolean();
				mShowAreas = stream.ReadBoolean();
				mPlateResult = (PlateResultType)stream.ReadInt32();
				mPlateResultLegend = stream.ReadBoolean();
				mPlateResultPlane = (PlateResultPlaneType)stream.ReadInt32();
				mMemberResult = (MemberResultType)stream.ReadInt32();
				mMemberResultDisplayType = (MemberResultDisplayType)stream.ReadInt32();
				mMemberExtremeLabels = stream.ReadBoolean();
				mMemberResultLegend = stream.ReadBoolean();
				mShowReactions = stream.ReadBoolean();
				mShowFxReaction = stream.ReadBoolean();
				mShowFyReaction = stream.ReadBoolean();
				mShowFzReaction = stream.ReadBoolean();
				mShowMxReaction = stream.ReadBoolean();
				mShowMyReaction = stream.ReadBoolean();
				mShowMzReaction = stream.ReadBoolean();
				mShowNodalDisplacements = stream.ReadBoolean();
				mShowSpringReaction = stream.ReadBoolean();
				mShowSpringDisplacement = stream.ReadBoolean();
				mSideResult = (AreaSideResultType)stream.ReadInt32();
				mSideResultLegend = stream.ReadBoolean();
				mAreaSideResultSubType = (AreaSideResultSubType)stream.ReadInt32();
				mCableResult = (CableResultType)stream.ReadInt32();
				// Files below this threshold carry one extra Int32 after the cable result. It is
				// read and discarded to keep the following fields aligned.
				if (version < 20170810)
					stream.ReadInt32();
				mCableExtremeLabels = stream.ReadBoolean();
				mCableResultLegend = stream.ReadBoolean();
			}
			if (version >= 20150928)
			{
				mShowMeshedNodes = stream.ReadBoolean();
				mShowMeshedPlates = stream.ReadBoolean();
			}
			if (version >= 20151008)
			{
				mShowMemberShrink = stream.ReadBoolean();
				mShowPlateShrink = stream.ReadBoolean();
			}
			// Older files lack band settings, so the preference-based values from construction
			// remain.
			if (version >= 20160210)
			{
				mUseMemberColorBands = stream.ReadBoolean();
				mMemberResultColorBands = stream.ReadInt32();
				mUsePlateColorBands = stream.ReadBoolean();
				mPlateResultColorBands = stream.ReadInt32();
				mUseCableColorBands = stream.ReadBoolean();
				mCableResultColorBands = stream.ReadInt32();
				mUseAreaSideColorBands = stream.ReadBoolean();
				mAreaSideResultColorBands = stream.ReadInt32();
			}
			if (version >= 20180205)
				mShowPlateBoundaries = stream.ReadBoolean();
			else
				mShowPlateBoundaries = false;
			// Older files leave selected-members-only off, matching the default.
			mSelectedMembersOnly = version >= 20230127 ? stream.ReadBoolean() : false;

			// Reads the trailing marker and checks it against the version read at the start, which
			// catches a block count that does not match the writer.
			IXRARIX.Core.Interfaces.ReadFile.DoubleCheckVersion(stream, version);

			// Fields were assigned directly, so no per-property notifications or amplification
			// checks ran during loading. A single notification with an empty name follows once
			// everything is loaded.
			OnPropertyChanged("");
		}
		#endregion
	}
}
