/*
 * Draws a design connection as a thin rectangular plate at one end of its member, colored by the
 * connection's design unity value. The plate is sized from the member section outline. It is
 * placed along the member centre line from the connection's end, pointing into the member. Color
 * and size preferences are static: they are shared by every instance and rebuilt from the
 * preference colors once, then again on each preferences-changed event. The class also supplies
 * the name and group labels and the fly-over text for the connection, taking its group and type
 * from the project design.
 */
using IXRARIX.VisualAnalysis.Data;
using IXRARIX.VisualAnalysis.Data.Design;
using IXRARIX.VisualAnalysis.Data.Design.Connections;
using IXRARIX.VisualAnalysis.Data.Structure;
using IXRARIX.VisualAnalysis.Management;
using IXRARIX.UI.Controls;
using IXRARIX.UI.Graphics;
using IXRARIX.UI.Utilities;

using System.Windows.Controls;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using System;

namespace IXRARIX.VisualAnalysis.Graphics {
    /// <summary>
    /// Visual of a connection for design purposes; color as opposed to texture by default
    /// </summary>
    public class ConnectionDesignVisual : VABaseVisual3D {        
        public static Color connectionColor;

        /// <summary>
        /// Set by InitializeClass after the first instance runs UpdateStaticObjects, so later
        /// instances skip that rebuild; preference changes still rebuild through the event.
        /// </summary>
        private static bool staticObjectsSet = false;

        protected Connection mConnection;

        public static BaseVisual3D.PreferenceData connectionPreferences;        
        /// <summary>
        /// Larger of the plate's two half-extents, set in SetupModel and used by Text for line
        /// spacing; it stays 0 until a model has been built.
        /// </summary>
        protected double maxMemberDimension;

        private static void OnPreferencesChange( object sender, EventArgs args ) {
            UpdateStaticObjects();
        }

        /// <summary>
        /// Installs default preferences until UpdateStaticObjects replaces them with ones built
        /// from the connection color preference. It also subscribes the rebuild to the global
        /// preferences-changed event for the lifetime of the type.
        /// </summary>
        static ConnectionDesignVisual() {
            staticObjectsSet = false;

            connectionPreferences = new BaseVisual3D.PreferenceData(3, 
                                                                    Brushes.DimGray,
                                                                    Brushes.Blue,
                                                                    0.8);

            BaseGraphics.PreferencesChangedEvent += OnPreferencesChange;
        }

        public static void UpdateStaticObjects() {
            connectionColor = VAColors.ConnectionColorPreference.ColorValue.ToMediaColor();

            // Both brushes are the same connection color, and no final argument is passed, unlike
            // the default built in the static constructor.
            connectionPreferences = new BaseVisual3D.PreferenceData(3,
                                                                    new SolidColorBrush( connectionColor),
                                                                    new SolidColorBrush( connectionColor)
                                                                    );
        }

        public ConnectionDesignVisual( Connection c, BaseVisual3D.VisualObjectType type, GraphicObjectLayer myLayer )
            :base(c, type, myLayer) {
            mConnection = c;

            Construct();
        }

        private void Construct() {
            pictureViewTransform = new VisualTransform(
                    VisualTransform.ETTransformType.SHAPE_LINE_TRANSFORM |
                    VisualTransform.ETTransformType.SMALL_SELECTION_XY_EXPANDER |
                    VisualTransform.ETTransformType.OFFSET_TRANSFORM
                );

            // Line view and picture view share one transform object, so positioning one also
            // positions the other.
            lineViewTransform = pictureViewTransform;

            RefreshGeometry();
    
            SetMaterial( false );
        }

        private GeometryModel3D SetupModel() {
            // Half-extents are the section outline's maximum X and Y lengths divided by 1.5. For
            // example, a 12 by 9 section gives length 8 and height 6, a 16 by 12 plate, and
            // maxMemberDimension 8.
            double length = mConnection.Member.Section.DrawingGeometry.OutlinePolygon( 0 ).MaximumLengthX / 1.5;
            double height = mConnection.Member.Section.DrawingGeometry.OutlinePolygon( 0 ).MaximumLengthY / 1.5;                 

            maxMemberDimension = Math.Max( length, height );

            // Thickness is a third of the framing shift. A framing or ungrouped connection has its
            // front face at z = FramingCxnShiftFactor and its back face at two thirds of it. Any
            // other type is centred on z = 0, running from thick/2 to -thick/2.
            double thick = BaseVisual3D.FramingCxnShiftFactor / 3.0;

            CxnType? cxnType = GetConnectionType();
            double z = ( !cxnType.HasValue || ConnectionEnums.IsFraming( cxnType.Value ) ) ? BaseVisual3D.FramingCxnShiftFactor : thick / 2;

            

            Point3D node1 = new Point3D( -length, height, z );
            Point3D node2 = new Point3D( length, height, z );
            Point3D node3 = new Point3D( length, -height, z );
            Point3D node4 = new Point3D( -length, -height, z );

            Point3D tNode1 = new Point3D( -length, height, z - thick );
            Point3D tNode2 = new Point3D( length, height, z - thick );
            Point3D tNode3 = new Point3D( length, -height, z - thick );
            Point3D tNode4 = new Point3D( -length, -height, z - thick );

            MeshGeometry3D mesh1 = new MeshGeometry3D();
            // Six quads close the box: front face, back face, then the four edges joining them.
            // The point order sets each face's winding.
            BaseVisual3D.InsertSide( mesh1, node4, node3, node2, node1, true );
            BaseVisual3D.InsertSide( mesh1, tNode1, tNode2, tNode3, tNode4, true );
            BaseVisual3D.InsertSide( mesh1, node1, node2, tNode2, tNode1, true );
            BaseVisual3D.InsertSide( mesh1, node2, node3, tNode3, tNode2, true );
            BaseVisual3D.InsertSide( mesh1, node3, node4, tNode4, tNode3, true );
            BaseVisual3D.InsertSide( mesh1, node4, node1, tNode1, tNode4, true );

            // The model shares the visual's current Material and the shared line-view transform,
            // so later material or position changes apply without rebuilding the mesh.
            return new GeometryModel3D {
                Material = Material,
                Geometry = mesh1,
                Transform = lineViewTransform.Transform
            };
        }

        protected override void InitializeClass() {            
            if (!staticObjectsSet) {

                UpdateStaticObjects();

            }
            staticObjectsSet = true;
        }

        protected override BaseVisual3D.PreferenceData Preferences {
            get {
                return connectionPreferences;
            }
        }

        protected override void RefreshGeometry() {
            // Both collections are emptied first. A connection that cannot be checked is left with
            // no geometry at all.
            lineViewVisuals.Children.Clear();
            pictureViewVisuals.Children.Clear();

            if ( mConnection.CanCheck ) {
                GeometryModel3D model = SetupModel();
                lineViewVisuals.Children.Add( model );
                // The same model instance is placed in both the line and picture collections.
                pictureViewVisuals.Children.Add( model );

                base.RefreshGeometry();

                // The unity-based brush is applied after the base refresh, so it replaces the
                // normal brush the base sets up.
                ReplaceNormalBrush( ConnectionTextureBrush() );
                UpdateSnapPoints();
            }

        }

        protected override void SetTransformation( ETGraphicChangeType type = ETGraphicChangeType.Everything ) {

            // Freezes the current Transform before the base update runs.
            Transform.Freeze();

            base.SetTransformation( type );

            // Everything is handled as a Position update by calling this method again, then
            // returning. Any other change type only gets the base update.
            if ( type == ETGraphicChangeType.Everything ) {
                SetTransformation( ETGraphicChangeType.Position );
                return;
            }

            switch ( type ) {
                case ETGraphicChangeType.Position:
                    int startIndex = 0;
                    int endIndex = 1;
                    // For a connection at member end 2, the start and end centre-line points are
                    // swapped. The plate's local direction then always runs from its own end
                    // toward the member's other end.
                    if ( mConnection.MemberEnd == 2 ) {
                        startIndex = 1;
                        endIndex = 0;
                    }
                    CurrentTransform.UpdateLineLocation(
                        VABaseVisual3D.MemberCenterLineLocation( mConnection.Member, startIndex ),
                        VABaseVisual3D.MemberCenterLineLocation( mConnection.Member, endIndex ),
                        MemberVisual.SectionToMemberLocalY( mConnection.Member ),
                        true, false );
                    break;
            }



        }
    

        /// <summary>
        /// Gets the brush for this connection, interpolated from the design
        /// contour stops according to its unity value
        /// </summary>
        public Brush ConnectionTextureBrush() {
            ConnectionCheck check = mConnection.Check;
            ConnectionGroup g = GetGroup();
            if ( check != null ) {
                double unity = check.Unity;
                // A unity above 1.0 returns the failed brush, and a negative unity is clamped to
                // 0. The stop list must have a stop at or below and one at or above the clamped
                // value, or Last and First throw.
                if ( unity > 1.0 ) return DesignContourBar.FailedBrush;
                if ( unity < 0.0 ) unity = 0.0;

                GradientStop lowerStop = DesignContourBar.CurrentStops.Where( n => n.Offset <= unity ).OrderBy( n => n.Offset ).Last();
                GradientStop upperStop = DesignContourBar.CurrentStops.Where( n => n.Offset >= unity ).OrderBy( n => n.Offset ).First();

                float fraction = 0f;
                // When unity falls exactly on a stop, both picks are that stop and the fraction
                // stays 0.
                if ( lowerStop.Offset != upperStop.Offset ) {
                    fraction = (float)( ( unity - lowerStop.Offset ) / ( upperStop.Offset - lowerStop.Offset ) );
                }

                // Each channel is interpolated linearly in scRGB. For stops at offsets 0.5 and 1.0
                // and a unity of 0.75, the fraction is 0.5 and each channel lands halfway between
                // the two stop colors.
                float a = ( upperStop.Color.ScA - lowerStop.Color.ScA ) * fraction + lowerStop.Color.ScA;
                float r = ( upperStop.Color.ScR - lowerStop.Color.ScR ) * fraction + lowerStop.Color.ScR;
                float gr = ( upperStop.Color.ScG - lowerStop.Color.ScG ) * fraction + lowerStop.Color.ScG;
                float b = ( upperStop.Color.ScB - lowerStop.Color.ScB ) * fraction + lowerStop.Color.ScB;

                return new SolidColorBrush( Color.FromScRgb( a, r, gr, b ) );
            } else if ( g != null ) {
                return DesignContourBar.NoResultsBrush;
            }

            return BaseVisual3D.ungroupedBrush;
        }

        public void SetTexture( Brush brush ) {
            // Does nothing for a connection that cannot be checked. Otherwise the brush is
            // recomputed from the current check.
            if ( !mConnection.CanCheck ) return;

            ReplaceNormalBrush( ConnectionTextureBrush() );

        }


        public override List<GraphicText> Text {
            get {

                var texts = new List<GraphicText>();

                VADesignFilter f = VADesignFilter.Filter;

                ConnectionGroup g = GetGroup();
                string combinedText = "";
                string combinedExtraText = "";
                int lineCount = 1;

                // Name and group name are each added only when the design filter enables them, and
                // the group name only when the connection has a group.
                if ( f.ShowConnectionName ) {
                    addToBuffers( ref combinedText,
                                  ref combinedExtraText,
                                  256,
                                  ref lineCount,
                                  mConnection.Name );
                }

                if ( f.ShowConnectionGroupNames && g != null ) {
                    addToBuffers( ref combinedText,
                                  ref combinedExtraText,
                                  256,
                                  ref lineCount,
                                  g.Name );
                }

                if ( combinedText.Length > 0  || combinedExtraText.Length > 0) {
                    GraphicText gt = new GraphicText();
                    Member m = mConnection.Member;
                    // The label sits at the member node for this connection's end, node 2 when
                    // MemberEnd is 2 and node 1 otherwise. It is oriented along the member's local
                    // X.
                    var n = m.Node1;
                    if ( mConnection.MemberEnd == 2 ) {
                        n = m.Node2;
                    }
                    gt.Vector = m.LocalX;
                    
                    // Return a constant sized line spacing - in pixel depth 
                    // This works much better than scaling the white space in the graphic itself, since we
                    // need to do that anyway to position each line correctly 
                    if((int)DrawingQuality == (int)GraphicObjectLayer.DrawingQualityType.PICTURE_VIEW_QUALITY){
                        // In picture view, spacing follows model size, for example 1.5 × 8 = 12
                        // for the 16 by 12 plate. Otherwise it uses a fixed pixel-based spacing of
                        // twice the preference pixel size times the graphics pixel size.
                        gt.LineSpacing = maxMemberDimension * 1.5;
                    } else {
                        gt.LineSpacing = Preferences.PixelSize * IXRARIX.UI.Graphics.BaseGraphics.PixelSize * 2;
                    }

                    // Produces a two-line paragraph when both buffers have text, or a one-line
                    // paragraph from whichever buffer is not empty.
                    if (combinedText.Length > 0 && combinedExtraText.Length > 0)
                    {
                        gt.Paragraph = new string[2] { combinedText, combinedExtraText };
                        gt.Location3D = new System.Windows.Media.Media3D.Point3D( n.X, n.Y, n.Z );
                        texts.Add( gt );
                    } 
                    else if (combinedText.Length > 0)
                    {
                        gt.Paragraph = new string[1] { combinedText };
                        gt.Location3D = new System.Windows.Media.Media3D.Point3D( n.X, n.Y, n.Z );
                        texts.Add( gt );
                    } 
                    else if (combinedExtraText.Length > 0)
                    {
                        gt.Paragraph = new string[1] { combinedExtraText };
                        gt.Location3D = new System.Windows.Media.Media3D.Point3D( n.X, n.Y, n.Z );
                        texts.Add( gt );
                    }
                }

                return texts;
            }

        }
        public override void UpdateSelection() {
            base.UpdateSelection();
        }

        public override string FlyOverText {
            get {

                string text = "Connection: " + mConnection.Name;
                // The type line shows the group's connection type name, or Ungrouped when the
                // connection has no group.
                text += "\n Type: " + ( GetConnectionType() != null ? ConnectionEnums.Name( GetConnectionType().Value ) : "Ungrouped" );
                ConnectionGroup cg = GetGroup();
                if(cg != null) {
                    text += "\n Group: " + cg.Name;
                    if(mConnection.Check != null) {
                        if ( mConnection.Check != null ) {
                            text += "\n Unity Value: ";
                            // Unity is shown with two decimals; for example, 0.8347 becomes Unity
                            // = 0.83.
                            string[] vals = new[] { "Unity = " + mConnection.Check.Unity.ToString( "F2" ) }; 
                            text += string.Join( "\n", vals );
                        }
                    } else {
                        text += "Design information not yet calculated.";
                    }
                } else {
                    text += "\n Ungrouped";
                }

                return text;
            }
        }

        private ConnectionGroup GetGroup() {
            // Group lookup goes through the current project's design data on each call, so the
            // text and brush reflect group changes without storing the group.
            return VA.Controller.Project.Design.FindGroup( mConnection );
        }

        private CxnType? GetConnectionType() {
            ConnectionGroup g = GetGroup();
            if ( g == null ) return null;

            return g.ConnectionType;
        }
    }

}
