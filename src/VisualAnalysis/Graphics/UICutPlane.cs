/*
 * Exposes a cut plane's name, box center, size and rotation as editable properties for a property
 * grid. Each setter copies the current center, extents or angles, replaces one component and hands
 * the result to CutPlane.Move, ChangeSize or Rotate, then raises a change notification. An
 * optional box taken from the selection lets the cut be fitted to the selected objects. While that
 * mode is on, IsPropertyReadOnly locks every property except Name and CutToSelected.
 */
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Utility.Reflection;
using Units = IXRARIX.Core.Units;
using IXRARIX.Data;
using System.ComponentModel;

namespace IXRARIX.VisualAnalysis.Graphics
{
    public class UICutPlane : UIObject
    {
        /// <summary>
        /// The cut plane being edited; every getter reads its Box.
        /// </summary>
        private CutPlane mCutPlane;
        /// <summary>
        /// Box fitted to the selected objects, or null when none was given; it is only assigned to
        /// the cut plane when CutToSelected is turned on.
        /// </summary>
        private OrientedBox mBox;
        /// <summary>
        /// True while the cut uses mBox; the constructor sets it whenever a box is passed in.
        /// </summary>
        private bool mbCutUsingBox;

        public UICutPlane(CutPlane cutPlane, OrientedBox box = null)
        {
            mCutPlane = cutPlane;
            mbCutUsingBox = box != null;
            mBox = box;
        }

        [Browsable(false)]
        public IOrientedBox Box => mCutPlane.Box;

        [Category("Name")]
        [DisplayName("Name")]
        [Description("Cut Name")]
        public string Name
        {
            get
            {
                return mCutPlane.Name;
            }
            set
            {
                // Surrounding whitespace is removed, and a name that is empty after trimming is
                // ignored, so the old name stays.
                string name = value.Trim();
                if (name.Length > 0)
                {
                    mCutPlane.Name = name;
                }
            }
        }

        [Category("Location")]
        [DisplayName("X Center")]
        [Units(Units.ETUnit.LENGTH_LARGE_UNIT)]
        [Description("Center X coordinate")]
        public double xC
        {
            get
            {
                return mCutPlane.Box.Center.X;
            }
            set
            {
                // Only X changes; for a center of (1, 2, 3) and a value of 5, the plane is moved
                // to (5, 2, 3).
                Point3D pt = new(mCutPlane.Box.Center);
                pt.X = value;
                mCutPlane.Move(pt, null);

                OnPropertyChanged(nameof(xC));
            }
        }

        [Category("Location")]
        [DisplayName("Y Center")]
        [Units(Units.ETUnit.LENGTH_LARGE_UNIT)]
        [Description("Center Y coordinate")]
        public double yC
        {
            get
            {
                return mCutPlane.Box.Center.Y;
            }
            set
            {
                Point3D pt = new(mCutPlane.Box.Center);
                pt.Y = value;
                mCutPlane.Move(pt, null);

                OnPropertyChanged(nameof(yC));
            }
        }

        [Category("Location")]
        [DisplayName("Z Center")]
        [Units(Units.ETUnit.LENGTH_LARGE_UNIT)]
        [Description("Center Z coordinate")]
        public double zC
        {
            get
            {
                return mCutPlane.Box.Center.Z;
            }
            set
            {
                Point3D pt = new(mCutPlane.Box.Center);
                pt.Z = value;
                mCutPlane.Move(pt, null);

                OnPropertyChanged(nameof(zC));
            }
        }

        [Category("Size")]
        [DisplayName("X Size")]
        [Units(Units.ETUnit.LENGTH_LARGE_UNIT, Units.ETUnitRange.POSITIVE_VALUE)]
        [Description("Size in the X coordinate direction")]
        public double xS
        {
            get
            {
                return mCutPlane.Box.Width;
            }
            set
            {
                // A zero or negative size is dropped with no change and no notification, which
                // matches the POSITIVE_VALUE range in the Units attribute.
                if (value > 0.0)
                {
                    // Starts from the full extents so that Y and Z keep their current sizes.
                    Point3D pt = new(mCutPlane.Box.Extents);
                    pt.X = value;
                    mCutPlane.ChangeSize(pt);

                    OnPropertyChanged(nameof(xS));
                }
            }
        }

        [Category("Size")]
        [DisplayName("Y Size")]
        [Units(Units.ETUnit.LENGTH_LARGE_UNIT, Units.ETUnitRange.POSITIVE_VALUE)]
        [Description("Size in the Y coordinate direction")]
        public double yS
        {
            get
            {
                return mCutPlane.Box.Height;
            }
            set
            {
                if (value > 0.0)
                {
                    Point3D pt = new(mCutPlane.Box.Extents);
                    pt.Y = value;
                    mCutPlane.ChangeSize(pt);

                    OnPropertyChanged(nameof(yS));
                }
            }
        }

        [Category("Size")]
        [DisplayName("Z Size")]
        [Units(Units.ETUnit.LENGTH_LARGE_UNIT, Units.ETUnitRange.POSITIVE_VALUE)]
        [Description("Size in the Z coordinate direction")]
        public double zS
        {
            get
            {
                return mCutPlane.Box.Depth;
            }
            set
            {
                if (value > 0.0)
                {
                    Point3D pt = new(mCutPlane.Box.Extents);
                    pt.Z = value;
                    mCutPlane.ChangeSize(pt);

                    OnPropertyChanged(nameof(zS));
                }
            }
        }

        [Category("Orientation")]
        [DisplayName("X Rotation")]
        [Units(Units.ETUnit.ANGLE_UNIT)]
        [Description("Rotation of the volumne about the X axis")]
        public double xR
        {
            get
            {
                return mCutPlane.Box.OrientationAngles.X;
            }
            set
            {
                // The three angles are passed together, so changing X leaves the Y and Z rotations
                // as they were.
                IXRARIX.Core.Geometry.Point3D pt = new(mCutPlane.Box.OrientationAngles);
                pt.X = value;
                mCutPlane.Rotate(pt);

                OnPropertyChanged(nameof(xR));
            }
        }

        [Category("Orientation")]
        [DisplayName("Y Rotation")]
        [Units(Units.ETUnit.ANGLE_UNIT)]
        [Description("Rotation of the volumne about the Y axis")]
        public double yR
        {
            get
            {
                return mCutPlane.Box.OrientationAngles.Y;
            }
            set
            {
                IXRARIX.Core.Geometry.Point3D pt = new(mCutPlane.Box.OrientationAngles);
                pt.Y = value;
                mCutPlane.Rotate(pt);

                OnPropertyChanged(nameof(yR));
            }
        }

        [Category("Orientation")]
        [DisplayName("Z Rotation")]
        [Units(Units.ETUnit.ANGLE_UNIT)]
        [Description("Rotation of the volumne about the Z axis")]
        public double zR
        {
            get
            {
                return mCutPlane.Box.OrientationAngles.Z;
            }
            set
            {
                IXRARIX.Core.Geometry.Point3D pt = new(mCutPlane.Box.OrientationAngles);
                pt.Z = value;
                mCutPlane.Rotate(pt);

                OnPropertyChanged(nameof(zR));
            }
        }

        [Category("Overrides")]
        [DisplayName("Cut to Selected?")]
        [BooleanText("Yes", "No")]
        [Description("This option allows you to set the cut plane to fit the selected objects.")]
        public bool CutToSelected
        {
            get
            {
                return mbCutUsingBox;
            }
            set
            {
                // The option can only change when a selection box exists and the value really
                // differs; anything else leaves it as it is and raises no event.
                if (value != mbCutUsingBox && mBox != null)
                {
                    mbCutUsingBox = value;
                    if (value)
                    {
                        // Turning the option off only clears the flag; the cut plane keeps the
                        // selection box until it is moved, resized or rotated.
                        mCutPlane.Box = mBox;
                    }
                    OnPropertyChanged(nameof(CutToSelected));
                }
            }
        }


        public override bool Visible(string propertyName, string categoryName)
        {
            // With no selection box the option has nothing to act on, so it is hidden from the
            // grid.
            if (propertyName == nameof(CutToSelected))
            {
                // Only visible to users when it makes sense
                return mBox != null;
            }
            return base.Visible(propertyName, categoryName);
        }

        public override bool IsPropertyReadOnly(string propertyName)
        {
            // While fitted to the selection, every location, size and orientation property is
            // read-only, so the box cannot be edited away from the selection.
            if (mbCutUsingBox)
            {
                if (propertyName == nameof(Name) || propertyName == nameof(CutToSelected))
                {
                    return false;
                }
                return true;
            }
            return false;
        }
    }
}
