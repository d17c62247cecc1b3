/*
 * Edits the semi-rigid end connections of a member in a property grid, one editor per end and
 * rotational DOF: Rz and Ry at ends 0 and 1. Each Direction holds one SemiRigidConnection read
 * from a SemiRigidSet. Each edit does not change that connection; it builds a new one through the
 * AsConstant, AsBilinear or AsPowerModel factories, carrying over the other parameters of the
 * current model. Visible shows only the fields of the selected model. Template turns the edited
 * values into a changed copy of a member, and ClearTemplate reloads every direction from a set.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data;
using IXRARIX.FEA.Model;
using IXRARIX.VisualAnalysis.Data.Structure;
using Member = IXRARIX.VisualAnalysis.Data.Structure.Member;

namespace IXRARIX.VisualAnalysis.Management.ViewModels
{
    [DisplayName("Semi-Rigid End")]
    public class UISemiRigidEnd : UIObject
    {
        /// <summary>
        /// The getter casts SR.Type straight to this enum, so Constant, Bilinear and PowerModel
        /// must keep the same numbers as the connection's type codes; None (-1) is what the getter
        /// returns when SR is null.
        /// </summary>
        public enum SemiRigidModel
        {
            None = -1,
            Constant = 0,
            Bilinear = 1,
            PowerModel = 2
        }

        public class Direction : UIObject
        {
            /// <summary>
            /// Shared by every Direction, this map supplies the labels shown in the model selector,
            /// such as "Power Model" with a space.
            /// </summary>
            private static Dictionary<string, Enum> mSemiRigidModelMap =
                new Dictionary<string, Enum>()
                {
                    {"None", SemiRigidModel.None},
                    {"Constant", SemiRigidModel.Constant},
                    {"Bilinear", SemiRigidModel.Bilinear},
                    {"Power Model", SemiRigidModel.PowerModel},
                };

            /// <summary>
            /// Set once by the constructor; the outer class passes end 0 or 1 and RZ or RY.
            /// </summary>
            private readonly int mEnd;
            private readonly GlobalDOF mDOF;
            public Direction(int end, GlobalDOF dof, SemiRigidSet set)
            {
                mEnd = end;
                mDOF = dof;
                // SR can be null, and every getter below reads null as "no model".
                SR = set.Get(end, dof);
            }

            [Browsable(false)]
            public SemiRigidConnection SR { get; private set; }

            /// <summary>
            /// Returns null when the member already has SR for this end and DOF (compared with !=).
            /// Otherwise it returns a new Member built from m, whose set comes from With, so m
            /// itself is not reassigned.
            /// </summary>
            public Member Template(Member m)
            {
                if (m.SemiRigidEnds.Get(mEnd, mDOF) != SR)
                {
                    var r = new Member(m);
                    r.SemiRigidEnds = r.SemiRigidEnds.With(mEnd, mDOF, SR);
                    return r;
                }
                return null;
            }

            /// <summary>
            /// Discards any unsaved edits by reading this direction's connection again from the
            /// given set.
            /// </summary>
            public void ClearTemplate(SemiRigidSet set)
            {
                SR = set.Get(mEnd, mDOF);
            }

            [Category("Semi Rigid"), Description("Select a semi-rigid end model for this degree of freedom.")]
            public SemiRigidModel SemiRigidModel {
                get
                {
                    if (SR == null) return SemiRigidModel.None;
                    return (SemiRigidModel)SR.Type;
                }
                set
                {
                    // Reselecting the current model returns early, so the parameters already
                    // entered are not reset to the defaults below.
                    if (value == SemiRigidModel) return;

                    switch (value)
                    {
                        // Clearing SR makes the getter report None and hides every parameter field
                        // through Visible.
                        case SemiRigidModel.None:
                            SR = null;
                            break;
                        case SemiRigidModel.Constant:
                            // Default parameters for a new model follow the setters' argument
                            // order: Constant K = 1; Bilinear K1 = 1, K2 = 1, moment break = 2;
                            // Power n = 2, initial stiffness = 1, ultimate moment = 2.
                            SR = IXRARIX.FEA.Model.SemiRigidConnection.AsConstant(1);
                            break;
                        case SemiRigidModel.Bilinear:
                            SR = IXRARIX.FEA.Model.SemiRigidConnection.AsBilinear(1,1,2);
                            break;
                        case SemiRigidModel.PowerModel:
                            SR = IXRARIX.FEA.Model.SemiRigidConnection.AsPowerModel(2,1,2);
                            break;
                    }
                }
            }

            [DisplayName("  Constant K"), Category("Semi Rigid"), Description("This is the rigidity of the connection, defined " +
                                                                              "as the slope of the first linear portion of the moment-rotation curve."),
             Units(ETUnit.ROTATIONAL_STIFFNESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
            public double ConstantStiffness
            {
                // Returns 1 when SR is null, the same value a newly chosen Constant model gets.
                get { return SR?.ConstantStiffness ?? 1; }
                set
                {
                    // Skips rebuilding SR when the value has not changed, so the grid can write
                    // back an unchanged value without creating a new connection.
                    if (Equal(value, ConstantStiffness)) return;
                    SR = IXRARIX.FEA.Model.SemiRigidConnection.AsConstant(value);
                }
            }

            [DisplayName("  Bilinear K1"), Category("Semi Rigid"), Description("This is the initial rigidity of the connection " +
                                                                              "and the slope of the first linear portion of the moment-rotation curve."),
             Units(ETUnit.ROTATIONAL_STIFFNESS_UNIT, ETUnitRange.NOT_NEGATIVE_VALUE)]
            public double BilinearStiffness1
            {
                get { return SR?.BilinearStiffness1 ?? 1; }
                set
                {
                    if (Equal(value, BilinearStiffness1)) return;
                    // Reads SR's other two bilinear values, so SR must be non-null here; Visible
                    // shows this field only while Bilinear is selected. For example, setting K1 to
                    // 3 from the defaults gives AsBilinear(3, 1, 2).
                    SR = IXRARIX.FEA.Model.SemiRigidConnection.AsBilinear(value, SR.BilinearStiffness2, SR.BilinearMomentBreak);
                }
            }

            [DisplayName("  Bilinear K2"), Category("Semi Rigid"), Description("This is the final rigidity of the connection " +
                                                                              "after the transition moment is reached.  \r\nIt is the slope of the second linear " +
                                                                              "portion of the moment-rotation curve."),
             Units(ETUnit.ROTATIONAL_STIFFNESS_UNIT, ETUnitRange.NOT_NEGATIVE_VALUE)]
            public double BilinearStiffness2
            {
                get { return SR?.BilinearStiffness2 ?? 1; }
                set
                {
                    if (Equal(value, BilinearStiffness2)) return;
                    // Keeps K1 and the moment break and replaces only K2, in the same argument
                    // order as AsBilinear elsewhere.
                    SR = IXRARIX.FEA.Model.SemiRigidConnection.AsBilinear(SR.BilinearStiffness1, value, SR.BilinearMomentBreak);
                }
            }

            [DisplayName("  Bi-Moment"), Category("Semi Rigid"),
             Description("This is the transition moment.  At this point on the moment-rotation curve, the connection's " +
                         "\r\nrigidity will shift from the initial rigidity to the final rigidity specified."),
            Units(ETUnit.MOMENT_UNIT, ETUnitRange.POSITIVE_VALUE)]
            public double BilinearMoment
            {
                get { return SR?.BilinearMomentBreak ?? 1; }
                set
                {
                    if (Equal(value, BilinearMoment)) return;
                    // The moment break is the third AsBilinear argument; both stiffnesses are kept
                    // as they are in SR.
                    SR = IXRARIX.FEA.Model.SemiRigidConnection.AsBilinear(SR.BilinearStiffness1, SR.BilinearStiffness2, value);
                }
            }

            [DisplayName("  Power n"), Category("Semi Rigid"), Description("This is the shape factor for the fit of the curve.  Larger values of n " +
                                                                       "make the curve steeper."), Units(ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
            public double PowerN { 
                get { return SR?.PowerModelN ?? 1; }
                set
                {
                    if (Equal(value, PowerN)) return;
                    // AsPowerModel takes n, initial stiffness and ultimate moment in that order;
                    // from the defaults, setting n to 4 gives AsPowerModel(4, 1, 2).
                    SR = IXRARIX.FEA.Model.SemiRigidConnection.AsPowerModel(value, SR.PowerModelInitialStiffness, SR.PowerModelMu);
                }
            }

            [DisplayName("  Power Stiff."), Category("Semi Rigid"), Description("This is the initial rigidity of the connection " +
                                                                              "and the slope of the first linear portion of the moment-rotation curve."),
            Units(ETUnit.ROTATIONAL_STIFFNESS_UNIT, ETUnitRange.NOT_NEGATIVE_VALUE)]
            public double PowerStiffness {
                get { return SR?.PowerModelInitialStiffness ?? 1; }
                set
                {
                    if (Equal(value, PowerStiffness)) return;
                    // Like the other power setters, this one dereferences SR and depends on the
                    // Power Model being selected, so that SR is non-null.
                    SR = IXRARIX.FEA.Model.SemiRigidConnection.AsPowerModel(SR.PowerModelN, value, SR.PowerModelMu);
                }
            }

            [DisplayName("  Power Moment"), Category("Semi Rigid"), Description("This is the ultimate moment capacity of the connection.  The moment-rotation curve will " +
                                                                            "asymptotically approach this moment value."),
            Units(ETUnit.MOMENT_UNIT, ETUnitRange.POSITIVE_VALUE)]
            public double PowerMoment {
                get { return SR?.PowerModelMu ?? 1; }
                set
                {
                    if (Equal(value, PowerMoment)) return;
                    // Replaces only the ultimate moment; n and the initial stiffness are taken
                    // from the current SR.
                    SR = IXRARIX.FEA.Model.SemiRigidConnection.AsPowerModel(SR.PowerModelN, SR.PowerModelInitialStiffness, value);
                }
            }

            /// <summary>
            /// Every setter compares through DoubleUtility.Equals, not the == operator.
            /// </summary>
            private static bool Equal(double a, double b)
            {
                return DoubleUtility.Equals(a, b);
            }

            /// <summary>
            /// Only the model selector gets the custom label map; any other property falls back to
            /// the base converter.
            /// </summary>
            public override IReadOnlyDictionary<string, Enum> EnumConverter(string propertyName)
            {
                if (propertyName == nameof(SemiRigidModel))
                    return mSemiRigidModelMap;
                return base.EnumConverter(propertyName);
            }

            /// <summary>
            /// Each parameter field is shown only when its own model is selected, and all are
            /// hidden under None. Properties not listed here, including the selector, use the base
            /// rule.
            /// </summary>
            public override bool Visible(string propertyName, string categoryName)
            {
                switch (propertyName)
                {
                    case nameof(ConstantStiffness):
                        return SemiRigidModel == SemiRigidModel.Constant;
                    case nameof(BilinearStiffness1):
                    case nameof(BilinearStiffness2):
                    case nameof(BilinearMoment):
                        return SemiRigidModel == SemiRigidModel.Bilinear;
                    case nameof(PowerN):
                    case nameof(PowerStiffness):
                    case nameof(PowerMoment):
                        return SemiRigidModel == SemiRigidModel.PowerModel;
                }
                return base.Visible(propertyName, categoryName);
            }

            public override string DisplayName(string propertyName)
            {
                if (propertyName == nameof(SemiRigidModel))
                    return string.Format("Node {0} {1}", mEnd + 1, mDOF == GlobalDOF.RY ? "Ry" : "Rz");
                return base.DisplayName(propertyName);
            }
        }

        /// <summary>
        /// The four editors are made once in the constructor and are exposed read-only by the
        /// properties at the end of the class.
        /// </summary>
        private readonly Direction mRz1;
        private readonly Direction mRy1;
        private readonly Direction mRz2;
        private readonly Direction mRy2;
        /// <summary>
        /// All four directions read their starting connections from the same set, which is asserted
        /// to be non-null first.
        /// </summary>
        public UISemiRigidEnd(SemiRigidSet set)
        {
            Debugging.AssertObject(set, "set sent to SemiRigidProperties");
            mRz1 = new Direction(0, GlobalDOF.RZ, set);
            mRy1 = new Direction(0, GlobalDOF.RY, set);
            mRz2 = new Direction(1, GlobalDOF.RZ, set);
            mRy2 = new Direction(1, GlobalDOF.RY, set);
        }

        public Member Template(Member m)
        {
            // The ?? chain stops at the first direction that differs, checked in the order Rz1,
            // Ry1, Rz2, Ry2. The returned member carries only that one change; it is null when all
            // four already match.
            return Rz1.Template(m) ??
                   Ry1.Template(m) ??
                   Rz2.Template(m) ??
                   Ry2.Template(m);
        }

        public void ClearTemplate(SemiRigidSet set)
        {
            // Each direction reloads its own end and DOF from the set; none of them depends on the
            // others.
            Rz1.ClearTemplate(set);
            Ry1.ClearTemplate(set);
            Rz2.ClearTemplate(set);
            Ry2.ClearTemplate(set);
        }

        [Browsable(false)]
        public bool Any =>            
            Rz1.SemiRigidModel != SemiRigidModel.None ||
            Ry1.SemiRigidModel != SemiRigidModel.None ||
            Rz2.SemiRigidModel != SemiRigidModel.None ||
            Ry2.SemiRigidModel != SemiRigidModel.None;

        /// <summary>
        /// These getters return the fixed instances, so edits made through them persist until
        /// ClearTemplate reloads them.
        /// </summary>
        public Direction Rz1 => mRz1;

        public Direction Ry1 => mRy1;

        public Direction Rz2 => mRz2;

        public Direction Ry2 => mRy2;
    }
}
