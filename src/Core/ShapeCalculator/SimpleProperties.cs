using System.Collections.Immutable;
using System.ComponentModel;
using System.Linq;
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;

namespace IXRARIX.Core.ShapeCalculator 
{
    /// <summary>
    /// Immutable snapshot of section results. Every Prop and PlasticProp key is seeded by the
    /// Builder, so the getters below only throw if a dictionary was built some other way.
    /// </summary>
    public class SimpleProperties  
    {
        /// <summary>
        /// Holds one entry per Prop value. Elastic values that were never set read as 0 rather than
        /// missing.
        /// </summary>
        private readonly ImmutableDictionary<Prop, double>           mData;
        /// <summary>
        /// Holds one entry per PlasticProp value. Null means the plastic value was not computed,
        /// which is different from a computed 0.
        /// </summary>
        private readonly ImmutableDictionary<PlasticProp, double?>   mPlastic;
        private readonly bool                                        mHadMultipleModuli;
        private readonly bool                                        mHadMultipleFy;
        private readonly ImmutableList<PartProperties>               mParts;

        /// <summary>
        /// Private so instances come only from Builder.ToImmutable, which guarantees the full key
        /// sets.
        /// </summary>
        private SimpleProperties(ImmutableDictionary<Prop, double>          data, 
                                 ImmutableDictionary<PlasticProp, double?>  plastic, 
                                 ImmutableList<PartProperties>              parts,
                                 bool multipleE, bool multipleFy)
        {
            mData = data;
            mPlastic = plastic;
            mParts = parts;
            mHadMultipleModuli = multipleE;
            mHadMultipleFy = multipleFy;
        }

      

        /// <summary>
        /// Returns a builder seeded with this instance's values. Edits to the builder never change
        /// this instance.
        /// </summary>
        public Builder ToBuilder()
        {
            return new Builder(this);
        }


        /// <summary>
        /// Overall maximum dimension in the Y direction
        /// </summary>
        [DisplayName("Depth")]
        [Description("Overall maximum dimension in the Y direction")]
	[Category("Overall")]
        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
        public double Depth
        {
            get { return mData[Prop.Depth]; }
        }

        /// <summary>
        /// Overall maximum dimension in the X direction
        /// </summary>
        [DisplayName("Width")]
        [Description("Overall maximum dimension in the X direction")]
	[Category("Overall")]
        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
        public double Width
        {
            get { return mData[Prop.Width]; }
        }

        /// <summary>
        /// Distance around the boundary of the shape
        /// </summary>
        [DisplayName("Perimeter")]
        [Description("Distance around the boundary of the shape")]
	[Category("Overall")]
        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
        public double Perimeter
        {
            get { return mData[Prop.Perimeter]; }
        }

        /// <summary>
        /// Weight per unit-length of the net section, if it were extruded out of plane.
        /// </summary>
        [DisplayName("Weight")]
        [Description("Weight per unit-length of the net section, if it were extruded out of plane.")]
        [Category("Overall")]
        [Units(ETUnit.LINEAR_FORCE_UNIT, ETUnitRange.POSITIVE_VALUE)]
        public double Weight
        {
            get { return mData[Prop.Weight]; }
        }

        /// <summary>
        /// Base modulus of elasticity. Used in calculations having transformed properties (n = E/Ebase)
        /// </summary>
        [DisplayName("E_base")]
        [Description("Base modulus of elasticity. Used in calculations having transformed properties (n = E/Ebase)")]
        [Category("Overall")]
        [Units(ETUnit.STRESS_UNIT)]
        public double EBase
        {
            get { return mData[Prop.EBase]; }
        }

        /// <summary>
        /// Base yield stress. Used in calculations having transformed properties (n = Fy/Fybase)
        /// </summary>
        [DisplayName("Fy_base")]
        [Description("Base yield stress. Used in calculations having transformed properties (Fy/Fybase)")]
        [Category("Overall")]
        [Units(ETUnit.STRESS_UNIT)]
        public double FyBase
        {
            get { return mData[Prop.FyBase]; }
        }

        /// <summary>
        /// Cross-sectional area
        /// </summary>
        [DisplayName("Area")]
        [Description("Cross-sectional area")]
        [Category("Geometric Properties")]
        [Units(ETUnit.AREA_SMALL_UNIT)]
        [Elastic]
        public double Area
        {
            get { return mData[Prop.Area]; }
        }

        /// <summary>
        /// Moment of inertia about the centroidal x-axis
        /// </summary>
        [DisplayName("Ix")]
        [Description("Moment of inertia about the centroidal x-axis")]
        [Category("Geometric Properties")]
        [Units(ETUnit.INERTIA_UNIT)]
        [Elastic]
        public double Ix
        {
            get { return mData[Prop.Ix]; }
        }

        /// <summary>
        /// Moment of inertia about the centroidal y-axis
        /// </summary>
        [DisplayName("Iy")]
        [Description("Moment of inertia about the centroidal y-axis")]
        [Category("Geometric Properties")]
        [Units(ETUnit.INERTIA_UNIT)]
        [Elastic]
        public double Iy
        {
            get { return mData[Prop.Iy]; }
        }

        /// <summary>
        /// Product of inertia about the centroidal x and y-axes
        /// </summary>
        [DisplayName("Ixy")]
        [Description("Product of inertia about the centroidal x and y-axes")]
        [Category("Geometric Properties")]
        [Units(ETUnit.INERTIA_UNIT)]
        [Elastic]
        public double Ixy
        {
            get { return mData[Prop.Ixy]; }
        }

        /// <summary>
        /// Radius of gyration about the x-axis
        /// </summary>
        [DisplayName("rx")]
        [Description("Radius of gyration about the x-axis")]
        [Category("Geometric Properties")]
        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        [Elastic]
        public double rx
        {
            get { return mData[Prop.rx]; }
        }

        /// <summary>
        /// Radius of gyration about the y-axis
        /// </summary>
        [DisplayName("ry")]
        [Description("Radius of gyration about the y-axis")]
        [Category("Geometric Properties")]
        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        [Elastic]
        public double ry
        {
            get { return mData[Prop.ry]; }
        }

        /// <summary>
        /// Elastic section modulus about the x-axis in the positive y direction
        /// </summary>
        [DisplayName("Sx+")]
        [Description("Elastic section modulus about the x-axis in the positive y direction")]
        [Category("Geometric Properties")]
        [Units(ETUnit.SECTION_MODULUS_UNIT)]
        [Elastic]
        public double SxPlus
        {
            get { return mData[Prop.SxPlus]; }
        }

        /// <summary>
        /// Elastic section modulus about the x-axis in the negative y direction
        /// </summary>
        [DisplayName("Sx-")]
        [Description("Elastic section modulus about the x-axis in the negative y direction")]
        [Category("Geometric Properties")]
        [Units(ETUnit.SECTION_MODULUS_UNIT)]
        [Elastic]
        public double SxMinus
        {
            get { return mData[Prop.SxMinus]; }
        }

        /// <summary>
        /// Elastic section modulus about the y-axis in the positive x direction
        /// </summary>
        [DisplayName("Sy+")]
        [Description("Elastic section modulus about the y-axis in the positive x direction")]
        [Category("Geometric Properties")]
        [Units(ETUnit.SECTION_MODULUS_UNIT)]
        [Elastic]
        public double SyPlus
        {
            get { return mData[Prop.SyPlus]; }
        }

        /// <summary>
        /// Elastic section modulus about the y-axis in the negative x direction
        /// </summary>
        [DisplayName("Sy-")]
        [Description("Elastic section modulus about the y-axis in the negative x direction")]
        [Category("Geometric Properties")]
        [Units(ETUnit.SECTION_MODULUS_UNIT)]
        [Elastic]
        public double SyMinus
        {
            get { return mData[Prop.SyMinus]; }
        }

        /// <summary>
        /// X coordinate of the cross-section's centroid relative to the global origin
        /// </summary>
        [DisplayName("Xc")]
        [Description("X coordinate of the cross-section's centroid relative to the global origin")]
        [Category("Geometric Properties")]
        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        [Elastic]
        public double CentroidX
        {
            get { return mData[Prop.CentroidX]; }
        }

        /// <summary>
        /// Y coordinate of the cross-section's centroid relative to the global origin
        /// </summary>
        [DisplayName("Yc")]
        [Description("Y coordinate of the cross-section's centroid relative to the global origin")]
        [Category("Geometric Properties")]
        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        [Elastic]
        public double CentroidY
        {
            get { return mData[Prop.CentroidY]; }
        }

        /// <summary>
        /// Moment of inertia about the major principal axis
        /// </summary>
        [DisplayName("I1")]
        [Description("Moment of inertia about the major principal axis")]
        [Category("Principal Properties")]
        [Units(ETUnit.INERTIA_UNIT)]
        [Elastic]
        public double I1
        {
            get { return mData[Prop.I1]; }
        }

        /// <summary>
        /// Moment of inertia about the minor principal axis
        /// </summary>
        [DisplayName("I2")]
        [Description("Moment of inertia about the minor principal axis")]
        [Category("Principal Properties")]
        [Units(ETUnit.INERTIA_UNIT)]
        [Elastic]
        public double I2
        {
            get { return mData[Prop.I2]; }
        }

        /// <summary>
        /// Orientation of the major principal axis, counterclockwise from the x-axis
        /// </summary>
        [DisplayName("α")]
        [Description("Orientation of the major principal axis, counterclockwise from the x-axis")]
        [Category("Principal Properties")]
        [Units(ETUnit.ANGLE_UNIT)]
        [Elastic]
        public double PrincipalAngle
        {
            get { return mData[Prop.PrincipalAngle]; }
        }

        /// <summary>
        /// Radius of gyration about the major principal axis
        /// </summary>
        [DisplayName("r1")]
        [Description("Radius of gyration about the major principal axis")]
        [Category("Principal Properties")]
        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        [Elastic]
        public double r1
        {
            get { return mData[Prop.r1]; }
        }

        /// <summary>
        /// Radius of gyration about the minor principal axis
        /// </summary>
        [DisplayName("r2")]
        [Description("Radius of gyration about the minor principal axis")]
        [Category("Principal Properties")]
        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        [Elastic]
        public double r2
        {
            get { return mData[Prop.r2]; }
        }

        /// <summary>
        /// Elastic section modulus about the major principal axis in the positive minor principal direction
        /// </summary>
        [DisplayName("S1+")]
        [Description("Elastic section modulus about the major principal axis in the positive minor principal direction")]
        [Category("Principal Properties")]
        [Units(ETUnit.SECTION_MODULUS_UNIT)]
        [Elastic]
        public double S1Plus
        {
            get { return mData[Prop.S1Plus]; }
        }

        /// <summary>
        /// Elastic section modulus about the major principal axis in the negative minor principal direction
        /// </summary>
        [DisplayName("S1-")]
        [Description("Elastic section modulus about the major principal axis in the negative minor principal direction")]
        [Category("Principal Properties")]
        [Units(ETUnit.SECTION_MODULUS_UNIT)]
        [Elastic]
        public double S1Minus
        {
            get { return mData[Prop.S1Minus]; }
        }

        /// <summary>
        /// Elastic section modulus about the minor principal axis in the positive major principal direction
        /// </summary>
        [DisplayName("S2+")]
        [Description("Elastic section modulus about the minor principal axis in the positive major principal direction")]
        [Category("Principal Properties")]
        [Units(ETUnit.SECTION_MODULUS_UNIT)]
        [Elastic]
        public double S2Plus
        {
            get { return mData[Prop.S2Plus]; }
        }

        /// <summary>
        /// Elastic section modulus about the minor principal axis in the negative major principal direction
        /// </summary>
        [DisplayName("S2-")]
        [Description("Elastic section modulus about the minor principal axis in the negative major principal direction")]
        [Category("Principal Properties")]
        [Units(ETUnit.SECTION_MODULUS_UNIT)]
        [Elastic]
        public double S2Minus
        {
            get { return mData[Prop.S2Minus]; }
        }

        /// <summary>
        /// Polar moment of inertia about the centroid
        /// </summary>
        [DisplayName("Ip")]
        [Description("Polar moment of inertia about the centroid")]
        [Category("Polar Properties")]
        [Units(ETUnit.INERTIA_UNIT)]
        [Elastic]
        public double Ip
        {
            get { return mData[Prop.Ip]; }
        }

        /// <summary>
        /// Polar radius of gyration
        /// </summary>
        [DisplayName("rp")]
        [Description("Polar radius of gyration")]
        [Category("Polar Properties")]
        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        [Elastic]
        public double rp
        {
            get { return mData[Prop.rp]; }
        }

        /// <summary>
        /// Plastic section modulus about the x plastic neutral axis
        /// </summary>
        [DisplayName("Zx")]
        [Description("Plastic section modulus about the x plastic neutral axis")]
        [Category("Plastic Properties")]
        [Units(ETUnit.SECTION_MODULUS_UNIT)]
        [Plastic]
        public double? Zx
        {
            // Null when no plastic analysis filled this value, so callers must handle a missing
            // result.
            get { return mPlastic[PlasticProp.Zx]; }
        }

        /// <summary>
        /// Plastic section modulus about the y plastic neutral axis
        /// </summary>
        [DisplayName("Zy")]
        [Description("Plastic section modulus about the y plastic neutral axis")]
        [Category("Plastic Properties")]
        [Units(ETUnit.SECTION_MODULUS_UNIT)]
        [Plastic]
        public double? Zy
        {
            get { return mPlastic[PlasticProp.Zy]; }
        }

        /// <summary>
        /// Location of the cross-section's Y plastic neutral axis relative to the global origin.
        /// </summary>
        [DisplayName("Xpna")]
        [Description("Location of the cross-section's Y plastic neutral axis relative to the global origin.")]
        [Category("Plastic Properties")]
        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        [Plastic]
        public double? Xpna
        {
            get { return mPlastic[PlasticProp.Xpna]; }
        }

        /// <summary>
        /// Location of the cross-section's X plastic neutral axis relative to the global origin.
        /// </summary>
        [DisplayName("Ypna")]
        [Description("Location of the cross-section's X plastic neutral axis relative to the global origin.")]
        [Category("Plastic Properties")]
        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        [Plastic]
        public double? Ypna
        {
            get { return mPlastic[PlasticProp.Ypna]; }
        }

        /// <summary>
        /// Hidden from property grids because it is a calculation flag rather than a section
        /// property. When true, the transformed values depend on EBase, with n = E/EBase.
        /// </summary>
        [Browsable(false)]
        public bool HadMultipleModuli
        {
            get { return mHadMultipleModuli; }
        }

        /// <summary>
        /// Hidden from property grids. When true, the transformed values depend on FyBase.
        /// </summary>
        [Browsable(false)]
        public bool HadMultipleFy
        {
            get { return mHadMultipleFy; }
        }

        /// <summary>
        /// Each part carries its own full SimpleProperties, so the parts form a tree of results.
        /// </summary>
        [Elastic]
        public ImmutableList<PartProperties> Parts => mParts;

        /// <summary>
        /// Matching uses the current culture, ignoring case, so the result can vary with the thread
        /// culture. Returns null when nothing matches, and the first part in insertion order when
        /// names repeat.
        /// </summary>
        public PartProperties FindPart(string name)
        {
            return Parts.FirstOrDefault(p => string.Equals(name, p.Name, System.StringComparison.CurrentCultureIgnoreCase));
        }

        /// <summary>
        /// Mutable counterpart used to fill the values before freezing them with ToImmutable.
        /// </summary>
        public class Builder
        {
            private readonly ImmutableDictionary<Prop, double>.Builder          mData;
            private readonly ImmutableDictionary<PlasticProp, double?>.Builder  mPlastic;
            private readonly ImmutableList<PartProperties>.Builder              mParts;


		    /// <summary>
		    /// Pre-adding every key lets the indexers assign by key alone. Elastic values start at
		    /// 0, plastic values start at null meaning not computed, and the parts list starts
		    /// empty.
		    /// </summary>
		    public Builder()
            {
                mData = ImmutableDictionary.CreateBuilder<Prop, double>();
                foreach (var p in Extensions.Props)
                    mData.Add(p, 0);

                mPlastic = ImmutableDictionary.CreateBuilder<PlasticProp, double?>();
                foreach (var p in Extensions.PlasticProps)
                    mPlastic.Add(p, null);

                mParts = ImmutableList.CreateBuilder<PartProperties>();

                HadMultipleModuli = false;
                HadMultipleFy = false;
            }

		    /// <summary>
		    /// Copies each collection into its own builder, so edits here never reach the source
		    /// instance.
		    /// </summary>
		    public Builder(SimpleProperties props)
		    {
                mData = props.mData.ToBuilder();
                mPlastic = props.mPlastic.ToBuilder();
                mParts = props.Parts.ToBuilder();
                HadMultipleModuli = props.HadMultipleModuli;
                HadMultipleFy = props.HadMultipleFy;
		    }

            public bool HadMultipleModuli { get; set; }
            public bool HadMultipleFy { get; set; }

            /// <summary>
            /// Throws for a Prop key that was not pre-seeded; both constructors seed every Prop
            /// value.
            /// </summary>
            public double this[Prop p]
            {
                get { return mData[p]; }
                set { mData[p] = value; }
            }

            /// <summary>
            /// Assigning null marks the value as not computed again.
            /// </summary>
            public double? this[PlasticProp p]
            {
                get { return mPlastic[p]; }
                set { mPlastic[p] = value; }
            }

            /// <summary>
            /// Parts keep their insertion order, which FindPart relies on when names repeat. No
            /// null or duplicate check is made here.
            /// </summary>
            public void AddPart(PartProperties flow)
            {
                mParts.Add(flow);
            }

            /// <summary>
            /// Each call creates a new independent snapshot, so the builder can keep being edited
            /// and frozen again.
            /// </summary>
            public SimpleProperties ToImmutable()
            {
                return new SimpleProperties(mData.ToImmutable(), mPlastic.ToImmutable(), mParts.ToImmutable(), 
                    HadMultipleModuli, HadMultipleFy);
            }
        }
    }
}
