/*
 * Builds the 3-D axis triad shown for the global system or for a local system. A BaseVisual3D
 * parent gets the local axis colors and sizes, and any other parent gets the global ones. The
 * constructor fills in defaults for the origin and the X and Y axes, then builds a
 * UnitCoordinateAxisSystem model. It places that model through a pixel-scaled line transform moved
 * to the position. UpdateStaticObjects rebuilds the model for a new pixel size, UpdateText turns
 * its labels toward the camera, and Delete clears the transform.
 */
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.VisualAnalysis.Data;
using IXRARIX.VisualAnalysis.Management;
using IXRARIX.UI.Graphics;
using IXRARIX.UI.Graphics.Objects;
using IXRARIX.UI.Utilities;

using System.Windows.Media;
using System.Windows.Media.Media3D;
using System;
using System.Linq;
using Ab3d.Cameras;

namespace IXRARIX.VisualAnalysis.Graphics {

    /// <summary>
    /// Visual representation of the global coordinate axis system 
    /// </summary>
    public class CoordinateAxisSystem : ModelVisual3D {

        /// <summary>
        /// Shared by every rebuild of the model, so position and scale changes made here carry over
        /// when UpdateStaticObjects replaces the content.
        /// </summary>
        private VisualTransform lineTransform;

        private IPoint3D position;
        private IVector3D xAxis;
        private IVector3D yAxis;
        private Color xColor;
        private Color yColor;
        private Color zColor;
        private double thickness;
        private double length;

        private UnitCoordinateAxisSystem mModel;

        private Visual3D parent;

        public void UpdateStaticObjects( double pixelSize ) {
            // Expects the line transform to be a Transform3DGroup. Only its first ScaleTransform3D
            // is swapped for a new frozen scale. If there is none, the scale is left alone, but
            // the model is still rebuilt with the new pixel size.
            Transform3DGroup transformGroup = lineTransform.Transform as Transform3DGroup;

            Transform3D lineScale = transformGroup.Children.FirstOrDefault(tr => tr is ScaleTransform3D);
            if (lineScale != null) {

                ScaleTransform3D scale = new ScaleTransform3D(pixelSize, pixelSize, pixelSize);
                scale.Freeze();

                int index = transformGroup.Children.IndexOf(lineScale);
                transformGroup.Children[index] = scale;
            }

            // This rebuild passes the same parent, offset and axis arguments the constructor passes.
            mModel = new UnitCoordinateAxisSystem(length, thickness, 
                                                  true,
                                                  xColor, yColor, zColor, 
                                                  parent, 10, 16.0, pixelSize,
                                                  0.0, xAxis, yAxis);

            // The new model reuses the existing transform, so the triad stays at the position set
            // in the constructor.
            mModel.ModelGroup.Transform = lineTransform.Transform;

            Content = mModel.ModelGroup;
        }

        public void UpdateText( TargetPositionCamera camera ) {
            mModel.UpdateText( camera );
        }

        /// <summary>
        /// Constructor creates model and sets initial visual position to the global coordinate system
        /// </summary>
        public CoordinateAxisSystem(Visual3D _parent, 
                                    IPoint3D _position = null, 
                                    IVector3D _xAxis = null, 
                                    IVector3D _yAxis = null,
                                    double _pixelSize = Double.NaN) {

            //----------------------------------
            if (_parent is BaseVisual3D) {
                xColor = VAColors.AxisXColorPreference.ColorValue.ToMediaColor();
                yColor = VAColors.AxisYColorPreference.ColorValue.ToMediaColor();
                zColor = VAColors.AxisZColorPreference.ColorValue.ToMediaColor();

                length = VAGraphicSizes.LocalAxisLength;
                // Local axes are drawn 1.5 times the local thickness preference, and global axes
                // twice the global thickness preference.
                thickness = VAGraphicSizes.LocalAxisThickness * 1.5;
            } else {
                xColor = VAColors.GlobalXColorPreference.ColorValue.ToMediaColor();
                yColor = VAColors.GlobalYColorPreference.ColorValue.ToMediaColor();
                zColor = VAColors.GlobalZColorPreference.ColorValue.ToMediaColor();

                length = VAGraphicSizes.GlobalAxisLength;
                thickness = VAGraphicSizes.GlobalAxisThickness * 2;
            }

            //----------------------------------
            if (_position == null) {
                // Defaults put the triad at the origin with X along (1, 0, 0) and Y along (0, 1,
                // 0).
                position = new IXRARIX.Core.Geometry.Point3D(0, 0, 0);
            } else {
                position = _position;
            }

            if (_xAxis == null) {
                xAxis = new IXRARIX.Core.Geometry.Vector3D(1, 0, 0);
            } else {
                xAxis = _xAxis;
            }

            if (_yAxis == null) {
                yAxis = new IXRARIX.Core.Geometry.Vector3D(0, 1, 0);
            } else {
                yAxis = _yAxis;
            }

            //----------------------------------

            lineTransform = null;
            parent = _parent;

            // A NaN pixel size, the default, is treated as 1.0.
            double pixelSize = 1.0;
            if (!Double.IsNaN(_pixelSize)) {
                pixelSize = _pixelSize;
            }

            mModel = new UnitCoordinateAxisSystem(length, thickness, 
                                                  true,
                                                  xColor, yColor, zColor, _parent, 
                                                  10, 16.0, pixelSize,
                                                  0.0, xAxis, yAxis);

            // Combines pixel scaling, line shaping and an offset. The offset carries the position,
            // and the pixel scale is the part UpdateStaticObjects replaces.
            lineTransform = new VisualTransform( 
                VisualTransform.ETTransformType.PIXEL_ALL_TRANFORM     | 
                VisualTransform.ETTransformType.SHAPE_LINE_TRANSFORM   | 
                VisualTransform.ETTransformType.OFFSET_TRANSFORM
            );
            lineTransform.UpdatePosition( position.X, position.Y, position.Z );


            mModel.ModelGroup.Transform = lineTransform.Transform;

            Content = mModel.ModelGroup;
        }
        
        public void Delete() {
            VisualTransform.ClearTransform( lineTransform );
        }

    }

}
