using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data;
using IXRARIX.Data.Management;
using IXRARIX.UI.Inspector;
using IXRARIX.VisualAnalysis.Data;
using IXRARIX.VisualAnalysis.Data.Structure;
using VA = IXRARIX.VisualAnalysis.Management.VA;
using static IXRARIX.VisualAnalysis.Management.VA;

namespace IXRARIX.VisualAnalysis.Dialogs
{
	/// <summary>Interaction logic for CreateMembersDialog.xaml</summary>
	public partial class CreateMembersDialog : Window
	{
		#region Private Member Variables

		private UINewMembersClass           mData;

		#endregion

		#region Constructor

		/// <summary>Initializes a new instance of the <see cref="CreateMembersDialog" /> class.</summary>
		/// <param name="owner">The window's owner.</param>
		public CreateMembersDialog(Window owner)
		{
			mData = new UINewMembersClass();
			// DataContext is set before InitializeComponent so bindings in the XAML resolve on
			// first load.
			DataContext = this;
			InitializeComponent();
			Owner = owner;
		}

		#endregion

		#region Event Handlers

		private void OnLoaded(object sender, RoutedEventArgs e)
		{
			if(Owner != null)
			{
				// The dialog is placed just inside the owner window. When there is no owner, the
				// manual startup location leaves it wherever WPF defaults.
				Left = Owner.Left + 32;
				Top = Owner.Top + (Owner.Height / 4);
			}
			
			// The inspector is attached on Loaded, after InitializeComponent has created
			// mInspector.
			mInspector.Inspector = new SingleInspector(mData);
		}

		private void OKClick(object sender, RoutedEventArgs e)
		{
			IPoint3D start = null;
			// Any value other than ExistingNode is treated as new coordinates.
			if(mData.StartNodeType == UINewMembersClass.ETNodeType1.ExistingNode)
			{
				start = mData.StartNode;
			}
			else
			{
				start = new Point3D(mData.xS, mData.yS, mData.zS);
			}

			if(start == null)
			{
				MessageBox.Show("Unable to create node 1.", Controller<VAProject, Change>.ProductName, MessageBoxButton.OK, MessageBoxImage.Warning);
				return;
			}

			IPoint3D end = null;
			if(mData.EndNodeType == UINewMembersClass.ETNodeType2.ExistingNode)
			{
				end = mData.EndNode;
			}
			else if(mData.EndNodeType == UINewMembersClass.ETNodeType2.NewNode)
			{
				end = new Point3D(mData.xE, mData.yE, mData.zE);
			}
			else
			{
				// Length & Angle builds the end relative to the start, so the start must already
				// be resolved above.
				Point3D p = new Point3D(mData.Length, 0, 0);

				Quaternion quaternion = new Quaternion(-mData.xAngle, -mData.yAngle, -mData.zAngle);
				Point3D pRotated = quaternion.Transform(p);

				double x = pRotated.X + start.X;
				double y = pRotated.Y + start.Y;
				double z = pRotated.Z + start.Z;

				end = new Point3D(x, y, z);
			}

			if(end == null)
			{
				MessageBox.Show("Unable to create node 2.", Controller<VAProject, Change>.ProductName, MessageBoxButton.OK, MessageBoxImage.Warning);
				return;
			}

			if(start == end)
			{
				MessageBox.Show("Both nodes lie at the same location, please try again.", Controller<VAProject, Change>.ProductName, MessageBoxButton.OK, MessageBoxImage.Warning);
				return;
			}

			// The chain only advances after a successful add. On failure, the fields keep their
			// values so the user can edit them and retry.
			if(VA.Controller.AddMember(start, end, false))
			{
				mData.MoveToNextPosition();
				// The inspector is refreshed because MoveToNextPosition changes fields directly,
				// without going through the property setters.
				mInspector.Inspector.Refresh();
			}
		}

		private void CancelClick(object sender, RoutedEventArgs e)
		{
			Close();
		}

		#endregion
	}

	/// <summary>UIObject class for defining creation parameters for a new member.</summary>
	public class UINewMembersClass : UIObject
	{
		#region Public Enumerations

		/// <summary>Possible creation methods for a node.</summary>
		public enum ETNodeType1
		{
			/// <summary>A new node.</summary>
			NewNode,

			/// <summary>An existing node.</summary>
			ExistingNode
		};

		/// <summary>Possible creation methods for a node.</summary>
		public enum ETNodeType2
		{
			/// <summary>A new node.</summary>
			NewNode,

			/// <summary>An existing node.</summary>
			ExistingNode,

			/// <summary>Length and angle.</summary>
			LengthAndAngle
		};

		#endregion

		#region Private Member Variables

		private static Dictionary<string, Enum> mStartTypeMap = new Dictionary<string, Enum>
		{
			{ "Use Existing", ETNodeType1.ExistingNode },
			{ "Create New", ETNodeType1.NewNode }
		};
		private static Dictionary<string, Enum> mStartTypeMapNoNodes = new Dictionary<string, Enum>
		{
			{ "Create New", ETNodeType1.NewNode }
		};
		private static Dictionary<string, Enum> mEndTypeMap = new Dictionary<string, Enum>
		{
			{ "Use Existing", ETNodeType2.ExistingNode },
			{ "Create New", ETNodeType2.NewNode },
			{ "Length & Angle", ETNodeType2.LengthAndAngle }
		};
		private static Dictionary<string, Enum> mEndTypeMapNoNodes = new Dictionary<string, Enum>
		{
			{ "Create New", ETNodeType2.NewNode },
			{ "Length & Angle", ETNodeType2.LengthAndAngle }
		};

		private ETNodeType1                     mNode1Type;
		private ETNodeType2                     mNode2Type;
		private Point3D                         mPoint1;
		private Point3D                         mPoint2;
		private Node                            mNode1;
		private Node                            mNode2;
		private List<Node>                      nodeList;
		private double                          mLength;
		private double                          mXAngle;
		private double                          mYAngle;
		private double                          mZAngle;

		#endregion

		#region Constructors

		/// <summary>Initializes a new instance of the <see cref="UINewMembersClass" /> class.</summary>
		public UINewMembersClass()
		{
			nodeList = new List<Node>();
			RefreshNodeList();

			mPoint1  = new Point3D(0, 0, 0);
			// The default end is 120 along X, which matches the default length of 120 with zero
			// angles.
			mPoint2  = new Point3D(120, 0, 0);

			mLength = 120.0;
			mXAngle = 0;
			mYAngle = 0;
			mZAngle = 0;

			// The first two selected nodes, if any, become the default start and end as existing
			// nodes.
			mNode1 = nodeList.FirstOrDefault(n => n.IsSelected);
			mNode2 = nodeList.FirstOrDefault(n => n.IsSelected && (n != mNode1));

			if(mNode1 != null)
			{
				mNode1Type = ETNodeType1.ExistingNode;
			}
			else
			{
				// With nothing selected, the start stays in new-coordinate mode. The first model
				// node is still held so the existing-node combo has a value if the user switches
				// modes. It is null for an empty model.
				mNode1 = nodeList.FirstOrDefault();
				mNode1Type = ETNodeType1.NewNode;
			}

			if(mNode2 != null)
			{
				mNode2Type = ETNodeType2.ExistingNode;
			}
			else
			{
				// The second model node becomes the fallback end node, or null when the model has
				// fewer than two nodes.
				mNode2 = nodeList.ElementAtOrDefault(1);
				mNode2Type = ETNodeType2.NewNode;
			}
		}

		#endregion

		#region Public Properties

		/// <summary>Gets or sets the start node's type.</summary>
		[Description("How should the starting node be created?")]
		[DisplayName("Type")]
		[Category("Start Coordinate")]
		public ETNodeType1 StartNodeType
		{
			get { return mNode1Type; }
			set { mNode1Type = value; }
		}

		/// <summary>Gets or sets the start node list.</summary>
		/// <value>The start node list.</value>
		[Category("Start Coordinate")]
		[DisplayName("Existing Node")]
		[StringComboBox]
		[Description("Existing structure node to use as the member's starting node.")]
		public string StartNodeList
		{
			get
			{
				if(mNode1 == null)
					return "";

				return mNode1.Name; 
			}

			set
			{
				// A name that is not in the list is ignored, and the previous node is kept.
				string newMember = value;
				if(nodeList.Select(n => n.Name).Contains(newMember))
				{
					mNode1 = nodeList.FirstOrDefault(n => n.Name == newMember);
				}
			}
		}

		/// <summary>Gets or sets the node to use for the definition of the start.</summary>
		/// <value>The start node.</value>
		[Browsable(false)]
		public Node StartNode
		{
			get
			{
				if (mNode1 == null)
				{
					// When no node is held, the last model node is used and remembered. The result
					// is null for an empty model, and OKClick reports that as a failure.
					mNode1 = VA.Controller.Project.Model.Nodes.LastOrDefault();
				}

				return mNode1;
			}
			set
			{
				if (mNode1 != value)
				{
					mNode1 = value;
				}
			}
		}

		/// <summary>Gets or sets the starting x pos.</summary>
		/// <value>The starting x pos.</value>
		[DisplayName("X")]
		[Units(ETUnit.LENGTH_LARGE_UNIT, ETUnitRange.ANY_VALUE)]
		[Description("The X coordinate of the starting node")]
		[Category("Start Coordinate")]
		public double xS
		{
			get { return mPoint1.X; }
			set { mPoint1.X = value; }
		}

		/// <summary>Gets or sets the starting y pos.</summary>
		/// <value>The starting y pos.</value>
		[Category("Start Coordinate")]
		[Units(ETUnit.LENGTH_LARGE_UNIT, ETUnitRange.ANY_VALUE)]
		[Description("The Y coordinate of the starting node")]
		[DisplayName("Y")]
		public double yS
		{
			get { return mPoint1.Y; }
			set { mPoint1.Y = value; }
		}

		/// <summary>Gets or sets the starting z pos.</summary>
		/// <value>The starting z pos.</value>
		[Category("Start Coordinate")]
		[DisplayName("Z")]
		[Units(ETUnit.LENGTH_LARGE_UNIT, ETUnitRange.ANY_VALUE)]
		[Description("The Z coordinate of the starting node")]
		public double zS
		{
			get { return mPoint1.Z; }
			set { mPoint1.Z = value; }
		}

		/// <summary>Gets or sets the end node's type.</summary>
		[Category("End Coordinate")]
		[Description("How should the starting node be created?")]
		[DisplayName("Type")]
		public ETNodeType2 EndNodeType
		{
			get { return mNode2Type; }
			set { mNode2Type = value; }
		}

		/// <summary>Gets or sets the end node list.</summary>
		/// <value>The end node list.</value>
		[StringComboBox]
		[DisplayName("Existing Node")]
		[Category("End Coordinate")]
		[Description("Existing structure node to use as the member's end node.")]
		public string EndNodeList
		{
			get
			{
				if(mNode2 == null)
					return "";

				return mNode2.Name; 
			}

			set
			{
				string newMember = value;
				if(nodeList.Select(n => n.Name).Contains(newMember))
				{
					mNode2 = nodeList.FirstOrDefault(n => n.Name == newMember);
				}
			}
		}

		/// <summary>Gets the node to use for the definition of the end.</summary>
		/// <value>The end node.</value>
		[Browsable(false)]
		public Node EndNode
		{
			get
			{
				if (mNode2 == null)
				{
					// When no node is held, the last model node is used and remembered. The result
					// is null for an empty model.
					mNode2 = VA.Controller.Project.Model.Nodes.LastOrDefault();
				}

				return mNode2;
			}
		}

		/// <summary>Gets or sets the ending x pos.</summary>
		/// <value>The ending x pos.</value>
		[Description("The X coordinate of the ending node")]
		[Category("End Coordinate")]
		[DisplayName("X")]
		[Units(ETUnit.LENGTH_LARGE_UNIT, ETUnitRange.ANY_VALUE)]
		public double xE
		{
			get { return mPoint2.X; }
			set { mPoint2.X = value; }
		}

		/// <summary>Gets or sets the ending y pos.</summary>
		/// <value>The ending y pos.</value>
		[Category("End Coordinate")]
		[DisplayName("Y")]
		[Description("The Y coordinate of the ending node")]
		[Units(ETUnit.LENGTH_LARGE_UNIT, ETUnitRange.ANY_VALUE)]
		public double yE
		{
			get { return mPoint2.Y; }
			set { mPoint2.Y = value; }
		}

		/// <summary>Gets or sets the ending z pos.</summary>
		/// <value>The ending z pos.</value>
		[DisplayName("Z")]
		[Description("The Z coordinate of the ending node")]
		[Units(ETUnit.LENGTH_LARGE_UNIT, ETUnitRange.ANY_VALUE)]
		[Category("End Coordinate")]
		public double zE
		{
			get { return mPoint2.Z; }
			set { mPoint2.Z = value; }
		}

		/// <summary>Gets or sets the length.</summary>
		/// <value>The length.</value>
		[DisplayName("Length")]
		[Description("The length end 2 is from the starting point.")]
		[Units(ETUnit.LENGTH_LARGE_UNIT, ETUnitRange.ANY_VALUE)]
		[Category("End Coordinate")]
		public double Length
		{
			get { return mLength; }
			set { mLength = value; }
		}

		/// <summary>Gets or sets the euler angle X of the member's axis.</summary>
		[Description("The euler angle X for the member's axis")]
		[Units(ETUnit.ANGLE_UNIT, ETUnitRange.ANY_VALUE)]
		[Category("End Coordinate")]
		[DisplayName("X Angle")]
		public double xAngle
		{
			get { return mXAngle; }
			set { mXAngle = value; }
		}

		/// <summary>Gets or sets the euler angle Y of the member's axis.</summary>
		[DisplayName("Y Angle")]
		[Description("The euler angle Y for the member's axis")]
		[Units(ETUnit.ANGLE_UNIT, ETUnitRange.ANY_VALUE)]
		[Category("End Coordinate")]
		public double yAngle
		{
			get { return mYAngle; }
			set { mYAngle = value; }
		}

		/// <summary>Gets or sets the euler angle Z of the member's axis.</summary>
		[Description("The euler angle Z for the member's axis")]
		[Units(ETUnit.ANGLE_UNIT, ETUnitRange.ANY_VALUE)]
		[Category("End Coordinate")]
		[DisplayName("Z Angle")]
		public double zAngle
		{
			get { return mZAngle; }
			set { mZAngle = value; }
		}

		#endregion

		#region Public Methods

		/// <summary>Moves the values to create the next chain member</summary>
		public void MoveToNextPosition()
		{
			// The list is reloaded first because AddMember has just added nodes, and the tolerance
			// search below has to see them.
			RefreshNodeList();
			NormalizeData();
			// The step vector is measured after normalizing, so it reflects whichever end mode was
			// used, including Length & Angle.
			double dx = mPoint2.X - mPoint1.X;
			double dy = mPoint2.Y - mPoint1.Y;
			double dz = mPoint2.Z - mPoint1.Z;

			// The new start takes over the previous end node. NormalizeData must run first so that
			// mNode2 points at the node just created, or at an existing node within 0.1 of the end
			// point.
			mNode1Type = ETNodeType1.ExistingNode;
			mNode1     = mNode2;

			mNode2Type = ETNodeType2.NewNode;

			// The next end repeats the last step from the new start. For example, start (0,0,0)
			// and end (120,0,0) give a next start at the old end node and a next end of (240,0,0).
			mPoint2.X  = mPoint2.X + dx;
			mPoint2.Y  = mPoint2.Y + dy;
			mPoint2.Z  = mPoint2.Z + dz;
		}
		
		#endregion

		#region Private methods

		/// <summary>Refreshes the node list.</summary>
		private void RefreshNodeList()
		{
			// The list is cleared before refilling so nodes are not duplicated and removed nodes
			// do not linger.
			nodeList.Clear();

			nodeList.AddRange(VA.Controller.Project.Model.Nodes);
		}

		/// <summary>Called to normalize data.</summary>
		private void NormalizeData()
		{
			// This brings the point fields and the node fields into agreement for the chosen mode.
			// In new-point modes, the node becomes whichever model node lies within 0.1 of the
			// point, or null if none does.
			switch(mNode1Type)
			{
				case ETNodeType1.NewNode:
					mNode1 = nodeList.FirstOrDefault(n => n.IsClose(mPoint1, 0.1));
					break;
				case ETNodeType1.ExistingNode:
					// ExistingNode assumes mNode1 is not null. The type map only offers Use
					// Existing when the model has nodes.
					mPoint1.X = mNode1.X;
					mPoint1.Y = mNode1.Y;
					mPoint1.Z = mNode1.Z;
					break;
				default:
					break;
			}

			switch(mNode2Type)
			{
				case ETNodeType2.NewNode:
					mNode2 = nodeList.FirstOrDefault(n => n.IsClose(mPoint2, 0.1));
					break;
				case ETNodeType2.ExistingNode:
					mPoint2.X = mNode2.X;
					mPoint2.Y = mNode2.Y;
					mPoint2.Z = mNode2.Z;
					break;
				case ETNodeType2.LengthAndAngle:
					// The derived end must be computed before the tolerance search, because the
					// search reads mPoint2.
					GetPoint2FromLengthAndAngle();
					mNode2 = nodeList.FirstOrDefault(n => n.IsClose(mPoint2, 0.1));
					break;
				default:
					break;
			}
		}

		/// <summary>Gets the point2 from length and angle.</summary>
		private void GetPoint2FromLengthAndAngle()
		{
			// The vector (Length,0,0) is rotated by the negated angles and then offset from the
			// start point. With all angles at zero, a start of (10,5,0) and a length of 120 give
			// (130,5,0). The same formula is used in OKClick, and the two must stay in step.
			Point3D p = new Point3D(mLength, 0, 0);

			Quaternion quaternion = new Quaternion(-mXAngle, -mYAngle, -mZAngle);
			Point3D pRotated = quaternion.Transform(p);

			mPoint2.X = pRotated.X + mPoint1.X;
			mPoint2.Y = pRotated.Y + mPoint1.Y;
			mPoint2.Z = pRotated.Z + mPoint1.Z;
		}

		
		/// <summary>Returns whether this instance should be visible to the user or not given a certain property.</summary>
		/// <param name="propertyName">Property being queried for visibility.</param>
		/// <param name="categoryName">Category associated with the property</param>
		/// <returns>True if visible, false otherwise</returns>
		public override bool Visible(string propertyName, string categoryName)
		{
			switch (propertyName)
			{
				case "xS":
					return StartNodeType == ETNodeType1.NewNode;
				case "yS":
					return StartNodeType == ETNodeType1.NewNode;
				case "zS":
					// Z inputs are hidden for plane structures.
					return StartNodeType == ETNodeType1.NewNode && !(VA.Controller.Project.Criteria.IsPlaneStructure);
				case "xE":
					return EndNodeType == ETNodeType2.NewNode;
				case "yE":
					return EndNodeType == ETNodeType2.NewNode;
				case "zE":
                    return EndNodeType == ETNodeType2.NewNode && !(VA.Controller.Project.Criteria.IsPlaneStructure);
                case "StartNodeList":
					// This is also shown for any start type other than NewNode.
					return StartNodeType != ETNodeType1.NewNode;
				case "EndNodeList":
					return EndNodeType == ETNodeType2.ExistingNode;
				case "Length":
					return EndNodeType == ETNodeType2.LengthAndAngle;
				case "xAngle":
					return EndNodeType == ETNodeType2.LengthAndAngle && !(VA.Controller.Project.Criteria.IsPlaneStructure);
				case "yAngle":
					return EndNodeType == ETNodeType2.LengthAndAngle && !(VA.Controller.Project.Criteria.IsPlaneStructure);
                case "zAngle":
                    return EndNodeType == ETNodeType2.LengthAndAngle;
                default:
					break;
			}

			return base.Visible(propertyName, categoryName);
		}

		/// <summary>Gets a list of valid options for data-type that is an enum or string</summary>
		/// <param name="propertyName">Property being queried for valid options</param>
		/// <returns>A list of string that represent valid options to map value to a new point</returns>
		public override IReadOnlyDictionary<string, Enum> EnumConverter(string propertyName)
		{
			if (propertyName == "StartNodeType")
			{
				// Use Existing is offered only when the model has at least one node, so the
				// existing-node choice always has something to pick.
				if (VA.Controller.Project.Model.Nodes.Any())
				{
					return mStartTypeMap;
				}
				else
				{
					return mStartTypeMapNoNodes;
				}

			}

			if (propertyName == "EndNodeType")
			{
				// Use Existing is offered only when the model has at least one node.
				if (VA.Controller.Project.Model.Nodes.Any())
				{
					return mEndTypeMap;
				}
				else
				{
					return mEndTypeMapNoNodes;
				}
			}

			// A null result marks properties that have no enum mapping.
			return null;
		}

		/// <summary>Gets a list of valid options for string-drop-down</summary>
		/// <param name="propertyName">Property being queried for valid options</param>
		/// <returns>A list of string that represent valid options to map value to a new point</returns>
		public override IReadOnlyList<string> StringDropDownOptions(string propertyName)
		{
			if (propertyName == "StartNodeList" || propertyName == "EndNodeList")
			{
				// Names come from the cached list, which is refreshed only at construction and
				// after each member is added.
				return nodeList.Select(n => n.Name).ToList();
			}

			return new List<string>();
		}

		#endregion
	}
}
