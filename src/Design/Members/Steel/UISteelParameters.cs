/*
 * Presents a member's steel design settings as property-grid rows. Each property reads its value
 * from mOriginal. When the value really changes, the setter stages an edited builder in mTemplate.
 * Slab, deck, stud, torsion and bracing values are stored in nested parameter objects, so setters
 * write them back through those objects' With... methods instead of setting fields. The Category,
 * Visible, EnumConverter, CategoryStartsExpanded and GetOrderedCategories overrides tell the grid
 * how to group, show, label and order the rows. Most of their answers depend on IsCompositeBeam
 * and on the selected code specification.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.Immutable;
using IXRARIX.Data;
using IXRARIX.Data.Manufacturers;
using IXRARIX.Data.Shapes.Database;
using static IXRARIX.Data.UIObject;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Core.Units;
using IXRARIX.Design.Members.Model;

using static IXRARIX.Data.Manufacturers.SteelDecks;

namespace IXRARIX.Design.Members.Steel
{
	[DisplayName("Steel Design")]
	public class UISteelParameters : UIDesignParameters<SteelParameters.Builder>
	{
		/// <summary>
		/// Builds a new builder from mOriginal, which throws away any edit staged earlier. Every
		/// setter calls this only after it has detected a change, and then writes a single field
		/// into the new builder.
		/// </summary>
		protected override void UpdateTemplate() => mTemplate = new SteelParameters.Builder( mOriginal );

		/// <summary>
		/// The Lazy wrapper delays building each map until EnumConverter first reads its Value.
		/// Each map is made from a list of enum values and a function that gives the text for each
		/// value.
		/// </summary>
		static readonly System.Lazy<IReadOnlyDictionary<string, System.Enum>> mCodeTypeMap = MakeLazyMap<SteelCodes.Specification>( SteelCodes.Specifications, s => SteelCodes.Name(s) );
		static readonly System.Lazy<IReadOnlyDictionary<string, System.Enum>> mConcreteWeightMap = MakeLazyMap<ConcreteWeight>(SteelParameterEnums.ConcreteWeights, cw => SteelParameterEnums.Name(cw));
		static readonly System.Lazy<IReadOnlyDictionary<string, System.Enum>> mDeckTypeMap = MakeLazyMap<MetalDeck>(SteelParameterEnums.MetalDecks, md => SteelParameterEnums.Name(md));
		static readonly System.Lazy<IReadOnlyDictionary<string, System.Enum>> mBoundaryConditionMap = MakeLazyMap<TorsionBC>(SteelParameterEnums.TorsionBCs, tbc => SteelParameterEnums.Name(tbc));
		static readonly System.Lazy<IReadOnlyDictionary<string, System.Enum>> mSeismicCompactMap = MakeLazyMap<SeismicCompact2005>(SteelParameterEnums.SeismicCompact2005Types, sc => SteelParameterEnums.Name(sc));
		/// <summary>
		/// Despite its name, this map serves the SeismicCompact2010 property and holds
		/// SeismicDuctility2010 values, not SeismicCompact2005 values.
		/// </summary>
		static readonly System.Lazy<IReadOnlyDictionary<string, System.Enum>> mSeismicCompact2010Map = MakeLazyMap<SeismicDuctility2010>(SteelParameterEnums.SeismicDuctilityTypes, sd => SteelParameterEnums.Name(sd));
		static readonly System.Lazy<IReadOnlyDictionary<string, System.Enum>> mCompositeConstructionMap = MakeLazyMap<CompositeConstructionType>(SteelParameterEnums.CompositeConstructionTypes, i => SteelParameterEnums.Name(i));

		/// <summary>
		/// GetOrderedCategories returns this order. The names must match what Category returns, so
		/// "Steel" and "Composite Beam" appear here in place of "Change This", and "Bracing
		/// (Pre-composite)" appears beside "Bracing".
		/// </summary>
		static readonly ImmutableList<string> mCategoryOrder = ImmutableList<string>.Empty
			.Add( "Steel" )
			.Add( "Composite Beam" )
			.Add( "Bracing" )
			.Add( "Bracing (Pre-composite)" )
			.Add( "Torsional Bracing" )
			.Add( "Deflections - Strong (dy)" )
			.Add( "Deflections - Weak (dz)" )
			.Add( "Concrete Slab" )
			.Add( "Deck and Anchors" )
			.Add( "Axial" )
			.Add( "Size Constraints" )
			.Add( "Overrides" );

		/// <summary>
		/// Getters for composite values read through this property, so they still return the
		/// Default values when the member is not composite and CompositeBeamParameters is null.
		/// </summary>
		CompositeBeamParameters CompositeParams => mOriginal.CompositeBeamParameters ?? CompositeBeamParameters.Default;

		public UISteelParameters( SteelParameters.Builder parameters, IEnumerable<double> LLReductions ) : base( parameters, LLReductions )
		{}

		/// <summary>
		/// Copies a database deck's rib height, rib width, rib spacing and weight into a single
		/// staged edit. The DeckType setting is left unchanged.
		/// </summary>
		public void SetDeckProperties( SteelDeck deck )
		{
			UpdateTemplate();
			// Each With... call returns a parameters object that the next call builds on. The four
			// deck values are therefore layered onto mOriginal's composite parameters, and the
			// result replaces the staged composite parameters in one assignment.
			mTemplate.CompositeBeamParameters = mOriginal.CompositeBeamParameters.WithDeckRibHeight( deck.RibHeight ).WithDeckRibWidth( deck.RibWidth )
			                                                                     .WithDeckRibSpacing( deck.RibSpacing ).WithDeckWeight( deck.Weight );
		}

		/// <summary>
		/// Replaces only the stud definition. The StudText and StudSpacingText rows show the stud
		/// values from mOriginal, not from the staged builder.
		/// </summary>
		public void SetStudParameters( StudParameters studs )
		{
			UpdateTemplate();
			mTemplate.CompositeBeamParameters = mOriginal.CompositeBeamParameters.WithStuds( studs );
		}
		
		[Category( "Change This" ), DisplayName( "Specification" )]
		[Description( "The specification used for code checks and design." )]
		public SteelCodes.Specification CodeType
		{
			// Getters read mOriginal, not mTemplate, so each setter's change test compares against
			// the original value.
			get => mOriginal.CodeType;
			set
			{
				// Clearing the template first means an unchanged value leaves no staged edit at
				// all. A changed value starts again from mOriginal, so at most one property edit
				// is staged at a time. Every setter below follows this same pattern.
				mTemplate = null;
				if( CodeType != value )
				{
					UpdateTemplate();
					mTemplate.CodeType = value;
				}
			}
		}
		
		[DisplayName( "Composite Beam?" ), Category( "Change This" )]
		[BooleanText( "Yes", "No" )]
		[Description( "Is the member intended to be a composite beam?" )]
		public bool IsCompositeBeam
		{
			// A member counts as composite exactly when its CompositeBeamParameters object exists.
			get => mOriginal.CompositeBeamParameters != null;
			set
			{
				mTemplate = null;
				if( IsCompositeBeam != value )
				{
					UpdateTemplate();
					// Turning composite on stores GetPrefered()'s parameters. Turning it off
					// stores null, and Visible then hides the Concrete Slab and Deck and Anchors
					// rows and the stud rows.
					mTemplate.CompositeBeamParameters = value ? CompositeBeamParameters.GetPrefered() : null;
				}
			}
		}

		[DisplayName( "Seismic Compactness" ), Category( "Change This" )]
		[Description( "Specify whether sections should be checked for seismic compactness per the AISC\r\n"
		            + "Seismic Provisions (341). Special Moment Frame and Buckling-Restrained Braced \r\n"
		            + "Frame systems have special compactness criteria." )]
		public SeismicCompact2005 SeismicCompact
		{
			// Maps to the SeismicCompact2005 field. Visible shows this row only for 2005
			// specifications.
			get => mOriginal.SeismicCompact2005;
			set
			{
				mTemplate = null;
				if( SeismicCompact != value )
				{
					UpdateTemplate();
					mTemplate.SeismicCompact2005 = value;
				}
			}
		}

		[DisplayName( "Seismic Compactness" ), Category( "Change This" )]
		[Description( "Specify whether sections should be checked for seismic compactness per the AISC\r\n"
		            + "Seismic Provisions (341)." )]
		public SeismicDuctility2010 SeismicCompact2010
		{
			// Reads SeismicDuctileType. Visible shows this row for the 2010, 2016 and 2022
			// specifications.
			get => mOriginal.SeismicDuctileType;
			set
			{
				mTemplate = null;
				if( SeismicCompact2010 != value )
				{
					UpdateTemplate();
					mTemplate.SeismicDuctileType = value;
				}
			}
		}

		[DisplayName( "  Material Ry" ), Category( "Change This" )]
		[Description( "Ratio of the expected yield stress to the specified minimum yield stress, Fy" )]
		[Units( ETUnit.UNITLESS_UNIT, ETUnitRange.SPECIFIED_RANGE, 1, 2 )]
		public double MaterialRy
		{
			get => mOriginal.MaterialRy;
			set
			{
				mTemplate = null;
				// Floating-point settings are compared with DoubleUtility.Equals instead of ==, so
				// a value that DoubleUtility.Equals treats as equal stages no edit.
				if( !DoubleUtility.Equals( MaterialRy, value ) )
				{
					UpdateTemplate();
					mTemplate.MaterialRy = value;
				}
			}
		}

		[DisplayName( "Check Constrained Axis FTB?" ), Category( "Change This" )]
		[BooleanText( "Yes", "No" )]
		[Description( "Should the limit state of Constrained Axis Flexural-Torsional Buckling be checked?\r\n" 
			       + "This Limit State only applies to I-shaped members with minor-axis lateral bracing at the flange. See AISC 360 Section E4.(d)" )]
		public bool CheckConstrainedFTB
		{
			get => mOriginal.CheckConstrainedFTB;
			set
			{
				mTemplate = null;
				if( CheckConstrainedFTB != value )
				{
					UpdateTemplate();
					mTemplate.CheckConstrainedFTB = value;
				}
			}
		}

		[DisplayName( "Construction Type" ), Category( "Concrete Slab" )]
		[Description( "Define the pre-composite demands (strength and deflection) for the beam-slab system.\n"
		            + "Shored: The beam is continuously shored during construction resulting in no pre-composite demands.\n"
		            + "Unshored (Approximate): Calculate the pre-composite demands using a simple-span beam model loaded uniformly by the weight of the beam, slab, and deck.\n"
		            + "Unshored (Defined Loads): Use the analysis results from load combinations marked as 'Construction' to determine pre-composite demands." )]
		public CompositeConstructionType ConstructionType
		{
			// For a non-composite member this shows the construction type from
			// CompositeBeamParameters.Default.
			get => CompositeParams.ConstructionType;
			set
			{
				mTemplate = null;
				if( ConstructionType != value )
				{
					UpdateTemplate();
					// The chosen type also affects visibility. ShoredLateralBracing hides every
					// bracing category for composite beams.
					mTemplate.CompositeBeamParameters = mOriginal.CompositeBeamParameters.WithConstructionType( value );
				}
			}
		}
		
		[DisplayName( "Thickness" ), Category( "Concrete Slab" )]
		[Description("Specifies the slab height, as measured from the top of the slab to the top of the steel beam.")]
		[Units( ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE )]
		public double SlabThickness
		{
			get => CompositeParams.SlabThickness;
			set
			{
				mTemplate = null;
				if( !DoubleUtility.Equals( SlabThickness, value ) )
				{
					UpdateTemplate();
					mTemplate.CompositeBeamParameters = mOriginal.CompositeBeamParameters.WithSlabThickness( value );
				}
			}
		}
		
		[DisplayName( "Strength, f'c" ), Category( "Concrete Slab" )]
		[Description("Specifies the 28-day compressive strength of the concrete.")]
		[Units( ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE )]
		public double Fc
		{
			get => CompositeParams.Fc;
			set
			{
				mTemplate = null;
				if( !DoubleUtility.Equals( Fc, value ) )
				{
					UpdateTemplate();
					mTemplate.CompositeBeamParameters = mOriginal.CompositeBeamParameters.WithFc( value );
				}
			}
		}

		
		[DisplayName( "Weight" ), Category( "Concrete Slab" )]
		[Description( "Selects from typical concrete unit weights.  Normal-weight concrete is the default.  \r\n"
				    + "Lightweight concrete may reduce shear stud capacities." )]
		public ConcreteWeight ConcreteWeight
		{
			get => CompositeParams.ConcreteWeight;
			set
			{
				mTemplate = null;
				if( ConcreteWeight != value )
				{
					UpdateTemplate();
					mTemplate.CompositeBeamParameters = mOriginal.CompositeBeamParameters.WithConcreteWeight( value );
				}
			}
		}

		
		[DisplayName( "Beam Spacing" ), Category( "Concrete Slab" )]
		[Description( "Defines the distance between adjacent beams.  Effective slab width is based on this value.\r\n"
				    + "You should conservatively use the smallest applicable distance." )]
		[Units( ETUnit.LENGTH_LARGE_UNIT, ETUnitRange.POSITIVE_VALUE )]
		public double BeamSpacing
		{
			get => CompositeParams.BeamSpacing;
			set
			{
				mTemplate = null;
				if( !DoubleUtility.Equals( BeamSpacing, value ) )
				{
					UpdateTemplate();
					mTemplate.CompositeBeamParameters = mOriginal.CompositeBeamParameters.WithBeamSpacing( value );
				}
			}
		}

		[DisplayName( "Is Spandrel?" ), Category( "Concrete Slab" )]
		[Description( "If members in this group are spandrel beams (at the edge of the slab), check this box and\r\n"
				    + "enter the slab overhang below." )]
		[BooleanText( "Yes", "No" )]
		public bool IsSpandrel
		{
			get => CompositeParams.IsSpandrel;
			set
			{
				mTemplate = null;
				if( IsSpandrel != value )
				{
					UpdateTemplate();
					mTemplate.CompositeBeamParameters = mOriginal.CompositeBeamParameters.WithIsSpandrel( value );
				}
			}
		}

		
		[DisplayName( "  Overhang" ), Category( "Concrete Slab" )]
		[Description( "Specifies the distance from the centerline of the beam to the edge of the slab for spandrel beams.\r\n"
				    + "This value is used in determining the effective width of the slab." )]
		[Units( ETUnit.LENGTH_LARGE_UNIT, ETUnitRange.POSITIVE_VALUE )]
		public double SpandrelOverhang
		{
			// The overhang is stored as EdgeDistance in the composite parameters. Visible shows it
			// only when the member is composite and IsSpandrel is true.
			get => CompositeParams.EdgeDistance;
			set
			{
				mTemplate = null;
				if( !DoubleUtility.Equals( SpandrelOverhang, value ) )
				{
					UpdateTemplate();
					mTemplate.CompositeBeamParameters = mOriginal.CompositeBeamParameters.WithEdgeDistance( value );
				}
			}
		}

		[DisplayName( "Anchors" ), Category( "Deck and Anchors" )]
		[Description( "Click to define the anchor parameters." )]
		[DialogControl]
		public string StudParameters => "Define...";
		
		[DisplayName( "  Type" ), Category( "Deck and Anchors" )]
		[Description( "The stud Type, Length, and Number of transverse rows." )]
		public string StudText => mOriginal.CompositeBeamParameters?.Studs.PrintStuds;

		[DisplayName( "  Spacing" ), Category( "Deck and Anchors" )]
		[Description( "The number of equal member divisions and the corresponding stud spacing values." )]
		public string StudSpacingText => mOriginal.CompositeBeamParameters?.Studs.PrintSpacing;
		
		[DisplayName( "Deck Type" ), Category( "Deck and Anchors" )]
		[Description( "Selects whether or not there is a metal deck and the deck's orientation.  This choice\r\n"
				    + "affects shear stud capacities, size and spacing requirements." )]
		public MetalDeck DeckType
		{
			// Choosing MetalDeck.None hides the database profile row and the four rib and weight
			// rows in Visible.
			get => CompositeParams.DeckType;
			set
			{
				mTemplate = null;
				if( DeckType != value )
				{
					UpdateTemplate();
					mTemplate.CompositeBeamParameters = mOriginal.CompositeBeamParameters.WithDeckType( value );
				}
			}
		}
		
		[DisplayName( "  Database Profile" ), Category( "Deck and Anchors" )]
		[Description( "Select deck properties from the steel deck database." )]
		[DialogControl]
		public string DatabaseDeckProfile => "Select...";

		
		[DisplayName( "  Rib Height" ), Category( "Deck and Anchors" )]
		[Description( "Total height, or depth, of the metal deck.  This height reduces the effective thickness of the slab." )]
		[Units( ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE )]
		public double DeckRibHeight
		{
			get => CompositeParams.DeckRibHeight;
			set
			{
				mTemplate = null;
				if( !DoubleUtility.Equals( DeckRibHeight, value ) )
				{
					UpdateTemplate();
					mTemplate.CompositeBeamParameters = mOriginal.CompositeBeamParameters.WithDeckRibHeight( value );
				}
			}
		}

		
		[DisplayName( "  Rib Width" ), Category( "Deck and Anchors" )]
		[Description( "Specifies the average rib width of the metal deck.  You may enter the haunch width\r\n"
					+ "if the deck is split over the beam." )]
		[Units( ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE )]
		public double DeckRibWidth
		{
			get => CompositeParams.DeckRibWidth;
			set
			{
				mTemplate = null;
				if( !DoubleUtility.Equals( DeckRibWidth, value ) )
				{
					UpdateTemplate();
					mTemplate.CompositeBeamParameters = mOriginal.CompositeBeamParameters.WithDeckRibWidth( value );
				}
			}
		}
		
		[DisplayName( "  Rib Spacing" ), Category( "Deck and Anchors" )]
		[Description( "Specifies the rib spacing of the metal deck." )]
		[Units( ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE )]
		public double DeckRibSpacing
		{
			get => CompositeParams.DeckRibSpacing;
			set
			{
				mTemplate = null;
				if( !DoubleUtility.Equals( DeckRibSpacing, value ) )
				{
					UpdateTemplate();
					mTemplate.CompositeBeamParameters = mOriginal.CompositeBeamParameters.WithDeckRibSpacing( value );
				}
			}
		}
		
		[DisplayName( "  Deck Weight" ), Category( "Deck and Anchors" )]
		[Description( "The weight of the metal decking." )]
		[Units( ETUnit.PRESSURE_UNIT, ETUnitRange.NOT_NEGATIVE_VALUE )]
		public double DeckWeight
		{
			get => CompositeParams.DeckWeight;
			set
			{
				mTemplate = null;
				if( !DoubleUtility.Equals( DeckWeight, value ) )
				{
					UpdateTemplate();
					mTemplate.CompositeBeamParameters = mOriginal.CompositeBeamParameters.WithDeckWeight( value );
				}
			}
		}

		
		[DisplayName( "Override Fy?" ), Category( "Overrides" )]
		[Description( "Specify a Fy value to use in all checks, and ignore material Fy defined in the model \r\n" +
			          "and the design material.  (If you have mill certification that a material yield is \r\n" +
			          "greater than the minimum you may be able to use the extra capacity.)" )]
		[BooleanText( "Yes", "No" )]
		public bool OverrideFy
		{
			// The Fy override is active exactly when Fy holds a value. Visible uses the same test
			// to show or hide the Fy row.
			get => mOriginal.Fy != null;
			set
			{
				mTemplate = null;
				if( OverrideFy != value )
				{
					UpdateTemplate();
					// Turning the override on stores 36; turning it off stores null. The cast to
					// double? lets the two branches of the conditional share a type.
					mTemplate.Fy = value ? 36 : (double?)null;
				}
			}
		}

		[DisplayName( " Fy" ), Category( "Overrides" )]
		[Description( "Enter a yield stress to use for material properties instead of the minimum yield stress\r\n"
				+ "specified in the database material.  This is an optional override." )]
		[Units( ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE )]
		public double Fy
		{
			// Without an override the row returns 50, but Visible hides it in that case.
			get => mOriginal.Fy ?? 50;
			set
			{
				mTemplate = null;
				if( !DoubleUtility.Equals( Fy, value ) )
				{
					UpdateTemplate();
					mTemplate.Fy = value;
				}
			}
		}
		
		[DisplayName( "Override Cb?" ), Category( "Overrides" )]
		[Description( "Disables the automatic determination of Cb.  In situations where beams are split into \r\n"
				    + "multiple elements, Cb may be conservatively determined in the software.  Checking this\r\n"
				    + "allows you to perform your own calculation." )]
		[BooleanText( "Yes", "No" )]
		public bool OverrideCb
		{
			// The Cb override is active exactly when Cb holds a value.
			get => mOriginal.Cb != null;
			set
			{
				mTemplate = null;
				if( OverrideCb != value )
				{
					UpdateTemplate();
					// Turning the override on stores 1; turning it off stores null, which hides
					// the Cb row.
					mTemplate.Cb = value ? 1 : (double?)null;
				}
			}
		}
		
		[DisplayName( " Cb" )]
		[Description( "The Bending Coefficient (Cb), which depends on the moment gradient along the member." )]
		[Category( "Overrides" )]
		[Units( ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE )]
		public double Cb
		{
			// Falls back to 1.0 when no override is stored.
			get => mOriginal.Cb ?? 1.0;
			set
			{
				mTemplate = null;
				if( !DoubleUtility.Equals( Cb, value ) )
				{
					UpdateTemplate();
					mTemplate.Cb = value;
				}
			}
		}
		
		[DisplayName( "Override HSS t_des?" ), Category( "Overrides" )]
		[Description( "Allows for the HSS design wall thickness, t_des, to be overridden.\r\n"
		            + "This setting is ignored for shapes that do not have a rectangular tube or pipe profile." )]
		[BooleanText( "Yes", "No" )]
		public bool OverrideHSStdes
		{
			// The t_des override is active exactly when HSStdes holds a value.
			get => mOriginal.HSStdes != null;
			set
			{
				mTemplate = null;
				if( OverrideHSStdes != value )
				{
					UpdateTemplate();
					// Turning the override on stores 0.01, the same value the getter falls back
					// to; turning it off stores null.
					mTemplate.HSStdes = value ? .01 : (double?)null;
				}
			}
		}

		[DisplayName( " HSS t_des" ), Category( "Overrides" )]
		[Description( "The HSS design wall thickness, t_des, to be used in calculations involving wall thickness.\r\n"
				    + "Note, this does not affect overall section properties of the shape." )]
		[Units( ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE )]
		public double HSStdes
		{
			get => mOriginal.HSStdes ?? .01;
			set
			{
				mTemplate = null;
				if( !DoubleUtility.Equals( HSStdes, value ) )
				{
					UpdateTemplate();
					mTemplate.HSStdes = value;
				}
			}
		}

		[DisplayName( "Advanced Torsion" ), Category( "Overrides" )]
		[Description( "Calculate warping stresses for torsion." )]
		[BooleanText( "Yes", "No" )]
		public bool AdvancedTorsionCheck
		{
			// Visible uses this flag to show or hide the Start and End Boundary rows.
			get => mOriginal.TorsionParameters.PerformAdvancedTorsion;
			set
			{
				mTemplate = null;
				if( AdvancedTorsionCheck != value )
				{
					UpdateTemplate();
					// Only the flag changes; the stored start and end boundary conditions are
					// kept.
					mTemplate.TorsionParameters = mOriginal.TorsionParameters.WithAdvancedTorsionCheck( value );
				}
			}
		}

		[DisplayName(" Start Boundary"), Category( "Overrides" )]
		[Description( "Specify the type of warping restraint at the start of the member.")]
		public TorsionBC StartTorsionBC
		{
			// The start and end warping restraints are stored separately in TorsionParameters and
			// share mBoundaryConditionMap for their display names.
			get => mOriginal.TorsionParameters.StartBC;
			set
			{
				mTemplate = null;
				if( StartTorsionBC != value )
				{
					UpdateTemplate();
					mTemplate.TorsionParameters = mOriginal.TorsionParameters.WithStartBC( value );
				}
			}
		}
		
		[DisplayName(" End Boundary"), Category( "Overrides" )]
		[Description( "Specify the type of warping restraint at the end of the member.")]
		public TorsionBC EndTorsionBC
		{
			get => mOriginal.TorsionParameters.EndBC;
			set
			{
				mTemplate = null;
				if( EndTorsionBC != value )
				{
					UpdateTemplate();
					mTemplate.TorsionParameters = mOriginal.TorsionParameters.WithEndBC( value );
				}
			}
		}

		[DisplayName( "Lateral Top (+y)" ), Category( "Torsional Bracing" )]
		[Description( "Do the braces at the specified locations provide torsional restraint?\r\n"
				    + "This is used to determine the Torsional Unbraced Length" )]
		[BooleanText("Torsion Restrained", "Torsion Unrestrained")]
		public bool TopBraceIsTorsion
		{
			// The three torsional-restraint rows differ only in the BraceLocation they query and
			// update in the Bracing object.
			get => mOriginal.Bracing.IsTorsionalRestraint( BraceLocation.TopLateral );
			set
			{
				mTemplate = null;
				if( TopBraceIsTorsion != value )
				{
					UpdateTemplate();
					mTemplate.Bracing = mOriginal.Bracing.WithTorsionalRestraint(BraceLocation.TopLateral,  value );
				}
			}
		}

		[DisplayName( "Lateral Bottom (-y)" ), Category( "Torsional Bracing" )]
		[Description( "Do the braces at the specified locations provide torsional restraint?\r\n"
		            + "This is used to determine the Torsional Unbraced Length" )]
		[BooleanText( "Torsion Restrained", "Torsion Unrestrained" )]
		public bool BottomBraceIsTorsion
		{
			get => mOriginal.Bracing.IsTorsionalRestraint( BraceLocation.BottomLateral );
			set
			{
				mTemplate = null;
				if( BottomBraceIsTorsion != value )
				{
					UpdateTemplate();
					mTemplate.Bracing = mOriginal.Bracing.WithTorsionalRestraint( BraceLocation.BottomLateral, value );
				}
			}
		}

		[DisplayName( "Strong (z)" ), Category( "Torsional Bracing" )]
		[Description( "Do the braces at the specified locations provide torsional restraint?\r\n"
		            + "This is used to determine the Torsional Unbraced Length" )]
		[BooleanText( "Torsion Restrained", "Torsion Unrestrained" )]
		public bool StrongBraceIsTorsion
		{
			get => mOriginal.Bracing.IsTorsionalRestraint( BraceLocation.Strong );
			set
			{
				mTemplate = null;
				if( StrongBraceIsTorsion != value )
				{
					UpdateTemplate();
					mTemplate.Bracing = mOriginal.Bracing.WithTorsionalRestraint( BraceLocation.Strong, value );
				}
			}
		}

		/// <summary>
		/// Returns the text-to-enum map for a property's drop-down. The case labels are property
		/// names written as strings, so renaming a property without updating its label silently
		/// sends it to the base converter.
		/// </summary>
		public override IReadOnlyDictionary<string, System.Enum> EnumConverter( string propertyName )
		{
			switch( propertyName )
			{
			case "CodeType":
				return mCodeTypeMap.Value;
			// Both boundary-condition properties use the same TorsionBC map.
			case "StartTorsionBC":
			case "EndTorsionBC":
				return mBoundaryConditionMap.Value;
			case "ConstructionType":
				return mCompositeConstructionMap.Value;
			case "ConcreteWeight":		
				return mConcreteWeightMap.Value;
			case "DeckType":
				return mDeckTypeMap.Value;
			case "SeismicCompact":
				return mSeismicCompactMap.Value;
			case "SeismicCompact2010":
				return mSeismicCompact2010Map.Value;
			}
			// Properties not listed here, such as those declared in the base class, use the base
			// converter.
			return base.EnumConverter( propertyName );
		}

		/// <summary>
		/// Takes the category from the base class and renames two of them depending on whether the
		/// member is composite.
		/// </summary>
		public override string Category( string propertyName )
		{
			var category = base.Category( propertyName );
			
			switch( category )
			{
			case "Change This":
				// Example: the "Change This" rows are grouped under "Composite Beam" when
				// CompositeBeamParameters is set, and under "Steel" otherwise.
				return IsCompositeBeam ? "Composite Beam" : "Steel";
			// Example: "Bracing" becomes "Bracing (Pre-composite)" for composite members. Other
			// bracing categories, such as "Torsional Bracing", keep their names.
			case "Bracing" when IsCompositeBeam:
				return category + " (Pre-composite)";
			default:
				return category;
			}
		}

		/// <summary>
		/// The checks run in order and the first match decides, so the category tests come before
		/// the property-specific tests.
		/// </summary>
		public override bool Visible( string propertyName, string categoryName )
		{
			switch (categoryName)
			{
			// Torsional bracing is hidden for any composite member, whatever the construction
			// type.
			case "Torsional Bracing":
				return !IsCompositeBeam;
			// For a composite beam with ShoredLateralBracing, any other category whose name
			// contains "Bracing" is hidden, including the renamed "Bracing (Pre-composite)".
			case var x when x.Contains( "Bracing" ) && IsCompositeBeam && (ConstructionType == CompositeConstructionType.ShoredLateralBracing):
				return false;
			}
			
			// StrongBraceType is hidden for composite members and always shown for non-composite
			// ones.
			if( propertyName == "StrongBraceType" )
				return !IsCompositeBeam;
			
			// Slab and deck categories are hidden for non-composite members. For composite members
			// the later property tests still apply.
			if( ( ( categoryName == "Concrete Slab" ) || ( categoryName == "Deck and Anchors" ) ) && !IsCompositeBeam )
				return false;
			
			// Weak-axis deflection rows are hidden for composite members. Otherwise the base class
			// decides.
			if( propertyName == "WeakDeflectionType" || propertyName == "LiveDeflectionLimitWeak" || 
			    propertyName == "WindOrSnowDeflectionLimitWeak" || propertyName == "DeadPlusLiveDeflectionLimitWeak" 
			 || propertyName == "OtherDeflectionLimitWeak" )
				return !IsCompositeBeam && base.Visible( propertyName, categoryName );
			
			if( propertyName == "Fy" )
				return mOriginal.Fy != null;
			
			// For composite members the Cb row stays hidden even when Cb holds an override value.
			if( propertyName == "Cb" )
				return !IsCompositeBeam && mOriginal.Cb != null;
			
			if( propertyName == "HSStdes" )
				return mOriginal.HSStdes != null;
			
			if( propertyName == "AdvancedTorsionCheck" )
				return !IsCompositeBeam;
			
			// Example: with a non-composite member and AdvancedTorsionCheck on, both boundary rows
			// are shown. Turning either condition off hides both.
			if( ( propertyName == "StartTorsionBC" ) || ( propertyName == "EndTorsionBC" ) )
				return !IsCompositeBeam && AdvancedTorsionCheck;
			
			// This row and SeismicCompact2010 share the display name "Seismic Compactness".
			// Visibility by specification determines which one a member sees.
			if( propertyName == "SeismicCompact" )
				return SteelCodes.IsAISC2005( mOriginal.CodeType );

			if( propertyName == "SeismicCompact2010" )
				return SteelCodes.IsAISC2010( mOriginal.CodeType ) 
				    || SteelCodes.IsAISC2016( mOriginal.CodeType )
				    || SteelCodes.IsAISC2022( mOriginal.CodeType );
			
			if( propertyName == "MaterialRy" )
				return SteelCodes.IsAISC2016( mOriginal.CodeType ) 
				    || SteelCodes.IsAISC2022( mOriginal.CodeType ) && mOriginal.SeismicDuctileType != SeismicDuctility2010.NonSeismic;

			// Constrained-axis FTB is offered only for the 2016 and 2022 specifications.
			if( propertyName == "CheckConstrainedFTB" )
				return SteelCodes.IsAISC2016( mOriginal.CodeType ) || SteelCodes.IsAISC2022( mOriginal.CodeType );
				
			if( propertyName == "SpandrelOverhang" )
				return IsCompositeBeam && CompositeParams.IsSpandrel;

			// The deck database row and the rib, spacing and weight rows require both a composite
			// member and a deck type other than None.
			if( propertyName == "DatabaseDeckProfile" || propertyName == "DeckRibHeight" || propertyName == "DeckRibWidth" 
			 || propertyName == "DeckRibSpacing" || propertyName == "DeckWeight" )
				return IsCompositeBeam && ( CompositeParams.DeckType != MetalDeck.None );

			if( propertyName == "StudParameters" || propertyName == "StudText" || propertyName == "StudSpacingText" )
				return IsCompositeBeam;

			// Any property not matched above falls back to the base class.
			return base.Visible( propertyName, categoryName );
		}

		/// <summary>
		/// Decides which categories start expanded, testing in order. Names not listed here, such
		/// as "Composite Beam", "Concrete Slab" and "Deck and Anchors", fall through to the base
		/// class.
		/// </summary>
		public override bool CategoryStartsExpanded( string categoryName )
		{
			if( categoryName == "Steel" )
				return true;

			// Example: "Bracing" and "Bracing (Pre-composite)" start expanded, while "Torsional
			// Bracing" starts collapsed.
			if( categoryName.Contains( "Bracing" ) )
				return !categoryName.Contains( "Torsional" );
			
			if( categoryName == "Deflections - Strong (dy)" )
				return true;
			
			if( categoryName == "Deflections - Weak (dz)" )
				return true;

			if( categoryName == "Axial" )
				return false;
			
			if( categoryName == "Size Constraints" )
				return true;

			if( categoryName == "Overrides" )
				return false;
			
			return base.CategoryStartsExpanded( categoryName );
		}

		/// <summary>
		/// Returns the shared static list.
		/// </summary>
		public override ImmutableList<string> GetOrderedCategories() => mCategoryOrder;
	}
	
}
