/*
 * Presents one plate load for property-grid editing: getters read the wrapped original, while
 * setters never touch it. Instead, a changed value goes into a fresh copy held as the pending
 * template. The Template property falls back to a copy built from the user-load helper's template
 * when no property edit is pending. The overrides decide each property's visibility, category,
 * read-only state and enum labels from the original's load type. The static maps supply the
 * display labels for the load type and axis choices.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data;
using IXRARIX.FEA.Load;
using IXRARIX.VisualAnalysis.Data.Loads;

namespace IXRARIX.VisualAnalysis.Management.ViewModels.Loads
{
	[DisplayName("Plate Load")]
	public class UIPlateLoad : UIObject
	{
		#region Fields

		/// <summary>
		/// The load being displayed; the property setters never write to it, and only WrappedLoad
		/// replaces it.
		/// </summary>
		private PlateLoad mOriginal;
		/// <summary>
		/// Pending edited copy of mOriginal; null means no property edit is pending, which lets
		/// Template fall back to the helper.
		/// </summary>
		private PlateLoad mTemplate;
		private UIUserLoadHelper mLoadHelper;

		/// <summary>
		/// Label-to-enum maps shared by every instance, filled once by the static constructor and
		/// handed out by EnumConverter.
		/// </summary>
		private static Dictionary<string, Enum> mTypeMap;
		private static Dictionary<string, Enum> mDirectionMap;

		#endregion

		#region Constructors

		/// <summary>
		/// Constructor for the item
		/// </summary>
		/// <param name="load">The PlateLoad to wrap</param>
		public UIPlateLoad(PlateLoad load)
		{
			Debugging.AssertObject(load, "load sent to UIPlateLoad");

			mOriginal = load;
			mTemplate = null;
			// The helper wraps the same original, and its Template is what the Template getter
			// falls back to.
			UILoadHelper = new UIUserLoadHelper(mOriginal, false, false);
		}

		#endregion

		#region Public Properties

		[DisplayName("Load Type"), Category("Plate Load")]
		[Description("Select the type of plate load you would like to apply")]
		public PlateLoadType LoadType
		{
			get { return mOriginal.LoadType; }
			set
			{
				// Clearing first means each set keeps at most one change: the copy is built from
				// mOriginal, not from the previous template. For example, setting Node1Pressure to
				// 5 and then Node2Pressure to 7 leaves a template with only node 2 changed.
				// Setting a value equal to the current one just discards the pending edit.
				mTemplate = null;
				if (mOriginal.LoadType != value)
				{
					mTemplate = new PlateLoad(mOriginal);
					mTemplate.LoadType = value;
					// Only this setter invalidates categories, because Visible and Category switch
					// on the load type.
					InvalidateCategories();
				}
			}
		}

		[DisplayName("Node 1"), Category("Node Pressures")]
		[Description("The pressure applied at Node 1")]
		[Units(Core.Units.ETUnit.PRESSURE_UNIT)]
		public double Node1Pressure
		{
			// Node indices are zero-based, so Node 1 reads index 0 and Node 4 reads index 3.
			get { return mOriginal.GetNodePressure(0); }
			set
			{
				mTemplate = null;
				if (mOriginal.GetNodePressure(0) != value)
				{
					mTemplate = new PlateLoad(mOriginal);
					mTemplate.SetNodePressure(0, value);
				}
			}
		}

		[DisplayName("Node 2"), Category("Node Pressures")]
		[Description("The pressure applied at Node 2")]
		[Units(Core.Units.ETUnit.PRESSURE_UNIT)]
		public double Node2Pressure
		{
			get { return mOriginal.GetNodePressure(1); }
			set
			{
				mTemplate = null;
				if (mOriginal.GetNodePressure(1) != value)
				{
					mTemplate = new PlateLoad(mOriginal);
					mTemplate.SetNodePressure(1, value);
				}
			}
		}

		[DisplayName("Node 3"), Category("Node Pressures")]
		[Description("The pressure applied at Node 3")]
		[Units(Core.Units.ETUnit.PRESSURE_UNIT)]
		public double Node3Pressure
		{
			get { return mOriginal.GetNodePressure(2); }
			set
			{
				mTemplate = null;
				if (mOriginal.GetNodePressure(2) != value)
				{
					mTemplate = new PlateLoad(mOriginal);
					mTemplate.SetNodePressure(2, value);
				}
			}
		}

		[DisplayName("Node 4"), Category("Node Pressures")]
		[Description("The pressure applied at Node 4")]
		[Units(Core.Units.ETUnit.PRESSURE_UNIT)]
		public double Node4Pressure
		{
			get { return mOriginal.GetNodePressure(3); }
			set
			{
				mTemplate = null;
				if (mOriginal.GetNodePressure(3) != value)
				{
					mTemplate = new PlateLoad(mOriginal);
					mTemplate.SetNodePressure(3, value);
				}
			}
		}

		/// <summary>
		/// No Category attribute here; the Category override places this property under the group
		/// of whichever load type shows it.
		/// </summary>
		[DisplayName("Axis"), Description("The direction of the pressure variation, typically your vertical axis.")]
		public Cartesian HydrostaticAxis
		{
			get { return mOriginal.HydrostaticAxis; }
			set
			{
				mTemplate = null;
				if (mOriginal.HydrostaticAxis != value)
				{
					mTemplate = new PlateLoad(mOriginal);
					mTemplate.HydrostaticAxis = value;
				}
			}
		}

		/// <summary>
		/// The unit range marks zero as invalid, since the description uses the sign to choose the
		/// load direction.
		/// </summary>
		[DisplayName("Fluid Density"), Category("Hydrostatic")]
		[Description("The density of the hydrostatic fluid. Change the sign to reverse the load direction.")]
		[Units(Core.Units.ETUnit.DENSITY_UNIT, Core.Units.ETUnitRange.NOT_ZERO_VALUE)]
		public double HydrostaticDensity
		{
			get { return mOriginal.HydrostaticDensity; }
			set
			{
				mTemplate = null;
				if (mOriginal.HydrostaticDensity != value)
				{
					mTemplate = new PlateLoad(mOriginal);
					mTemplate.HydrostaticDensity = value;
				}
			}
		}

		[DisplayName("Fluid Level"), Category("Hydrostatic")]
		[Description("The height or datum of the hydrostatic fluid, in global coordinates, along the specified axis.")]
		[Units(Core.Units.ETUnit.LENGTH_LARGE_UNIT)]
		public double FluidLevel
		{
			get { return mOriginal.FluidLevel; }
			set
			{
				mTemplate = null;
				if (mOriginal.FluidLevel != value)
				{
					mTemplate = new PlateLoad(mOriginal);
					mTemplate.FluidLevel = value;
				}
			}
		}

		[DisplayName("Start Coordinate"), Category("Linear across mesh")]
		[Description("The global start coordinate for the linearly varying load")]
		[Units(Core.Units.ETUnit.LENGTH_LARGE_UNIT)]
		public double StartCoordinate
		{
			get { return mOriginal.LinearStartCoordinate; }
			set
			{
				mTemplate = null;
				if (mOriginal.LinearStartCoordinate != value)
				{
					mTemplate = new PlateLoad(mOriginal);
					mTemplate.LinearStartCoordinate = value;
				}
			}
		}

		[DisplayName("End Coordinate"), Category("Linear across mesh")]
		[Description("The global end coordinate for the linearly varying load")]
		[Units(Core.Units.ETUnit.LENGTH_LARGE_UNIT)]
		public double EndCoordinate
		{
			get { return mOriginal.LinearEndCoordinate; }
			set
			{
				mTemplate = null;
				if (mOriginal.LinearEndCoordinate != value)
				{
					mTemplate = new PlateLoad(mOriginal);
					mTemplate.LinearEndCoordinate = value;
				}
			}
		}

		[DisplayName("Start Pressure"), Category("Linear across mesh")]
		[Description("Pressure at the start coordinate of the linearly varying load")]
		[Units(ETUnit.PRESSURE_UNIT)]
		public double StartPressure
		{
			get { return mOriginal.LinearStartPressure; }
			set
			{
				mTemplate = null;
				if (mOriginal.LinearStartPressure != value)
				{
					mTemplate = new PlateLoad(mOriginal);
					mTemplate.LinearStartPressure = value;
				}
			}
		}

		[DisplayName("End Pressure"), Category("Linear across mesh")]
		[Description("Pressure at the end coordinate of the linearly varying load")]
		[Units(ETUnit.PRESSURE_UNIT)]
		public double EndPressure
		{
			get { return mOriginal.LinearEndPressure; }
			set
			{
				mTemplate = null;
				if (mOriginal.LinearEndPressure != value)
				{
					mTemplate = new PlateLoad(mOriginal);
					mTemplate.LinearEndPressure = value;
				}
			}
		}

		[DisplayName("Temp. Change"), Category("Temperature")]
		[Description("Change in temperature causing stretching or shrinking in plates. Positive thermal changes\r\ncause plate elements to expand; negative changes cause them to contract.")]
		[Units(ETUnit.TEMPERATURE_UNIT)]
		public double ThermalIncrease
		{
			get { return mOriginal.ThermalIncrease; }
			set
			{
				mTemplate = null;
				if (mOriginal.ThermalIncrease != value)
				{
					mTemplate = new PlateLoad(mOriginal);
					mTemplate.ThermalIncrease = value;
				}
			}
		}

		[DisplayName("Gradient"), Category("Temperature")]
		[Description("Temperature gradient causing bending in the plate element. A positive gradient causes \r\nthe +z face to expand and the -z face to contract. A negative gradient causes \r\nthe -z face to expand and the +z face to contract.")]
		[Units(Core.Units.ETUnit.TEMPERATURE_GRADIENT_UNIT)]
		public double ThermalGradient
		{
			get { return mOriginal.ThermalGradient; }
			set
			{
				mTemplate = null;
				if (mOriginal.ThermalGradient != value)
				{
					mTemplate = new PlateLoad(mOriginal);
					mTemplate.ThermalGradient = value;
				}
			}
		}

		public UIUserLoadHelper UILoadHelper
		{
			get { return mLoadHelper; }
			private set { mLoadHelper = value; }
		}

		/// <summary>
		/// Hidden from the grid; assigning a new load drops both this object's pending copy and the
		/// helper's template so neither refers to the old load.
		/// </summary>
		[Browsable(false)]
		public PlateLoad WrappedLoad
		{
			get { return mOriginal; }
			set
			{
				Debugging.AssertObject(value, "PlateLoad passed to UIPlateLoad.WrappedLoad.Set");
				mOriginal = value;
				mTemplate = null;
				UILoadHelper.ClearTemplate(mOriginal);
			}
		}

		[Browsable(false)]
		public PlateLoad Template
		{
			// When no property edit is pending but the helper holds a template, this builds a copy
			// of the original with that user load assigned. It caches the copy in mTemplate, so
			// later calls return the same object until a setter, WrappedLoad or ClearTemplate
			// resets it.
			get
			{
				if (mTemplate == null && UILoadHelper.Template != null)
				{
					mTemplate = new PlateLoad(mOriginal);
					mTemplate.AssignUserLoad(UILoadHelper.Template);
				}

				return mTemplate;
			}
		}

		/// <summary>
		/// Discards pending changes on both this wrapper and its helper, leaving Template null
		/// until either side is edited again.
		/// </summary>
		public void ClearTemplate()
		{
			mTemplate = null;
			UILoadHelper.ClearTemplate(mOriginal);
		}

		#endregion

		#region Private Properties

		/// <summary>
		/// True only for the Uniform load type.
		/// </summary>
		bool CanBeUserLoad { get { return mOriginal.LoadType == PlateLoadType.Uniform; } }

		#endregion

		#region Overrides

		/// <summary>
		/// Supplies the label maps for the two enum-typed properties; every other property gets
		/// null.
		/// </summary>
		public override IReadOnlyDictionary<string, Enum> EnumConverter(string propertyName)
		{
			string type = propertyName;
			if (type == "LoadType") return mTypeMap;
			else if (type == "HydrostaticAxis") return mDirectionMap;
			else return null;
		}

		public override string Category(string propertyName)
		{
			string type = propertyName;
			// The axis is shown only for Hydrostatic and LinearMesh loads, so it joins the
			// category of those properties; otherwise the base decides.
			if (type == "HydrostaticAxis")
			{
				if (mOriginal.LoadType == PlateLoadType.Hydrostatic) return "Hydrostatic";
				else if (mOriginal.LoadType == PlateLoadType.LinearMesh) return "Linear across mesh";
				else return base.Category(propertyName);
			}
			else return base.Category(propertyName);
		}

		/// <summary>
		/// Visibility follows the original's load type. For TemperatureChange, all node pressures
		/// and the hydrostatic and linear-mesh fields are hidden, and only ThermalIncrease is shown
		/// among the listed properties.
		/// </summary>
		public override bool Visible(string propertyName, string categoryName)
		{
			PlateLoadType lt = mOriginal.LoadType;

			switch (propertyName)
			{
				case "Node1Pressure":
				case "Node2Pressure":
				case "Node3Pressure":
					if (lt == PlateLoadType.ThermalGradient || lt == PlateLoadType.TemperatureChange) return false;
					else return true;
				case "Node4Pressure":
					if (lt == PlateLoadType.ThermalGradient || lt == PlateLoadType.TemperatureChange) return false;
					else return !mOriginal.Plate.IsATriangle;
				case "HydrostaticAxis":
					if (lt == PlateLoadType.Hydrostatic) return true;
					else return lt == PlateLoadType.LinearMesh;
				case "HydrostaticDensity":
				case "FluidLevel":
					return lt == PlateLoadType.Hydrostatic;
				case "StartPressure":
				case "EndPressure":
				case "StartCoordinate":
				case "EndCoordinate":
					return lt == PlateLoadType.LinearMesh;
				case "ThermalIncrease":
					return lt == PlateLoadType.TemperatureChange;
				case "ThermalGradient":
					return lt == PlateLoadType.ThermalGradient;
				// Properties not listed, such as LoadType, fall through to the base rule.
				default:
					break;
			}

			// return default
			return base.Visible(propertyName, categoryName);
		}

		/// <summary>
		/// Node 1 is editable only for Uniform or Linear loads that are not user loads, and Nodes 2
		/// to 4 only for Linear loads. A Uniform load therefore edits its single pressure through
		/// Node 1 while the other nodes stay read-only. LoadType is locked once the load is a user
		/// load.
		/// </summary>
		public override bool IsPropertyReadOnly(string propertyName)
		{
			string type = propertyName;
			if (type == "Node1Pressure")
			{
				if (mOriginal.IsUserLoad) return true;
				else return (mOriginal.LoadType != PlateLoadType.Uniform) && (mOriginal.LoadType != PlateLoadType.Linear);
			}
			else if (type == "Node2Pressure" || type == "Node3Pressure" || type == "Node4Pressure") return mOriginal.LoadType != PlateLoadType.Linear;
			else if (type == "LoadType") return mOriginal.IsUserLoad;
			else return false;
		}

		#endregion

		#region Static Constructor

		/// <summary>
		/// Keys are the labels shown in the grid; each maps to the enum value the property is set
		/// to.
		/// </summary>
		static UIPlateLoad()
		{
			mTypeMap = new Dictionary<string, Enum>()
			{
				{ "Uniform", PlateLoadType.Uniform },
				{ "Linear", PlateLoadType.Linear },
				{ "Hydrostatic (mesh)", PlateLoadType.Hydrostatic },
				{ "Linear (mesh)", PlateLoadType.LinearMesh },
				{ "Temp. Change", PlateLoadType.TemperatureChange },
				{ "Thermal Gradient", PlateLoadType.ThermalGradient },
			};

			mDirectionMap = new Dictionary<string, Enum>()
				{
					{ "X", Cartesian.X },
					{ "Y", Cartesian.Y },
					{ "Z", Cartesian.Z },
				};
		}

		#endregion
	}
}
