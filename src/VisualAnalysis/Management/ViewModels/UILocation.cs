/*
 * Shows a point's position in the project's coordinate system and stages a single edit as a
 * modified clone of the point. Every getter reads the wrapped point. Every setter first discards
 * the staged clone and builds a fresh one from the wrapped point, so only the most recent
 * coordinate or move edit survives in Template. Cylindrical and spherical setters recompute X, Y
 * and Z from the polar values and copy them onto the clone. Visible decides which coordinates the
 * current system shows and mirrors that for the move properties, and Description fills in the
 * lowercased object name.
 */
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data;
using System.ComponentModel;

namespace IXRARIX.VisualAnalysis.Management.ViewModels
{
	public class UILocation : UIObject
	{
		private IMutablePoint3D mWrappedNode;
		private IMutablePoint3D mTemplate;
		private string mObjectName;

		public const string LocationCategory = "Location";
		public const string MoveCategory = "Move";

		public UILocation(IMutablePoint3D node, string objectName)
		{
			mWrappedNode = node;
			// Lowercased for use inside the Description sentences; a null name throws here.
			mObjectName = objectName.ToLower();
			mTemplate = null;
		}

		[Browsable(false)]
		public IMutablePoint3D Wrapped
		{
			get
			{
				return mWrappedNode;
			}
			set
			{
				Debugging.AssertObject(value, "Value sent to UILocation.Wrapped");
				mWrappedNode = value;
				// A staged edit was cloned from the old point, so it is dropped when the wrapped
				// point changes.
				mTemplate = null;
			}
		}
		[Browsable(false)]
		public IMutablePoint3D Template
		{
			get
			{
				return mTemplate;
			}
			set
			{
				mTemplate = value;
			}
		}

		[Units(ETUnit.LENGTH_LARGE_UNIT, ETUnitRange.ANY_VALUE)]
		[DisplayName("X")]
		[Category(LocationCategory)]
		public double X
		{
			get
			{
				return mWrappedNode.X;
			}
			set
			{
				// Clearing first means a value equal to the current X, within DoubleUtility
				// tolerance, leaves nothing staged. Setting X and then Y stages only the Y change,
				// because the second clone comes from the wrapped point.
				mTemplate = null;
				if (!DoubleUtility.Equals(value, X))
				{
					mTemplate = mWrappedNode.Clone();
					mTemplate.X = value;
				}
			}
		}

		[DisplayName("Y")]
		[Units(ETUnit.LENGTH_LARGE_UNIT, ETUnitRange.ANY_VALUE)]
		[Category(LocationCategory)]
		public double Y
		{
			get
			{
				return mWrappedNode.Y;
			}
			set
			{
				mTemplate = null;
				if (!DoubleUtility.Equals(value, Y))
				{
					mTemplate = mWrappedNode.Clone();
					mTemplate.Y = value;
				}
			}
		}

		[DisplayName("Z")]
		[Category(LocationCategory)]
		[Units(ETUnit.LENGTH_LARGE_UNIT, ETUnitRange.ANY_VALUE)]
		public double Z
		{
			get
			{
				return mWrappedNode.Z;
			}
			set
			{
				mTemplate = null;
				if (!DoubleUtility.Equals(value, Z))
				{
					mTemplate = mWrappedNode.Clone();
					mTemplate.Z = value;
				}
			}
		}

		[DisplayName("R")]
		[Category(LocationCategory)]
		[Units(ETUnit.LENGTH_LARGE_UNIT, ETUnitRange.ANY_VALUE)]
		public double R
		{

			get
			{
				// Cartesian and the polar systems all use the cylindrical radius about
				// CylindricalAxis, which is X for Cartesian.
				if (System != DefaultCoordinateSystem.Spherical)
					return mWrappedNode.CylindricalRadius(CylindricalAxis);
				else
					return mWrappedNode.SphericalRho();
			}
			set
			{
				mTemplate = null;
				if (!DoubleUtility.Equals(value, R))
				{
					mTemplate = mWrappedNode.Clone();

					IPoint3D mod;
					// In cylindrical mode, the coordinate along the axis is taken from the wrapped
					// point and passed on unchanged together with the current Theta.
					if (System != DefaultCoordinateSystem.Spherical)
					{
						if (CylindricalAxis == Cartesian.X)
							mod = CylindricalAxis.SetCylindrical(value, Theta, X);
						else if (CylindricalAxis == Cartesian.Y)
							mod = CylindricalAxis.SetCylindrical(value, Theta, Y);
						else
							mod = CylindricalAxis.SetCylindrical(value, Theta, Z);
					}
					else
						mod = value.SetSpherical(Theta, Phi);
					// All three components are copied because changing one polar value can move
					// every Cartesian coordinate.
					mTemplate.X = mod.X;
					mTemplate.Y = mod.Y;
					mTemplate.Z = mod.Z;
				}
			}
		}

		[DisplayName("Theta")]
		[Category(LocationCategory)]
		[Units(ETUnit.ANGLE_UNIT, ETUnitRange.ANY_VALUE)]
		public double Theta
		{

			get
			{
				if (System != DefaultCoordinateSystem.Spherical)
					return mWrappedNode.CylindricalTheta(CylindricalAxis);
				else
					return mWrappedNode.SphericalTheta();
			}
			set
			{
				mTemplate = null;
				// Mirrors the R setter, holding the wrapped point's current R, its axial
				// coordinate and, in spherical mode, its Phi.
				if (!DoubleUtility.Equals(value, Theta))
				{
					mTemplate = mWrappedNode.Clone();

					IPoint3D mod;
					if (System != DefaultCoordinateSystem.Spherical)
					{
						if (CylindricalAxis == Cartesian.X)
							mod = CylindricalAxis.SetCylindrical(R, value, X);
						else if (CylindricalAxis == Cartesian.Y)
							mod = CylindricalAxis.SetCylindrical(R, value, Y);
						else
							mod = CylindricalAxis.SetCylindrical(R, value, Z);
					}
					else
						mod = R.SetSpherical(value, Phi);
					mTemplate.X = mod.X;
					mTemplate.Y = mod.Y;
					mTemplate.Z = mod.Z;
				}
			}
		}

		[DisplayName("Phi")]
		[Units(ETUnit.ANGLE_UNIT, ETUnitRange.ANY_VALUE)]
		[Category(LocationCategory)]
		public double Phi
		{
			get
			{
				// Phi only exists in spherical mode; in every other system it reads as 0.
				if (System != DefaultCoordinateSystem.Spherical)
					return 0;
				else
					return mWrappedNode.SphericalPhi();
			}
			set
			{
				mTemplate = null;
				if (!DoubleUtility.Equals(value, Phi))
				{
					mTemplate = mWrappedNode.Clone();
					// Outside spherical mode a nonzero value still stages a clone, but one with
					// unchanged coordinates.
					if (System == DefaultCoordinateSystem.Spherical)
					{
						var mod = R.SetSpherical(Theta, value);
						mTemplate.X = mod.X;
						mTemplate.Y = mod.Y;
						mTemplate.Z = mod.Z;
					}
				}
			}
		}

		[Units(ETUnit.LENGTH_LARGE_UNIT, ETUnitRange.ANY_VALUE)]
		[DisplayName("Move X")]
		[Category(MoveCategory)]
		public double DX
		{
			get
			{
				return 0;
			}
			set
			{
				// Move values are offsets from the wrapped point, not from the staged clone. With
				// X at 10, entering 2 stages X = 12, and entering 2 again still stages 12. The
				// getter returns 0, so each entry is a fresh offset.
				X += value;
			}
		}

		[Units(ETUnit.LENGTH_LARGE_UNIT, ETUnitRange.ANY_VALUE)]
		[Category(MoveCategory)]
		[DisplayName("Move Y")]
		public double DY
		{
			get
			{
				return 0;
			}
			set
			{
				Y += value;
			}
		}
		[Category(MoveCategory)]
		[DisplayName("Move Z")]
		[Units(ETUnit.LENGTH_LARGE_UNIT, ETUnitRange.ANY_VALUE)]
		public double DZ
		{
			get
			{
				return 0;
			}
			set
			{
				Z += value;
			}
		}
		[Category(MoveCategory)]
		[Units(ETUnit.LENGTH_LARGE_UNIT, ETUnitRange.ANY_VALUE)]
		[DisplayName("Move R")]
		public double DR
		{
			get
			{
				return 0;
			}
			set
			{
				// Goes through the R setter, so the offset is applied in whichever coordinate
				// system is active.
				R += value;
			}
		}

		[Category(MoveCategory)]
		[Units(ETUnit.ANGLE_UNIT, ETUnitRange.ANY_VALUE)]
		[DisplayName("Move Theta")]
		public double DTheta
		{
			get
			{
				return 0;
			}
			set
			{
				Theta += value;
			}
		}
		[Category(MoveCategory)]
		[Units(ETUnit.ANGLE_UNIT, ETUnitRange.ANY_VALUE)]
		[DisplayName("Move Phi")]
		public double DPhi
		{
			get
			{
				return 0;
			}
			set
			{
				Phi += value;
			}
		}

		private DefaultCoordinateSystem System
		{
			get
			{
				if (VA.Controller.IsProjectOpen)
				{
					return VA.Controller.Project.Criteria.CoordinateSystem;
				}
				return DefaultCoordinateSystem.Cartesian;
			}
		}
		private Cartesian CylindricalAxis
		{
			get
			{
				// Only the polar systems choose an axis. Cartesian and Spherical fall back to X,
				// which R and Theta use in Cartesian mode.
				switch (System)
				{
					case DefaultCoordinateSystem.PolarX:
						return Cartesian.X;
					case DefaultCoordinateSystem.PolarY:
						return Cartesian.Y;
					case DefaultCoordinateSystem.PolarZ:
						return Cartesian.Z;
					default:
						return Cartesian.X;
				}
			}
		}

		public override bool Visible(string propertyName, string categoryName)
		{
			switch (System)
			{
				case DefaultCoordinateSystem.Cartesian:
					if (
						propertyName == "X" ||
						propertyName == "Y"
						)
						return true;
					// Z is hidden for plane structures in both Cartesian and PolarZ modes.
					if (propertyName == "Z")
						return !VA.Controller.Project.Criteria.IsPlaneStructure;
					if (
						propertyName == "R" ||
						propertyName == "Theta" ||
						propertyName == "Phi")
						return false;

					// Names not settled by a case fall through to the move checks and then to the
					// base class.
					break;
				case DefaultCoordinateSystem.PolarX:
					if (
						propertyName == "X" ||
						propertyName == "R" ||
						propertyName == "Theta"
						)
						return true;
					if (
						propertyName == "Y" ||
						propertyName == "Z" ||
						propertyName == "Phi")
						return false;
					break;
				case DefaultCoordinateSystem.PolarY:
					if (
						propertyName == "Y" ||
						propertyName == "R" ||
						propertyName == "Theta"
						)
						return true;
					if (
						propertyName == "X" ||
						propertyName == "Z" ||
						propertyName == "Phi")
						return false;
					break;
				case DefaultCoordinateSystem.PolarZ:
					if (
						propertyName == "R" ||
						propertyName == "Theta"
						)
						return true;
					if (
						propertyName == "Z"
						)
						return !VA.Controller.Project.Criteria.IsPlaneStructure;
					if (
						propertyName == "X" ||
						propertyName == "Y" ||
						propertyName == "Phi")
						return false;

					break;
				case DefaultCoordinateSystem.Spherical:
					if (
						propertyName == "Phi" ||
						propertyName == "R" ||
						propertyName == "Theta"
						)
						return true;
					if (
						propertyName == "X" ||
						propertyName == "Y" ||
						propertyName == "Z")
						return false;

					break;
			}
			#region Moves
			// Each move field follows its coordinate's visibility; for example, under PolarX, DY
			// asks Visible("Y") and is hidden. The null category is not used by the switch.
			if (propertyName == "DX")
				return Visible("X", null);
			if (propertyName == "DY")
				return Visible("Y", null);
			if (propertyName == "DZ")
				return Visible("Z", null);
			if (propertyName == "DR")
				return Visible("R", null);
			if (propertyName == "DTheta")
				return Visible("Theta", null);
			if (propertyName == "DPhi")
				return Visible("Phi", null);
			#endregion
			return base.Visible(propertyName, categoryName);
		}

		public override string Description(string propertyName)
		{
			// With object name "Node" this gives "The global X coordinate of the node."
			if (propertyName == "X")
				return string.Format("The global X coordinate of the {0}.", mObjectName);
			if (propertyName == "Y")
				return string.Format("The global Y coordinate of the {0}.", mObjectName);
			if (propertyName == "Z")
				return string.Format("The global Z coordinate of the {0}.", mObjectName);
			if (propertyName == "R")
				return string.Format("The radial coordinate of the {0}.", mObjectName);
			if (propertyName == "Theta")
				return string.Format("The theta coordinate of the {0}.", mObjectName);
			if (propertyName == "Phi")
				return string.Format("The spherical phi coordinate of the {0}.", mObjectName);
			return base.Description(propertyName);
		}
	}
}
