/*
 * Checks steel members against one design standard by turning forces and moments into
 * demand-versus-capacity results for tension, compression, bending, shear and their combinations.
 * Each public check either computes a capacity in the nested Calculations class and pairs it with
 * the demand in a CheckUnity, or hands the whole check to AISC2010Spec.LRFD, as done for angles,
 * some tees and every torsion check. Calculations classifies each plate element as compact,
 * noncompact or slender from its width-to-thickness ratio, and that class then selects the moment
 * formula and the lateral-torsional branch. Composite and seismic entry points return fixed
 * placeholder results.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Units;
using IXRARIX.Core.Engineering;
using IXRARIX.Design.Members.Model;
using IXRARIX.Design.Results;
using IXRARIX.Data.Shapes;
using IXRARIX.Data.Shapes.Parametric;
using IXRARIX.Design.Basic.Model;

namespace IXRARIX.Design.Members.Steel
{
    public class CISC2014Spec : ISteelSpec
    {
        /// <summary>
        /// The one shared instance; the private constructor below stops callers from creating any
        /// other.
        /// </summary>
        public static readonly CISC2014Spec LRFD = new CISC2014Spec ();

        private CISC2014Spec () {
        }

        /// <summary>
        /// ShearCapacity gives the nominal resistance, and 0.9 is passed to CheckUnity alongside it
        /// rather than being multiplied in here.
        /// </summary>
        public CheckUnity CheckShear (SteelShape shape, double shearForce, bool isWeak) {
            SpecCapacity sc = Calculations.ShearCapacity (shape, isWeak);
            return new CheckUnity (shearForce, 0.9, sc);
        }

        /// <summary>
        /// The direction flag is passed straight through as the weak-axis flag, so angles use the
        /// same shear-area and ratio logic as other shapes.
        /// </summary>
        public CheckUnity CheckShearAngle (SteelShape angle, double shearForce, bool isGeoYDirection) {
            return CheckShear (angle, shearForce, isGeoYDirection);
        }

        /// <summary>
        /// Unlike the other checks, the 0.9 factor is multiplied into the capacity here, so
        /// CheckUnity receives a finished capacity, a force unit and a clause label.
        /// </summary>
        public CheckUnity CheckTension (SteelShape shape, double tensionForce) {
            double capacity = 0.9 * shape.Fy * shape.Area;
            return new CheckUnity (tensionForce, capacity, ETUnit.FORCE_UNIT, "E1,D2");
        }

        /// <summary>
        /// All three capacity candidates come from Calculations.CompressionCapacity, and the demand
        /// keeps whatever sign the caller passed.
        /// </summary>
        public CheckUnity CheckCompression (SteelShape shape, double compression, double KLz, double KLy, double KLtor, bool checkContrainedFTB) {
            SpecCapacity sc = Calculations.CompressionCapacity (shape, KLz, KLy, KLtor);
            return new CheckUnity (compression, 0.9, sc);
        }

        /// <summary>
        /// Angles, double angles and tees whose geometric Ix is smaller than Iy are sent whole to
        /// the AISC 2010 strong-bending check, so none of the element classes below are used for
        /// them.
        /// </summary>
        public CheckUnity CheckStrongBending (SteelShape shape, double Mz, double Fx, double Lb, double Cb) {
            if (shape.IsAngle || shape.IsDoubleAngle || (shape.IsTee && shape.IxGeo < shape.IyGeo)) {
                return AISC2010Spec.LRFD.CheckStrongBending (shape, Mz, Fx, Lb, Cb);
            }
            SpecCapacity sc = Calculations.StrongBendingCapacity (shape, Mz, Fx, Lb, Cb);
            // The assertion only reports a null capacity through the debugging helper; the
            // CheckUnity is built either way.
            Debugging.AssertObject (sc, Default.LocRM (705846));
            return new CheckUnity (Mz, 0.9, sc);
        }

        /// <summary>
        /// There is no Cb argument; the weak-axis capacity uses Cb = 1 and skips lateral-torsional
        /// buckling, so only section strength governs.
        /// </summary>
        public CheckUnity CheckWeakBending (SteelShape shape, double My, double Fx, double Lb) {
            if (shape.IsAngle || shape.IsDoubleAngle || (shape.IsTee && shape.IxGeo < shape.IyGeo)) {
                return AISC2010Spec.LRFD.CheckWeakBending (shape, My, Fx, Lb);
            }
            SpecCapacity sc = Calculations.WeakBendingCapacity (shape, My, Fx, Lb);
            Debugging.AssertObject (sc, Default.LocRM (705846));
            return new CheckUnity (My, 0.9, sc);
        }

        /// <summary>
        /// Cb = 4|Mmax| / sqrt(Mmax² + 4MA² + 7MB² + 4MC²), limited to 1.0 to 2.5; pipes and
        /// asymmetric shapes keep 1.0. Uniform moment M gives sqrt(16M²) = 4M, so Cb = 1.0. With
        /// Mmax = 100, MA = MC = 50 and MB = 100 the root is sqrt(100000) ≈ 316.2, giving Cb ≈
        /// 1.265. The last argument is not read.
        /// </summary>
        public double CalculateCb (SteelShape shape, double Mmax, double MA, double MB, double MC, bool ignored) {
            double cb = 1.0;
            if (shape.IsPipe) {
                return cb;
            }
            if (!shape.IsDoublySymmetric && !shape.IsOnlySinglySymmetric) {
                return cb;
            }
            double denominator = Math.Sqrt (Mmax * Mmax + 4.0 * MA * MA + 7.0 * MB * MB + 4.0 * MC * MC);
            // A zero or NaN denominator fails the > 0 test, so Cb stays at 1.0 and there is no
            // division by zero.
            if (!(denominator > 0.0)) {
                return cb;
            }
            cb = 4.0 * Math.Abs (Mmax) / denominator;
            DoubleUtility.CorrectForRangeAlways (ref cb, 1.0, 2.5);
            return cb;
        }

        /// <summary>
        /// A negative Fx means compression and selects the compression check and compression
        /// interaction; zero or positive Fx goes through the tension path. Strong bending uses Lbz
        /// and Cbz, while weak bending receives bracing.Ly as its unbraced length.
        /// </summary>
        public CheckUnity CheckCombined (SteelShape shape, double Fx, double Mz, double My, BracingLengths bracing, double Cbz, bool checkContrainedFTB) {
            bool isCompression = Fx < 0.0;
            CheckUnity axial = Fx < 0.0 ? CheckCompression (shape, Fx, bracing.KLz, bracing.KLy, bracing.KLtor, checkContrainedFTB) : CheckTension (shape, Fx);
            CheckUnity strong = CheckStrongBending (shape, Mz, Fx, bracing.Lbz, Cbz);
            CheckUnity weak = CheckWeakBending (shape, My, Fx, bracing.Ly);
            if (!isCompression) {
                return Calculations.CombinedTension (shape, axial, strong, weak);
            }
            return Calculations.CombinedCompression (shape, axial, strong, weak);
        }

        /// <summary>
        /// Every torsion check, here and in the next two methods, is taken unchanged from the AISC
        /// 2010 LRFD specification.
        /// </summary>
        public CheckUnity CheckCombinedTorsion (SteelShape shape, double unityP, double unityMz, double unityMy, double unityVz, double unityVy, double Tx, double? phi1, double? phi2, double? phi3, double L) {
            return AISC2010Spec.LRFD.CheckCombinedTorsion (shape, unityP, unityMz, unityMy, unityVz, unityVy, Tx, phi1, phi2, phi3, L);
        }

        public CheckUnity CheckTorsionShear (SteelShape shape, double Tx, double? phi1, double? phi3, double L) {
            return AISC2010Spec.LRFD.CheckTorsionShear (shape, Tx, phi1, phi3, L);
        }

        public CheckUnity CheckTorsionNormal (SteelShape shape, double phi2) {
            return AISC2010Spec.LRFD.CheckTorsionNormal (shape, phi2);
        }

        /// <summary>
        /// Composite beams are not handled by this spec; the moment is reported as demand in an
        /// unsupported result instead of a capacity.
        /// </summary>
        public CheckUnity CheckCompositeBending (SteelShape shape, CompositeBeamParameters compositeBeam, double Mz, double Lb, double L, int Nstuds) {
            return NotSupported (Mz);
        }

        /// <summary>
        /// Deflections of composite beams are left unscaled.
        /// </summary>
        public DeflectionScale CalcCompositeDeflectionScale (SteelShape shape, CompositeBeamParameters cb, double span, int Nstuds) {
            return DeflectionScale.One;
        }

        /// <summary>
        /// Detailing returns the same unsupported result, using a fixed demand value.
        /// </summary>
        public CheckUnity CheckCompositeDetailing (SteelShape shape, CompositeBeamParameters cb) {
            return NotSupported (2.0);
        }

        /// <summary>
        /// Builds a result from the demand, a moment unit and two localized strings, with no
        /// capacity, so callers get a message in place of a ratio.
        /// </summary>
        private static CheckUnity NotSupported (double demand) {
            return new CheckUnity (demand, ETUnit.MOMENT_UNIT, Default.LocRM (341820), Default.LocRM (705896));
        }

        /// <summary>
        /// Seismic checks are switched off for this spec, and the compactness check below returns
        /// null, which callers must be ready to handle.
        /// </summary>
        public bool NeedsSeismicCheck (SteelParameters sp) {
            return false;
        }

        public CheckUnity CheckSeismicCompact (SteelShape shape, SteelParameters sp, bool hasFlexure, double Pu, Framing framing) {
            return null;
        }

        /// <summary>
        /// Holds the stateless formulas: element slenderness and class, compressive resistance with
        /// flexural, torsional and slender-section buckling, bending with section and
        /// lateral-torsional limits, shear resistance and the combined interaction ratios.
        /// </summary>
        private static class Calculations
        {
            /// <summary>
            /// The numeric order matters: WorseClass picks the larger underlying value, so Slender
            /// outranks Noncompact, which outranks Compact.
            /// </summary>
            private enum SectionClass
            {
                Compact = 0,
                Noncompact = 1,
                Slender = 2
            }

            /// <summary>
            /// Selects the constant used in LimitRatio and YieldStressAtLimit, which must stay
            /// paired so that one inverts the other.
            /// </summary>
            private enum ElementLimit
            {
                Flange = 0,
                Web = 1,
                AngleLeg = 2,
                TeeStem = 3,
                RoundWall = 4
            }

            /// <summary>
            /// Selects the compact and noncompact limit pair in ElementClass; Web and WebWithAxial
            /// share one formula and differ only in the axial ratio callers pass.
            /// </summary>
            private enum ElementCase
            {
                Flange = 0,
                Outstand = 1,
                StiffenedWall = 2,
                Web = 3,
                WebWithAxial = 4,
                RoundWall = 5
            }

            /// <summary>
            /// I-shapes, channels and tees compare b_t with the flange limit and h_tw with the web
            /// or stem limit. Angles and rectangular tubes compare both ratios with the single
            /// non-flange limit. Pipes use Depth/Tf, solid rectangles and circles are never
            /// slender, and any other type throws.
            /// </summary>
            private static bool IsSlender (SteelShape shape) {
                switch (shape.Type) {
                  case SteelShape.ShapeType.Channel:
                  case SteelShape.ShapeType.IShape:
                  case SteelShape.ShapeType.Tee:
                    return shape.b_t > SlendernessLimit (shape, true) || shape.h_tw > SlendernessLimit (shape, false);
                  case SteelShape.ShapeType.Angle:
                  case SteelShape.ShapeType.DoubleAngle:
                  case SteelShape.ShapeType.RectangularTube:
                    return shape.b_t > SlendernessLimit (shape, false) || shape.h_tw > SlendernessLimit (shape, false);
                  case SteelShape.ShapeType.Pipe:
                    return shape.Depth / shape.Tf > SlendernessLimit (shape, false);
                  case SteelShape.ShapeType.Rectangle:
                  case SteelShape.ShapeType.Circle:
                    return false;
                  default:
                    throw new NotImplementedException (Default.LocRM (706006));
                }
            }

            private static double SlendernessLimit (SteelShape shape, bool isFlange) {
                // Fy is multiplied by 6.896551724137931, the reciprocal of the 0.145 factor in
                // YieldStressAtLimit, to put it on the scale of the limit constants. For Fy = 50
                // this gives fy ≈ 344.8, sqrt ≈ 18.57, so the flange limit is 200/18.57 ≈ 10.77
                // and the web limit is 670/18.57 ≈ 36.08.
                double fy = shape.Fy * 6.896551724137931;
                switch (shape.Type) {
                  case SteelShape.ShapeType.Angle:
                  case SteelShape.ShapeType.DoubleAngle:
                    return LimitRatio (ElementLimit.AngleLeg, fy);
                  case SteelShape.ShapeType.Tee:
                    if (isFlange) {
                        return LimitRatio (ElementLimit.Flange, fy);
                    }
                    return LimitRatio (ElementLimit.TeeStem, fy);
                  case SteelShape.ShapeType.Channel:
                  case SteelShape.ShapeType.IShape:
                    if (isFlange) {
                        return LimitRatio (ElementLimit.Flange, fy);
                    }
                    return LimitRatio (ElementLimit.Web, fy);
                  case SteelShape.ShapeType.Pipe:
                    return LimitRatio (ElementLimit.RoundWall, fy);
                  case SteelShape.ShapeType.RectangularTube:
                    return LimitRatio (ElementLimit.Web, fy);
                  case SteelShape.ShapeType.Rectangle:
                  case SteelShape.ShapeType.Circle:
                    // The value is so large that no real ratio exceeds it, so solid sections never
                    // count as slender here.
                    return 1e30;
                  default:
                    throw new NotImplementedException (Default.LocRM (706006));
                }
            }

            private static double LimitRatio (ElementLimit limit, double fy) {
                switch (limit) {
                  default:
                    throw new NotImplementedException (Default.LocRM (706040));
                  case ElementLimit.Flange:
                    return 200d / Math.Sqrt (fy);
                  case ElementLimit.Web:
                    return 670d / Math.Sqrt (fy);
                  case ElementLimit.AngleLeg:
                    return 250d / Math.Sqrt (fy);
                  case ElementLimit.TeeStem:
                    return 340d / Math.Sqrt (fy);
                  case ElementLimit.RoundWall:
                    return 23000d / fy;
                }
            }

            /// <summary>
            /// Finds the yield stress at which the element's actual ratio would sit exactly on its
            /// slenderness limit, using YieldStressAtLimit. Shapes not listed return Fy unchanged
            /// instead of throwing. Pipes pass b_t as their wall ratio.
            /// </summary>
            private static double EffectiveYieldStress (SteelShape shape, bool isFlange) {
                switch (shape.Type) {
                  case SteelShape.ShapeType.Channel:
                  case SteelShape.ShapeType.IShape:
                    if (isFlange) {
                        return YieldStressAtLimit (ElementLimit.Flange, shape.b_t);
                    }
                    return YieldStressAtLimit (ElementLimit.Web, shape.h_tw);
                  case SteelShape.ShapeType.Angle:
                  case SteelShape.ShapeType.DoubleAngle:
                    if (isFlange) {
                        return YieldStressAtLimit (ElementLimit.AngleLeg, shape.b_t);
                    }
                    return YieldStressAtLimit (ElementLimit.AngleLeg, shape.h_tw);
                  case SteelShape.ShapeType.Tee:
                    if (isFlange) {
                        return YieldStressAtLimit (ElementLimit.Flange, shape.b_t);
                    }
                    return YieldStressAtLimit (ElementLimit.TeeStem, shape.h_tw);
                  case SteelShape.ShapeType.Pipe:
                    return YieldStressAtLimit (ElementLimit.RoundWall, shape.b_t);
                  case SteelShape.ShapeType.RectangularTube:
                    if (isFlange) {
                        return YieldStressAtLimit (ElementLimit.Web, shape.b_t);
                    }
                    return YieldStressAtLimit (ElementLimit.Web, shape.h_tw);
                  default:
                    return shape.Fy;
                }
            }

            /// <summary>
            /// Inverts LimitRatio: solves ratio = C/sqrt(fy) for fy, then multiplies by 0.145 to
            /// return to Fy's scale. A flange with b_t = 12 gives (200/12)² ≈ 277.8, then × 0.145 ≈
            /// 40.3, lower than an Fy of 50. Round walls use the linear form 23000/ratio.
            /// </summary>
            private static double YieldStressAtLimit (ElementLimit limit, double ratio) {
                switch (limit) {
                  default:
                    throw new NotImplementedException (Default.LocRM (706040));
                  case ElementLimit.Flange:
                    return Math.Pow (200d / ratio, 2d) * 0.14500000000000002;
                  case ElementLimit.Web:
                    return Math.Pow (670d / ratio, 2d) * 0.14500000000000002;
                  case ElementLimit.AngleLeg:
                    return Math.Pow (250d / ratio, 2d) * 0.14500000000000002;
                  case ElementLimit.TeeStem:
                    return Math.Pow (340d / ratio, 2d) * 0.14500000000000002;
                  case ElementLimit.RoundWall:
                    return 23000d / ratio * 0.14500000000000002;
                }
            }

            /// <summary>
            /// The section takes the worse of its flange and web classes; the axial force only
            /// affects the web limits.
            /// </summary>
            private static SectionClass ControllingClass (SteelShape shape, double axial, bool isWeak, bool isPositive) {
                return WorseClass (FlangeClass (shape, isWeak, isPositive), WebClass (shape, axial, isWeak, isPositive));
            }

            private static SectionClass WorseClass (SectionClass first, SectionClass second) {
                // Enum GetHashCode yields the underlying int, so MaxBy returns the class with the
                // higher value, which is the less favourable one.
                return MoreLinq.MaxBy<SectionClass, int> (new SectionClass[] { first, second }, c => c.GetHashCode ());
            }

            /// <summary>
            /// The flanges' ratio and limit case depend on shape and axis. Angles use the larger
            /// leg ratio against flange limits. For tees, when the weak-axis flag matches which
            /// geometric inertia is larger, the flange is checked as an outstand; otherwise a
            /// positive moment makes it compact and a negative one uses flange limits. Other types
            /// throw.
            /// </summary>
            private static SectionClass FlangeClass (SteelShape shape, bool isWeak, bool isPositive) {
                double fy = shape.Fy * 6.896551724137931;
                switch (shape.Type) {
                  case SteelShape.ShapeType.Angle:
                  case SteelShape.ShapeType.DoubleAngle:
                    return ElementClass (Math.Max (shape.b_t, shape.h_tw), ElementCase.Flange, fy, 0d);
                  case SteelShape.ShapeType.Tee:
                    if ((shape.IxGeo > shape.IyGeo) == isWeak) {
                        return ElementClass (shape.b_t, ElementCase.Outstand, fy, 0d);
                    }
                    if (isPositive) {
                        return SectionClass.Compact;
                    }
                    return ElementClass (shape.b_t, ElementCase.Flange, fy, 0d);
                  case SteelShape.ShapeType.Channel:
                  case SteelShape.ShapeType.IShape:
                    return ElementClass (shape.b_t, isWeak ? ElementCase.Outstand : ElementCase.Flange, fy, 0d);
                  case SteelShape.ShapeType.Pipe:
                    return ElementClass (shape.b_t, ElementCase.RoundWall, fy, 0d);
                  case SteelShape.ShapeType.RectangularTube:
                    return ElementClass (shape.b_t, ElementCase.StiffenedWall, fy, 0d);
                  case SteelShape.ShapeType.Rectangle:
                  case SteelShape.ShapeType.Circle:
                    return SectionClass.Compact;
                  default:
                    throw new IXRARIXException (Default.LocRM (706098));
                }
            }

            private static SectionClass WebClass (SteelShape shape, double axial, bool isWeak, bool isPositive) {
                double compression = axial < 0d ? -axial : 0d;
                // The ratio is the compression force over 0.9·A·Fy, and tension counts as zero.
                // For example, a compression equal to 0.3 × 0.9·A·Fy gives axialRatio = 0.3.
                double axialRatio = compression / (0.9 * shape.Area * shape.Fy);
                double fy = shape.Fy * 6.896551724137931;
                switch (shape.Type) {
                  case SteelShape.ShapeType.Channel:
                  case SteelShape.ShapeType.IShape:
                    // Only strong-axis bending of I-shapes and channels lowers the web limits with
                    // axial load; weak-axis bending passes a ratio of zero.
                    if (isWeak) {
                        return ElementClass (shape.h_tw, ElementCase.Web, fy, 0d);
                    }
                    return ElementClass (shape.h_tw, ElementCase.WebWithAxial, fy, axialRatio);
                  case SteelShape.ShapeType.Angle:
                  case SteelShape.ShapeType.DoubleAngle:
                    return ElementClass (Math.Max (shape.b_t, shape.h_tw), ElementCase.Flange, fy, 0d);
                  case SteelShape.ShapeType.Tee:
                    // For tees the stem is the reverse of the flange: compact when the axis flag
                    // matches the stiffer geometric axis or the moment is negative, and checked as
                    // an outstand only for positive moment about the other axis.
                    if ((shape.IxGeo > shape.IyGeo) == isWeak) {
                        return SectionClass.Compact;
                    }
                    if (isPositive) {
                        return ElementClass (shape.h_tw, ElementCase.Outstand, fy, 0d);
                    }
                    return SectionClass.Compact;
                  case SteelShape.ShapeType.Pipe:
                    return ElementClass (shape.b_t, ElementCase.RoundWall, fy, 0d);
                  case SteelShape.ShapeType.RectangularTube:
                    return ElementClass (shape.h_tw, ElementCase.StiffenedWall, fy, 0d);
                  case SteelShape.ShapeType.Rectangle:
                  case SteelShape.ShapeType.Circle:
                    return SectionClass.Compact;
                  default:
                    throw new IXRARIXException (Default.LocRM (706098));
                }
            }

            /// <summary>
            /// Limits are constant over sqrt(fy), except round walls, which use constant over fy.
            /// With Fy = 50 (sqrt fy ≈ 18.57) and axialRatio 0.3, the web compact limit is 1700 ×
            /// 0.817 / 18.57 ≈ 74.8 and the noncompact limit is 1900 × 0.805 / 18.57 ≈ 82.4.
            /// </summary>
            private static SectionClass ElementClass (double ratio, ElementCase elementCase, double fy, double axialRatio = 0d) {
                double sqrtFy = Math.Sqrt (fy);
                switch (elementCase) {
                  default:
                    return SectionClass.Slender;
                  case ElementCase.Flange:
                    return Classify (ratio, 170d / sqrtFy, 200d / sqrtFy);
                  case ElementCase.Outstand:
                    return Classify (ratio, 170d / sqrtFy, 340d / sqrtFy);
                  case ElementCase.StiffenedWall:
                    return Classify (ratio, 525d / sqrtFy, 670d / sqrtFy);
                  case ElementCase.Web:
                  case ElementCase.WebWithAxial:
                    return Classify (ratio, 1700.0 * (1.0 - 0.61 * axialRatio) / sqrtFy, 1900.0 * (1.0 - 0.65 * axialRatio) / sqrtFy);
                  case ElementCase.RoundWall:
                    return Classify (ratio, 18000d / fy, 66000d / fy);
                }
            }

            /// <summary>
            /// Both limits are inclusive, so a ratio exactly equal to compactLimit is Compact.
            /// </summary>
            private static SectionClass Classify (double ratio, double compactLimit, double noncompactLimit) {
                if (ratio <= compactLimit) {
                    return SectionClass.Compact;
                }
                if (ratio <= noncompactLimit) {
                    return SectionClass.Noncompact;
                }
                return SectionClass.Slender;
            }

            /// <summary>
            /// Flexural buckling always yields a candidate, while the torsional and slender-section
            /// candidates are null when they do not apply; SpecCapacityComparer.Controlling chooses
            /// among the three.
            /// </summary>
            public static SpecCapacity CompressionCapacity (SteelShape shape, double KLz, double KLy, double KLtor) {
                SpecCapacity flexural = FlexuralBucklingCapacity (shape, KLz, KLy);
                SpecCapacity torsional = TorsionalBucklingCapacity (shape, KLz, KLy, KLtor);
                SpecCapacity slender = SlenderSectionCapacity (shape, KLz, KLy, KLtor);
                return SpecCapacityComparer.Controlling (new SpecCapacity[] {
                    flexural,
                    torsional,
                    slender
                });
            }

            /// <summary>
            /// The larger of the two KL/r values gives the Euler stress. A zero length makes the
            /// slenderness 0 and fe infinite, so the resistance becomes A·Fy and the Fe detail is
            /// left off because of the finite-value test passed to MapIf.
            /// </summary>
            private static SpecCapacity FlexuralBucklingCapacity (SteelShape shape, double KLz, double KLy) {
                double slendernessZ = KLz / shape.Rz;
                double slendernessY = KLy / shape.Ry;
                double fe = EulerStress (shape.E, slendernessZ, slendernessY);
                double capacity = CompressiveResistance (shape.Fy, fe, shape.Area);
                string text = shape.IsAngle ? Default.LocRM (706164) : Default.LocRM (706148);
                return FunctionalExtensions.MapIf<SpecCapacity> (new SpecCapacity (capacity, ETUnit.FORCE_UNIT, text), !DoubleUtility.IsNanOrInfinity (fe), sc => sc.WithDetail (Default.LocRM (703252), ETUnit.STRESS_UNIT, fe));
            }

            private static SpecCapacity TorsionalBucklingCapacity (SteelShape shape, double KLz, double KLy, double KLtor) {
                // Shapes that are not torsionally open give no torsional candidate.
                if (!shape.IsTorsionallyOpen) {
                    return null;
                }
                double fe = ElasticBucklingStress (shape, KLz, KLy, KLtor);
                return FunctionalExtensions.MapIf<SpecCapacity> (new SpecCapacity (CompressiveResistance (shape.Fy, fe, shape.Area), ETUnit.FORCE_UNIT, Default.LocRM (706180)), !DoubleUtility.IsNanOrInfinity (fe), sc => sc.WithDetail (Default.LocRM (703252), ETUnit.STRESS_UNIT, fe));
            }

            private static SpecCapacity SlenderSectionCapacity (SteelShape shape, double KLz, double KLy, double KLtor) {
                if (!IsSlender (shape)) {
                    return null;
                }
                // The effective yield is the smallest of Fy and the two back-calculated element
                // stresses, so a slender element lowers the squash load.
                double flangeFy = EffectiveYieldStress (shape, true);
                double webFy = EffectiveYieldStress (shape, false);
                double effectiveFy = DoubleUtility.Min (new double[] { flangeFy, webFy, shape.Fy });
                double slendernessZ = KLz / shape.Rz;
                double slendernessY = KLy / shape.Ry;
                double flexuralFe = EulerStress (shape.E, slendernessZ, slendernessY);
                // The lower of the flexural and torsional elastic stresses is used.
                // ElasticBucklingStress throws when Cw is missing, so slender shapes need a
                // warping constant.
                double torsionalFe = ElasticBucklingStress (shape, KLz, KLy, KLtor);
                double fe = Math.Min (flexuralFe, torsionalFe);
                double capacity = CompressiveResistance (effectiveFy, fe, shape.Area);
                // A negative sentinel fe from AsymmetricBucklingStress makes the square root NaN,
                // and fe = 0 drives the resistance to 0; either way this test catches it and
                // returns a result that holds a message instead of a number.
                if (!(capacity > 0d)) {
                    return new SpecCapacity ("Effective Length less than zero", ETUnit.FORCE_UNIT, Default.LocRM (706244));
                }
                return FunctionalExtensions.MapIf<SpecCapacity> (new SpecCapacity (capacity, ETUnit.FORCE_UNIT, Default.LocRM (706260)).WithDetail (Default.LocRM (706278), ETUnit.STRESS_UNIT, effectiveFy), !DoubleUtility.IsNanOrInfinity (fe), sc => sc.WithDetail (Default.LocRM (703252), ETUnit.STRESS_UNIT, fe));
            }

            /// <summary>
            /// Cr = A·Fy·(1 + λ^2.68)^(-1/1.34) with λ = sqrt(Fy/Fe). At λ = 1 the factor is
            /// 2^-0.746 ≈ 0.596, so Cr ≈ 0.596·A·Fy.
            /// </summary>
            private static double CompressiveResistance (double fy, double fe, double area) {
                double lambda = Math.Sqrt (fy / fe);
                return area * fy * Math.Pow (1.0 + Math.Pow (lambda, 2.68), -1.0 / 1.34);
            }

            private static double EulerStress (double E, double slendernessA, double slendernessB) {
                // Passing 0 for one argument makes the other govern, which is how
                // ElasticBucklingStress gets single-axis Euler stresses.
                double slenderness = Math.Max (slendernessA, slendernessB);
                return Math.PI * Math.PI * E / (slenderness * slenderness);
            }

            private static double ElasticBucklingStress (SteelShape shape, double KLz, double KLy, double KLtor) {
                double? cw = shape.Cw;
                if (!cw.HasValue) {
                    throw new IXRARIXException (Default.LocRM (702512));
                }
                double slendernessMajor, slendernessMinor;
                // The z and y lengths are paired with their radii and labelled major or minor by
                // which geometric inertia is larger.
                PrincipalSlenderness (shape, KLz, KLy, out slendernessMajor, out slendernessMinor);
                double fex = EulerStress (shape.E, slendernessMajor, 0d);
                double fey = EulerStress (shape.E, 0d, slendernessMinor);
                double piSquaredE = Math.PI * Math.PI * shape.E;
                // Fez = (π²·E·Cw / KLtor² + G·J) / (A·r0²). A zero KLtor makes the warping term
                // infinite.
                double fez = (piSquaredE * cw.Value / Math.Pow (KLtor, 2d) + shape.G * shape.J) * (1d / (shape.Area * Math.Pow (shape.ro, 2d)));
                List<double> stresses = new List<double> {
                    fex,
                    fey,
                    fez
                };
                if (shape.IsDoublySymmetric) {
                    return stresses.Min ();
                }
                if (shape.IsOnlySinglySymmetric) {
                    double H = shape.H;
                    // Singly symmetric shapes combine Fey and Fez with H through the closed-form
                    // quadratic root; Fex plays no part in this branch.
                    return (fey + fez) / (2d * H) * (1d - Math.Sqrt (1d - 4d * fey * fez * H / Math.Pow (fey + fez, 2d)));
                }
                // A non-finite stress makes this candidate infinite, so an unbounded stress does
                // not govern the asymmetric case.
                if (stresses.Any (s => DoubleUtility.IsNanOrInfinity (s))) {
                    return double.PositiveInfinity;
                }
                return AsymmetricBucklingStress (fex, fey, fez, shape.PrincipalShearCenter.X, shape.PrincipalShearCenter.Y, shape.ro);
            }

            /// <summary>
            /// Returns the lowest root of BucklingCubic by an integer scan followed by bisection.
            /// Negative returns flag bad input: -1 for a non-positive r0 and -2 for non-positive or
            /// NaN buckling stresses.
            /// </summary>
            private static double AsymmetricBucklingStress (double fex, double fey, double fez, double x0, double y0, double r0) {
                if (r0 <= 0d) {
                    return -1d;
                }
                if (fex <= 0d || fey <= 0d || !(fez > 0d)) {
                    return -2d;
                }
                double xRatio = Math.Pow (x0 / r0, 2d);
                double yRatio = Math.Pow (y0 / r0, 2d);
                // With all three stresses positive the cubic at zero equals -fex·fey·fez, which is
                // negative, so the first sign change found is the lowest root.
                double valueAtZero = BucklingCubic (0d, fex, fey, fez, xRatio, yRatio);
                double lower = 0d, upper = 0d, lowerValue = 0d;
                int maxStress = 100000;
                double stress = 100001.0;
                // Steps through whole-number stresses from 1 to 99999. A change of sign brackets
                // the root within one unit; an exact zero is returned at once.
                for (int step = 1; step < maxStress; step++) {
                    stress = step;
                    double value = BucklingCubic (stress, fex, fey, fez, xRatio, yRatio);
                    if (!(value * valueAtZero >= 0d)) {
                        lower = stress - 1d;
                        lowerValue = BucklingCubic (lower, fex, fey, fez, xRatio, yRatio);
                        upper = stress;
                        break;
                    }
                    if (DoubleUtility.IsZero (value)) {
                        return stress;
                    }
                }
                // The loop ends at 99999, so this test does not fire. If no sign change was found,
                // lower and upper are still 0, the bisection is skipped and the method returns 0.
                if (stress >= maxStress) {
                    return 0d;
                }
                double tolerance = 0.001;
                // Halving a one-unit bracket ten times narrows it below the 0.001 tolerance.
                // lowerValue is updated with lower so the sign test stays against the current
                // lower end.
                while (upper - lower > tolerance) {
                    stress = (lower + upper) / 2d;
                    double value = BucklingCubic (stress, fex, fey, fez, xRatio, yRatio);
                    if (value * lowerValue < 0d) {
                        upper = stress;
                    } else {
                        if (DoubleUtility.IsZero (value)) {
                            return stress;
                        }
                        lower = stress;
                        lowerValue = value;
                    }
                }
                return (upper + lower) / 2d;
            }

            /// <summary>
            /// The asymmetric buckling cubic. With shear-centre offsets x0 = y0 = 0 both correction
            /// terms vanish and the roots are fex, fey and fez, so the scan returns their minimum.
            /// </summary>
            private static double BucklingCubic (double stress, double fex, double fey, double fez, double xRatio, double yRatio) {
                double s = stress, s2 = s * s;
                return (s - fex) * (s - fey) * (s - fez) - s2 * (s - fex) * yRatio - s2 * (s - fey) * xRatio;
            }

            private static void PrincipalSlenderness (SteelShape shape, double KLz, double KLy, out double major, out double minor) {
                if (shape.IxGeo >= shape.IyGeo) {
                    major = KLz / shape.Rz;
                    minor = KLy / shape.Ry;
                } else {
                    major = KLy / shape.Ry;
                    minor = KLz / shape.Rz;
                }
            }

            public static SpecCapacity StrongBendingCapacity (SteelShape shape, double Mz, double Fx, double Lb, double Cb) {
                // The sign of Mz picks which side is in compression for tees; strong-axis bending
                // keeps the given Cb and allows lateral-torsional buckling.
                return BendingCapacity (shape, (Mz > 0.0), Fx, Lb, Cb, false);
            }

            public static SpecCapacity WeakBendingCapacity (SteelShape shape, double My, double Fx, double Lb) {
                return BendingCapacity (shape, (My > 0.0), Fx, Lb, 1.0, true);
            }

            /// <summary>
            /// Section strength comes from the two element classes, and lateral-torsional buckling
            /// is added only for strong-axis bending; the comparer picks between them when both
            /// exist.
            /// </summary>
            private static SpecCapacity BendingCapacity (SteelShape shape, bool isPositive, double Fx, double Lb, double Cb, bool isWeak) {
                SectionClass flangeClass = FlangeClass (shape, isWeak, isPositive);
                SectionClass webClass = WebClass (shape, Fx, isWeak, isPositive);
                SectionClass sectionClass = WorseClass (flangeClass, webClass);
                SpecCapacity section = SectionBendingCapacity (shape, flangeClass, webClass, isWeak);
                SpecCapacity lateral = !isWeak ? LateralTorsionalCapacity (shape, isPositive, sectionClass, Lb, Cb, isWeak) : null;
                return SpecCapacityComparer.Controlling (section, lateral);
            }

            /// <summary>
            /// A compact section uses the plastic moment and a noncompact one the yield moment.
            /// Only a slender flange with a non-slender web gets an effective-section moment; a
            /// slender web, with or without a slender flange, gives zero capacity.
            /// </summary>
            private static SpecCapacity SectionBendingCapacity (SteelShape shape, SectionClass flangeClass, SectionClass webClass, bool isWeak) {
                SectionClass sectionClass = WorseClass (flangeClass, webClass);
                switch (sectionClass) {
                  case SectionClass.Compact:
                    return new SpecCapacity (PlasticMoment (shape, isWeak), ETUnit.MOMENT_UNIT, Default.LocRM (706340));
                  case SectionClass.Noncompact:
                    return new SpecCapacity (YieldMoment (shape, isWeak), ETUnit.MOMENT_UNIT, Default.LocRM (706354));
                  case SectionClass.Slender:
                    if (flangeClass == SectionClass.Slender) {
                        if (webClass == SectionClass.Slender) {
                            return new SpecCapacity (0.0, ETUnit.MOMENT_UNIT, Default.LocRM (706368));
                        }
                        return EffectiveSectionCapacity (shape, isWeak);
                    }
                    return new SpecCapacity (0.0, ETUnit.MOMENT_UNIT, Default.LocRM (706436));
                  default:
                    throw new IXRARIXException (Default.LocRM (706288));
                }
            }

            private static SpecCapacity LateralTorsionalCapacity (SteelShape shape, bool isPositive, SectionClass sectionClass, double Lb, double Cb, bool isWeak) {
                // No unbraced length means no lateral-torsional candidate, so section strength
                // governs alone.
                if (DoubleUtility.IsZero (Lb)) {
                    return null;
                }
                double plasticMoment = PlasticMoment (shape, isWeak);
                double yieldMoment = YieldMoment (shape, isWeak);
                double residualMoment = ReducedYieldMoment (shape, isWeak);
                // Closed and solid sections have no lateral-torsional limit here.
                if (shape.IsRectangle || shape.IsRound || shape.IsRectTube || shape.IsPipe) {
                    return null;
                }
                if (shape.IsDoublySymmetric && sectionClass == SectionClass.Compact) {
                    return CompactLateralTorsional (shape, plasticMoment, Lb, Cb);
                }
                if (shape.IsDoublySymmetric || shape.IsChannel) {
                    return DoublySymmetricLateralTorsional (shape, sectionClass, isWeak, yieldMoment, Lb, Cb);
                }
                // From BendingCapacity this is reached only with isWeak false, so the zero
                // capacity here applies to shapes that are neither doubly nor singly symmetric.
                if (!shape.IsOnlySinglySymmetric || isWeak) {
                    return new SpecCapacity (0.0, ETUnit.MOMENT_UNIT, Default.LocRM (706506));
                }
                return SinglySymmetricLateralTorsional (shape, residualMoment, Lb, Cb, sectionClass);
            }

            private static double PlasticMoment (SteelShape shape, bool isWeak) {
                if (!shape.IsAngle) {
                    return PlasticModulus (shape, isWeak) * shape.Fy;
                }
                return AnglePlasticMoment (shape, isWeak);
            }

            private static double AnglePlasticMoment (SteelShape shape, bool isWeak) {
                return 1.5 * YieldMoment (shape, isWeak);
            }

            private static double YieldMoment (SteelShape shape, bool isWeak) {
                if (!isWeak) {
                    return shape.SzMinimum * shape.Fy;
                }
                return shape.SyMinimum * shape.Fy;
            }

            /// <summary>
            /// The 0.7·My moment is the lower end of the singly symmetric inelastic range.
            /// </summary>
            private static double ReducedYieldMoment (SteelShape shape, bool isWeak) {
                return 0.7 * YieldMoment (shape, isWeak);
            }

            /// <summary>
            /// ZSecX and ZSecY are assigned to strong or weak by comparing geometric inertias, so a
            /// shape rotated so that IyGeo is the larger still gets its larger modulus for
            /// strong-axis bending.
            /// </summary>
            private static double PlasticModulus (SteelShape shape, bool isWeak) {
                if (shape.IxGeo > shape.IyGeo) {
                    return isWeak ? shape.ZSecY : shape.ZSecX;
                }
                return isWeak ? shape.ZSecX : shape.ZSecY;
            }

            /// <summary>
            /// Rebuilds the shape as a parametric clone with its width cut to the slenderness limit
            /// times the thickness, then uses the smaller of its two section moduli times Fy.
            /// Shapes it cannot rebuild, that fall past the ratio limit, or that are pipes or
            /// solids fall through to a zero capacity with a message; angles throw.
            /// </summary>
            private static SpecCapacity EffectiveSectionCapacity (SteelShape shape, bool isWeak) {
                string text = Default.LocRM (706548);
                double flangeRatio = 200d / Math.Sqrt (shape.Fy * 6.896551724137931);
                double wallRatio = 670d / Math.Sqrt (shape.Fy * 6.896551724137931);
                BaseParametricShape parametric = (shape.Shape as IParametricBase).CloneAsParametric ();
                double modulus;
                switch (shape.Type) {
                  case SteelShape.ShapeType.RectangularTube:
                    // With Fy = 50 and Tf = 0.5, the tube width becomes 36.08 × 0.5 ≈ 18.0, or
                    // 10.77 × 0.5 ≈ 5.39 for the flanged cases below.
                    parametric.Width = wallRatio * shape.Tf;
                    if (!parametric.HasValidDimensions) {
                        break;
                    }
                    IRectangularTube rectangularTube = parametric as IRectangularTube;
                    modulus = isWeak ? Math.Min (rectangularTube.S2Minus, rectangularTube.S2Plus) : Math.Min (rectangularTube.S1Minus, rectangularTube.S1Plus);
                    return new SpecCapacity (modulus * shape.Fy, ETUnit.MOMENT_UNIT, text).WithDetail ("Section Modulus", ETUnit.SECTION_MODULUS_UNIT, modulus);
                  case SteelShape.ShapeType.Angle:
                  case SteelShape.ShapeType.DoubleAngle:
                    throw new IXRARIXException (Default.LocRM (706578));
                  case SteelShape.ShapeType.Tee:
                    parametric.Width = flangeRatio * shape.Tf;
                    if (!parametric.HasValidDimensions) {
                        break;
                    }
                    ITee iTee = parametric as ITee;
                    // Tees and I-shapes test half the reduced width over the flange thickness,
                    // while channels test the full width, each against 60.
                    if (0.5 * iTee.Width / iTee.FlangeThickness > 60.0) {
                        break;
                    }
                    modulus = isWeak ? Math.Min (iTee.S2Minus, iTee.S2Plus) : Math.Min (iTee.S1Minus, iTee.S1Plus);
                    return new SpecCapacity (modulus * shape.Fy, ETUnit.MOMENT_UNIT, text).WithDetail ("Section Modulus", ETUnit.SECTION_MODULUS_UNIT, modulus);
                  case SteelShape.ShapeType.IShape:
                    parametric.Width = flangeRatio * shape.Tf;
                    if (!parametric.HasValidDimensions) {
                        break;
                    }
                    I_IShape iShape = parametric as I_IShape;
                    if (0.5 * iShape.Width / iShape.FlangeThickness > 60.0) {
                        break;
                    }
                    modulus = isWeak ? Math.Min (iShape.S2Minus, iShape.S2Plus) : Math.Min (iShape.S1Minus, iShape.S1Plus);
                    return new SpecCapacity (modulus * shape.Fy, ETUnit.MOMENT_UNIT, text).WithDetail ("Section Modulus", ETUnit.SECTION_MODULUS_UNIT, modulus);
                  case SteelShape.ShapeType.Channel:
                    parametric.Width = flangeRatio * shape.Tf;
                    if (!parametric.HasValidDimensions) {
                        break;
                    }
                    IChannel channel = parametric as IChannel;
                    if (channel.Width / channel.FlangeThickness > 60.0) {
                        break;
                    }
                    modulus = isWeak ? Math.Min (channel.S2Minus, channel.S2Plus) : Math.Min (channel.S1Minus, channel.S1Plus);
                    return new SpecCapacity (modulus * shape.Fy, ETUnit.MOMENT_UNIT, text).WithDetail ("Section Modulus", ETUnit.SECTION_MODULUS_UNIT, modulus);
                  case SteelShape.ShapeType.Pipe:
                  case SteelShape.ShapeType.Rectangle:
                  case SteelShape.ShapeType.Circle:
                    break;
                  default:
                    throw new IXRARIXException (Default.LocRM (706098));
                }
                return new SpecCapacity (0.0, ETUnit.MOMENT_UNIT, Default.LocRM (706676) + text + Default.LocRM (60910));
            }

            private static SpecCapacity CompactLateralTorsional (SteelShape shape, double plasticMoment, double Lb, double Cb) {
                double criticalMoment = CriticalMoment (shape, Cb, Lb);
                // The elastic critical moment is used up to 0.67·Mp; NaN also takes this branch
                // because the test is negated.
                if (!(criticalMoment > 0.67 * plasticMoment)) {
                    return new SpecCapacity (criticalMoment, ETUnit.MOMENT_UNIT, Default.LocRM (706730)).WithDetail (Default.LocRM (706750), ETUnit.MOMENT_UNIT, criticalMoment);
                }
                return InelasticMoment (criticalMoment, plasticMoment, Default.LocRM (706758)).WithDetail (Default.LocRM (706750), ETUnit.MOMENT_UNIT, criticalMoment);
            }

            private static SpecCapacity DoublySymmetricLateralTorsional (SteelShape shape, SectionClass sectionClass, bool isWeak, double yieldMoment, double Lb, double Cb) {
                double criticalMoment = CriticalMoment (shape, Cb, Lb);
                // A slender section replaces My with the effective-section moment as the upper
                // limit, but the 0.67 threshold is still measured against My.
                double limitMoment = sectionClass == SectionClass.Slender ? EffectiveSectionCapacity (shape, isWeak).Capacity : yieldMoment;
                if (criticalMoment > 0.67 * yieldMoment) {
                    return InelasticMoment (criticalMoment, limitMoment, Default.LocRM (706796)).WithDetail (Default.LocRM (706750), ETUnit.MOMENT_UNIT, criticalMoment);
                }
                return new SpecCapacity (criticalMoment, ETUnit.MOMENT_UNIT, Default.LocRM (706776)).WithDetail (Default.LocRM (706750), ETUnit.MOMENT_UNIT, criticalMoment);
            }

            private static SpecCapacity InelasticMoment (double criticalMoment, double limitMoment, string text) {
                // Mr = 1.15·M(1 - 0.28·M/Mu), capped at M. With M = 100 and Mu = 134 this gives
                // 115 × (1 - 0.209) ≈ 91.0. At Mu = 0.67·M it gives ≈ 0.67·M, matching the elastic
                // branch. A critical moment near zero gives 0.
                double moment = DoubleUtility.NotZeroWithTolerance (criticalMoment, 0.001) ? 1.15 * limitMoment * (1.0 - 0.28 * limitMoment / criticalMoment) : 0.0;
                return new SpecCapacity (Math.Min (moment, limitMoment), ETUnit.MOMENT_UNIT, text);
            }

            private static SpecCapacity SinglySymmetricLateralTorsional (SteelShape shape, double residualMoment, double Lb, double Cb, SectionClass sectionClass) {
                double? cw = shape.Cw;
                Debugging.AssertCondition (cw.HasValue, Default.LocRM (706814));
                double criticalMoment = SinglySymmetricCriticalMoment (shape, Cb, Lb);
                // Above 0.7·My the capacity is interpolated on length between the full moment and
                // 0.7·My; at or below it the elastic critical moment applies.
                if (criticalMoment > residualMoment) {
                    return SinglySymmetricInelastic (shape, residualMoment, Lb, Cb, sectionClass).WithDetail (Default.LocRM (706750), ETUnit.MOMENT_UNIT, criticalMoment);
                }
                return new SpecCapacity (criticalMoment, ETUnit.MOMENT_UNIT, Default.LocRM (706948)).WithDetail (Default.LocRM (706750), ETUnit.MOMENT_UNIT, criticalMoment);
            }

            private static SpecCapacity SinglySymmetricInelastic (SteelShape shape, double residualMoment, double Lb, double Cb, SectionClass sectionClass) {
                // Tees and non-compact sections use the elastic modulus times Fy, and other
                // compact sections use ZSecX times Fy.
                double fullMoment = sectionClass != SectionClass.Compact || shape.IsTee ? shape.SzMinimum * shape.Fy : shape.ZSecX * shape.Fy;
                double rt = FlangeRadiusOfGyration (shape);
                double plasticLength = 1.1 * rt * Math.Sqrt (shape.E / shape.Fy);
                // Lr is the length at which the critical moment falls to 0.7·My, found by
                // bisection over 0.001 to 12000.
                double residualLength = FindRoot (length => SinglySymmetricCriticalMoment (shape, Cb, length) - residualMoment, 0.001, 12000.0, 0.001);
                // Straight-line interpolation with Lu and Lr. Full moment 100, 0.7·My = 70, Lu =
                // 50, Lr = 150 and Lb = 100 give a ratio of 0.5 and 85. Lb below Lu makes the
                // ratio negative, and the Min caps the result at the full moment.
                double ratio = (Lb - plasticLength) / (residualLength - plasticLength);
                return new SpecCapacity (Math.Min (fullMoment - (fullMoment - residualMoment) * ratio, fullMoment), ETUnit.MOMENT_UNIT, Default.LocRM (706968));
            }

            private static double CriticalMoment (SteelShape shape, double Cb, double Lb) {
                double? cw = shape.Cw;
                if (!cw.HasValue) {
                    throw new IXRARIXException (Default.LocRM (702512));
                }
                // Lengths of 0.01 or less give a zero critical moment, which then falls into the
                // elastic branch of the callers.
                if (!(Lb > 0.01)) {
                    return 0.0;
                }
                // Mu = (Cb·π/L)·sqrt(E·Iy·G·J + (π·E/L)²·Iy·Cw), combining the St Venant and
                // warping terms.
                double factor = Cb * Math.PI / Lb;
                double stJ = shape.E * shape.Iy * shape.G * shape.J;
                double warping = Math.Pow (Math.PI * shape.E / Lb, 2.0) * shape.Iy;
                return factor * Math.Sqrt (stJ + warping * cw.Value);
            }

            private static double SinglySymmetricCriticalMoment (SteelShape shape, double Cb, double Lb) {
                double? cw = shape.Cw;
                if (!cw.HasValue) {
                    throw new IXRARIXException (Default.LocRM (702512));
                }
                double piSquared = Math.PI * Math.PI;
                // Mu = ω3·π²·E·Iy/(2L²)·(βx + sqrt(βx² + 4(G·J·L²/(π²·E·Iy) + Cw/Iy))). A larger
                // βx raises the moment.
                double factor = Omega3 (shape, Cb) * piSquared * shape.E * shape.Iy / (2.0 * Lb * Lb);
                double beta = MonosymmetryBeta (shape);
                double stJ = shape.G * shape.J * Lb * Lb / (piSquared * shape.E * shape.Iy);
                double term = stJ + cw.Value / shape.Iy;
                return factor * (beta + Math.Sqrt (beta * beta + 4.0 * term));
            }

            private static double MonosymmetryBeta (SteelShape shape) {
                double flangeInertia = Math.Pow (shape.Width, 3.0) * shape.Tf / 12.0;
                // βx = 0.9(d - tf)(2·Iyc/Iy - 1)(1 - (Iy/Iz)²), with Iyc taken as Width³·tf/12.
                // For a doubly symmetric I-shape Iyc = Iy/2, so the middle factor and βx are 0.
                return 0.9 * (shape.Depth - shape.Tf) * (2.0 * flangeInertia / shape.Iy - 1.0) * (1.0 - Math.Pow (shape.Iy / shape.Iz, 2.0));
            }

            private static double Omega3 (SteelShape shape, double Cb) {
                if (!shape.IsTee && !shape.IsChannel) {
                    return Cb;
                }
                double flangeInertia = Math.Pow (shape.Width, 3.0) * shape.Tf / 12.0;
                // ω3 = Cb(0.5 + 2(Iyc/Iy)²). At a ratio of 0.5 this is 1.0·Cb. A tee whose flange
                // carries nearly all of Iy reaches 2.5·Cb and is then capped at 1.0; channels are
                // not capped.
                double omega = Cb * (0.5 + 2.0 * Math.Pow (flangeInertia / shape.Iy, 2.0));
                if (shape.IsTee) {
                    return Math.Min (omega, 1.0);
                }
                return omega;
            }

            private static double FlangeRadiusOfGyration (SteelShape shape) {
                // Tees measure the web from the centroid to the flange; other shapes use half the
                // clear depth between flanges.
                double webHeight = shape.IsTee ? shape.Depth - shape.Shape.CentroidY - shape.Tf : 0.5 * (shape.Depth - 2.0 * shape.Tf);
                double webArea = webHeight * shape.Tw;
                double flangeArea = shape.Width * shape.Tf;
                // rt = b/sqrt(12(1 + Aw/(3·Af))). With b = 200, tf = 10, tw = 6 and d = 400: Aw =
                // 190 × 6 = 1140 and Af = 2000, giving 200/sqrt(14.28) ≈ 52.9.
                return shape.Width / Math.Sqrt (12.0 * (1.0 + webArea / (3.0 * flangeArea)));
            }

            private static double FindRoot (Func<double, double> function, double start, double end, double tolerance) {
                double lower = start;
                double lowerValue = function.Invoke (lower);
                double upper = end;
                double mid = (lower + upper) / 2.0;
                double midValue = function.Invoke (mid);
                double width;
                // Keeps the half with a sign change between lower and mid, otherwise moves lower
                // up to mid, and stops when the half-width is within tolerance. Over 12000 with
                // tolerance 0.001 this takes about 24 halvings. If the sign never changes, the
                // result moves toward the end value.
                do {
                    if (!(lowerValue * midValue < 0.0)) {
                        lowerValue = midValue;
                        lower = mid;
                        mid = (mid + upper) / 2.0;
                        width = Math.Abs (upper - mid);
                    } else {
                        upper = mid;
                        mid = (lower + mid) / 2.0;
                        width = Math.Abs (mid - lower);
                    }
                    midValue = function.Invoke (mid);
                } while (width > tolerance);
                return mid;
            }

            public static SpecCapacity ShearCapacity (SteelShape shape, bool isWeak) {
                double shearArea = ShearArea (shape, isWeak);
                string detail;
                double shearStrength = ShearStrength (shape, isWeak, out detail);
                return new SpecCapacity (shearArea * shearStrength, ETUnit.FORCE_UNIT, detail).WithDetail ("Shear Area", ETUnit.AREA_SMALL_UNIT, shearArea).WithDetail (Default.LocRM (706986), ETUnit.STRESS_UNIT, shearStrength);
            }

            private static double ShearArea (SteelShape shape, bool isWeak) {
                switch (shape.Type) {
                  case SteelShape.ShapeType.DoubleAngle:
                    if (isWeak == (shape.IxGeo > shape.IyGeo)) {
                        // Double angles need Spacing; reading Value on a null nullable throws
                        // InvalidOperationException.
                        return (shape.Width - shape.Spacing.Value) * shape.Tf;
                    }
                    return shape.Depth * shape.Tw / 2.0;
                  case SteelShape.ShapeType.Channel:
                  case SteelShape.ShapeType.IShape:
                    if (isWeak) {
                        return 2.0 * shape.Width * shape.Tf;
                    }
                    return shape.Depth * shape.Tw;
                  case SteelShape.ShapeType.Tee:
                    if (isWeak == (shape.IxGeo > shape.IyGeo)) {
                        return 2.0 * shape.Width * shape.Tf;
                    }
                    return shape.Depth * shape.Tw;
                  case SteelShape.ShapeType.Pipe:
                    return shape.Area / 2.0;
                  case SteelShape.ShapeType.RectangularTube:
                    double wallLength = isWeak ? shape.Width : shape.Depth;
                    // Tubes use both walls, each shortened by three thicknesses. Depth 200 and
                    // wall 10 give 2 × (200 - 30) × 10 = 3400.
                    return 2.0 * (wallLength - 3.0 * shape.Tw) * shape.Tw;
                  case SteelShape.ShapeType.Angle:
                    if (isWeak) {
                        return shape.Width * shape.Tf;
                    }
                    return shape.Depth * shape.Tw;
                  case SteelShape.ShapeType.Rectangle:
                  case SteelShape.ShapeType.Circle:
                    return shape.Area;
                }
                // Any shape type not listed reaches this throw.
                throw new NotImplementedException ();
            }

            private static double ShearStrength (SteelShape shape, bool isWeak, out string detail) {
                detail = Default.LocRM (706994);
                // The ratio is h_tw for strong-axis shear and b_t for weak-axis shear, swapped
                // when IyGeo exceeds IxGeo; solid rectangles take the larger ratio.
                double ratio = isWeak ? shape.b_t : shape.h_tw;
                if (shape.IsRectangle) {
                    ratio = Math.Max (shape.b_t, shape.h_tw);
                } else if (shape.IxGeo < shape.IyGeo) {
                    ratio = isWeak ? shape.h_tw : shape.b_t;
                }
                // Three ranges with matching values at both limits. For Fy = 50, sqrt ≈ 18.57, so
                // the limits are about 54.6 and 77.3. A ratio of 60 gives 670 × 18.57 / 60 /
                // 6.8966 ≈ 30.1, or about 0.60·Fy. At 54.6 the middle formula gives 33.0, which
                // equals 0.66·Fy.
                double sqrtFy = Math.Sqrt (shape.Fy * 6.896551724137931);
                if (ratio <= 1014.0 / sqrtFy) {
                    return 0.66 * shape.Fy;
                }
                if (ratio <= 1435.0 / sqrtFy) {
                    return 670.0 * sqrtFy / ratio / 6.896551724137931;
                }
                return 961200.0 / Math.Pow (ratio, 2.0) / 6.896551724137931;
            }

            public static CheckUnity CombinedCompression (SteelShape shape, CheckUnity unityFa, CheckUnity unityFb, CheckUnity unityFw) {
                SectionClass strongClass = ControllingClass (shape, unityFa.Demand, false, unityFb.Demand > 0.0);
                SectionClass weakClass = ControllingClass (shape, unityFa.Demand, true, unityFw.Demand > 0.0);
                // Compact I-shapes have each bending term scaled by 0.85 in the full interaction;
                // other shapes use 1.0, and the title records which case applied.
                double strongFactor = shape.IsIShape && strongClass == SectionClass.Compact ? 0.85 : 1.0;
                double weakFactor = shape.IsIShape && weakClass == SectionClass.Compact ? 0.85 : 1.0;
                string title = shape.IsIShape && (strongClass == SectionClass.Compact || weakClass == SectionClass.Compact) ? Default.LocRM (707014) : Default.LocRM (707030);
                // Adds the axial ratio and the scaled bending ratios. For a compact I-shape with
                // fa = 0.4, fb = 0.5 and fw = 0.2: 0.4 + 0.425 + 0.17 = 0.995.
                CheckUnity combined = new CheckUnity ((double) unityFa + strongFactor * (double) unityFb + weakFactor * (double) unityFw, title).WithDetail ("fa/Fa", (double) unityFa, ETUnit.UNITLESS_UNIT).WithDetail ("fb/Fbn", strongFactor * (double) unityFb, ETUnit.UNITLESS_UNIT).WithDetail ("fw/Fw", weakFactor * (double) unityFw, ETUnit.UNITLESS_UNIT);
                // The bending-only sum uses unscaled ratios, so it can govern when the axial term
                // is small; CheckUnityComparer.Worst chooses between the two.
                CheckUnity bending = new CheckUnity ((double) unityFb + (double) unityFw, title).WithDetail ("fb/Fbn", (double) unityFb, ETUnit.UNITLESS_UNIT).WithDetail ("fw/Fw", (double) unityFw, ETUnit.UNITLESS_UNIT);
                return CheckUnityComparer.Worst (combined, bending);
            }

            public static CheckUnity CombinedTension (SteelShape shape, CheckUnity unityFa, CheckUnity unityFb, CheckUnity unityFw) {
                // Tension is checked both as a plain sum against section-only capacities and as
                // bending relieved by the tension; CheckUnityComparer.Worst chooses between the
                // two.
                return CheckUnityComparer.Worst (CombinedTensionBending (shape, unityFa, unityFb.Demand, unityFw.Demand), CombinedTensionReduced (shape, unityFb, unityFw, unityFa.Demand));
            }

            private static CheckUnity CombinedTensionBending (SteelShape shape, CheckUnity unityFa, double fb, double fw) {
                SectionClass strongFlange = FlangeClass (shape, false, fb > 0.0);
                SectionClass strongWeb = WebClass (shape, unityFa.Demand, false, fb > 0.0);
                SectionClass weakFlange = FlangeClass (shape, true, fw > 0.0);
                SectionClass weakWeb = WebClass (shape, unityFa.Demand, true, fw > 0.0);
                // Section strength only is used, with no lateral-torsional buckling; the tension
                // demand is positive, so WebClass applies no axial reduction to the web limits.
                double strongCapacity = SectionBendingCapacity (shape, strongFlange, strongWeb, false).Capacity;
                double weakCapacity = SectionBendingCapacity (shape, weakFlange, weakWeb, true).Capacity;
                // The signs of fb and fw pick the compressed elements; the ratios are the
                // unfactored moments' magnitudes over capacity.
                double strongRatio = Math.Abs (fb) / strongCapacity;
                double weakRatio = Math.Abs (fw) / weakCapacity;
                return new CheckUnity ((double) unityFa + strongRatio + weakRatio, Default.LocRM (707046)).WithDetail ("fa/Fa", (double) unityFa, ETUnit.UNITLESS_UNIT).WithDetail ("fb/Fbn", strongRatio, ETUnit.UNITLESS_UNIT).WithDetail ("fw/Fw", weakRatio, ETUnit.UNITLESS_UNIT);
            }

            private static CheckUnity CombinedTensionReduced (SteelShape shape, CheckUnity unityFb, CheckUnity unityFw, double fa) {
                Tuple<double, string> modulus = ControllingClass (shape, fa, false, unityFb.Demand > 0.0) == SectionClass.Compact
                    ? Tuple.Create<double, string> (PlasticModulus (shape, false), Default.LocRM (707080))
                    : Tuple.Create<double, string> (shape.SzMinimum, Default.LocRM (707062));
                // Subtracts T·Z/(Mr·A) from the strong-axis ratio and stops at zero. With ratio
                // 0.8, T = 100, Z = 500, Mr = 10000 and A = 20 the relief is 0.25, leaving 0.55;
                // the weak-axis ratio is then added unreduced.
                double reduced = Math.Max ((double) unityFb - fa * modulus.Item1 / (unityFb.Capacity * shape.Area), 0.0);
                return new CheckUnity (reduced + (double) unityFw, modulus.Item2).WithDetail ("fb/Fbn", reduced, ETUnit.UNITLESS_UNIT).WithDetail ("fw/Fw", (double) unityFw, ETUnit.UNITLESS_UNIT);
            }
        }
    }
}
