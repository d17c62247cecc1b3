/*
 * Computes nominal strengths of aluminum members (axial, flexural, shear and torsional) from an
 * AluminumShape's geometry and material values. Results come back as SpecCapacity objects with
 * labelled details, or as (stress, equation label) tuples. The public entry points are Pcr,
 * MnYield, MnRupture, MnLB, MnLTB, MnSingleAngle, VnRupture, VnYield, TnRupture and TnYield, and
 * each dispatches on the shape type to per-shape helpers. Most element strengths follow one
 * pattern: ShapeProperties supplies buckling constants B, C and D for a member-and-stress type, a
 * slenderness is computed, and the band it falls in selects a yield, inelastic or elastic formula.
 * Where several limit states apply, the candidates go to SpecCapacityComparer.Controlling, and
 * since the class has no fields, calls can come in any order.
 */
using IXRARIX.Core.Utility;
using IXRARIX.Core.Units;
using System;
using static System.Math;
using static IXRARIX.Core.Utility.DoubleUtility;
using IXRARIX.Design.Results;
using IXRARIX.Core.Properties;
using ShapeType = IXRARIX.Design.Members.Aluminum.AluminumShape.ShapeType;
using ElementSupportType = IXRARIX.Design.Members.Aluminum.AluminumShape.ElementSupportType;
using FlexuralStrengthEqn = System.ValueTuple<double, string>;
using MemberAndStressType = IXRARIX.Design.Members.Aluminum.AluminumShape.MemberAndStressType;

namespace IXRARIX.Design.Members.Aluminum
{
	//Reference: THE ALUMINUM ASSOCIATION, Aluminum Design Manual: 2015, Ninth Edition (2015)
	public static class ADM2015Eqns
	{
		#region Flexure and Axial

		#region Post Buckling Strength Equations

		/// <summary>
		/// Post-buckling strength of the element picked by the flag: false uses the web ratio h_tw
		/// and true the flange ratio b_t (see ControllingIntraProductDimension). The same flag also
		/// stands as isWeak when choosing the element support. A thickness ratio above 2 gives
		/// strength 0 with the Eqn_10 label.
		/// </summary>
		static FlexuralStrengthEqn PostBucklingStrengthByElementSupport(AluminumShape a, bool isHandedToBridgeEngineer)
		{
			if (MaxUnfactoredDimensionRatio(a) > 2.0)
				return new FlexuralStrengthEqn(0, Equations.ADM_B21_Eqn_10);

			switch (ElementSupport(a, isHandedToBridgeEngineer))
			{
				case ElementSupportType.OneEdge:
					return PostBucklingStrength_OneEdge(a, isHandedToBridgeEngineer);
				case ElementSupportType.BothEdges:
					return PostBucklingStress_BothEdges(a, isHandedToBridgeEngineer);		
				case ElementSupportType.BothEdges_Curved:
					return PostBucklingStress_BothEdges_Curved(a);
				default:
					throw new ArgumentOutOfRangeException(nameof(a), string.Format(Resources.AddedANewEnumValue, nameof(ElementSupportType)));
			}
		}

		/// <summary>
		/// One-edge element with slenderness coefficient 5. Shapes that are not doubly symmetric
		/// use the limit C/5 and the Euler-type stress π²E/(5λ)², labelled Eqn_13. Doubly symmetric
		/// shapes use the k1 and k2 forms, labelled Eqn_15. In both, the first delegate is the
		/// slenderness at which B − 5Dλ falls to Fcy: B 40, Fcy 30 and D 0.2 give 10/1 = 10.
		/// </summary>
		static FlexuralStrengthEqn PostBucklingStrength_OneEdge(AluminumShape a, bool isHandedToBridgeEngineer)
		{
			double k1 = ShapeProperties.PostBucklingK1(a, false);
			double k2 = ShapeProperties.PostBucklingK2(a, false);
			
			return !a.IsDoublySymmetric	? PostBucklingStrengthEqn_Base
																(
																	a, 
																	AluminumShape.MemberAndStressType.AxialFlat_Compression,
																	isHandedToBridgeEngineer,
																	a.IsDoublySymmetric,
																	(B, D) => (B - a.Fcy) / (5 * D),
																	(B, C, D) => C / 5,
																	(B, D, lambda) => B - 5 * D * lambda,
																	(B, lambda) => Pow(PI, 2) * a.E / Pow(5 * lambda, 2)
																)
																: PostBucklingStrengthEqn_Base
																(
																	a, 
																	AluminumShape.MemberAndStressType.AxialFlat_Compression,
																	isHandedToBridgeEngineer,
																	a.IsDoublySymmetric,
																	(B, D) => (B - a.Fcy) / (5 * D),
																	(B, C, D) => k1 * B / (5 * D),
																	(B, D, lambda) => B - 5 * D * lambda,
																	(B, lambda) => k2 * Sqrt(B * a.E) / (5 * lambda)
																);
		}

		/// <summary>
		/// Both-edges element with coefficient 1.6. It always uses the k1/k2 forms and passes true
		/// for the symmetry flag, so the elastic band is labelled Eqn_15 whatever the shape's
		/// symmetry.
		/// </summary>
		static FlexuralStrengthEqn PostBucklingStress_BothEdges(AluminumShape a, bool isHandedToBridgeEngineer)
		{
			double k1 = ShapeProperties.PostBucklingK1(a, false);
			double k2 = ShapeProperties.PostBucklingK2(a, false);

			return PostBucklingStrengthEqn_Base
			(
				a,
				AluminumShape.MemberAndStressType.AxialFlat_Compression,
				isHandedToBridgeEngineer,
				true,
				(B, D) => (B - a.Fcy)/ (1.6 * D),
				(B, C, D) => k1 * B / (1.6 * D),
				(B, D, lambda) => B - 1.6 * D * lambda,
				(B, lambda) => k2 * Sqrt(B * a.E) / (1.6 * lambda)
			);
		}

		/// <summary>
		/// Curved element. The inelastic curve B − D√λ reaches Fcy at λ = ((B − Fcy)/D)², which is
		/// why the yield limit is squared: B 40, Fcy 30 and D 2 give 25. Slenderness uses b_t (flag
		/// true) and the elastic band is labelled Eqn_13.
		/// </summary>
		static FlexuralStrengthEqn PostBucklingStress_BothEdges_Curved(AluminumShape a)
		{
			return PostBucklingStrengthEqn_Base
			(
				a,
				AluminumShape.MemberAndStressType.AxialCurved_Compression,
				true,
				false,
				(B, D) => Pow((B - a.Fcy) / D, 2),
				(B, C, D) => C,
				CurvedInelastic,
				(B, lambda) => CurvedElastic(lambda, a.E)
			);
		}

		/// <summary>
		/// Shared three-band selector. The four delegates give, in order: the slenderness up to
		/// which the element yields (result Fcy), the slenderness below which the inelastic stress
		/// applies, that inelastic stress, and the elastic stress used beyond. Because the tests
		/// run in this order, a first limit at or above the second means the inelastic band is
		/// never reached. The symmetry flag only chooses the label of the elastic result.
		/// </summary>
		static FlexuralStrengthEqn PostBucklingStrengthEqn_Base
		(
			AluminumShape a,
			MemberAndStressType mAndS,
			bool isHandedToBridgeEngineer,
			bool isDoublySymmeticShape,
			Func<double, double, double> caseIElasticBuckling_B2pt2_13,
			Func<double, double, double, double> caseIIElasticFlexTorsBuckling_B2pt2_15,
			Func<double, double, double, double> caseIIIZoneLocalAndFlexTorsBuckling_B2pt2_17,
			Func<double, double, double> caseIVZoneLocalBucklingWithYielding_B2pt2_19
		)
		{
			// Constants depend on the member-and-stress type passed by the caller, flat or curved
			// axial compression here.
			double B = ShapeProperties.BucklingConstantB(a, mAndS);
			double C = ShapeProperties.BucklingConstantC(a, mAndS);
			double D = ShapeProperties.BucklingConstantD(a, mAndS);

			// λ is the thickness-ratio-reduced h_tw or b_t, chosen by the flag.
			double lambda = ControllingIntraProductDimension(a, isHandedToBridgeEngineer);

			if (lambda <= caseIElasticBuckling_B2pt2_13(B, D))
				return new FlexuralStrengthEqn(a.Fcy, Equations.ADM_B21_Eqn_9);

			if (lambda < caseIIElasticFlexTorsBuckling_B2pt2_15(B, C, D))
				return new FlexuralStrengthEqn(caseIIIZoneLocalAndFlexTorsBuckling_B2pt2_17(B, D, lambda), Equations.ADM_B21_Eqn_11);

			return new FlexuralStrengthEqn(caseIVZoneLocalBucklingWithYielding_B2pt2_19(B, lambda), isDoublySymmeticShape ? Equations.ADM_B21_Eqn_15 : Equations.ADM_B21_Eqn_13);
		}

		static double ControllingIntraProductDimension(AluminumShape a, bool isHandedToBridgeEngineer)
		{
			// The thickness ratio reduces the slenderness by 12% per unit. A ratio of 0.5 gives ti
			// = 0.06 and a factor of 0.94, uniform thickness (ratio 0) leaves h_tw or b_t
			// unchanged, and a ratio of 2 gives 0.76.
			double ti = 0.12 * MaxUnfactoredDimensionRatio(a);

			// False selects the web ratio h_tw and true the flange ratio b_t.
			if (!isHandedToBridgeEngineer)
				return (1 - ti) * a.h_tw;
			else
				return (1 - ti) * a.b_t;
		}

		//returns the greater ratio of flange thicknesses or web thicknesses
		static double MaxUnfactoredDimensionRatio(AluminumShape a)
		{
			// Each term is max/min − 1, so uniform thicknesses give 0; flange thicknesses of 0.6
			// and 0.4 give 0.5.
			return Max(ShapeProperties.Tfmax(a) / ShapeProperties.Tfmin(a) - 1, ShapeProperties.Twmax(a) / ShapeProperties.Twmin(a) - 1);
		}
		#endregion

		#region Column

		/// <summary>
		/// Stress of the compression element in bending. A thickness ratio above 2 gives 0 with
		/// Eqn_10. Pipes use the curved Pipe overload. Other shapes go to MnSingleFlanges when
		/// IsFreeEdgeInCompression is false and to MnMultipleFlanges when it is true.
		/// </summary>
		static FlexuralStrengthEqn FlextureOfMembersUnderCompressionStrengthByElementSupport(AluminumShape a, bool isWeak, bool positiveM)
		{
			if (MaxUnfactoredDimensionRatio(a) > 2.0)
				return new FlexuralStrengthEqn(0, Equations.ADM_B21_Eqn_10);

			if (!a.IsPipe)
				return !IsFreeEdgeInCompression(a, isWeak, positiveM)
							? MnSingleFlanges(a, isWeak)
							: MnMultipleFlanges(a, isWeak);
			else
				return Pipe(a, isWeak);
		}

		/// <summary>
		/// Flat bending element whose coefficient h depends on the stress-gradient ratio, using the
		/// bending variants of k1 and k2.
		/// </summary>
		static FlexuralStrengthEqn MnSingleFlanges(AluminumShape a, bool isWeak)
		{
			const MemberAndStressType b_c = MemberAndStressType.BendingFlat_Compression;

			double k1 = ShapeProperties.PostBucklingK1(a, true);
			double k2 = ShapeProperties.PostBucklingK2(a, true);
			double B = ShapeProperties.BucklingConstantB(a, b_c);
			double D = ShapeProperties.BucklingConstantD(a, b_c);
			double xr = CompFlangeToCentroidDist_xr_ts38(a, isWeak);
			// Both formulas give 0.65 at xr = −1, so the explicit equality test agrees with the
			// branches on either side. For example, xr = −2 gives 1.3/3 ≈ 0.43 and xr = −0.5 gives
			// 1.15 − 0.25 = 0.9.
			double h = DoubleUtility.Equals(xr, -1) ? .65
				: xr <= -1
				? 1.3 / (1.0 - xr)
				: 1.15 + xr / 2.0;
			double slenderness = ControllingInterProductDimension(a, isWeak);
			// upperBound is the slenderness at which B − hDλ drops to the 1.5·Fcy plateau;
			// lowerBound is where the elastic k2 formula takes over.
			double upperBound = (B - 1.5 * a.Fcy) / (h * D);
			double lowerBound = k1 * B / (h * D);

			if (slenderness <= upperBound)
				return new FlexuralStrengthEqn(1.5 * a.Fcy, Equations.ADM_B21_Eqn_9);

			if (slenderness < lowerBound)
				return new FlexuralStrengthEqn(B - h * D * slenderness, Equations.ADM_B21_Eqn_11);

			return new FlexuralStrengthEqn(k2 * Sqrt(B * a.E) / (h * slenderness), Equations.ADM_B21_Eqn_15);
		}

		/// <summary>
		/// Flat bending element with a fixed h: 4 for angles and 3.5 otherwise. The plateau of
		/// 1.5·Fcy holds up to (B − 1.5Fcy)/(hD), the line B − hDλ holds up to C/h, and π²E/(hλ)²
		/// applies beyond. With B 40, Fcy 20, D 0.2 and h 3.5 the plateau ends near 10/0.7 ≈ 14.3.
		/// </summary>
		static FlexuralStrengthEqn MnMultipleFlanges(AluminumShape a, bool isWeak)
		{
			const MemberAndStressType b_c = MemberAndStressType.BendingFlat_Compression;

			double h = a.IsAngle ? 4 : 3.5;
			double B = ShapeProperties.BucklingConstantB(a, b_c);
			double C = ShapeProperties.BucklingConstantC(a, b_c);
			double D = ShapeProperties.BucklingConstantD(a, b_c);
			double slenderness = ControllingInterProductDimension(a, isWeak);
			double upperBound = (B - 1.5 * a.Fcy) / (h * D);
			double lowerBound = C / h;

			if (slenderness <= upperBound)
				return new FlexuralStrengthEqn(1.5 * a.Fcy, Equations.ADM_B21_Eqn_9);

			if (slenderness < lowerBound)
				return new FlexuralStrengthEqn(B - h * D * slenderness, Equations.ADM_B21_Eqn_11);

			return new FlexuralStrengthEqn(Pow(PI, 2) * a.E / Pow(h * slenderness, 2), Equations.ADM_B21_Eqn_13);
		}

		/// <summary>
		/// Pipe bending mixes two constant sets. Up to C_flex it uses the bending curve B_flex −
		/// D_flex√λ, then up to C_axial the axial curved inelastic curve, and beyond that
		/// CurvedElastic. isWeak only feeds the slenderness.
		/// </summary>
		static FlexuralStrengthEqn Pipe(AluminumShape a, bool isWeak)
		{
			double B_flex = ShapeProperties.BucklingConstantB(a, MemberAndStressType.BendingCurved_Compression);
			double C_flex = ShapeProperties.BucklingConstantC(a, MemberAndStressType.BendingCurved_Compression);
			double D_flex = ShapeProperties.BucklingConstantD(a, MemberAndStressType.BendingCurved_Compression);

			double B_axial = ShapeProperties.BucklingConstantB(a, MemberAndStressType.AxialCurved_Compression);
			double C_axial = ShapeProperties.BucklingConstantC(a, MemberAndStressType.AxialCurved_Compression);
			double D_axial = ShapeProperties.BucklingConstantD(a, MemberAndStressType.AxialCurved_Compression);

			double slenderness = ControllingInterProductDimension(a, isWeak);
			double upperBound = C_flex;
			double lowerBound = C_axial;

			if (slenderness <= upperBound)
				return new FlexuralStrengthEqn(B_flex - D_flex * Sqrt(slenderness), Equations.ADM_B21_Eqn_26);

			if (slenderness < lowerBound)
				return new FlexuralStrengthEqn(CurvedInelastic(B_axial, D_axial, slenderness), Equations.ADM_B21_Eqn_27);

			return new FlexuralStrengthEqn(CurvedElastic(slenderness, a.E), Equations.ADM_B21_Eqn_13);
		}

		/// <summary>
		/// Angles take the larger of b_t and h_tw with no thickness-ratio reduction. Other shapes
		/// use ControllingIntraProductDimension with the flag inverted when IsRotated is true, so
		/// for a rotated shape isWeak false selects b_t.
		/// </summary>
		static double ControllingInterProductDimension(AluminumShape a, bool isWeak)
		{
			if (a.IsAngle)
				return Max(a.b_t, a.h_tw);

			return ControllingIntraProductDimension(a, IsRotated(a) ? !isWeak : isWeak);
		}

		static bool IsFreeEdgeInCompression(AluminumShape a, bool isWeak, bool positiveM)
		{
			if (isWeak && (a.IsIShape || a.IsZee))
				return true;

			if (a.IsTee)
				return IsRotated(a) ? !(isWeak && positiveM) : (isWeak || positiveM);

			if (a.IsChannel && isWeak)
				return positiveM;

			return a.IsAngle;
		}

		/// <summary>
		/// Ratio xr = co/cc of the two extreme-fiber distances, with cc negative. Later blocks
		/// override earlier ones. The default and the doubly symmetric/Zee case give −1. Weak-axis
		/// channels give (−Depth/2)/(−x) = Depth/(2x). Tees give −y/(Depth − y); for example, Depth
		/// 4 and y 1 give −1/3.
		/// </summary>
		static double CompFlangeToCentroidDist_xr_ts38(AluminumShape a, bool isWeak)
		{
			double cc = -a.Depth / 2;
			double co = a.Depth / 2;

			if (a.IsDoublySymmetric || a.IsZee)
			{
				cc = isWeak ? -a.Width / 2 : -a.Depth / 2;
				co = isWeak ? a.Width / 2 : a.Depth / 2;
			}

			if (a.IsChannel)
			{
				cc = isWeak ? -a.x : a.Width - a.x;
				co = isWeak ? -a.Depth / 2 : a.Depth / 2;
			}

			if (a.IsTee)
			{
				cc = -(a.Depth - a.y);
				co = a.y;
			}

			return co / cc;
		}

		/// <summary>
		/// Curved inelastic stress B − D√λ: B 40, D 2 and λ 25 give 30.
		/// </summary>
		public static double CurvedInelastic(double B, double D, double lambda) =>
			B - (D * Sqrt(lambda));

		/// <summary>
		/// Curved elastic stress π²E/(16λ(1 + √λ/35)²). With E 10000 and λ 100: 1 + 10/35 ≈ 1.286,
		/// squared ≈ 1.653, denominator ≈ 2645, result ≈ 37.3.
		/// </summary>
		public static double CurvedElastic(double lambda, double E) =>
			(PI * PI * E) / (16 * lambda * Pow(1 + Sqrt(lambda) / 35, 2));

		/// <summary>
		/// Elastic local buckling stress of the element picked by isWeak: h_tw when false and b_t
		/// when true, after the thickness-ratio reduction. The support type sets the form:
		/// π²E/(5λ)² for one edge, π²E/(1.6λ)² for both edges, and the same form as CurvedElastic
		/// for curved elements.
		/// </summary>
		static double CriticalStressForElasticFlexTorsBuckling(AluminumShape a, bool isWeak)
		{
			double slenderness = ControllingIntraProductDimension(a, isWeak);

			switch (ElementSupport(a, isWeak))
			{
				case ElementSupportType.OneEdge:
					return Pow(PI, 2) * a.E / Pow(5 * slenderness, 2);
				case ElementSupportType.BothEdges:
					return Pow(PI, 2) * a.E / Pow(1.6 * slenderness, 2);
				case ElementSupportType.BothEdges_Curved:
					return Pow(PI, 2) * a.E / (16 * slenderness * Pow(1 + Sqrt(slenderness) / 35, 2));
				default:
					throw new ArgumentOutOfRangeException(nameof(a), string.Format(Resources.AddedANewEnumValue, nameof(ElementSupportType)));
			}
		}

		static ElementSupportType ElementSupport(AluminumShape a, bool isWeak)
		{
			switch (a.Type)
			{
				case ShapeType.Pipe:
					return ElementSupportType.BothEdges_Curved;
				case ShapeType.RectangularTube:
					return ElementSupportType.BothEdges;
				case ShapeType.Angle:
				case ShapeType.Tee:
					return ElementSupportType.OneEdge;
				case ShapeType.Channel:
				case ShapeType.IShape:
				case ShapeType.Zee:
					return isWeak ? ElementSupportType.OneEdge : ElementSupportType.BothEdges;
				case ShapeType.Rectangle:
				case ShapeType.Circle:
				default:
					Debugging.CheckCondition(false);
					return ElementSupportType.OneEdge;
			}
		}

		/// <summary>
		/// Axial compression capacity. Three candidates go to SpecCapacityComparer.Controlling: the
		/// column curve at the controlling slenderness, the summed element post-buckling force from
		/// FindingControllingFlanges, and the local-buckling interaction. That interaction uses
		/// FeLB, which the same FindingControllingFlanges call returns.
		/// </summary>
		public static SpecCapacity Pcr(AluminumShape shape, double Kl_rx, double Kl_ry, double Kl_rz, double Klz)
		{
			var (lambda, Fe, eqn) = ControllingSlenderness(shape, Kl_rx, Kl_ry, Kl_rz, Klz);
			double Pn = FindingControllingFlanges(shape, out double FeLB);

			return SpecCapacityComparer.Controlling
			(
				ColumnStrength(shape, lambda, Fe, eqn),
				new SpecCapacity(Pn, ETUnit.FORCE_UNIT, Equations.ElasticFlexuralTorsionalBuckling),
				LocalBucklingInteraction(shape, FeLB, lambda)
			);
		}

		/// <summary>
		/// Candidates are the x and y slenderness as given and an equivalent slenderness π√(E/Fe);
		/// E 10000 and Fe 100 give about 31.4. A zero Fe becomes slenderness 0 with the
		/// zero-slenderness label. The candidate with the largest lambda is returned with its Fe (0
		/// for rx and ry) and its label.
		/// </summary>
		static (double lambda, double Fe, string eqn) ControllingSlenderness(AluminumShape a, double Kl_rx, double Kl_ry, double Kl_rz, double Klz)
		{
			var (Fe, FeEqn) = ElasticBucklingStress(a, Kl_rx, Kl_ry, Kl_rz, Klz);

			(double lambda, double Fe, string eqn) rx = (Kl_rx, 0, Equations.AXIAL_RX);
			(double lambda, double Fe, string eqn) ry = (Kl_ry, 0, Equations.AXIAL_RY);
			(double lambda, double Fe, string eqn) fe = IsZero(Fe)
				? (0, 0, Equations.ZeroSlendernessCheck)
				: (PI * Sqrt(a.E / Fe), Fe, FeEqn);

			return MoreLinq.MaxBy(MoreLinq.Enumerate(new[] { rx, ry, fe }), t => t.lambda);
		}

		/// <summary>
		/// lambda1 is where the line Bc − Dcλ reaches Fcy. Between lambda1 and Cc the line is
		/// scaled by 0.85 + 0.15(Cc − λ)/(Cc − λ1), which is 1 at λ1 and 0.85 at Cc, matching the
		/// factor in the elastic branch 0.85π²E/λ². The capacity is Fc·A, and Fe is listed only
		/// when positive, that is, when the elastic-buckling candidate set the slenderness.
		/// </summary>
		static SpecCapacity ColumnStrength(AluminumShape a, double lambda, double Fe, string eqn)
		{
			const MemberAndStressType c_c = MemberAndStressType.BeamColumnFlange_Compression;

			double Bc = ShapeProperties.BucklingConstantB(a, c_c);
			double Dc = ShapeProperties.BucklingConstantD(a, c_c);
			double Cc = ShapeProperties.BucklingConstantC(a, c_c);
			double lambda1 = (Bc - a.Fcy) / Dc;

			FlexuralStrengthEqn column;
			if (lambda <= lambda1)
				column = (a.Fcy, Equations.ADM_B21_Eqn_9);
			else if (lambda < Cc)
				column = ((Bc - Dc * lambda) * (0.85 + 0.15 * ((Cc - lambda) / (Cc - lambda1))), Equations.ADM_B21_Eqn_11);
			else
				column = (0.85 * Pow(PI, 2) * a.E / Pow(lambda, 2), Equations.ADM_B21_Eqn_13);

			var (Fc, FcEqn) = column;

			return FunctionalExtensions.MapIf(
				new SpecCapacity(Fc * a.A, ETUnit.FORCE_UNIT, eqn)
					.WithDetail(Equations.Lambda, ETUnit.UNITLESS_UNIT, lambda)
					.WithDetail(Equations.Lambda1, ETUnit.UNITLESS_UNIT, lambda1)
					.WithDetail(Equations.Cc, ETUnit.UNITLESS_UNIT, Cc)
					.WithDetail(Equations.Fc + FcEqn, ETUnit.STRESS_UNIT, Fc),
				Fe > 0,
				sc => sc.WithDetail(Equations.Fe, ETUnit.STRESS_UNIT, Fe));
		}

		/// <summary>
		/// When FeLB is below Fcy, Fc blends the column elastic stress and FeLB as
		/// (0.85π²E/λ²)^(1/3)·FeLB^(2/3); otherwise Fc = Fcy. For example, a column stress of 64
		/// and FeLB of 8 give 4 × 4 = 16. The capacity is Fc·A.
		/// </summary>
		static SpecCapacity LocalBucklingInteraction(AluminumShape a, double FeLB, double lambda)
		{
			double Fc = FeLB < a.Fcy
				? Pow(0.85 * Pow(PI, 2) * a.E / Pow(lambda, 2), 1.0 / 3) * Pow(FeLB, 2.0 / 3)
				: a.Fcy;

			return FunctionalExtensions.MapIf(
				new SpecCapacity(Fc * a.A, ETUnit.FORCE_UNIT, Equations.Pn_LocalBucklingInteraction)
					.WithDetail(Equations.Fc, ETUnit.STRESS_UNIT, Fc),
				FeLB < a.Fcy,
				sc => sc.WithDetail(Equations.Fe, ETUnit.STRESS_UNIT, FeLB));
		}

		/// <summary>
		/// Tests run in order. Doubly symmetric shapes other than tubes and pipes use torsional
		/// buckling alone. Tees and channels combine flexural buckling about one axis with torsion
		/// through FlexuralTorsionalStress: tees use x when rotated and y otherwise, channels use
		/// x. Shapes neither singly nor doubly symmetric solve the unsymmetric cubic. Any
		/// non-positive input, and any other shape, yields 0 with the not-applicable label.
		/// </summary>
		static FlexuralStrengthEqn ElasticBucklingStress(AluminumShape a, double Kl_rx, double Kl_ry, double Kl_rz, double Klz)
		{
			if (a.IsDoublySymmetric && !a.IsRectangularTube && !a.IsPipe)
			{
				if (AnyNotPositive(Klz))
					return (0, Equations.ElasticBucklingNotApplicable);

				return (CriticalStressForTorsionalOrFlexTorsBuckling(a, Klz), Equations.TorsionalBuckling);
			}

			if (a.IsTee)
			{
				double Kl_r = IsRotated(a) ? Kl_rx : Kl_ry;
				if (AnyNotPositive(Kl_r, Klz, a.H, a.ro))
					return (0, Equations.ElasticBucklingNotApplicable);

				double FeAxis = EulerStress(a.E, Kl_r);
				double Fez = CriticalStressForTorsionalOrFlexTorsBuckling(a, Klz);
				return (FlexuralTorsionalStress(FeAxis, Fez, a.H), Equations.FlexuralTorsionalBuckling);
			}

			if (a.IsChannel)
			{
				if (AnyNotPositive(Kl_rx, Klz, a.H, a.ro))
					return (0, Equations.ElasticBucklingNotApplicable);

				double Fex = EulerStress(a.E, Kl_rx);
				double Fez = CriticalStressForTorsionalOrFlexTorsBuckling(a, Klz);
				return (FlexuralTorsionalStress(Fex, Fez, a.H), Equations.FlexuralTorsionalBuckling);
			}

			if (!a.IsSinglySymmetric && !a.IsDoublySymmetric)
			{
				if (AnyNotPositive(Kl_rx, Kl_ry, Klz, a.ro))
					return (0, Equations.ElasticBucklingNotApplicable);

				Debugging.AssertObject(a.PrincipalShearCenter, Resources.PrincipalShearCenterRequired);

				double Fex = EulerStress(a.E, Kl_rx);
				double Fey = EulerStress(a.E, Kl_ry);
				double Fez = CriticalStressForTorsionalOrFlexTorsBuckling(a, Klz);
				return (UnsymmetricFlexuralTorsionalStress(Fex, Fey, Fez, a.PrincipalShearCenter.X, a.PrincipalShearCenter.Y, a.ro), Equations.UnsymmetricFlexuralTorsionalBuckling);
			}

			return (0, Equations.ElasticBucklingNotApplicable);
		}

		/// <summary>
		/// Smaller root of H·F² − (Fe + Fez)·F + Fe·Fez = 0. With Fe = Fez = 10 and H = 0.5: 20 ×
		/// (1 − √0.5) ≈ 5.86.
		/// </summary>
		static double FlexuralTorsionalStress(double Fe, double Fez, double H) =>
			(Fe + Fez) / (2 * H) * (1 - Sqrt(1 - 4 * Fe * Fez * H / Pow(Fe + Fez, 2)));

		// Smallest root of the cubic for unsymmetric sections, found by stepping then bisection
		static double UnsymmetricFlexuralTorsionalStress(double Fex, double Fey, double Fez, double xo, double yo, double ro)
		{
			// Negative codes instead of a root: −1 for non-positive ro, −2 for any non-positive
			// stress (a NaN Fez included).
			if (ro <= 0)
				return -1;

			if (Fex <= 0 || Fey <= 0 || !(Fez > 0))
				return -2;

			// Squared shear-center offsets relative to ro, used as coefficients of the cubic.
			double xr = Pow(xo / ro, 2);
			double yr = Pow(yo / ro, 2);
			// f(0) = −Fex·Fey·Fez, which is negative once the checks above pass, so the search
			// looks for the first whole number where the cubic is no longer negative.
			double fZero = UnsymmetricBucklingCubic(0, Fex, Fey, Fez, xr, yr);

			double fLow = 0;
			double low = 0;
			double high = 0;
			double mid = 100001;

			// Steps F = 1, 2, … up to 99999. A sign change brackets the root in [n − 1, n] for the
			// bisection, and an exact zero at a step returns that step.
			for (int n = 1; n < 100000; n++)
			{
				mid = n;
				double fMid = UnsymmetricBucklingCubic(mid, Fex, Fey, Fez, xr, yr);

				if (!(fMid * fZero >= 0))
				{
					low = mid - 1;
					fLow = UnsymmetricBucklingCubic(low, Fex, Fey, Fez, xr, yr);
					high = mid;
					break;
				}

				if (IsZero(fMid))
					return mid;
			}

			if (mid >= 100000)
				return 0;

			// Bisection down to a bracket width of 0.001, keeping fLow as the value at low so each
			// midpoint is tested against the lower end. If stepping found no sign change, low and
			// high are both still 0, the loop does not run and the result is 0.
			while (high - low > 0.001)
			{
				mid = (low + high) / 2;
				double fMid = UnsymmetricBucklingCubic(mid, Fex, Fey, Fez, xr, yr);

				if (fMid * fLow < 0)
				{
					high = mid;
				}
				else
				{
					if (IsZero(fMid))
						return mid;

					low = mid;
					fLow = fMid;
				}
			}

			return (high + low) / 2;
		}

		/// <summary>
		/// The cubic whose root UnsymmetricFlexuralTorsionalStress searches for; xr and yr are the
		/// squared offset ratios. Being internal, it is callable from elsewhere in the assembly.
		/// </summary>
		internal static double UnsymmetricBucklingCubic(double Fe, double _Fex, double _Fey, double _Fez, double xr, double yr) =>
			(Fe - _Fex) * (Fe - _Fey) * (Fe - _Fez) - Pow(Fe, 2) * (Fe - _Fex) * yr - Pow(Fe, 2) * (Fe - _Fey) * xr;

		/// <summary>
		/// True when the smallest value is zero within the IsZero tolerance or negative; for
		/// example, (5, 0, 3) gives true.
		/// </summary>
		static bool AnyNotPositive(params double[] values)
		{
			double min = DoubleUtility.Min(values);
			return IsZero(min) || min < 0;
		}

		static double EulerStress(double E, double Kl_r) =>
			Pow(PI, 2) * E / Pow(Kl_r, 2);

		/// <summary>
		/// (GJ + π²E·Cw/Klz²)/(A·ro²). A missing warping constant counts as 0, leaving GJ/(A·ro²).
		/// </summary>
		static double CriticalStressForTorsionalOrFlexTorsBuckling(AluminumShape a, double Klz)
		{
			double Cw = a.Cw ?? 0;

			return (a.G * a.J + (Pow(PI, 2) * a.E * Cw / Pow(Klz, 2))) / (a.A * Pow(a.ro, 2));
		}

		/// <summary>
		/// Returns a compression force, and through c the element elastic stress that
		/// LocalBucklingInteraction uses. For open shapes and tubes, the web area carries the web
		/// post-buckling stress, the flange area the flange stress and the rest of A carries Fcy; c
		/// is the lesser of the strong and weak element stresses. Rectangles and circles carry Fcy
		/// on all of A. Pipes carry the flange-flag post-buckling stress on A, with c from the
		/// weak-flag stress.
		/// </summary>
		static double FindingControllingFlanges(AluminumShape a, out double c)
		{
			switch (a.Type)
			{
				case ShapeType.Channel:
				case ShapeType.IShape:
				case ShapeType.Angle:
				case ShapeType.Tee:
				case ShapeType.Zee:
				case ShapeType.RectangularTube:
					double webArea = ShapeProperties.Aweb(a);
					double flangeArea = ShapeProperties.Aflange(a);
					double otherArea = a.A - webArea - flangeArea;

					double FeStrong = CriticalStressForElasticFlexTorsBuckling(a, isWeak: false);
					double FeWeak = CriticalStressForElasticFlexTorsBuckling(a, isWeak: true);
					double Fweb = PostBucklingStrengthByElementSupport(a, false).Item1;
					double Fflange = PostBucklingStrengthByElementSupport(a, true).Item1;
					c = Min(FeStrong, FeWeak);

					return Fweb * webArea + Fflange * flangeArea + a.Fcy * otherArea;

				case ShapeType.Rectangle:
				case ShapeType.Circle:
					c = a.Fcy;
					return c * a.A;
				case ShapeType.Pipe:
					c = CriticalStressForElasticFlexTorsBuckling(a, isWeak: true);
					return PostBucklingStrengthByElementSupport(a, true).Item1 * a.A;
				default:
					throw new ArgumentOutOfRangeException(nameof(a.Type), string.Format(Resources.AddedANewEnumValue, nameof(ShapeType)));
			}
		}
		#endregion

		#region FlexureWithoutLateralSupport

		/// <summary>
		/// Weak-axis bending uses the y section moduli and strong-axis bending the z ones, while
		/// the plastic modulus comes from PlasticSectionModulus, which accounts for rotation. The
		/// candidates Z·Fcy, 1.5·St·Fty and 1.5·Sc·Fcy go to SpecCapacityComparer.Controlling.
		/// </summary>
		public static SpecCapacity MnYield(AluminumShape shape, bool isWeak, bool positiveM)
		{
			//Plastic Capacity
			double Z = PlasticSectionModulus(shape, isWeak);
			var plasticCapacity = new SpecCapacity(Z * shape.Fcy, ETUnit.MOMENT_UNIT, Equations.Mn_B331)
				.WithDetail(Resources.PlasticSectionModulus, ETUnit.SECTION_MODULUS_UNIT, Z);

			//Tension Capacity
			double SfTension = isWeak ? shape.SyTension(positiveM) : shape.SzTension(positiveM);
			var tensileCapacity = new SpecCapacity(1.5 * SfTension * shape.Fty, ETUnit.MOMENT_UNIT, Equations.Mn_B333)
				.WithDetail(Resources.SectionModulusForTension, ETUnit.SECTION_MODULUS_UNIT, SfTension);

			//Compressive Capacity
			double c = isWeak ? shape.SyCompression(positiveM) : shape.SzCompression(positiveM);
			var compressiveCapacity = new SpecCapacity(1.5 * c * shape.Fcy, ETUnit.MOMENT_UNIT, Equations.Mn_B334)
				.WithDetail(Resources.SectionModulusForCompression, ETUnit.SECTION_MODULUS_UNIT, c);

			//Composite Ranking
			return SpecCapacityComparer.Controlling(plasticCapacity, tensileCapacity, compressiveCapacity);
		}

		/// <summary>
		/// Z·Ftu/kt, with Z chosen the same way as in MnYield.
		/// </summary>
		public static SpecCapacity MnRupture(AluminumShape shape, bool isWeak)
		{
			double Z = PlasticSectionModulus(shape, isWeak);

			return new SpecCapacity(Z * shape.Ftu / shape.kt, ETUnit.MOMENT_UNIT, Equations.Mn_Rupture)
				.WithDetail(Resources.PlasticSectionModulus, ETUnit.SECTION_MODULUS_UNIT, Z);
		}

		/// <summary>
		/// ZSecY when the requested axis, inverted for rotated shapes, is weak; ZSecX otherwise.
		/// </summary>
		static double PlasticSectionModulus(AluminumShape a, bool isWeak) =>
			(IsRotated(a) ? !isWeak : isWeak) ? a.ZSecY : a.ZSecX;

		/// <summary>
		/// FlexureProperties supplies the inertias and distances used by MnLB_Equation_Area2Fcr.
		/// The Zee case ignores positiveM and flex. Circles, rectangles, angles and unknown types
		/// throw.
		/// </summary>
		public static SpecCapacity MnLB(AluminumShape shape, bool isWeak, bool positiveM)
		{
			var flex = FlexureProperties.Calc(shape, isWeak, positiveM);

			switch (shape.Type)
			{
				case ShapeType.Channel:
					return Channel(shape, isWeak, positiveM, flex);
				case ShapeType.IShape:
					return IShape(shape, isWeak, positiveM, flex);
				case ShapeType.Tee:
					return Tee(shape, isWeak, positiveM, flex);
				case ShapeType.Zee:
					return Zee(shape, isWeak);
				case ShapeType.Pipe:
					return Pipe(shape, isWeak, positiveM, flex);
				case ShapeType.RectangularTube:
					return RectangularTube(shape, isWeak, positiveM, flex);

				case ShapeType.Circle:
				case ShapeType.Rectangle:
				case ShapeType.Angle:
				default:
					throw new IXRARIXException("Unimplemented/Unsupported mn lb case");
			}
		}

		/// <summary>
		/// Strong axis: flange post-buckling stress (b_t) plus Fcr. Weak axis with negative moment:
		/// web post-buckling stress (h_tw) plus Fcr. Weak axis with positive moment: Fcr alone.
		/// </summary>
		static SpecCapacity Channel(AluminumShape a, bool isWeak, bool positiveM, FlexureProperties flex)
		{
			var (Fcr, Fcr_Eqn) = FlextureOfMembersUnderCompressionStrengthByElementSupport(a, isWeak, positiveM);

			if (!isWeak)
			{
				var (Fm_1, Fm_1Eqn) = PostBucklingStrengthByElementSupport(a, true);
				return MnLB_Capacity(Fm_1, Fm_1Eqn, Fcr, Fcr_Eqn, flex);
			}

			if (!positiveM)
			{
				var (Fm_1, Fm_1Eqn) = PostBucklingStrengthByElementSupport(a, false);
				return MnLB_Capacity(Fm_1, Fm_1Eqn, Fcr, Fcr_Eqn, flex);
			}

			return MnLB_Capacity(Fcr, Fcr_Eqn, flex);
		}

		/// <summary>
		/// Fm_1 is computed in every case but used only on the strong axis; the weak axis uses Fcr
		/// alone.
		/// </summary>
		static SpecCapacity IShape(AluminumShape a, bool isWeak, bool positiveM, FlexureProperties flex)
		{
			var (Fcr, Fcr_Eqn) = FlextureOfMembersUnderCompressionStrengthByElementSupport(a, isWeak, positiveM);
			var (Fm_1, Fm_1Eqn) = PostBucklingStrengthByElementSupport(a, true);

			if (isWeak)
				return MnLB_Capacity(Fcr, Fcr_Eqn, flex);

			return MnLB_Capacity(Fm_1, Fm_1Eqn, Fcr, Fcr_Eqn, flex);
		}

		/// <summary>
		/// Both stresses are used only when isWeak, the rotation state and positiveM are all true
		/// or all false; otherwise only the compression-element stress contributes.
		/// </summary>
		static SpecCapacity Tee(AluminumShape a, bool isWeak, bool positiveM, FlexureProperties flex)
		{
			bool isRotated = IsRotated(a);

			if (isWeak == isRotated && isRotated == positiveM)
			{
				var (Fm_1, Fm_1Eqn) = PostBucklingStrengthByElementSupport(a, true);
				var (Fcr, Fcr_Eqn) = FlextureOfMembersUnderCompressionStrengthByElementSupport(a, isWeak, positiveM);

				return MnLB_Capacity(Fm_1, Fm_1Eqn, Fcr, Fcr_Eqn, flex);
			}

			var (F, F_Eqn) = FlextureOfMembersUnderCompressionStrengthByElementSupport(a, isWeak, positiveM);
			return MnLB_Capacity(F, F_Eqn, flex);
		}

		/// <summary>
		/// Fcr is always computed as weak axis with positive moment, whatever the arguments. The
		/// moment is Fcr times S2plus for the weak axis or S1plus for the strong axis.
		/// </summary>
		static SpecCapacity Zee(AluminumShape a, bool isWeak)
		{
			var Sf = isWeak ? a.S2plus : a.S1plus;

			var (fs, eqn) = FlextureOfMembersUnderCompressionStrengthByElementSupport(a, true, true);

			return new SpecCapacity(fs * Sf, ETUnit.MOMENT_UNIT, Equations.Mn_B336)
						.WithDetail($"{Equations.Fcr} ({eqn})", ETUnit.STRESS_UNIT, fs);
		}

		static SpecCapacity Pipe(AluminumShape a, bool isWeak, bool positiveM, FlexureProperties flex)
		{
			var (f, eqn) = FlextureOfMembersUnderCompressionStrengthByElementSupport(a, isWeak, positiveM);

			return MnLB_Capacity(f, eqn, flex);
		}

		/// <summary>
		/// Fm_1 uses the flange ratio b_t for strong-axis bending and the web ratio h_tw for
		/// weak-axis bending.
		/// </summary>
		static SpecCapacity RectangularTube(AluminumShape a, bool isWeak, bool positiveM, FlexureProperties flex)
		{
			var (Fm_1, Fm_1Eqn) = PostBucklingStrengthByElementSupport(a, !isWeak);
			var (Fcr, Fcr_Eqn) = FlextureOfMembersUnderCompressionStrengthByElementSupport(a, isWeak, positiveM);

			return MnLB_Capacity(Fm_1, Fm_1Eqn, Fcr, Fcr_Eqn, flex);
		}

		/// <summary>
		/// Lists both stresses with their equation labels, plus Ccf and Ccw.
		/// </summary>
		static SpecCapacity MnLB_Capacity(double Fm_1, string Fm_1Eqn, double Fcr, string Fcr_Eqn, FlexureProperties flex) =>
			new SpecCapacity(MnLB_Equation_Area2Fcr(Fm_1, Fcr, flex), ETUnit.MOMENT_UNIT, Equations.Mn_LB)
				.WithDetail($"{Equations.Fm1} ({Fm_1Eqn})", ETUnit.STRESS_UNIT, Fm_1)
				.WithDetail($"{Equations.Fcr} ({Fcr_Eqn})", ETUnit.STRESS_UNIT, Fcr)
				.WithDetail(Resources.ClearSpanBetweenIntermediateLateralSupportsWorkPoints, ETUnit.LENGTH_SMALL_UNIT, flex.Ccf)
				.WithDetail(Resources.WarpingConstant, ETUnit.LENGTH_SMALL_UNIT, flex.Ccw);

		/// <summary>
		/// Passes Fm1 as 0, so only the Fcr term counts and Ccf is not listed.
		/// </summary>
		static SpecCapacity MnLB_Capacity(double Fcr, string Fcr_Eqn, FlexureProperties flex) =>
			new SpecCapacity(MnLB_Equation_Area2Fcr(0, Fcr, flex), ETUnit.MOMENT_UNIT, Equations.Mn_LB)
				.WithDetail($"{Equations.Fcr} ({Fcr_Eqn})", ETUnit.STRESS_UNIT, Fcr)
				.WithDetail(Resources.WarpingConstant, ETUnit.LENGTH_SMALL_UNIT, flex.Ccw);

		/// <summary>
		/// Mn = Fm1·If/Ccf + Fcr·Iw/Ccw. A zero stress has its divisor replaced by 1, so an unused
		/// term with a zero distance gives 0 instead of 0/0. For example, Fm1 20, If 100, Ccf 5,
		/// Fcr 15, Iw 40 and Ccw 4 give 400 + 150 = 550.
		/// </summary>
		static double MnLB_Equation_Area2Fcr(double Fm1, double Fcr, FlexureProperties flex)
		{
			double fm1_length_c = IsZero(Fm1) ? 1 : flex.Ccf;
			double fcr_length_c = IsZero(Fcr) ? 1 : flex.Ccw;

			// ReSharper disable once InconsistentNaming
			var Mn = Fm1 * flex.If / fm1_length_c + Fcr * flex.Iw / fcr_length_c;
			return Mn;
		}

		public static SpecCapacity MnLTB(AluminumShape shape, bool positiveM, double Lb, double Cb)
		{
			Debugging.AssertCondition(!IsZero(Cb), Resources.CbIsZero);
			Debugging.AssertCondition(!IsZero(shape.ry), Resources.RyIsZero);

			switch (shape.Type)
			{
				case ShapeType.Channel:
				case ShapeType.Tee:
				case ShapeType.IShape:
				case ShapeType.Zee:
					return MnLTB_ChannelTeeIShapeZee(shape, positiveM, Lb, Cb);
				case ShapeType.Pipe:
				case ShapeType.RectangularTube:
					return MnLTB_PipeRect(shape, positiveM, Lb, Cb);
				case ShapeType.Rectangle:
					return MnLTB_Rectangle(shape, positiveM, Lb, Cb);
				case ShapeType.Circle:
				case ShapeType.Angle:
				default:
					throw new IXRARIXException("Unimplemented/Unsupported Mn LTB case");
			}
		}

		/// <summary>
		/// λ = 2.3√(Lb·Sxc/(Cb·√(Iy·J))), passed to MnLDTE.
		/// </summary>
		static SpecCapacity MnLTB_PipeRect(AluminumShape a, bool positiveM, double Lb, double Cb)
		{
			double Sxc = a.SzCompression(positiveM);
			double lambda = 2.3 * Sqrt(Lb * Sxc / (Cb * Sqrt(a.Iy * a.J)));

			return MnLDTE(a, positiveM, lambda, Equations.Mn_B322_Eqn_34);
		}

		/// <summary>
		/// λ = 2.3√(Depth·Lb/Cb)/Width. For example, Depth 4, Lb 100, Cb 1 and Width 0.5 give 2.3 ×
		/// 20/0.5 = 92.
		/// </summary>
		static SpecCapacity MnLTB_Rectangle(AluminumShape a, bool positiveM, double Lb, double Cb)
		{
			double lambda = 2.3 * Sqrt(a.Depth * Lb / Cb) / a.Width;

			return MnLDTE(a, positiveM, lambda, Equations.Mn_B323_Eqn_35);
		}

		/// <summary>
		/// Fe is the elastic-route capacity divided by Sxc. Only when the element stress FeLB (weak
		/// flag, so b_t) is below it is the local-distortional moment computed and compared;
		/// otherwise the elastic result stands.
		/// </summary>
		static SpecCapacity MnLTB_ChannelTeeIShapeZee(AluminumShape a, bool positiveM, double Lb, double Cb)
		{
			SpecCapacity elastic = Elastic(a, positiveM, Lb, Cb);

			double FeLB = CriticalStressForElasticFlexTorsBuckling(a, isWeak: true);
			double Fe = elastic.Capacity / a.SzCompression(positiveM);

			if (FeLB < Fe)
			{
				var localDistortional = LocalDistortional(a, positiveM, Lb, Cb);

				return SpecCapacityComparer.Controlling(elastic, localDistortional);
			}
			else
				return elastic;
		}

		/// <summary>
		/// Me = Cb·π²E·Iy/Lb² × (U + √(U² + 0.038·J·Lb²/Iy + Cw/Iy)), with U = −|B1/2| and a
		/// missing Cw counted as 0. λ = π√(E·Sxc/Me) is the slenderness at which π²E/λ² times Sxc
		/// equals Me, which lets MnLDTE apply its curve.
		/// </summary>
		static SpecCapacity Elastic(AluminumShape a, bool positiveM, double Lb, double Cb)
		{
			double U = -Abs(a.B1 / 2);
			double factor = Cb * Pow(PI, 2) * a.E * a.Iy / Pow(Lb, 2);
			double torsionTerm = 0.038 * a.J * Pow(Lb, 2) / a.Iy;
			double warpingTerm = (a.Cw ?? 0) / a.Iy;
			double Me = factor * (U + Sqrt(Pow(U, 2) + torsionTerm + warpingTerm));

			double Sxc = a.SzCompression(positiveM);
			double lambda = PI * Sqrt(a.E * Sxc / Me);

			return MnLDTE(a, positiveM, lambda, Equations.Mn_B322_Eqn_30)
				.WithDetail(Equations.B1, ETUnit.UNITLESS_UNIT, a.B1)
				.WithDetail(Equations.Me, ETUnit.MOMENT_UNIT, Me)
				.WithDetail(Equations.U, ETUnit.UNITLESS_UNIT, U);
		}

		/// <summary>
		/// λ = Lb/(ry√Cb). The moment is (π²E/λ²)^(1/3)·FeLB^(2/3)·Sxc, the same blend as
		/// LocalBucklingInteraction but without the 0.85 factor.
		/// </summary>
		static SpecCapacity LocalDistortional(AluminumShape a, bool positiveM, double Lb, double Cb)
		{
			double FeLB = CriticalStressForElasticFlexTorsBuckling(a, isWeak: true);
			double lambda = Lb / (a.ry * Sqrt(Cb));

			return new SpecCapacity(
				Pow(Pow(PI, 2) * a.E / Pow(lambda, 2), 1.0 / 3) * Pow(FeLB, 2.0 / 3) * a.SzCompression(positiveM),
				ETUnit.MOMENT_UNIT,
				Equations.Mn_B322_Eqn_31);
		}

		/// <summary>
		/// Below Cc the moment is Mnp(1 − λ/Cc) + π²E·λ·Sxc/Cc³. This equals Mnp at λ = 0 and
		/// π²E·Sxc/Cc² at λ = Cc, where it meets the elastic branch π²E·Sxc/λ². Mnp is the
		/// strong-axis MnYield result for the same moment sign.
		/// </summary>
		static SpecCapacity MnLDTE(AluminumShape a, bool positiveM, double lambda, string lambdaEqn)
		{
			double Cc = ShapeProperties.BucklingConstantC(a, MemberAndStressType.BeamColumnFlange_Compression);
			double Mnp = MnYield(a, false, positiveM).Capacity;
			double Sxc = a.SzCompression(positiveM);

			SpecCapacity mn = lambda < Cc
				? new SpecCapacity(Mnp * (1 - lambda / Cc) + Pow(PI, 2) * a.E * lambda * Sxc / Pow(Cc, 3), ETUnit.MOMENT_UNIT, Equations.Mn_B322_Eqn_32)
					.WithDetail(Equations.Mnp, ETUnit.MOMENT_UNIT, Mnp)
				: new SpecCapacity(Pow(PI, 2) * a.E * Sxc / Pow(lambda, 2), ETUnit.MOMENT_UNIT, Equations.Mn_B322_Eqn_33);

			return FunctionalExtensions.Map(mn, sc =>
				sc.WithDetail($"{Equations.Lambda_Eqn} ({lambdaEqn})", ETUnit.UNITLESS_UNIT, lambda)
				  .WithDetail(Equations.Cc_Bending, ETUnit.UNITLESS_UNIT, Cc)
				  .WithDetail(Equations.Sxc, ETUnit.SECTION_MODULUS_UNIT, Sxc));
		}
		#endregion

		#endregion

		#region Single Angle
		/// <summary>
		/// Local buckling is compared with yielding for the weak axis and with lateral-torsional
		/// buckling for the strong axis.
		/// </summary>
		public static SpecCapacity MnSingleAngle(AluminumShape L, bool isWeak, bool positiveM, double Lb, double Cb)
		{
			var localBuckling = MnSingleAngleLocalBuckling(L, isWeak, positiveM);
			return SpecCapacityComparer.Controlling(localBuckling, isWeak ? MnSingleAngleYield(L, isWeak, positiveM) : MnSingleAngleLTB(L, isWeak, positiveM, Lb, Cb));
		}

		static SpecCapacity MnSingleAngleLocalBuckling(AluminumShape a, bool isWeak, bool positiveM)
		{
			// Weak axis under negative moment gives null instead of a local-buckling candidate.
			if (isWeak && !positiveM)
				return null;

			double s = isWeak ? a.SyCompression(positiveM) : a.SzCompression(positiveM);
			var (Fm, Fm_Eqn) = FlextureOfMembersUnderCompressionStrengthByElementSupport(a, isWeak, positiveM);

			return new SpecCapacity(Fm * s, ETUnit.MOMENT_UNIT, Equations.Tn_B621_Eqn_42)
				.WithDetail($"{Equations.Fcr} ({Fm_Eqn})", ETUnit.STRESS_UNIT, Fm);
		}

		/// <summary>
		/// Compression 1.5·Fcy·Sc and tension 1.5·Fty·St, both with the same equation label; the
		/// controlling one is returned.
		/// </summary>
		static SpecCapacity MnSingleAngleYield(AluminumShape a, bool isWeak, bool positiveM)
		{
			double sc = isWeak ? a.SyCompression(positiveM) : a.SzCompression(positiveM);
			double st = isWeak ? a.SyTension(positiveM) : a.SzTension(positiveM);

			var compression = new SpecCapacity(1.5 * a.Fcy * sc, ETUnit.MOMENT_UNIT, Equations.Tn_B621_Eqn_43)
				.WithDetail(Equations.Fcy, ETUnit.STRESS_UNIT, a.Fcy)
				.WithDetail(Resources.SectionModulusForCompression, ETUnit.SECTION_MODULUS_UNIT, sc);
			var tension = new SpecCapacity(1.5 * a.Fty * st, ETUnit.MOMENT_UNIT, Equations.Tn_B621_Eqn_43)
				.WithDetail(Equations.Fty, ETUnit.STRESS_UNIT, a.Fty)
				.WithDetail(Resources.SectionModulusForTension, ETUnit.SECTION_MODULUS_UNIT, st);

			return SpecCapacityComparer.Controlling(compression, tension);
		}

		/// <summary>
		/// Cb is capped at 1.5 before Me is found, and dividing the yield result by 1.5 gives My.
		/// For Me ≤ My the strength is (0.92 − 0.17·Me/My)·Me. Above that, (1.92 −
		/// 1.17·√(My/Me))·My is compared with 1.3·My. At Me = My both branches give 0.75·My.
		/// </summary>
		static SpecCapacity MnSingleAngleLTB(AluminumShape L, bool isWeak, bool positiveM, double Lb, double Cb)
		{
			var (Me, Eqn) = AngleElasticMoment(L, Min(Cb, 1.5), Lb);
			double My = MnSingleAngleYield(L, isWeak, positiveM).Capacity / 1.5;

			SpecCapacity mn = Me <= My
				? new SpecCapacity((0.92 - 0.17 * Me / My) * Me, ETUnit.MOMENT_UNIT, Equations.Mn_BB6_Eqn_52)
				: SpecCapacityComparer.Controlling(
					new SpecCapacity((1.92 - 1.17 * Sqrt(My / Me)) * My, ETUnit.MOMENT_UNIT, Equations.Mn_BB6_Eqn_52),
					new SpecCapacity(1.3 * My, ETUnit.MOMENT_UNIT, Equations.Mn_BB6_Eqn_52));

			return FunctionalExtensions.Map(mn, sc =>
				sc.WithDetail($"{Equations.Me_Eqn} ({Eqn})", ETUnit.MOMENT_UNIT, Me)
				  .WithDetail(Equations.My, ETUnit.MOMENT_UNIT, My)
				  .WithDetail(Equations.B1, ETUnit.UNITLESS_UNIT, L.B1));
		}

		/// <summary>
		/// Unequal legs (Depth ≠ Width) use I2, B1, Tf and the shape's r2. Equal legs use
		/// Cb·0.46·E·Width²·Tf²/Lb.
		/// </summary>
		static FlexuralStrengthEqn AngleElasticMoment(AluminumShape a, double Cb, double Lb)
		{
			if (!DoubleUtility.Equals(a.Depth, a.Width))
				return (4.9 * a.E * a.I2 * Cb / Pow(Lb, 2) * (Sqrt(Pow(a.B1, 2) + 0.052 * Pow(Lb * a.Tf / a.Shape.r2, 2)) - a.B1), Equations.Mn_BB6_Eqn_50_51);

			return (Cb * 0.46 * a.E * Pow(a.Width, 2) * Pow(a.Tf, 2) / Lb, Equations.Mn_B6_Eqn_49);
		}
		#endregion

		#region Shear
		public static SpecCapacity VnRupture(AluminumShape shape, bool isWeak)
		{
			switch (shape.Type)
			{
				case ShapeType.Channel:
				case ShapeType.IShape:
				case ShapeType.Angle:
				case ShapeType.Tee:
				case ShapeType.Zee:
					return VnRupture_OpenShape(shape, isWeak);
				case ShapeType.Pipe:
					return VnRupture_Pipe(shape);
				case ShapeType.RectangularTube:
					return VnRupture_RectTube(shape, isWeak);
				case ShapeType.Rectangle:
					return VnRectangle(shape, true);
				case ShapeType.Circle:
					return VnRupture_Circle(shape);
				default:
					throw new ArgumentOutOfRangeException(nameof(shape.Type), string.Format(Resources.AddedANewEnumValue, nameof(ShapeType)));
			}
		}

		/// <summary>
		/// The weak axis uses the flange area and the strong axis the web shear area. Heat-affected
		/// sections skip the division by kt.
		/// </summary>
		static SpecCapacity VnRupture_RectTube(AluminumShape a, bool isWeak)
		{
			double area = isWeak ? ShapeProperties.Aflange(a) : ShapeProperties.AwShear(a);

			var (Vn, rn) = a.IsHeatAffected
				? (a.Fsu * area, Equations.Vn_B42_2)
				: (a.Fsu * area / a.kt, Equations.Vn_B42_1);

			return new SpecCapacity(Vn, ETUnit.FORCE_UNIT, rn)
				.WithDetail(Resources.UltimateShearStress, ETUnit.STRESS_UNIT, a.Fsu)
				.WithDetail(Resources.WebOrFlangeShearArea, ETUnit.AREA_SMALL_UNIT, area);
		}

		/// <summary>
		/// kt is taken as 1 for heat-affected sections; the label comes from VnRuptureEqn.
		/// </summary>
		static SpecCapacity VnRupture_OpenShape(AluminumShape a, bool isWeak)
		{
			double area = ShearArea(a, isWeak);
			double kt = a.IsHeatAffected ? 1 : a.kt;

			return new SpecCapacity(a.Fsu * area / kt, ETUnit.FORCE_UNIT, VnRuptureEqn(a, isWeak))
				.WithDetail(Resources.UltimateShearStress, ETUnit.STRESS_UNIT, a.Fsu)
				.WithDetail(Resources.WebOrFlangeShearArea, ETUnit.AREA_SMALL_UNIT, area);
		}

		/// <summary>
		/// Element case 3 for angles, tees or any weak-axis check, otherwise 2. Heat case 2 when
		/// heat affected, otherwise 1. Both numbers fill Vn_B41_Format.
		/// </summary>
		static string VnRuptureEqn(AluminumShape a, bool isWeak)
		{
			int elementCase = a.IsAngle || a.IsTee || isWeak ? 3 : 2;
			int heatCase = a.IsHeatAffected ? 2 : 1;

			return string.Format(Equations.Vn_B41_Format, elementCase, heatCase);
		}

		/// <summary>
		/// For tees, the web shear area is used when IsRotatedAxis is true and the flange area
		/// otherwise. Other shapes use the flange area for the weak axis and the web area for the
		/// strong axis.
		/// </summary>
		static double ShearArea(AluminumShape a, bool isWeak)
		{
			if (a.IsTee)
				return IsRotatedAxis(a, isWeak) ? ShapeProperties.AwShear(a) : ShapeProperties.Aflange(a);

			return isWeak ? ShapeProperties.Aflange(a) : ShapeProperties.AwShear(a);
		}

		static SpecCapacity VnRupture_Circle(AluminumShape a)
		{
			// The first tuple element is already the force Fsu·A, divided by kt unless heat
			// affected.
			var (area, remark) = a.IsHeatAffected
				? (a.Fsu * a.A, Equations.Vn_B44_1)
				: (a.Fsu * a.A / a.kt, Equations.Vn_B44_2);

			return new SpecCapacity(area, ETUnit.FORCE_UNIT, remark)
				.WithDetail(Equations.Fsu, ETUnit.STRESS_UNIT, a.Fsu)
				.WithDetail(Resources.WebOrFlangeShearArea, ETUnit.AREA_SMALL_UNIT, a.A);
		}

		static SpecCapacity VnRupture_Pipe(AluminumShape a)
		{
			// Half the gross area resists shear: Fsu·A/2, divided by kt unless heat affected.
			var (area, remark) = a.IsHeatAffected
				? (a.Fsu * a.A / 2, Equations.Vn_B43_1)
				: (a.Fsu * a.A / (2 * a.kt), Equations.Vn_B43_2);

			return new SpecCapacity(area, ETUnit.FORCE_UNIT, remark)
				.WithDetail(Equations.Fsu, ETUnit.STRESS_UNIT, a.Fsu)
				.WithDetail(Resources.WebOrFlangeShearArea, ETUnit.AREA_SMALL_UNIT, a.A);
		}

		/// <summary>
		/// Shear yield or buckling dispatch. length affects the slenderness only for pipes.
		/// </summary>
		public static SpecCapacity VnYield(AluminumShape shape, bool isWeak, double length)
		{
			switch (shape.Type)
			{
				case ShapeType.Channel:
				case ShapeType.IShape:
				case ShapeType.Angle:
				case ShapeType.Tee:
				case ShapeType.Zee:
					return VnYield_OpenShape(shape, isWeak, length);
				case ShapeType.Pipe:
					return VnYield_Pipe(shape, isWeak, length);
				case ShapeType.RectangularTube:
					return VnYield_RectTube(shape, isWeak, length);
				case ShapeType.Rectangle:
					return VnRectangle(shape, false);
				case ShapeType.Circle:
					return VnYield_Circle(shape);
				default:
					throw new ArgumentOutOfRangeException(nameof(shape.Type), string.Format(Resources.AddedANewEnumValue, nameof(ShapeType)));
			}
		}

		static SpecCapacity VnYield_OpenShape(AluminumShape a, bool isWeak, double length)
		{
			var (Fv, eqn) = ShearBucklingStrength_OpenShape(a, isWeak, length);
			double area = ShearArea(a, isWeak);

			return VnYieldCapacity(a, Fv, eqn, area);
		}

		/// <summary>
		/// Coefficient 1.25 for either tube wall; the area is the flange (weak axis) or the web
		/// (strong axis).
		/// </summary>
		static SpecCapacity VnYield_RectTube(AluminumShape a, bool isWeak, double length)
		{
			var (Fv, eqn) = ShearBucklingStrength(a, isWeak, length, 1.25);
			double area = isWeak ? ShapeProperties.Aflange(a) : ShapeProperties.AwShear(a);

			return VnYieldCapacity(a, Fv, eqn, area);
		}

		static SpecCapacity VnYield_Pipe(AluminumShape a, bool isWeak, double length)
		{
			// Pipe delegates: the yield limit is where 1.3·Bs − 1.63·Ds·λ reaches Fsy, the elastic
			// limit is Cs/1.25, and the elastic stress is 1.3π²E/(1.25λ)². The area is A/2, as in
			// rupture.
			var (Fv, eqn) = ShearBucklingStrength(a, isWeak, length,
				(Bs, Ds) => (1.3 * Bs - a.Fsy) / (1.63 * Ds),
				Cs => Cs / 1.25,
				(Bs, Ds, lambda) => 1.3 * Bs - 1.63 * Ds * lambda,
				lambda => 1.3 * Pow(PI, 2) * a.E / Pow(1.25 * lambda, 2));
			double area = a.A / 2;

			return VnYieldCapacity(a, Fv, eqn, area);
		}

		/// <summary>
		/// Fv·area, labelled by whether the section is heat affected.
		/// </summary>
		static SpecCapacity VnYieldCapacity(AluminumShape a, double Fv, string eqn, double area) =>
			new SpecCapacity(Fv * area, ETUnit.FORCE_UNIT, a.IsHeatAffected ? Equations.Vn_B421_2 : Equations.Vn_B421_1)
				.WithDetail($"{Equations.FvBuckling} ({eqn})", ETUnit.STRESS_UNIT, Fv)
				.WithDetail(Resources.WebOrFlangeShearArea, ETUnit.AREA_SMALL_UNIT, area);

		/// <summary>
		/// Fsy over the full area.
		/// </summary>
		static SpecCapacity VnYield_Circle(AluminumShape a) =>
			new SpecCapacity(a.Fsy * a.A, ETUnit.FORCE_UNIT, Equations.Vn_Circle)
				.WithDetail(Resources.UltimateShearStress, ETUnit.STRESS_UNIT, a.Fsy)
				.WithDetail(Resources.WebOrFlangeShearArea, ETUnit.AREA_SMALL_UNIT, a.A);

		/// <summary>
		/// 2/3·Fs·A, with Fs = Fsu for rupture and Fsy otherwise.
		/// </summary>
		static SpecCapacity VnRectangle(AluminumShape a, bool isRupture)
		{
			double Fs = ShearStress(a, isRupture);
			string FsEqn = isRupture ? Equations.ShearRupture : Equations.ShearYield;

			return new SpecCapacity(2.0 / 3 * Fs * a.A, ETUnit.FORCE_UNIT, Equations.Vn_Rectangle)
				.WithDetail($"{Equations.FvBuckling} ({FsEqn})", ETUnit.STRESS_UNIT, Fs)
				.WithDetail(Resources.WebOrFlangeShearArea, ETUnit.AREA_SMALL_UNIT, a.A);
		}

		static double ShearStress(AluminumShape a, bool isRupture) => isRupture ? a.Fsu : a.Fsy;

		static FlexuralStrengthEqn ShearBucklingStrength_OpenShape(AluminumShape a, bool isWeak, double length)
		{
			bool isOneEdge = a.IsAngle || a.IsTee;

			return isOneEdge || isWeak
				? ShearBucklingStrength(a, isWeak, length, 3)
				: ShearBucklingStrength(a, isWeak, length, 1.25);
		}

		/// <summary>
		/// Flat-element delegates for coefficient m: yield limit (Bs − Fsy)/(m·Ds), elastic limit
		/// Cs/m, inelastic Bs − m·Ds·λ, elastic π²E/(mλ)². With m 1.25, λ 40 and E 10000 the
		/// elastic stress is π²·10000/2500 ≈ 39.5.
		/// </summary>
		static FlexuralStrengthEqn ShearBucklingStrength(AluminumShape a, bool isWeak, double length, double m) =>
			ShearBucklingStrength(a, isWeak, length,
				(Bs, Ds) => (Bs - a.Fsy) / (m * Ds),
				Cs => Cs / m,
				(Bs, Ds, lambda) => Bs - m * Ds * lambda,
				lambda => Pow(PI, 2) * a.E / Pow(m * lambda, 2));

		/// <summary>
		/// Fsy up to the yield limit, the inelastic stress below the elastic limit, and the elastic
		/// stress beyond. The ShearFlat constants are used for every shape, pipes included.
		/// </summary>
		static FlexuralStrengthEqn ShearBucklingStrength
		(
			AluminumShape a,
			bool isWeak,
			double length,
			Func<double, double, double> yieldingLimit,
			Func<double, double> elasticLimit,
			Func<double, double, double, double> inelasticBuckling,
			Func<double, double> elasticBuckling
		)
		{
			double Bs = ShapeProperties.BucklingConstantB(a, MemberAndStressType.ShearFlat);
			double Cs = ShapeProperties.BucklingConstantC(a, MemberAndStressType.ShearFlat);
			double Ds = ShapeProperties.BucklingConstantD(a, MemberAndStressType.ShearFlat);
			double lambda = ShearSlenderness(a, length, isWeak);

			if (lambda <= yieldingLimit(Bs, Ds))
				return new FlexuralStrengthEqn(a.Fsy, Equations.ADM_B21_Eqn_9);

			if (lambda < elasticLimit(Cs))
				return new FlexuralStrengthEqn(inelasticBuckling(Bs, Ds, lambda), Equations.ADM_B21_Eqn_11);

			return new FlexuralStrengthEqn(elasticBuckling(lambda), Equations.ADM_B21_Eqn_13);
		}

		static double ShearSlenderness(AluminumShape a, double length, bool isWeak)
		{
			switch (a.Type)
			{
				case ShapeType.Channel:
				case ShapeType.Zee:
					return isWeak ? (a.Width - a.Tw) / a.Tf : (a.Depth - 2 * a.Tf) / a.Tw;
				case ShapeType.IShape:
					return isWeak ? (a.Width / 2 - a.Tw / 2) / a.Tf : (a.Depth - 2 * a.Tf) / a.Tw;
				case ShapeType.Angle:
					return isWeak ? (a.Width - a.Tw) / a.Tf : (a.Depth - a.Tf) / a.Tw;
				case ShapeType.Tee:
					return IsRotatedAxis(a, isWeak) ? (a.Depth - a.Tf) / a.Tw : (a.Width / 2 - a.Tw / 2) / a.Tf;
				case ShapeType.Pipe:
					double Rb = (a.Depth - a.Tw) / 2;
					return 2.9 * Pow(Rb / a.Tw, 0.625) * Pow(length / Rb, 0.25);
				case ShapeType.RectangularTube:
					return isWeak ? (a.Width - 2 * a.Tw) / a.Tf : (a.Depth - 2 * a.Tf) / a.Tw;
				case ShapeType.Rectangle:
				case ShapeType.Circle:
					throw new IXRARIXException(Resources.UnsupportedShearBucklingShape);
				default:
					throw new ArgumentOutOfRangeException(nameof(a.Type), string.Format(Resources.AddedANewEnumValue, nameof(ShapeType)));
			}
		}

		/// <summary>
		/// True when the requested axis is the shape's x axis: the strong axis for unrotated shapes
		/// and the weak axis for rotated ones.
		/// </summary>
		static bool IsRotatedAxis(AluminumShape a, bool isWeak) => isWeak == IsRotated(a);

		/// <summary>
		/// Rotated when Ix &lt; Iy, meaning the shape's x axis is its weaker one.
		/// </summary>
		static bool IsRotated(AluminumShape a) => a.Shape.Ix < a.Shape.Iy;
		#endregion

		#region Torsion

		public static SpecCapacity TnRupture(AluminumShape shape)
		{
			switch (shape.Type)
			{
				case ShapeType.Channel:
				case ShapeType.IShape:
				case ShapeType.Angle:
				case ShapeType.Tee:
				case ShapeType.Zee:
					return TnRupture_OpenShape(shape);
				case ShapeType.Pipe:
					return TnRupture_Pipe(shape);
				case ShapeType.RectangularTube:
					return TnRupture_RectTube(shape);
				case ShapeType.Rectangle:
					return TnRectangle(shape, true);
				case ShapeType.Circle:
					return TnRupture_Circle(shape);
				default:
					throw new ArgumentOutOfRangeException(nameof(shape.Type), string.Format(Resources.AddedANewEnumValue, nameof(ShapeType)));
			}
		}

		/// <summary>
		/// s = Fsu/kt (kt is 1 when heat affected), and Tn = s·J/(Depth/2).
		/// </summary>
		static SpecCapacity TnRupture_Pipe(AluminumShape a)
		{
			double k = a.IsHeatAffected ? 1 : a.kt;
			double s = a.Fsu / k;
			return new SpecCapacity(s * a.J / (0.5 * a.Depth), ETUnit.MOMENT_UNIT, Equations.Tn_B52_2)
				.WithDetail(Resources.UltimateShearStress, ETUnit.STRESS_UNIT, s);
		}

		/// <summary>
		/// s·C, with C from TorsionalModulusRectTube and the same heat-affected rule for kt.
		/// </summary>
		static SpecCapacity TnRupture_RectTube(AluminumShape a)
		{
			double kt	= a.IsHeatAffected ? 1 : a.kt;
			double s	= a.Fsu / kt;
			double C	= TorsionalModulusRectTube(a);

			return new SpecCapacity(s * C, ETUnit.MOMENT_UNIT, Equations.Tn_B513_B51)
				.WithDetail(Resources.UltimateShearStress, ETUnit.STRESS_UNIT, s)
				.WithDetail(Equations.Ct, ETUnit.SECTION_MODULUS_UNIT, C);
		}

		/// <summary>
		/// 0.262·Fsu·Depth³, divided by kt unless heat affected.
		/// </summary>
		static SpecCapacity TnRupture_Circle(AluminumShape a)
		{
			var (kt, remark) = a.IsHeatAffected
				? (1.0, Equations.Tn_B55_Eqn_38)
				: (a.kt, Equations.Tn_B55_Eqn_39);

			return new SpecCapacity(0.262 * a.Fsu * Pow(a.Depth, 3) / kt, ETUnit.MOMENT_UNIT, remark)
				.WithDetail(Resources.UltimateShearStress, ETUnit.STRESS_UNIT, a.Fsu);
		}

		/// <summary>
		/// Fsu·J/t, with t the thicker of flange and web and no kt factor.
		/// </summary>
		static SpecCapacity TnRupture_OpenShape(AluminumShape a)
		{
			double t = Max(a.Tf, a.Tw);
			return new SpecCapacity(a.Fsu * a.J / t, ETUnit.MOMENT_UNIT, Equations.Tn_B511)
				.WithDetail(Equations.Fsu_Torsion, ETUnit.STRESS_UNIT, a.Fsu);
		}

		/// <summary>
		/// length reaches ShearSlenderness, which uses it only for pipes.
		/// </summary>
		public static SpecCapacity TnYield(AluminumShape shape, double length)
		{
			switch (shape.Type)
			{
				case ShapeType.Channel:
				case ShapeType.IShape:
				case ShapeType.Angle:
				case ShapeType.Tee:
				case ShapeType.Zee:
					return TnYield_OpenShape(shape, length);
				case ShapeType.Pipe:
					return TnYield_Pipe(shape, length);
				case ShapeType.RectangularTube:
					return TnYield_RectTube(shape, length);
				case ShapeType.Rectangle:
					return TnRectangle(shape, false);
				case ShapeType.Circle:
					return TnYield_Circle(shape);
				default:
					throw new ArgumentOutOfRangeException(nameof(shape.Type), string.Format(Resources.AddedANewEnumValue, nameof(ShapeType)));
			}
		}

		static SpecCapacity TnYield_Pipe(AluminumShape a, double length)
		{
			// Strong-flag shear buckling with coefficient 1.25, applied over J/(Depth/2).
			var (Fs, eq) = ShearBucklingStrength(a, false, length, 1.25);

			return new SpecCapacity(Fs * a.J / (0.5 * a.Depth), ETUnit.MOMENT_UNIT, Equations.Tn_B52_2)
				.WithDetail($"{Equations.FvBuckling} ({eq})", ETUnit.STRESS_UNIT, Fs);
		}

		static SpecCapacity TnYield_RectTube(AluminumShape a, double length)
		{
			// Both walls are checked with coefficient 1.25, and the smaller stress, with its
			// label, is multiplied by C.
			var strong = ShearBucklingStrength(a, false, length, 1.25);
			var weak = ShearBucklingStrength(a, true, length, 1.25);
			var (Fs, eq) = MoreLinq.MinBy(MoreLinq.Enumerate(new[] { strong, weak }), s => s.Item1);
			double C = TorsionalModulusRectTube(a);

			return new SpecCapacity(Fs * C, ETUnit.MOMENT_UNIT, Equations.Tn_B513_B51)
				.WithDetail($"{Equations.FvBuckling} ({eq})", ETUnit.STRESS_UNIT, Fs)
				.WithDetail(Equations.Ct, ETUnit.SECTION_MODULUS_UNIT, C);
		}

		/// <summary>
		/// 0.196·Fsy·Depth³; the heat-affected state only changes the label.
		/// </summary>
		static SpecCapacity TnYield_Circle(AluminumShape a) =>
			new SpecCapacity(0.196 * a.Fsy * Pow(a.Depth, 3), ETUnit.MOMENT_UNIT, a.IsHeatAffected ? Equations.Tn_Circle_HeatAffected : Equations.Tn_Circle)
				.WithDetail(Resources.ShearYieldStress, ETUnit.STRESS_UNIT, a.Fsy);

		/// <summary>
		/// The lower of the strong and weak element buckling stresses, times J over the thicker of
		/// flange and web.
		/// </summary>
		static SpecCapacity TnYield_OpenShape(AluminumShape a, double length)
		{
			var strong = ShearBucklingStrength_OpenShape(a, false, length);
			var weak = ShearBucklingStrength_OpenShape(a, true, length);
			var (Fs, eq) = MoreLinq.MinBy(MoreLinq.Enumerate(new[] { strong, weak }), s => s.Item1);
			double t = Max(a.Tf, a.Tw);

			return new SpecCapacity(Fs * a.J / t, ETUnit.MOMENT_UNIT, Equations.Tn_B511)
				.WithDetail($"{Equations.FvBuckling} ({eq})", ETUnit.STRESS_UNIT, Fs);
		}

		/// <summary>
		/// Fs·J/t, with t the smaller of Depth and Width.
		/// </summary>
		static SpecCapacity TnRectangle(AluminumShape a, bool isRupture)
		{
			double t = Min(a.Depth, a.Width);
			double Fs = ShearStress(a, isRupture);
			string FsEqn = isRupture ? Equations.ShearRupture : Equations.ShearYield;

			return new SpecCapacity(Fs * a.J / t, ETUnit.MOMENT_UNIT, Equations.Tn_B511)
				.WithDetail($"{Equations.FvBuckling} ({FsEqn})", ETUnit.STRESS_UNIT, Fs);
		}

		static double TorsionalModulusRectTube(AluminumShape a)
		{
			// Tf stands for every wall. For example, Tf 0.25, Depth 6 and Width 4 give 2 × 0.25 ×
			// 3.75 × 5.75 ≈ 10.78, minus about 0.06, so C ≈ 10.72.
			double t = a.Tf;
			double h = a.Depth - t;
			double b = a.Width - t;

			// The tube torsion modulus 2t(b-t)(h-t) - 4.5t³(4-π) uses outer dimensions; here b and
			// h already hold the outer dimensions reduced by one t.
			return 2 * t * b * h - 4.5 * Pow(t, 3) * (4 - PI);
		}
		#endregion
	}
}
