/*
 * Draws a spring together with its analysis result, so a translational spring's colour and mesh
 * show whether it is in tension or compression. UpdateResult stores the result. SetTransformation
 * moves the spring by its amplified displacement and records where it was placed and with which
 * factor. RefreshGeometry rebuilds the mesh and first re-runs the transformation if the
 * amplification factor changed. The Text and FlyOverText properties build labels from the force,
 * the displacement along the spring direction and the derived stretch or twist. The meshes and
 * brushes are shared statics, rebuilt whenever the global graphics preferences change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using System.Windows;

using IXRARIX.Core.Engineering;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.UI.Graphics;
using IXRARIX.UI.Utilities;
using IXRARIX.VisualAnalysis;
using IXRARIX.VisualAnalysis.Data;
using IXRARIX.Core.Units;
using IXRARIX.Core.Engineering.Results;
using IXRARIX.VisualAnalysis.Graphics;
using IXRARIX.VisualAnalysis.Data.Results;
using IXRARIX.VisualAnalysis.Management;
using IXRARIX.FEA;
using IXRARIX.Core.Utility;

namespace IXRARIX.VisualAnalysis.Graphics
{
    public partial class SpringResultVisual : SpringVisual
    {
        #region Private Fields

        /// <summary>
        /// Set by UpdateResult; null when the result passed in is not a SpringResult, in which case
        /// SetTransformation does nothing and Preferences falls back to the plain spring colour.
        /// </summary>
        private SpringResult mSpringResult;

        // The last displayed position and amplification factor
        private System.Windows.Media.Media3D.Point3D mPosition;
        /// <summary>
        /// Reset to 0 by UpdateResult so that RefreshGeometry sees a mismatch with the current
        /// factor and places the spring again, unless the current factor is itself 0.
        /// </summary>
        private double mLastDisplacementAmplification;

        #endregion Private Fields

        #region Public Fields
        
        //
        // Will be a different color if this spring is currently under compression or tension,
        // if the springType is translational
        // 
        public static Color springCompressionColor;
        public static Color springTensionColor;

        #endregion Public Fields

        #region Protected Fields

        /// <summary>
        /// Shared by every instance and built by UpdateStaticObjects: a longer mesh for tension and
        /// a shorter mesh for compression.
        /// </summary>
        protected static MeshGeometry3D mTensionTranslationalSpring;
        protected static MeshGeometry3D mCompressionTranslationalSpring;
        
        /// <summary>
        /// Brush sets returned by Preferences for translational springs, picked by the sign of the
        /// local force.
        /// </summary>
        protected static BaseVisual3D.PreferenceData springCompressionPreferences;
        protected static BaseVisual3D.PreferenceData springTensionPreferences;

        #endregion Protected Fields

        #region Static Constructor

        /// <summary>
        /// Handler for the global preferences event, so that sizes, colours and meshes follow the
        /// user's settings.
        /// </summary>
        private static void OnPreferencesChange(object sender, EventArgs args)
        {
            UpdateStaticObjects();
        }

        /// <summary>
        /// Leaves the tension and compression meshes null so that the first InitializeClass call
        /// builds them through UpdateStaticObjects.
        /// </summary>
        static SpringResultVisual()
        {
            springCompressionColor = VAColors.SpringCompressionColorPreference.ColorValue.ToMediaColor();
            springTensionColor = VAColors.SpringTensionColorPreference.ColorValue.ToMediaColor();
            mTensionTranslationalSpring = null;
            mCompressionTranslationalSpring = null;
            springCompressionPreferences = new BaseVisual3D.PreferenceData(2, new SolidColorBrush(springCompressionColor), new SolidColorBrush(springCompressionColor));
            springTensionPreferences = new BaseVisual3D.PreferenceData(2, new SolidColorBrush(springTensionColor), new SolidColorBrush(springTensionColor));

            BaseGraphics.PreferencesChangedEvent += OnPreferencesChange;
        }

        /// <summary>
        /// Refreshes the inherited spring statics as well as this class's own ones, so it rebuilds
        /// every mesh and brush set both classes draw with, including the plain rotational spring.
        /// </summary>
        public static void UpdateStaticObjects()
        {			            
            springPixelLength = VAGraphicSizes.SpringLength;
            springPixelLineThickness = VAGraphicSizes.SpringThickness;
            springColor = VAColors.SpringColorPreference.ColorValue.ToMediaColor();
            springCompressionColor = VAColors.SpringCompressionColorPreference.ColorValue.ToMediaColor();
            springTensionColor = VAColors.SpringTensionColorPreference.ColorValue.ToMediaColor();
            springPreferences = new BaseVisual3D.PreferenceData(2, new SolidColorBrush(springColor), new SolidColorBrush(springColor));
            springCompressionPreferences = new BaseVisual3D.PreferenceData(2, new SolidColorBrush(springCompressionColor), new SolidColorBrush(springCompressionColor));
            springTensionPreferences = new BaseVisual3D.PreferenceData(2, new SolidColorBrush(springTensionColor), new SolidColorBrush(springTensionColor));
            // Tension draws the spring at 1.2 times the preferred pixel length and compression at
            // 0.8 times, both with half the preferred line thickness.
            mTensionTranslationalSpring = BaseVisual3D.TranslationalSpring(springPixelLength * 1.2, springPixelLineThickness / 2, 0.8333333333333334);
            mCompressionTranslationalSpring = BaseVisual3D.TranslationalSpring(springPixelLength * 0.8, springPixelLineThickness / 2, 1.5384615384615383);
            mRotationalSpring = BaseVisual3D.RotationalSpring(springPixelLength, springPixelLineThickness / 2);
        }
        #endregion Static Constructor

        #region Protected Methods

        /// <summary>
        /// Builds the shared meshes only on first use; later preference changes rebuild them
        /// through OnPreferencesChange.
        /// </summary>
        protected override void InitializeClass()
        {
            if( mTensionTranslationalSpring == null )
            {
                UpdateStaticObjects();
            }
        }

        #endregion Protected Methods

        #region Protected Properties

        /// <summary>
        /// Picks the brush set from the result: a translational spring with negative local force
        /// uses the compression colours, any other force (zero included) uses the tension colours,
        /// and a rotational spring or one with no result uses the plain spring colours.
        /// </summary>
        protected override BaseVisual3D.PreferenceData Preferences
        {
            get
            {
                // Tests the inherited translational mesh, so a missing base mesh also triggers a
                // rebuild of all shared objects.
                if (mTranslationalSpring == null)
                {
                    UpdateStaticObjects();
                }

                if( mSpringResult != null)
                {
                    if (mSpring.SpringType == DOFType.Translation && mSpringResult.LocalForce < 0)
                    {
                        return springCompressionPreferences;
                    }
                     else if (mSpring.SpringType == DOFType.Translation)
                    {
                        return springTensionPreferences;
                    }
                    
                }

                return springPreferences;
            }
        }
        #endregion Protected Properties

        #region Public Properties
        public string SpringName
        {
            get { return mSpring.Name; }
        }

        #endregion Public Properties

        /// <summary>
        /// Only stores the new result. The displayed position is recomputed later, by
        /// RefreshGeometry, after the amplification marker has been cleared.
        /// </summary>
        public override void UpdateResult(Result r)
        {
            mSpringResult = r as SpringResult;
            mLastDisplacementAmplification = 0;
            dataObject = r;
        }

        /// <summary>
        /// Positions the spring at its original location shifted by the vector between its
        /// displaced and original locations, scaled by the amplification factor. With a factor of
        /// 10 and a vector of (0.01, 0, 0), the spring moves 0.1 along X.
        /// </summary>
        protected override void SetTransformation(ETGraphicChangeType type = ETGraphicChangeType.Everything)
        {
            if (mSpringResult == null)
                return;

            base.SetTransformation(type);

            // Changes other than position or everything are fully handled by the base class.
            if (type != ETGraphicChangeType.Position && type != ETGraphicChangeType.Everything)
                return;

            IPoint3D displacedLocation = mSpringResult.DisplacedLocation();
            IPoint3D springLocation = mSpringResult.Spring.Location;
            // If the displaced and original locations coincide, the spring keeps its original
            // position and no vector is built.
            if (!springLocation.IsSameLocation(displacedLocation))
            {
                IXRARIX.Core.Geometry.Vector3D displacementVector = new IXRARIX.Core.Geometry.Vector3D(displacedLocation, springLocation);
                displacementVector *= DisplacementAmplificationFactor;
                springLocation = new IXRARIX.Core.Geometry.Point3D(springLocation.X + displacementVector.X, springLocation.Y + displacementVector.Y, springLocation.Z + displacementVector.Z);
            }
            
            CurrentTransform.UpdatePosition(springLocation.X, springLocation.Y, springLocation.Z);
            if (mSpringResult.Spring.SpringType == DOFType.Translation)
            {
                // Translational and rotational meshes are modelled along different unrotated axes,
                // so each is turned from its own axis onto the spring direction.
                CurrentTransform.UpdateRotation(mUnrotatedSpringDirection, mSpringResult.Spring.Direction);
            }
            else
            {
                CurrentTransform.UpdateRotation(mUnrotatedRotationalSpringDirection, mSpringResult.Spring.Direction);
            }

            // Kept for the Text property, which anchors its labels at this displaced point.
            mPosition = new System.Windows.Media.Media3D.Point3D(springLocation.X, springLocation.Y, springLocation.Z);
            mLastDisplacementAmplification = DisplacementAmplificationFactor;
        }

        /// <summary>
        /// Rebuilds the one model that both the line view and the picture view show.
        /// </summary>
        protected override void RefreshGeometry()
        {
            // A change of the amplification factor since the last placement, or a new result,
            // forces a full re-placement before the mesh is rebuilt.
            if( !DoubleUtility.Equals( mLastDisplacementAmplification, DisplacementAmplificationFactor ) )
            {
                SetTransformation( ETGraphicChangeType.Everything);
            }

            GeometryModel3D geometryModel = new GeometryModel3D();

            switch (mSpring.SpringType)
            {
                case DOFType.Translation:
                    // Use a different spring depending on if the spring is in compression or tension,
                    // translational
                    if (mSpringResult != null && mSpringResult.LocalForce > 0)
                    {
                        geometryModel.Geometry = mTensionTranslationalSpring;
                    }
                    else
                    {
                        geometryModel.Geometry = mCompressionTranslationalSpring;
                    }
                    geometryModel.Material = this.Material;
                    break;

                case DOFType.Rotation:
                    geometryModel.Geometry = mRotationalSpring;
                    geometryModel.Material = this.Material;
                    break;
            }

            // The shared static mesh is frozen so that it can be used by every spring model.
            geometryModel.Geometry.Freeze();

            // Old children are cleared first so that repeated refreshes do not stack models.
            lineViewVisuals.Children.Clear();
            lineViewLines = geometryModel;
            lineViewVisuals.Children.Add(lineViewLines);
            // The picture view shares the same container as the line view instead of having a
            // separate copy.
            pictureViewVisuals = lineViewVisuals;

            base.RefreshGeometry();
        }

        #region Public Methods & Properties

        /// <summary>
        /// Builds at most one label: the force or moment, and the displacement along the spring,
        /// each shown only when its filter is on and its value is not near zero, with a line break
        /// between them when both appear.
        /// </summary>
        public override List<GraphicText> Text
        {
            get
            {
                var text = new List<GraphicText>();
                string displayText = "";

                if (VAResultFilter.Filter.ShowSpringReactions)
                {
                    // Only show data if the load is not approximately zero
                    if (!mSpringResult.LocalForce.IsZero())
                    {
                        double force = mSpringResult.LocalForce;

                        if (mSpring.SpringType == DOFType.Translation)
                        {
                            displayText = Unit.show(ETUnit.FORCE_UNIT, force);
                        }
                        else
                        {
                            displayText = Unit.show(ETUnit.MOMENT_UNIT, force);
                        }

                        
                    }
                }

                if (VAResultFilter.Filter.ShowSpringDisplacement)
                {
                    double displacement;
                    if (mSpring.SpringType == DOFType.Translation)
                    {
                        // Projects the global displacement onto the spring direction. A
                        // displacement of (0.1, 0, 0.2) with direction (0, 0, 1) gives 0.2.
                        displacement = mSpringResult.Displacement(GlobalDOF.DX) * mSpring.DirectionX + mSpringResult.Displacement(GlobalDOF.DY) * mSpring.DirectionY + mSpringResult.Displacement(GlobalDOF.DZ) * mSpring.DirectionZ;
                    }
                    else
                    {
                        // Rotational springs project the rotations RX, RY and RZ onto the
                        // direction instead of the translations.
                        displacement = mSpringResult.Displacement(GlobalDOF.RX) * mSpring.DirectionX + mSpringResult.Displacement(GlobalDOF.RY) * mSpring.DirectionY + mSpringResult.Displacement(GlobalDOF.RZ) * mSpring.DirectionZ;
                    }
                    if (!displacement.IsZero())
                    {
                        if (displayText.Length > 0)
                        {
                            displayText += "\n";
                        }
                        if (mSpring.SpringType == DOFType.Translation)
                        {
                            displayText += Unit.show(ETUnit.LENGTH_SMALL_UNIT, displacement);
                        }
                        else
                        {
                            displayText += Unit.show(ETUnit.ANGLE_UNIT, displacement);
                        }
                    }
                }



                if (displayText.Length > 0)
                {
                    if (mSpring.SpringType == DOFType.Translation)
                    {
                        // The last GetArrowText argument is false when the label has two lines and
                        // true when it has a single line.
                        if (displayText.Contains('\n'))
                        {
                            text.Add(GetArrowText(mSpring.Direction, mPosition, springPixelLength, null, displayText, ETUnit.FORCE_UNIT,false));
                        } else
                        {
                            text.Add(GetArrowText(mSpring.Direction, mPosition, springPixelLength, null, displayText, ETUnit.FORCE_UNIT, true));
                        }
                    }
                    else
                    {
                        // Rotational springs place their label along an arc rather than an arrow.
                        text.Add(GetArcText(mSpring.Direction, mPosition, springPixelLength, null, displayText, ETUnit.MOMENT_UNIT));

                    }
                }

                return text;
            }
        }

        /// <summary>
        /// Starts with the spring name; for mode-shape result cases only the name is returned,
        /// otherwise the force or moment and the stretch or twist follow, or "Not Used" when
        /// neither is near nonzero.
        /// </summary>
        public override string FlyOverText
        {
            get
            {
                string s = "Spring: " + mSpringResult.Spring.Name + "\n";
                
                if (VAResultFilter.Filter.VisibleResultCase.ResultCaseType == ResultCaseType.ModeShape)
                {
                    return s;
                }

                bool valueShown = false;
                // Only show data if the load is not approximately zero
                if (!mSpringResult.LocalForce.IsZero())
                {
                    double force = mSpringResult.LocalForce;

                    if (mSpring.SpringType == DOFType.Translation)
                    {
                        s += " F: " + Unit.show(ETUnit.FORCE_UNIT, force);
                    }
                    else
                    {
                        s += " M: " + Unit.show(ETUnit.MOMENT_UNIT, force);
                    }

                    valueShown = true;
                }

                double strain = 0;
                // Stretch is derived as force over stiffness. A force of 10 and a stiffness of 200
                // give 0.05. Infinitely stiff springs keep 0, so they never show a stretch line.
                if (!mSpring.InfinitelyStiff)
                {
                    strain = mSpringResult.LocalForce / mSpring.Stiffness;
                }
                if (!strain.IsZero())
                {

                    // The stretch line starts on a new line even when no force line was added.
                    s += "\n";
                    if (mSpring.SpringType == DOFType.Translation)
                    {
                        s += "Stretch: " + Unit.show(ETUnit.LENGTH_SMALL_UNIT, strain);
                    }
                    else
                    {
                        s += "Twist: " + Unit.show(ETUnit.ANGLE_UNIT, strain);
                    }
                    valueShown = true;
                }

                // valueShown records whether force or stretch text was added. If neither was added,
                // the spring is reported as not used.
                if (!valueShown)
                {
                    s += "Not Used";
                }

                return s;
            }
        }

        #endregion Public Methods & Properties

    }
}
