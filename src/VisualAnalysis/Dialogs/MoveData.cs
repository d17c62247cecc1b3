using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data;
using IXRARIX.Data.Load;
using IXRARIX.VisualAnalysis.Data.Loads;
using IXRARIX.VisualAnalysis.Data.Structure;
using VA = IXRARIX.VisualAnalysis.Management.VA;
using static IXRARIX.VisualAnalysis.Management.VA;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace IXRARIX.VisualAnalysis.Dialogs
{
	/// <summary>
	/// Edits are kept in local fields copied from the spectrum, so typing in the panel does not
	/// change the spectrum itself.
	/// </summary>
	public class UIResponseSpectrum : UIObject
	{
		ResponseSpectrum mSpectrum;
		string mName;
		SpectraType mType;
		SiteClass mSite;
		double mSs;
		double mS1;
		double mCutoff;
		int mPoints;
		double mSds;
		double mSd1;
		double mT0;
		double mTs;
		double mFa;
		double mFv;

		public UIResponseSpectrum(ResponseSpectrum spectrum)
		{
			mSpectrum = spectrum;
			UpdateValues();
		}

		private void UpdateValues()
		{
			mName = mSpectrum.Name;
			mS1 = mSpectrum.S1;
			mSs = mSpectrum.Ss;
			mSd1 = mSpectrum.Sd1;
			mSds = mSpectrum.Sds;
			mSite = mSpectrum.Site;
			mT0 = mSpectrum.T0;
			mTs = mSpectrum.Ts;
			mFa = mSpectrum.Fa;
			mFv = mSpectrum.Fv;
			mCutoff = mSpectrum.CutOffPeriod;
			mPoints = mSpectrum.CurvePoints;
			mType = mSpectrum.Type;
		}

		[DisplayName("Name")]
		[Category("Spectrum"), Description("Spectrum Name")]
		public string Name
		{
			get { return mName; }
			set
			{
				// Only leading spaces are removed. A name that is blank after trimming is ignored
				// and the old name stays, but the change is still raised so the panel shows the
				// old name again.
				string newName = value.TrimStart(' ');

				if (newName.Length > 0)
					mName = newName;

				OnPropertyChanged("Name");
			}
		}

		[DisplayName("Type")]
		[Description("Spectrum type")]
		[Category("Spectrum")]
		public string Type
		{
			// Any type other than UBC is shown as user defined data.
			get { return mType == SpectraType.UBC ? "UBC" : "User Defined Data"; }
		}

		[DisplayName("Site Class")]
		[Description("UBC Soil Site Class")]
		[Category("Spectrum")]
		public SiteClass SiteClass
		{
			get { return mSite; }
			set
			{
				if (mSite != value)
				{
					mSite = value;
					OnPropertyChanged("SiteClass");
				}
			}
		}

		[DisplayName("Short period, Ss")]
		[Category("Acceleration Factors")]
		[Units(ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
		[Description("Short period spectral acceleration")]
		public double Ss
		{
			get { return mSs; }
			set
			{
				mSs = value;
				OnPropertyChanged("Ss");
			}
		}

		[DisplayName("1-Sec., S1")]
		[Category("Acceleration Factors")]
		[Units(ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
		[Description("1 Second acceleration")]
		public double S1
		{
			get { return mS1; }
			set
			{
				mS1 = value;
				OnPropertyChanged("S1");
			}
		}

		[DisplayName("Cut-off, Sec.")]
		[Category("Curve Profile")]
		[Units(ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
		[Description("Period to cut data off at")]
		public double Cutoff
		{
			get { return mCutoff; }
			set
			{
				mCutoff = value;
				OnPropertyChanged("Cutoff");
			}
		}

		[DisplayName("Curve Points")]
		[Category("Curve Profile")]
		[Description("Data points to create in curve section.")]
		public int Points
		{
			get { return mPoints; }
			set
			{
				// Zero or negative counts are ignored, so the field keeps its last good value.
				if (value > 0)
				{
					mPoints = value;
					OnPropertyChanged("Points");
				}
			}
		}

		[DisplayName("Sds")]
		[Category("Spectrum Coefficients")]
		[Units(ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
		[Description("Design short period acceleration")]
		public double Sds
		{
			get { return mSds; }
			set
			{
				mSds = value;
				OnPropertyChanged("Sds");
			}
		}

		[DisplayName("Sd1")]
		[Category("Spectrum Coefficients")]
		[Units(ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
		[Description("Design 1 second period acceleration")]
		public double Sd1
		{
			get { return mSd1; }
			set
			{
				mSd1 = value;
				OnPropertyChanged("Sd1");
			}
		}

		[DisplayName("T0")]
		[Category("Spectrum Coefficients")]
		[Units(ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
		[Description("Spectrum T0 period")]
		public double T0
		{
			get { return mT0; }
			set
			{
				mT0 = value;
				OnPropertyChanged("T0");
			}
		}

		[DisplayName("Ts")]
		[Category("Spectrum Coefficients")]
		[Description("Spectrum Ts period")]
		[Units(ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
		public double Ts
		{
			get { return mTs; }
			set
			{
				mTs = value;
				OnPropertyChanged("Ts");
			}
		}

		[DisplayName("Fa")]
		[Category("Site Coefficients")]
		[Description("Site class Fa (acceleration) value")]
		[Units(ETUnit.UNITLESS_UNIT)]
		public double Fa
		{
			get { return mFa; }
			set
			{
				mFa = value;
				OnPropertyChanged("Fa");
			}
		}

		[DisplayName("Fv")]
		[Category("Site Coefficients")]
		[Description("Site class Fv (velocity) value")]
		[Units(ETUnit.UNITLESS_UNIT)]
		public double Fv
		{
			get { return mFv; }
			set
			{
				mFv = value;
				OnPropertyChanged("Fv");
			}
		}

		/// <summary>
		/// For a non-UBC spectrum only the name is shown; every UBC field is hidden.
		/// </summary>
		public override bool Visible(string propertyName, string categoryName)
		{
			if (propertyName == "Type" || propertyName == "SiteClass" ||
				propertyName == "Ss" || propertyName == "S1" || propertyName == "Cutoff" ||
				propertyName == "Points" || propertyName == "Sds" || propertyName == "Sd1" ||
				propertyName == "T0" || propertyName == "Ts" || propertyName == "Fa" || propertyName == "Fv")
				return mType == SpectraType.UBC;
			else
				return true;
		}

		public override bool IsPropertyReadOnly(string propertyName)
		{
			if (propertyName == "Fa" || propertyName == "Fv" || propertyName == "Type")
				return true;
			else if (propertyName == "SiteClass")
				return false;
			else if (propertyName == "Cutoff" || propertyName == "Points")
				return false;
			else if (propertyName == "Ss" || propertyName == "S1")
				return mSite == SiteClass.F;
			else if (propertyName == "Sds" || propertyName == "Sd1" ||
					 propertyName == "T0" || propertyName == "Ts")
				return mSite != SiteClass.F;
			else
				return false;
		}

		/// <summary>
		/// The map is built once, on first use, and shared by every instance.
		/// </summary>
		static readonly Lazy<IReadOnlyDictionary<string, Enum>> mSiteClassMap = MakeLazyMap(LoadUtilities.SiteClasses, sc => LoadUtilities.LongName(sc));
		public override IReadOnlyDictionary<string, Enum> EnumConverter(string propertyName)
		{
			if (propertyName == "SiteClass")
				return mSiteClassMap.Value;
			else
				return base.EnumConverter(propertyName);
		}
	}

	public class MoveData : UIObject
	{
		#region Fields        
		StructureObject.MoveMethod mMethod;
		double mDistanceX;
		double mDistanceY;
		double mDistanceZ;
		Node mSelectedNode;

		// Static Variables
		static Dictionary<string, StructureObject.MoveMethod> mMethodMap = new Dictionary<string, StructureObject.MoveMethod>()
		{
			{ "Move origin to this node", StructureObject.MoveMethod.MoveOrigin },
			{ "Move selected items", StructureObject.MoveMethod.Selected },
			{ "Move entire model", StructureObject.MoveMethod.EntireModel },
			{ "Move origin to geometric center", StructureObject.MoveMethod.EntireModelToGeometricCenter },
			{ "Move origin to minimum coordinate", StructureObject.MoveMethod.EntireModelOriginAtMinCoordinate }
		};

		static Dictionary<Enum, string> mMethodStrings = new Dictionary<Enum, string>()
		{
			{ StructureObject.MoveMethod.MoveOrigin, "Move origin to this node" },
			{ StructureObject.MoveMethod.Selected, "Move selected items" },
			{ StructureObject.MoveMethod.EntireModel, "Move entire model" },
			{ StructureObject.MoveMethod.EntireModelToGeometricCenter, "Move origin to geometric center" },
			{ StructureObject.MoveMethod.EntireModelOriginAtMinCoordinate, "Move origin to minimum coordinate" },
		};

		#endregion

		#region Constructors
		/// <summary>
		/// Creates an instance of the move data. Since no nodes are selected, we know we can't move the origin to the selected node.
		/// </summary>
		public MoveData()
			: base()
		{
			// The first option can be the selected-items move when something is selected, and
			// otherwise the entire-model move. Move origin is never offered here because no node
			// is set.
			this.Method = StringDropDownOptions("Method").FirstOrDefault();
			mDistanceX = 0.0;
			mDistanceY = 0.0;
			mDistanceZ = 0.0;
			mSelectedNode = null;
		}

		/// <summary>
		/// Creates an instance of the move data for the selected node. This means that we can move the origin to the specified node.
		/// </summary>
		/// <param name="node"></param>
		public MoveData(Node node)
			: base()
		{
			Debugging.AssertObject(node, "Node sent to MoveData constructor");

			// The field is set directly because the Method setter needs mSelectedNode, which is
			// not assigned yet.
			mMethod = StructureObject.MoveMethod.MoveOrigin;
			mSelectedNode = node;
			// The distances are the negated node coordinates, so the node ends up at the origin.
			// For example, a node at (10, 5, 0) gives a move of (-10, -5, 0).
			MoveOriginToSelectedNode();
		}
		#endregion

		#region Public Properties
		/// <summary>
		/// Gets the current move method.
		/// </summary>
		[DisplayName("Move Method"), Category("Move Model")]
		[Description("Choose whether to move the selected items, the entire model, or to change the origin to the selected node.")]
		[StringComboBox]
		public string Method
		{
			get { return mMethodStrings[mMethod]; }

			set
			{
				// if there is a change in the dialog's text, update the internal state to match.
				if (mMethodStrings[mMethod] != value)
				{
					// user chooses to move origin to selected node, but no nodes were selected by the user!
					if (mMethodMap[value] == StructureObject.MoveMethod.MoveOrigin)
					{
						// Without a node, choosing move origin is ignored and the current method
						// stays.
						if (mSelectedNode == null) // exit setter, do not change won't change method in this case.
							return;
						else
							MoveOriginToSelectedNode(); // user selected a node and dialog was able to open with node added.
					}

					// update internal storage.
					mMethod = mMethodMap[value];
				}
			}
		}

		[Browsable(false)]
		public StructureObject.MoveMethod MoveType
		{
			get { return mMethod; }
		}

		/// <summary>
		/// Gets or sets the distance in the X direction to move the specified items.
		/// </summary>
		[Category("Distances")]
		[DisplayName("X")]
		[Description("The distance in the global X direction to move the specified items.")]
		[Units(ETUnit.LENGTH_LARGE_UNIT)]
		public double DistanceX
		{
			get
			{
				// These two methods ignore the stored distance and read the model every time, so
				// the panel shows the shift that brings the centroid or the minimum corner to the
				// origin. The stored value is kept for when the user switches back.
				if (MoveType == StructureObject.MoveMethod.EntireModelToGeometricCenter)
					return -Controller.Project.Model.GeometricCentroid.X; // negated because getter is used to update dialog properties.

				else if (MoveType == StructureObject.MoveMethod.EntireModelOriginAtMinCoordinate)
					return -Controller.Project.Model.MinimumCoordinates.X; // negated because getter is used to update dialog properties.

				else
					return mDistanceX;
			}
			set
			{
				if (mDistanceX != value)
				{
					mDistanceX = value;
				}
			}
		}

		/// <summary>
		/// Gets or sets the distance in the Y direction to move the specified items.
		/// </summary>
		[Category("Distances")]
		[DisplayName("Y")]
		[Description("The distance in the global Y direction to move the specified items.")]
		[Units(ETUnit.LENGTH_LARGE_UNIT)]
		public double DistanceY
		{
			get
			{
				if (MoveType == StructureObject.MoveMethod.EntireModelToGeometricCenter)
					return -Controller.Project.Model.GeometricCentroid.Y; // negated because getter is used to update dialog properties.

				else if (MoveType == StructureObject.MoveMethod.EntireModelOriginAtMinCoordinate)
					return -Controller.Project.Model.MinimumCoordinates.Y; // negated because getter is used to update dialog properties.

				else
					return mDistanceY;
			}
			set
			{
				if (mDistanceY != value)
				{
					mDistanceY = value;
				}
			}
		}

		/// <summary>
		/// Gets or sets the distance in the Z direction to move the specified items.
		/// </summary>
		[Category("Distances")]
		[DisplayName("Z")]
		[Description("The distance in the global Z direction to move the specified items.")]
		[Units(ETUnit.LENGTH_LARGE_UNIT)]
		public double DistanceZ
		{
			get
			{
				if (MoveType == StructureObject.MoveMethod.EntireModelToGeometricCenter)
					return -Controller.Project.Model.GeometricCentroid.Z; // negated because getter is used to update dialog properties.

				else if (MoveType == StructureObject.MoveMethod.EntireModelOriginAtMinCoordinate)
					return -Controller.Project.Model.MinimumCoordinates.Z; // negated because getter is used to update dialog properties.

				else
					return mDistanceZ;
			}
			set
			{
				if (mDistanceZ != value)
				{
					mDistanceZ = value;
				}
			}
		}
		#endregion

		#region Public Methods
		private void MoveOriginToSelectedNode()
		{
			Debugging.AssertObject(mSelectedNode, "SelectedNode in MoveData cannot be null for origin change.");

			// Entering the MoveOrigin method is the only place that writes these fields besides
			// the constructors and the distance setters.
			mDistanceX = -mSelectedNode.X;
			mDistanceY = -mSelectedNode.Y;
			mDistanceZ = -mSelectedNode.Z;
		}

		public override IReadOnlyList<string> StringDropDownOptions(string propertyName)
		{
			if (propertyName == "Method")
			{
				var options = new List<string>();

				// Move origin is listed only when the dialog opened with exactly one node
				// selected.
				if (mSelectedNode != null)
					options.Add(mMethodStrings[StructureObject.MoveMethod.MoveOrigin]);

				// Move selected is offered only when any selectable object, not just a node, is
				// selected.
				var b = Controller.Project.Model.AllSelectableObjects.Any(o => o.IsSelected);

				if (b)
					options.Add(mMethodStrings[StructureObject.MoveMethod.Selected]);

				// add optons
				options.Add(mMethodStrings[StructureObject.MoveMethod.EntireModel]);
				options.Add(mMethodStrings[StructureObject.MoveMethod.EntireModelToGeometricCenter]);
				options.Add(mMethodStrings[StructureObject.MoveMethod.EntireModelOriginAtMinCoordinate]);

				return options;
			}
			else
			{
				return base.StringDropDownOptions(propertyName);
			}
		}

		public override bool IsPropertyReadOnly(string propertyName)
		{
			// if moving origin to geometric center or min coord, only select items should be writeable.
			if (propertyName == "DistanceX" || propertyName == "DistanceY" || propertyName == "DistanceZ")
			{
				// Distances are locked for every method whose shift comes from the model or the
				// node. Only the selected-items and entire-model moves take typed values.
				return (mMethod == StructureObject.MoveMethod.MoveOrigin || mMethod == StructureObject.MoveMethod.EntireModelToGeometricCenter ||
					    mMethod == StructureObject.MoveMethod.EntireModelOriginAtMinCoordinate);
			}

			return base.IsPropertyReadOnly(propertyName);
		}

		public string IsValid()
		{
			// if geometric center or minimum coordinate option, then the stuff below will always work out...so just return
			if (MoveType == StructureObject.MoveMethod.EntireModelOriginAtMinCoordinate || MoveType == StructureObject.MoveMethod.EntireModelToGeometricCenter)
				return null;

			// The check uses the stored fields, not the getters. That holds for the remaining
			// methods, where the two are the same.
			if (DoubleUtility.IsZero(mDistanceX) && DoubleUtility.IsZero(mDistanceY) && DoubleUtility.IsZero(mDistanceZ))
				return "Please enter a nonzero move distance in at least one direction.";

			return null;
		}
		#endregion
	}
}
