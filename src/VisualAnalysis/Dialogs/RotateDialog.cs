/*
 * Collects the parameters of a rotation (what to rotate, a center, an axis and an angle) through a
 * property inspector and exposes them to the caller once the dialog closes. The dialog builds its
 * Rotator only in OnLoaded, so AboutPoint, AboutAxis, Angle and OnlySelected depend on the window
 * having been loaded. Rotator seeds its defaults from the current model selection and keeps
 * separate storage for node-based and coordinate-based choices. It resolves the active choice only
 * when CenterPoint or RotationAxis is read. Its UIObject overrides decide which choices, drop-down
 * entries and rows the inspector offers, and OK closes with a true result only when IsValid
 * returns null.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data.Management;
using IXRARIX.UI.Inspector;
using IXRARIX.VisualAnalysis.Data;
using IXRARIX.VisualAnalysis.Data.Structure;
using IXRARIX.VisualAnalysis.Management;

namespace IXRARIX.VisualAnalysis.Dialogs
{
    public partial class RotateDialog : Window
    {
        /// <summary>
        /// Created in OnLoaded rather than the constructor; every public accessor below
        /// dereferences it, so they are only usable after the window has loaded.
        /// </summary>
        private Rotator mRotateData;

        public RotateDialog( Window owner )
        {
            DataContext = this;
            Owner = owner;
            InitializeComponent();
        }


        private void OnLoaded( object sender, RoutedEventArgs e )
        {
            // The Rotator constructor reads the current model selection, so the defaults reflect
            // what is selected at the moment the dialog appears.
            mRotateData = new Rotator();
            mInspector.Inspector = new SingleInspector( mRotateData );
        }


        private void OnOK( object sender, RoutedEventArgs e )
        {
            // IsValid returns null when the settings are usable, otherwise a message describing
            // the problem.
            string message = mRotateData.IsValid();

            if ( message != null )
            {
                // On a validation message the dialog stays open so the user can correct the
                // inputs; DialogResult is left unset.
                MessageBox.Show( message, Controller<VAProject, Change>.ProductName, MessageBoxButton.OK, MessageBoxImage.Warning );
            }
            else
            {
                DialogResult = true;
                Close();
            }          
        }


        private void OnCancel( object sender, RoutedEventArgs e )
        {
            // An explicit false lets the caller distinguish Cancel from OK.
            DialogResult = false;
            Close();
        }


        /// <summary>
        /// Resolves to either the chosen node or the typed coordinates depending on CenterType; see
        /// Rotator.CenterPoint.
        /// </summary>
        public IPoint3D AboutPoint
        {
            get { return mRotateData.CenterPoint; }
        }


        /// <summary>
        /// Already resolved by axis type; for two nodes this is the normalized direction from the
        /// first node to the second.
        /// </summary>
        public Vector3D AboutAxis
        {
            get { return mRotateData.RotationAxis; }
        }


        /// <summary>
        /// Held in the same internal angle units as the Rotator default, which is 90 degrees
        /// converted to radians, about 1.5708.
        /// </summary>
        public double Angle
        {
            get { return mRotateData.RotationAngle; }
        }

        /// <summary>
        /// True only for RotationMethod.SelectedItems; EntireModel yields false.
        /// </summary>
        public bool OnlySelected
        {
            get { return mRotateData.Method == Rotator.RotationMethod.SelectedItems; }
        }


    }
}


namespace IXRARIX.VisualAnalysis.Dialogs
{
    /// <summary>
    /// The rotation options shown in the inspector of the RotateDialog.
    /// </summary>
    public class Rotator : IXRARIX.Data.UIObject
    {
        #region Public Enums

        /// <summary>
        /// The method by which to define the center of rotation.
        /// </summary>
        public enum CenterOfRotation
        {
            /// <summary>
            /// The center of rotation is a node.  The X, Y, and Z coordinates of the node define the center.
            /// </summary>
            Node,

            /// <summary>
            /// The center of rotation is entered as X, Y, and Z coordinates.
            /// </summary>
            CustomPoint
        };

        /// <summary>
        /// The method by which the rotation axis is defined.
        /// </summary>
        public enum AxisType
        {
            /// <summary>
            /// The rotation axis is defined as an X, Y, and Z direction.
            /// </summary>
            SpecifiedDirection,

            /// <summary>
            /// The rotation axis is defined by the direction from one node to another.
            /// </summary>
            BetweenNodes
        };


        /// <summary>
        /// Some rudimentary options for the selection process.
        /// </summary>
        public enum RotationMethod
        {
            /// <summary>
            /// Rotate selected items.
            /// </summary>
            SelectedItems,

            /// <summary>
            /// Rotate all items.
            /// </summary>
            EntireModel,
        };

        #endregion


        #region Private Fields

        /// <summary>
        /// Whether the user wishes to rotate the selected items or the entire model.
        /// </summary>
        private RotationMethod mRotationMethod;

        /// <summary>
        /// The method by which the user wishes to position the center of rotation.
        /// </summary>
        private CenterOfRotation mCenterType;

        /// <summary>
        /// The method by which the user wishes to specify the rotational axis.
        /// </summary>
        private AxisType mAxisType;

        /// <summary>
        /// The angle by which the user wishes to rotate the model chosen.
        /// </summary>
        private double mRotationAngle;

        /// <summary>
        /// The node representing the center of rotation chosen by the user if mCenterType == CenterOfRotation.Node
        /// </summary>
        private Node mCenterNode;

        /// <summary>
        /// The global X, Y, Z coordinate point representing the center of rotation chosen by the user if mCenterType == CenterOfRotation.CustomPoint
        /// </summary>
        private Point3D mCenterPoint;

        /// <summary>
        /// A vector specifying the axis of rotation chosen by the user if mAxisType == AxisType.SpecifiedDirection
        /// </summary>
        private Vector3D mRotationAxis;

        /// <summary>
        /// The first node chosen by the user as part of the two nodes which define the axis of rotation if mAxisType == AxisType.BetweenNodes
        /// </summary>
        private Node mFirstNode;

        /// <summary>
        /// The second node chosen by the user as part of the two nodes which define the axis of rotation if mAxisType == AxisType.BetweenNodes
        /// </summary>
        private Node mSecondNode;

        #endregion


        #region Initialization

        /// <summary>
        /// Seeds every choice from the current model so the inspector opens with sensible defaults:
        /// rotate the selection if anything is selected, otherwise the whole model, and a 90 degree
        /// turn about global X.
        /// </summary>
        public Rotator()
        {
            if ( VA.Controller.Project.Model.AllSelectableObjects.Any( o => o.IsSelected ) )
                mRotationMethod = RotationMethod.SelectedItems;
            else 
                mRotationMethod = RotationMethod.EntireModel;
            mAxisType = AxisType.SpecifiedDirection;
            // Stored in radians: 90 * PI / 180 = PI / 2.
            mRotationAngle = 90d * Math.PI / 180d;

            var nodes = VA.Controller.Project.Model.Nodes;
            // A selected node becomes the default center and switches the center type to Node.
            mCenterNode = nodes.FirstOrDefault( n => n.IsSelected );
            if ( mCenterNode != null )
                mCenterType = CenterOfRotation.Node;
            else
            {
                // With nothing selected the first model node is still remembered, so switching
                // Center Type to Node later has a value ready; with an empty model it stays null.
                mCenterNode = nodes.FirstOrDefault();
                mCenterType = CenterOfRotation.CustomPoint;
            }

            // initialize center point
            mCenterPoint = new Point3D();

            // initialize axis
            mRotationAxis = new Vector3D( Vector3D.GlobalX );

            // Deferred LINQ query; Count and ElementAt each re-enumerate the node list, taking
            // nodes in model order.
            IEnumerable<Node> selection = nodes.Where( n => n.IsSelected );
            // Example: with three selected nodes the first two fill the axis nodes, but the axis
            // type stays SpecifiedDirection because the count is not exactly two.
            if ( selection.Count() >= 2 )
            {
                mFirstNode = selection.ElementAt( 0 );
                mSecondNode = selection.ElementAt( 1 );

                if ( selection.Count() == 2 )  // prefer nodes when only exactly 2 nodes are selected
                    mAxisType = AxisType.BetweenNodes;
            }
            else if ( nodes.Count() >= 2 )
            {
                // Without two selected nodes, the first two model nodes serve as fallbacks so
                // BetweenNodes has distinct defaults; with fewer than two nodes both stay null.
                mFirstNode = nodes.FirstOrDefault();
                mSecondNode = nodes.ElementAt( 1 );
            }
        }


        #endregion

        #region Input Properties

        #region Interface Properties

        #region Rotate Model

        /// <summary>
        /// Setters in this class compare before assigning and only store the value; no change
        /// notification is raised here.
        /// </summary>
        [Category( "Rotate Model" )]
        [DisplayName( "Rotation Method" )]
        [Description( "Choose whether to rotate only the selected items or the entire model." )]
        public RotationMethod Method
        {
            get
            {
                return mRotationMethod;
            }
            set
            {
                if ( mRotationMethod != value )
                {
                    mRotationMethod = value;
                }
            }
        }


        /// <summary>
        /// The inspector converts this value through the angle unit; the stored value is what Angle
        /// returns to the dialog's caller.
        /// </summary>
        [Category( "Rotate Model" )]
        [DisplayName( "Rotation Angle" )]
        [Units( ETUnit.ANGLE_UNIT )]
        [Description( "The angle through which to rotate the specified objects (+Angle = CCW)." )]
        public double RotationAngle
        {
            get
            {
                return mRotationAngle;
            }
            set
            {
                if ( mRotationAngle != value )
                {
                    mRotationAngle = value;
                }
            }
        }


        #endregion


        #region Center Of Rotation
        [Category( "Center of Rotation" )]
        [DisplayName( "Center Type" )]
        [Description( "Choose whether to center the rotation about a node or about a custom point." )]
        public CenterOfRotation CenterType
        {
            get
            {
                return mCenterType;
            }
            set
            {
                if ( mCenterType != value )
                {
                    mCenterType = value;
                }
            }
        }


        /// <summary>
        /// Hidden from the inspector; it is the resolved center the dialog hands to the caller.
        /// </summary>
        [Browsable( false )]
        public IPoint3D CenterPoint
        {
            get
            {
                switch ( CenterType )
                {
                    case CenterOfRotation.Node:
                        // The node itself is returned, so its coordinates are read at the time the
                        // caller uses the point.
                        return mCenterNode;

                    case CenterOfRotation.CustomPoint:
                        return mCenterPoint;
                }
                // Reached only for an enum value outside the two handled cases.
                return null;
            }
        }

        /// <summary>
        /// Edited through a drop-down of node names supplied by StringDropDownOptions.
        /// </summary>
        [StringComboBox]
        [Category( "Center of Rotation" )]
        [DisplayName( "Center Node" )]
        [Description( "The node representing the center of rotation." )]
        public string CenterNode
        {
            get
            {
                if ( mCenterNode != null )
                {
                    return mCenterNode.Name;
                }
                
                // Empty string stands in for no node, which happens only when the model has no
                // nodes.
                return "";
            }
            set
            {
                if ( CenterNode != value )
                {
                    // Looks the node up by name, taking the first match; a name that matches no
                    // node leaves the current center unchanged.
                    Node node = VA.Controller.Project.Model.Nodes.FirstOrDefault( n => n.Name == value );
                    if ( node != null )
                    {
                        mCenterNode = node;
                    }
                }
            }
        }


        /// <summary>
        /// Coordinate edits are kept even while Center Type is Node; they only take effect when
        /// CustomPoint is chosen.
        /// </summary>
        [Category( "Center of Rotation" )]
        [DisplayName( "X" )]
        [Description( "The global X coordinate of the center of rotation." )]
        [Units( ETUnit.LENGTH_LARGE_UNIT )]
        public double XCoordinate
        {
            get
            {
                // Reads straight from mCenterPoint, which the constructor initializes with the
                // parameterless Point3D constructor.
                return mCenterPoint.X;
            }
            set
            {
                if ( mCenterPoint.X != value )
                {
                    mCenterPoint.X = value;
                }
            }
        }


        [Category( "Center of Rotation" )]
        [DisplayName( "Y" )]
        [Description( "The global Y coordinate of the center of rotation." )]
        [Units( ETUnit.LENGTH_LARGE_UNIT )]
        public double YCoordinate
        {
            get
            {
                return mCenterPoint.Y;
            }
            set
            {
                if ( mCenterPoint.Y != value )
                {
                    mCenterPoint.Y = value;
                }
            }
        }


        [Category( "Center of Rotation" )]
        [DisplayName( "Z" )]
        [Description( "The global Z coordinate of the center of rotation." )]
        [Units( ETUnit.LENGTH_LARGE_UNIT )]
        public double ZCoordinate
        {
            get
            {
                return mCenterPoint.Z;
            }
            set
            {
                if ( mCenterPoint.Z != value )
                {
                    mCenterPoint.Z = value;
                }
            }
        }


        #endregion


        #region Axis Of Rotation


        /// <summary>
        /// Only changes which axis source is used; both the direction vector and the node pair keep
        /// their values across switches.
        /// </summary>
        [Category( "Rotation Axis" )]
        [DisplayName( "Axis Type" )]
        [Description( "Choose whether to manually specify the direction of the axis or to define the direction between two nodes." )]
        public AxisType TypeOfAxis
        {
            get
            {
                return mAxisType;
            }
            set
            {
                if ( mAxisType != value )
                {
                    mAxisType = value;
                }
            }
        }

        
        [Browsable( false )]
        public Vector3D RotationAxis
        {
            get
            {
                // For BetweenNodes the axis is the normalized vector from first to second node;
                // for example, nodes at (0,0,0) and (0,3,4) give (0,3,4), length 5, normalized to
                // (0,0.6,0.8).
                switch ( TypeOfAxis )
                {
                    case AxisType.SpecifiedDirection:
                        return mRotationAxis;
                    case AxisType.BetweenNodes:
                        // If either node is missing or both are the same node, this falls through
                        // to the global X default below.
                        if ( mSecondNode != null && mFirstNode != null && mSecondNode != mFirstNode )
                        {
                            Vector3D vector = new Vector3D( mSecondNode.X - mFirstNode.X,
                                                            mSecondNode.Y - mFirstNode.Y,
                                                            mSecondNode.Z - mFirstNode.Z );
                            vector.Normalize();
                            return vector;
                        }
                        break;
                }

                return new Vector3D( 1, 0, 0 );
            }
            set
            {
                // Writes only the stored direction vector, which is used when the axis type is
                // SpecifiedDirection.
                if ( mRotationAxis != value )
                {
                    mRotationAxis = value;
                }
            }
        }

        [StringComboBox]
        [Category( "Rotation Axis" )]
        [DisplayName( "Axis" )]
        [Description( "Select a global axis to rotate about or specify a custom direction." )]
        public string SelectedDirection
        {
            get
            {
                // Classifies the stored vector and shows its label; both signs share a label, so
                // (-1,0,0) displays as X-Axis, and anything not axis-aligned shows as User
                // Defined.
                return mAxisConverter[mRotationAxis.Direction()];
            }
            set
            {
                // Comparing labels first means picking X-Axis while the axis is (-1,0,0) does
                // nothing, preserving the negative direction.
                if ( SelectedDirection != value )
                {
                    // The value is expected to be one of the mAxisMap keys offered by
                    // StringDropDownOptions; User Defined moves the axis to a diagonal built from
                    // (0.5,0.5,0) so it no longer matches a global axis.
                    if ( mAxisMap[value] == VectorDirection.Skewed )
                        mRotationAxis.MoveTo( new Vector3D( 0.5, 0.5, 0, true ) );
                    else
                        mRotationAxis.MoveTo( mAxisMap[value] );
                }
            }
        }


        /// <summary>
        /// The component rows are read-only while an axis label is selected (see
        /// IsPropertyReadOnly), so they can only be edited after choosing User Defined.
        /// </summary>
        [Category( "Rotation Axis" )]
        [DisplayName( "X Component" )]
        [Description( "The global X component of the direction vector of the axis of rotation." )]
        [Units( ETUnit.UNITLESS_UNIT )]
        public double DirectionX
        {
            get
            {
                return mRotationAxis.X;
            }
            set
            {
                if ( DirectionX != value )
                {
                    // Edits a single component in place; for example, setting X to 0 on a vector
                    // (0.5,0.5,0) leaves (0,0.5,0), which can then classify as a global axis.
                    mRotationAxis.X = value;
                }
            }
        }


        [Category( "Rotation Axis" )]
        [DisplayName( "Y Component" )]
        [Description( "The global Y component of the direction vector of the axis of rotation." )]
        [Units( ETUnit.UNITLESS_UNIT )]
        public double DirectionY
        {
            get
            {
                return mRotationAxis.Y;
            }
            set
            {
                if ( DirectionY != value )
                {
                    mRotationAxis.Y = value;
                }
            }
        }


        [Category( "Rotation Axis" )]
        [DisplayName( "Z Component" )]
        [Description( "The global Z component of the direction vector of the axis of rotation." )]
        [Units( ETUnit.UNITLESS_UNIT )]
        public double DirectionZ
        {
            get
            {
                return mRotationAxis.Z;
            }
            set
            {
                if ( DirectionZ != value )
                {
                    mRotationAxis.Z = value;
                }
            }
        }


        /// <summary>
        /// Populated from all node names; together with SecondNode it supplies the axis direction
        /// when the axis type is BetweenNodes.
        /// </summary>
        [StringComboBox]
        [Category( "Rotation Axis" )]
        [DisplayName( "First Node" )]
        [Description( "The first node defining the rotational axis." )]
        public string FirstNode
        {
            get
            {
                if ( mFirstNode != null )
                {
                    return mFirstNode.Name;
                }
                return "";
            }
            set
            {
                if ( FirstNode != value )
                {
                    // First node with a matching name wins; an unknown name is ignored.
                    Node node = VA.Controller.Project.Model.Nodes.FirstOrDefault( n => n.Name == value );
                    if ( node != null )
                    {
                        // Choosing the node already held as the second node is silently rejected,
                        // so the setters alone cannot make the pair identical.
                        if ( node != mSecondNode )
                            mFirstNode = node;
                    }
                }
            }
        }

        [StringComboBox]
        [Category( "Rotation Axis" )]
        [DisplayName( "Second Node" )]
        [Description( "The second node defining the rotational axis." )]
        public string SecondNode
        {
            get
            {

                if ( mSecondNode != null )
                {
                    return mSecondNode.Name;
                }
                return "";
            }
            set
            {
                if ( SecondNode != value )
                {
                    Node node = VA.Controller.Project.Model.Nodes.FirstOrDefault( n => n.Name == value );
                    if ( node != null )
                    {
                        // Mirrors FirstNode: the node already held as the first node cannot also
                        // become the second.
                        if ( node != mFirstNode )
                            mSecondNode = node;
                    }
                }
            }
        }
        #endregion


        #endregion

        #endregion


        /// <summary>
        /// Returns null when the settings are usable; for BetweenNodes, two null nodes also compare
        /// equal here and produce the message.
        /// </summary>
        public string IsValid()
        {
            if ( mAxisType == AxisType.BetweenNodes && mFirstNode == mSecondNode )
                return "First and second nodes defining the axis cannot be the same.";

            return null;
        }

        #region UIObject

        /// <summary>
        /// Supplies the label-to-value choices for each enum property, evaluated against the model
        /// on every call, so options are reduced when nothing is selected, the model has no nodes,
        /// or it has fewer than two nodes.
        /// </summary>
        public override IReadOnlyDictionary<string, System.Enum> EnumConverter( string propertyName )
        {
            #region Rotate Model

            if ( propertyName == "Method" )
            {
                if ( VA.Controller.Project.Model.AllSelectableObjects.Any( o => o.IsSelected ) )
                    return mMethodMap;
                else
                    return mMethodMapWithoutSelection;
            }

            #endregion


            #region Center of Rotation

            if ( propertyName == "CenterType" )
            {
                if ( VA.Controller.Project.Model.Nodes.Any() )
                    return mCenterTypeMap;
                else
                    return mCenterTypeMapWithoutNodes;
            }

            #endregion


            #region Axis of Rotation

            if ( propertyName == "TypeOfAxis" )
            {
                // Two nodes are the minimum for a node-defined direction, so BetweenNodes is
                // offered only then.
                if ( VA.Controller.Project.Model.Nodes.Count() >= 2 )
                    return mAxisTypeMap;
                else
                    return mAxisTypeMapWithoutNodes;
            }

            #endregion
            // Properties not handled here defer to the UIObject base.
            return base.EnumConverter( propertyName );
        }


        /// <summary>
        /// Drop-down entries for the string combo properties: the four axis labels, or every node
        /// name in model order.
        /// </summary>
        public override IReadOnlyList<string> StringDropDownOptions( string propertyName )
        {

            if ( propertyName == "SelectedDirection" )
            {
                // Only positive directions are listed, so a negative axis can only be reached by
                // editing components under User Defined.
                return mAxisMap.Keys.ToList();
            }

            if ( propertyName == "FirstNode" || propertyName == "SecondNode" || propertyName == "CenterNode" )
            {
                return VA.Controller.Project.Model.Nodes.Select( n => n.Name ).ToList();
            }
            
            return base.StringDropDownOptions( propertyName );
        }



        /// <summary>
        /// Shows only the inputs relevant to the current center and axis modes; hidden inputs keep
        /// their values.
        /// </summary>
        public override bool Visible( string propertyName, string categoryName )
        {
            if ( propertyName == "CenterNode" )
            {
                return mCenterType == CenterOfRotation.Node;
            }

            if ( propertyName == "XCoordinate" || propertyName == "YCoordinate" || propertyName == "ZCoordinate" )
            {
                return mCenterType == CenterOfRotation.CustomPoint;
            }

            if ( propertyName == "SelectedDirection" )
            {
                return mAxisType == AxisType.SpecifiedDirection;
            }

            if ( propertyName == "DirectionX" || propertyName == "DirectionY" || propertyName == "DirectionZ" )
            {
                return mAxisType == AxisType.SpecifiedDirection;
            }

            if ( propertyName == "FirstNode" || propertyName == "SecondNode" )
            {
                return mAxisType == AxisType.BetweenNodes;
            }
            

            
            return base.Visible( propertyName, categoryName );
        }




        /// <summary>
        /// Direction components stay read-only while an axis label is shown, so they become
        /// editable only after choosing User Defined.
        /// </summary>
        public override bool IsPropertyReadOnly( string propertyName )
        {

            if ( propertyName == "DirectionX" || propertyName == "DirectionY" || propertyName == "DirectionZ" )
            {
                // The six entries collapse to three labels (X-Axis, Y-Axis, Z-Axis), since each
                // sign maps to the same text.
                if ( SelectedDirection == mAxisConverter[VectorDirection.PlusX] || SelectedDirection == mAxisConverter[VectorDirection.MinusX] ||
                     SelectedDirection == mAxisConverter[VectorDirection.PlusY] || SelectedDirection == mAxisConverter[VectorDirection.MinusY] || 
                     SelectedDirection == mAxisConverter[VectorDirection.PlusZ] || SelectedDirection == mAxisConverter[VectorDirection.MinusZ] )
                {
                    return true;
                }
            } 


            // Every other property defers to the base implementation.
            return base.IsPropertyReadOnly( propertyName ); 
        }
        #endregion


        #region Private Static Fields

        /// <summary>
        /// Maps a classified direction to its display label; opposite directions deliberately share
        /// one label, and any direction that is not axis-aligned maps to User Defined.
        /// </summary>
        private static Dictionary<VectorDirection, string> mAxisConverter = new Dictionary<VectorDirection, string> {
            { VectorDirection.PlusX,    "X-Axis" },
            { VectorDirection.MinusX,   "X-Axis" },
            { VectorDirection.PlusY,    "Y-Axis" },
            { VectorDirection.MinusY,   "Y-Axis" },
            { VectorDirection.PlusZ,    "Z-Axis" },
            { VectorDirection.MinusZ,   "Z-Axis" },
            { VectorDirection.Skewed,   "User Defined" },
            };

        /// <summary>
        /// Maps strings to the directions of mRotationAxis
        /// </summary>
        private static Dictionary<string, VectorDirection> mAxisMap = new Dictionary<string, VectorDirection> {            
            { "X-Axis",             VectorDirection.PlusX },
            { "Y-Axis",             VectorDirection.PlusY },
            { "Z-Axis",             VectorDirection.PlusZ },            
            { "User Defined",       VectorDirection.Skewed },
        };

        /// <summary>
        /// Maps strings to object values for mRotationMethod
        /// </summary>
        private static Dictionary<string, Enum> mMethodMap = new Dictionary<string, Enum> {
            { "Rotate selected items",   RotationMethod.SelectedItems },
            { "Rotate entire model",     RotationMethod.EntireModel },
        };

        /// <summary>
        /// Offered instead of mMethodMap when nothing in the model is selected, leaving only the
        /// whole-model option.
        /// </summary>
        private static Dictionary<string, Enum> mMethodMapWithoutSelection = new Dictionary<string, Enum> {
            { "Rotate entire model",     RotationMethod.EntireModel },
        };

        /// <summary>
        /// Maps strings to object values for mCenterType
        /// </summary>
        private static Dictionary<string, Enum> mCenterTypeMap = new Dictionary<string, Enum> {            
            { "Node",          CenterOfRotation.Node },
            { "Custom point",  CenterOfRotation.CustomPoint },
        };

        /// <summary>
        /// Used when the model has no nodes, leaving only a typed center point.
        /// </summary>
        private static Dictionary<string, Enum> mCenterTypeMapWithoutNodes = new Dictionary<string, Enum> {
            { "Custom point",  CenterOfRotation.CustomPoint },
        };


        /// <summary>
        /// Maps strings to object values for mAxisType
        /// </summary>
        private static Dictionary<string, Enum> mAxisTypeMap = new Dictionary<string, Enum> {            
            { "Specify direction",   AxisType.SpecifiedDirection },
            { "Nodes define direction",   AxisType.BetweenNodes },
        };

        /// <summary>
        /// Used when the model has fewer than two nodes, since an axis between nodes needs two
        /// distinct nodes.
        /// </summary>
        private static Dictionary<string, Enum> mAxisTypeMapWithoutNodes = new Dictionary<string, Enum> {
            { "Specify direction",   AxisType.SpecifiedDirection },
        };
        #endregion
    }
}
