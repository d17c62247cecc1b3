using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace IXRARIX.VisualAnalysis.Data.Structure
{
	/// <summary>
	/// Settings for a grid copy: counts and spacings are independent per global axis.
	/// </summary>
	public class RectangularPattern : UIObject
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public RectangularPattern()
		{
			// All counts start at zero, so IsValid rejects the defaults until the user enters a
			// count.
			mCopiesX = 0;
			mCopiesY = 0;
			mCopiesZ = 0;
			mSpacingX = 0;
			mSpacingY = 0;
			mSpacingZ = 0.0;
		}

		int mCopiesX;
		/// <summary>
		/// Number of copies to be made in the X direction
		/// </summary>
		[Category("Rectangular Copy")]
		[DisplayName("Copies in X")]
		[Description("The number of copies to make in the global X direction.")]
		public int CopiesX
		{
			get
			{
				return mCopiesX;
			}
			set
			{
				if (mCopiesX != value)
				{
					mCopiesX = value;
				}
			}
		}

		int mCopiesY;
		/// <summary>
		/// Number of copies to be made in the Y direction
		/// </summary>
		[Category("Rectangular Copy")]
		[DisplayName("Copies in Y")]
		[Description("The number of copies to make in the global Y direction.")]
		public int CopiesY
		{
			get
			{
				return mCopiesY;
			}
			set
			{
				if (mCopiesY != value)
				{
					mCopiesY = value;
				}
			}
		}

		int mCopiesZ;
		/// <summary>
		/// Number of copies to be made in the Z direction
		/// </summary>
		[Category("Rectangular Copy")]
		[DisplayName("Copies in Z")]
		[Description("The number of copies to make in the global Z direction.")]
		public int CopiesZ
		{
			get
			{
				return mCopiesZ;
			}
			set
			{
				if (mCopiesZ != value)
				{
					mCopiesZ = value;
				}
			}
		}

		double mSpacingX;
		/// <summary>
		/// Spacing between copies along global X 
		/// </summary>
		[Category("Rectangular Copy")]
		[DisplayName("Spacing in X")]
		[Description("The spacing between each copy in the global X direction")]
		[Units(ETUnit.LENGTH_LARGE_UNIT)]
		public double SpacingX
		{
			get
			{
				return mSpacingX;
			}
			set
			{
				if (!DoubleUtility.Equals(mSpacingX, value))
				{
					mSpacingX = value;
				}
			}
		}

		double mSpacingY;

		/// <summary>
		/// Spacing Between copies along global Y
		/// </summary>
		[Category("Rectangular Copy")]
		[DisplayName("Spacing in Y")]
		[Description("The spacing between each copy in the global Y direction")]
		[Units(ETUnit.LENGTH_LARGE_UNIT)]
		public double SpacingY
		{
			get
			{
				return mSpacingY;
			}
			set
			{
				if (!DoubleUtility.Equals(mSpacingY, value))
				{
					mSpacingY = value;
				}
			}
		}

		double mSpacingZ;
		/// <summary>
		/// Spacing Between copies along global Z
		/// </summary>
		[Category("Rectangular Copy")]
		[DisplayName("Spacing in Z")]
		[Description("The spacing between each copy in the global Z direction")]
		[Units(ETUnit.LENGTH_LARGE_UNIT)]
		public double SpacingZ
		{
			get
			{
				return mSpacingZ;
			}
			set
			{
				if (!DoubleUtility.Equals(mSpacingZ, value))
				{
					mSpacingZ = value;
				}
			}
		}


		/// <summary>
		/// Determines if current state of the class is valid
		/// </summary>
		public string IsValid()
		{
			// At least one direction needs a copy. Each direction with copies then needs a spacing
			// beyond 0.001, otherwise the copies would overlap the original.
			if ((mCopiesX + mCopiesY + mCopiesZ) < 1)
			{
				return "Please specify at least one copy to make.";
			}

			if(mCopiesX > 0 && DoubleUtility.IsZeroWithTolerance(mSpacingX, 0.001))
			{
				return "Please specify a non-zero X spacing distance.";
			}

			if (mCopiesY > 0 && DoubleUtility.IsZeroWithTolerance(mSpacingY, 0.001))
			{
				return "Please specify a non-zero Y spacing distance.";
			}

			if (mCopiesZ > 0 && DoubleUtility.IsZeroWithTolerance(mSpacingZ, 0.001))
			{
				return "Please specify a non-zero Z spacing distance.";
			}

			return null;
		}

		public override bool Visible(string propertyName, string categoryName)
		{
			return true;
		}
	}

	/// <summary>
	/// Specifies the information needed to perform a circular copy
	/// </summary>
	public class CircularPattern : UIObject
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public CircularPattern(IReadOnlyList<INamedPoint> nodes)
		{
			mRotationAxis = Cartesian.Z;
			mCenterPoint = new PointSelection("Circular Copy", "Center", nodes);
			// Defaults of one copy and a full turn of 2π keep IsValid passing until the user edits
			// them.
			mCopies = 1;
			mAngle = Math.PI * 2;
			mRotateBetaAngle = false;
		}

		Cartesian mRotationAxis;
		/// <summary>
		/// The axis to Rotate the copies around
		/// </summary>
		[Category("Circular Copy")]
		[DisplayName("Rotation Axis")]
		[Description("The axis to rotate the copies about")]
		public Cartesian RotationAxis
		{
			get
			{
				return mRotationAxis;
			}
			set
			{
				if (mRotationAxis != value)
				{
					mRotationAxis = value;
				}
			}
		}

		PointSelection mCenterPoint;
		/// <summary>
		/// The point to rotate the objects about
		/// </summary>
		public PointSelection CenterPoint
		{
			get
			{
				return mCenterPoint;
			}
		}

		int mCopies;
		/// <summary>
		/// The total number of copies to make
		/// </summary>
		[Category("Circular Copy")]
		[DisplayName("Number of copies")]
		[Description("The total number of copies to make.")]
		public int Copies
		{
			get
			{
				return mCopies;
			}
			set
			{
				if (mCopies != value)
				{
					mCopies = value;
				}
			}
		}

		public enum AngleType
		{
			TotalAngleOfRotation,
			SpacingBetweenCopies
		};

		AngleType mAngleType;
		/// <summary>
		/// Whether the angle entered is interpreted as total angle or angle between copies
		/// </summary>
		[Category("Circular Copy")]
		[DisplayName("Type of angle")]
		[Description("Choose whether to enter the total angle or the angle spacing between copies.")]
		public AngleType TypeOfAngle
		{
			get
			{
				return mAngleType;
			}
			set
			{
				if (mAngleType != value)
				{
					mAngleType = value;
				}
			}
		}

		double mAngle;
		/// <summary>
		/// The angle of rotation
		/// </summary>
		[Category("Circular Copy")]
		[DisplayName("Angle")]
		[Description("The incremental angle between copies or the total angle to be used.")]
		[Units(ETUnit.ANGLE_UNIT)]
		public double Angle
		{
			get
			{
				return mAngle;
			}
			set
			{
				if (mAngle != value)
				{
					mAngle = value;
				}
			}
		}

		/// <summary>
		/// Pull the increment angle from the class
		/// </summary>
		[Browsable(false)]
		public double IncrementAngle
		{
			get
			{
				// A total angle is split evenly over the copies, e.g. 2π total with 4 copies gives
				// π/2 per copy. A copy count below 1 falls back to the raw angle, which also
				// avoids dividing by zero.
				if (mAngleType == AngleType.SpacingBetweenCopies || mCopies < 1)
				{
					return mAngle;
				}

				return mAngle / mCopies;
			}
		}

		bool mRotateBetaAngle;
		/// <summary>
		/// Set whether the object's local Z should be rotated about the global Z axis
		/// </summary>
		[Category("Circular Copy")]
		[DisplayName("Rotate member beta angle")]
		[Description("Members will also rotate about their own axes if the axis is parallel to the axis of rotation.")]
		public bool RotateBetaAngle
		{
			get
			{
				return mRotateBetaAngle;
			}
			set
			{
				if (mRotateBetaAngle != value)
				{
					mRotateBetaAngle = value;
				}
			}
		}

		/// <summary>
		/// Display labels for the dropdowns. These maps are public and mutable, so any change to
		/// them alters every instance.
		/// </summary>
		public static Dictionary<string, Enum> mRotationAxisMap = new Dictionary<string, Enum>()
		{
			{"X Axis", Cartesian.X },
			{"Y Axis", Cartesian.Y },
			{"Z Axis", Cartesian.Z }
		};

		public static Dictionary<string, Enum> mAngleTypeMap = new Dictionary<string, Enum>()
		{
			{"Total angle of rotation", AngleType.TotalAngleOfRotation },
			{"Spacing between copies", AngleType.SpacingBetweenCopies }
		};


		/// <summary>
		/// Gathers the dropdown options for a given string property
		/// </summary>
		/// <param name="propertyName">The name of the property</param>
		public override IReadOnlyDictionary<string, Enum> EnumConverter(string propertyName)
		{
			if (propertyName == nameof(RotationAxis))
			{
				return mRotationAxisMap;
			}
			else if (propertyName == nameof(TypeOfAngle))
			{
				return mAngleTypeMap;
			}

			return base.EnumConverter(propertyName);
		}

		/// <summary>
		/// Determines if current state of the class is valid
		/// </summary>
		public string IsValid()
		{
			if (mCenterPoint == null)
			{
				return "Please specify a good center point for circular generation.";
			}
			else if (mCopies < 1)
			{
				return "Please specify a positive number of copies for circular generation.";
			}
			else if (DoubleUtility.IsZeroWithTolerance(mAngle, 0.01))
			{
				return "Please specify a nonzero angle for circular generation.";
			}

			return null;
		}
	}

	/// <summary>
	/// Specifies the information needed to perform a mirrored copy
	/// </summary>
	public class MirrorPattern : UIObject
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public MirrorPattern(IReadOnlyList<INamedPoint> nodes)
		{
			mNormal = new Vector3D(Vector3D.GlobalX);

			mPoint1 = new PointSelection("Mirror Copy", "Pt. 1:", nodes);
			mPoint2 = new PointSelection("Mirror Copy", "Pt. 2:", nodes);
			mPoint3 = new PointSelection("Mirror Copy", "Pt. 3:", nodes);
			mAxisPoint = new PointSelection("Mirror Copy", "Axis Point: ", nodes);
		}

		Vector3D mNormal;
		/// <summary>
		/// The normal of the mirror plane
		/// </summary>
		[Category("Mirror Copy")]
		[DisplayName("Normal Direction")]
		[Description("The direction of the normal vector of the plane you wish to mirror over.")]
		[StringComboBox()]
		public string NormalDirection
		{
			get
			{
				// Both signs of an axis map to the same name, so a -X normal still shows as
				// "X-Axis". Any direction without an entry would throw KeyNotFoundException.
				return mDirectionNames[mNormal.Direction()];
			}
			set
			{
				// Reading NormalDirection back compares by name, so choosing "X-Axis" while the
				// normal is -X does nothing. A value missing from mAxisMap throws. mNormal is
				// moved in place rather than replaced.
				if (NormalDirection != value)
				{
					if(mAxisMap[value] == VectorDirection.Skewed)
					{
						// Choosing "Skewed" sets a placeholder diagonal in the XY plane so
						// Direction() reports Skewed. In Plane, the actual skewed plane comes from
						// the three points.
						mNormal.MoveTo(new Vector3D(0.5, 0.5, 0.0, true));
					}
					else
					{
						mNormal.MoveTo(mAxisMap[value]);
					}
				}
			}
		}

		PointSelection mAxisPoint;
		/// <summary>
		/// A point that lies on the axis of the mirror plane
		/// </summary>
		[Category("Mirror Copy")]
		[Description("A point that lies on the axis of the mirror plane.")]
		public PointSelection AxisPoint
		{
			get
			{
				return mAxisPoint;
			}
		}

		PointSelection mPoint1;
		/// <summary>
		/// Point 1 to use for a user defined plane
		/// </summary>
		[Category("Mirror Copy")]
		[Description("A point that lies in the specified mirror plane.")]
		public PointSelection Point1
		{
			get
			{
				return mPoint1;
			}
		}

		PointSelection mPoint2;
		/// <summary>
		/// Point 2 to use for a user defined plane
		/// </summary>
		[Category("Mirror Copy")]
		[Description("A point that lies in the specified mirror plane.  For skewed planes, the 3 points cannot be colinear.")]
		public PointSelection Point2
		{
			get
			{
				return mPoint2;
			}
		}

		PointSelection mPoint3;
		/// <summary>
		/// Point 3 to use for a user defined plane
		/// </summary>
		[Category("Mirror Copy")]
		[Description("A point that lies in the specified mirror plane.  For skewed planes, the 3 points cannot be colinear.")]
		public PointSelection Point3
		{
			get
			{
				return mPoint3;
			}
		}

		static Dictionary<VectorDirection, string> mDirectionNames = new Dictionary<VectorDirection, string>()
		{
			{VectorDirection.PlusX, "X-Axis" },
			{VectorDirection.MinusX, "X-Axis" },
			{VectorDirection.PlusY, "Y-Axis" },
			{VectorDirection.MinusY, "Y-Axis" },
			{VectorDirection.PlusZ, "Z-Axis" },
			{VectorDirection.MinusZ, "Z-Axis" },
			{VectorDirection.Skewed, "Skewed" }
		};

		static Dictionary<string, VectorDirection> mAxisMap = new Dictionary<string, VectorDirection>()
		{
			{"X-Axis", VectorDirection.PlusX },
			{"Y-Axis", VectorDirection.PlusY },
			{"Z-Axis", VectorDirection.PlusZ },
			{"Skewed", VectorDirection.Skewed }
		};

		/// <summary>
		/// Gathers the dropdown options for a given string property
		/// </summary>
		/// <param name="propertyName">The name of the property</param>
		public override IReadOnlyList<string> StringDropDownOptions(string propertyName)
		{
			if (propertyName == nameof(NormalDirection))
			{
				return mAxisMap.Keys.ToList();
			}

			return base.StringDropDownOptions(propertyName);
		}

		/// <summary>
		/// Determine if a given property should be visible
		/// </summary>
		/// <param name="propertyName">The name of the property</param>
		/// <param name="categoryName">The knowledge tree this proprety falls in</param>
		public override bool Visible(string propertyName, string categoryName)
		{
			// Only the inputs for the current mode are shown: three points for a skewed plane, one
			// axis point for an axis-aligned plane.
			if(propertyName == nameof(Point2) || propertyName == nameof(Point3) || propertyName == nameof(Point1))
			{
				return NormalDirection == "Skewed";
			}
			else if(propertyName == nameof(AxisPoint))
			{
				return NormalDirection != "Skewed";
			}

			return base.Visible(propertyName, categoryName);
		}

		/// <summary>
		/// Determines if current state of the class is valid
		/// </summary>
		public string IsValid()
		{
			if (NormalDirection == "Skewed")
			{
				if (mPoint1 == null || mPoint2 == null || mPoint3 == null)
				{
					return "Please specify skewed plane points.";
				}
				else if (Plane3D.TryConstructPlane3D(new Point3D(mPoint1.X, mPoint1.Y, mPoint1.Z), new Point3D(mPoint2.X, mPoint2.Y, mPoint2.Z), new Point3D(mPoint3.X, mPoint3.Y, mPoint3.Z)) == null)
				{
					return "Please specify skewed plate points that are in a plane.";
				}
			}
			else
			{
				if (mPoint1 == null)
				{
					return "Please specify a valid plane mirror point.";
				}
			}

			return null;
		}

		/// <summary>
		/// The plane we are to reflect across
		/// </summary>
		[Browsable(false)]
		public Plane3D Plane
		{
			get
			{
				if(NormalDirection == "Skewed")
				{
					if(mPoint1 == null || mPoint2 == null || mPoint3 == null)
					{
						return null;
					}

					return Plane3D.TryConstructPlane3D(new Point3D(mPoint1.X, mPoint1.Y, mPoint1.Z), new Point3D(mPoint2.X, mPoint2.Y, mPoint2.Z), new Point3D(mPoint3.X, mPoint3.Y, mPoint3.Z));
				}
				else
				{
					if(mPoint1 == null)
					{
						return null;
					}

					// The second direction must not be parallel to the normal. Z is used unless
					// the normal has a Z part, in which case X is used instead.
					Vector3D yVec = new Vector3D(0, 0, 1);
					if(!DoubleUtility.IsZero(mNormal.Z))
					{
						yVec = new Vector3D(1, 0, 0);
					}

					// The axis-aligned plane is anchored at AxisPoint, while IsValid only checks
					// Point1 on this path.
					return new Plane3D(mNormal, yVec, mAxisPoint.Point);
				}
			}
		}


	}

	/// <summary>
	/// Specifies the data for creating a linear pattern
	/// </summary>
	public class LinearPattern : UIObject
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public LinearPattern()
		{
			// Zero copies makes IsValid fail until the user enters a count. The nonzero X and Y
			// spacings give a diagonal starting offset.
			mCopies = 0;
			mSpacingX = 240;
			mSpacingY = 120;
			mSpacingZ = 0.0;
		}

		int mCopies;
		/// <summary>
		/// The total number of copies to make
		/// </summary>
		[Category("Linear Copy")]
		[DisplayName("Number of copies")]
		[Description("The number of copies to make.")]
		public int Copies
		{
			get
			{
				return mCopies;
			}
			set
			{
				if (mCopies != value)
				{
					mCopies = value;
				}
			}
		}

		double mSpacingX;
		/// <summary>
		/// Amount of spacing in the X direction between each copy
		/// </summary>
		[Category("Linear Copy")]
		[DisplayName("Spacing in X")]
		[Description("The spacing between each copy in the global X direction")]
		[Units(ETUnit.LENGTH_LARGE_UNIT)]
		public double SpacingX
		{
			get
			{
				return mSpacingX;
			}
			set
			{
				if (!DoubleUtility.Equals(mSpacingX, value))
				{
					mSpacingX = value;
				}
			}
		}

		double mSpacingY;
		/// <summary>
		/// Amount of spacing in the Y direction between each copy
		/// </summary>
		[Category("Linear Copy")]
		[DisplayName("Spacing in Y")]
		[Description("The spacing between each copy in the global Y direction")]
		[Units(ETUnit.LENGTH_LARGE_UNIT)]
		public double SpacingY
		{
			get
			{
				return mSpacingY;
			}
			set
			{
				if (!DoubleUtility.Equals(mSpacingY, value))
				{
					mSpacingY = value;
				}
			}
		}

		double mSpacingZ;
		/// <summary>
		/// Amount of spacing in the Z direction between each copy
		/// </summary>
		[Category("Linear Copy")]
		[DisplayName("Spacing in Z")]
		[Description("The spacing between each copy in the global Z direction")]
		[Units(ETUnit.LENGTH_LARGE_UNIT)]
		public double SpacingZ
		{
			get
			{
				return mSpacingZ;
			}
			set
			{
				if (!DoubleUtility.Equals(mSpacingZ, value))
				{
					mSpacingZ = value;
				}
			}
		}

		/// <summary>
		/// Determines if current state of the class is valid
		/// </summary>
		public string IsValid()
		{
			if(mCopies < 1)
			{
				return "Please specify at least one copy.";
			}

			// The linear copy fails only when all three spacings are within 0.01 of zero; any
			// single nonzero component is enough to give a direction.
			if(DoubleUtility.IsZeroWithTolerance(mSpacingX, 0.01) && DoubleUtility.IsZeroWithTolerance(mSpacingY, 0.01) && DoubleUtility.IsZeroWithTolerance(mSpacingZ, 0.01))
			{
				return "Please specify a non-zero spacing distance.";
			}

			return null;
		}
	}

	/// <summary>
	/// Represents a given point we are interested in
	/// </summary>
	public class PointSelection : UIObject
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public PointSelection(string category, string pointName,  IReadOnlyList<INamedPoint> availableNodes)
		{
			mPointType = PointType.SpecifiedPoint;
			mAvailableNodes = availableNodes;
			// With an empty node list mNode starts as null; the Node getter then reports "Custom
			// Point" and the Node setter finds nothing to select.
			mNode = mAvailableNodes.FirstOrDefault();
			// Point hands out this same instance, so later edits to X, Y, Z or the node change the
			// Point3D a caller already holds.
			mPoint = new Point3D();

			// The category is asserted because Category returns it for every property of this
			// point in the grid.
			Debugging.AssertObject(category, "Category passed to PointSelection");
			mCategory = category;
			mPointName = pointName;
		}

		/// <summary>
		/// The point we are interested in
		/// </summary>
		[Browsable(false)]
		public Point3D Point
		{
			get
			{
				return mPoint;
			}
		}

		PointType mPointType;
		/// <summary>
		/// Whether the point is user specified or coinciding with a model node
		/// </summary>
		[Category("Model Objects")]
		[DisplayName("Point Type")]
		[Description("Choose whether to specify a predefined node/vertex or a custom point.")]
		public PointType TypeOfPoint
		{
			get
			{
				return mPointType;
			}
			set
			{
				// Switching to Node copies the selected node's coordinates into the point, so
				// Point reflects the node at once. Switching back to SpecifiedPoint keeps those
				// coordinates as the starting custom values. With no node to select, the point keeps
				// its coordinates.
				if (mPointType != value)
				{
					if (value == PointType.Node && mNode != null)
					{
						mPoint.X = mNode.X;
						mPoint.Y = mNode.Y;
						mPoint.Z = mNode.Z;
					}
					mPointType = value;
				}
			}
		}

		/// <summary>
		/// Pull out the dropdown options for this type
		/// </summary>
		/// <param name="propertyName">The name of the string property</param>
		public override IReadOnlyList<string> StringDropDownOptions(string propertyName)
		{
			if (propertyName == nameof(Node))
			{
				return mAvailableNodes.Select(n => n.Name).ToList();
			}
			return base.StringDropDownOptions(propertyName);
		}

		/// <summary>
		/// Determine if a given property should be visible
		/// </summary>
		/// <param name="propertyName">The name of the property</param>
		/// <param name="categoryName">The knowledge tree this proprety falls in</param>
		public override bool Visible(string propertyName, string categoryName)
		{
			if(propertyName == nameof(Node))
			{
				return mPointType == PointType.Node;
			}

			return base.Visible(propertyName, categoryName);
		}

		/// <summary>
		/// Determine if a property should be read only
		/// </summary>
		/// <param name="propertyName">The name of the property in question</param>
		public override bool IsPropertyReadOnly(string propertyName)
		{
			if (propertyName == nameof(X) || propertyName == nameof(Y) || propertyName == nameof(Z))
			{
				// Coordinates are only editable for a typed point; in Node mode they mirror the
				// chosen node and must not drift from it.
				return mPointType != PointType.SpecifiedPoint;
			}

			return base.IsPropertyReadOnly(propertyName);
		}

		static Dictionary<string, Enum> mPointTypeMap = new Dictionary<string, Enum>()
		{
			{ "Node or Vertex", PointType.Node },
			{ "Specify point", PointType.SpecifiedPoint }
		};
		/// <summary>
		/// Pull out the dropdown options for this type
		/// </summary>
		/// <param name="propertyName">The name of the string property</param>
		public override IReadOnlyDictionary<string, Enum> EnumConverter(string propertyName)
		{
			if (propertyName == nameof(TypeOfPoint))
			{
				return mPointTypeMap;
			}

			return base.EnumConverter(propertyName);
		}

		INamedPoint mNode;
		/// <summary>
		/// The node we are interested in
		/// </summary>
		[StringComboBox()]
		[Category("Model Objects")]
		[DisplayName("Node")]
		[Description("The node or vertex corresponding to the point you are interested in.")]
		public string Node
		{
			get
			{
				if(TypeOfPoint == PointType.Node && mNode != null)
				{
					return mNode.Name;
				}
				return "Custom Point";
			}
			set
			{
				// A name not in the node list is ignored and leaves both the node and the
				// coordinates unchanged. Selecting a node overwrites any typed coordinates, even
				// while TypeOfPoint is SpecifiedPoint.
				if (Node != value)
				{
					var node = mAvailableNodes.FirstOrDefault(n => n.Name == value);
					if (node != null)
					{
						mNode = node;
						mPoint.X = mNode.X;
						mPoint.Y = mNode.Y;
						mPoint.Z = mNode.Z;
					}
				}
			}
		}

		Point3D mPoint;
		/// <summary>
		/// The specified point
		/// </summary>
		[Units(ETUnit.LENGTH_LARGE_UNIT)]
		[Category("Model Objects")]
		[DisplayName("X")]
		[Description("The global X coordinate of the point.")]
		public double X
		{
			get
			{
				return mPoint.X;
			}
			set
			{
				if (mPoint.X != value)
				{
					mPoint.X = value;
				}
			}
		}

		[Units(ETUnit.LENGTH_LARGE_UNIT)]
		[Category("Model Objects")]
		[DisplayName("Y")]
		[Description("The global Y coordinate of the point.")]
		public double Y
		{
			get
			{
				return mPoint.Y;
			}
			set
			{
				if (mPoint.Y != value)
				{
					mPoint.Y = value;
				}
			}
		}

		[Units(ETUnit.LENGTH_LARGE_UNIT)]
		[Category("Model Objects")]
		[DisplayName("Z")]
		[Description("The global Z coordinate of the point.")]
		public double Z
		{
			get
			{
				return mPoint.Z;
			}
			set
			{
				if (mPoint.Z != value)
				{
					mPoint.Z = value;
				}
			}
		}

		string mCategory;
		/// <summary>
		/// The property category this shows up in
		/// </summary>
		/// <param name="propertyName">The name of the property</param>
		public override string Category(string propertyName)
		{
			// Every property of this point is placed in the owning pattern's category, so it
			// groups with the pattern's other settings.
			return mCategory;
		}

		string mPointName;
		/// <summary>
		/// The name of the point used to change popup names
		/// </summary>
		/// <param name="propertyName">The name of the property in question</param>
		public override string DisplayName(string propertyName)
		{
			// Every label the grid shows is prefixed with the point name, so the three
			// mirror-plane points and the axis point sharing one category stay distinguishable;
			// e.g. "Pt. 1:" yields "Pt. 1: X".
			switch(propertyName)
			{
				case nameof(TypeOfPoint):
					return mPointName + " Type";
				case nameof(Node):
					return mPointName + " Node/Vertex";
				case nameof(X):
					return mPointName + " X";
				case nameof(Y):
					return mPointName + " Y";
				case nameof(Z):
					return mPointName + " Z";
			}
			return base.DisplayName(propertyName);
		}

		IReadOnlyList<INamedPoint> mAvailableNodes;
	}
}
