/*
 * Wraps one ResultCase as a summary view model whose properties feed a property grid. The
 * constructor builds the child view models for displacement, node, member, plate and spring
 * results, and copies modal values out of the case once. Statics checks are built for six
 * directions only when the case has a statics check. The chosen direction lives in a static field,
 * so every summary instance shows the same direction. Visible hides categories and properties
 * based on the case type, on whether self weight is present, and on what the model contains.
 */
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.FEA;
using IXRARIX.VisualAnalysis.Data.Results;
using IXRARIX.VisualAnalysis.Data.Structure;
using IXRARIX.VisualAnalysis.Management.ViewModels.Results;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace IXRARIX.VisualAnalysis.Management.ViewModels
{
    [DisplayName("Case Summary")]
    public class UIResultCase: UIVAResult
    {
        private readonly ResultCase mResult;
        private readonly UIGlobalDisplacement mDisplacement;
        private readonly UINodeResult mNode;
        private readonly UIMemberResult mMember;
        private readonly UIPlateResult mPlate;
        private readonly UISpringResult mSpring;

        /// <summary>
        /// These modal values stay 0 unless the constructor finds a ModeShape case that is also a
        /// ModeShapeResultCase. They are copies taken at construction and are not read again from
        /// the case.
        /// </summary>
        private double mPeriod;
        private double mFrequency;
        private double mXParticipation;
        private double mYParticipation;
        private double mZParticipation;
        private double mXMass;
        private double mYMass;
        private double mZMass;

        /// <summary>
        /// Static, so it is shared by every UIResultCase. Changing Direction on one summary changes
        /// the selection for all of them. It starts at the default value of GlobalDOF.
        /// </summary>
        private static GlobalDOF mSelectedStaticsDirection;
        /// <summary>
        /// Null means the wrapped case has no statics check. Otherwise it holds exactly one entry
        /// for each of DX, DY, DZ, RX, RY and RZ.
        /// </summary>
        private readonly Dictionary<GlobalDOF, UIStaticsCheck> mStaticsChecks;
        /// <summary>
        /// Maps the dropdown labels to directions. The Direction getter reverses this mapping with
        /// its own switch, so a label changed here must also be changed there.
        /// </summary>
        private static Dictionary<string, GlobalDOF> mStaticsCheckDirectionMap = new Dictionary<string, GlobalDOF>()
        {
            {"X Forces", GlobalDOF.DX},
            {"Y Forces", GlobalDOF.DY},
            {"Z Forces", GlobalDOF.DZ},
            {"X Moment", GlobalDOF.RX},
            {"Y Moment", GlobalDOF.RY},
            {"Z Moment", GlobalDOF.RZ}
        };

        public UIResultCase(ResultCase result)
        {
            mResult = result;
            mDisplacement = new UIGlobalDisplacement(mResult.DisplacementSummary);
            mNode = new UINodeResult(mResult.NodeResults, result.ResultCaseType);
            mMember = new UIMemberResult(mResult.MemberResults);
            mMember.Force.OverrideAllCategories("Members");
            mMember.Stress.OverrideAllCategories("Members");
            mPlate = new UIPlateResult(mResult.PlateResults);
            mPlate.OverrideAllCategories("Plates");
            mPlate.IsResultCaseSummary = true;
            mSpring = new UISpringResult(mResult.SpringResults);
            mSpring.OverrideAllCategories("Springs");
            mSpring.ShowSpringName(false);

            // StaticsCheck and Visible(Direction) both test this null to mean that no statics data
            // exists.
            mStaticsChecks = null;
            var check = result.StaticsCheck;
            if (check != null)
            {
                mStaticsChecks = new Dictionary<GlobalDOF, UIStaticsCheck>();
                mStaticsChecks.Add(GlobalDOF.DX, new UIStaticsCheck(check, GlobalDOF.DX));
                mStaticsChecks.Add(GlobalDOF.DY, new UIStaticsCheck(check, GlobalDOF.DY));
                mStaticsChecks.Add(GlobalDOF.DZ, new UIStaticsCheck(check, GlobalDOF.DZ));
                mStaticsChecks.Add(GlobalDOF.RX, new UIStaticsCheck(check, GlobalDOF.RX));
                mStaticsChecks.Add(GlobalDOF.RY, new UIStaticsCheck(check, GlobalDOF.RY));
                mStaticsChecks.Add(GlobalDOF.RZ, new UIStaticsCheck(check, GlobalDOF.RZ));
            }


            // Both the type check and the cast must succeed before the modal fields are filled. If
            // the type is ModeShape but the cast fails, the fields stay 0 while the Modal Results
            // category is still shown.
            if (mResult.ResultCaseType == ResultCaseType.ModeShape)
            {
                var modal = mResult as ModeShapeResultCase;
                if (modal != null)
                {
                    mFrequency = modal.Frequency;
                    mPeriod = modal.Period;
                    mXParticipation = modal.ParticipationFactor(Cartesian.X);
                    mYParticipation = modal.ParticipationFactor(Cartesian.Y);
                    mZParticipation = modal.ParticipationFactor(Cartesian.Z);

                    mXMass = modal.ModalMass(Cartesian.X);
                    mYMass = modal.ModalMass(Cartesian.Y);
                    mZMass = modal.ModalMass(Cartesian.Z);
                }
            }
        }

        /// <summary>
        /// Hidden from the grid; gives code access to the underlying case.
        /// </summary>
        [Browsable(false)]
        public ResultCase WrappedCase
        {
            get { return mResult; }
        }

        [Category("Displacements")]
        public UIGlobalDisplacement DisplacementResult
        {
            get { return mDisplacement;  }
        }

        [Category("Displacements")]
        public UIGlobalRotation RotationResult
        {
            get { return mNode.Rotation; }
        }

        [Category("Reactions")]
        public UINodeReaction ReactionResult
        {
            get { return mNode.Reaction; }
        }

        /// <summary>
        /// This property has no Category attribute; Visible shows or hides it by property name
        /// instead.
        /// </summary>
        public UIMemberForce MemberForceResult
        {
            get { return mMember.Force; }
        }

        public UIMemberStress MemberStressResult
        {
            get { return mMember.Stress; }
        }

        public UIPlateResult PlateResult
        {
            get { return  mPlate; } 
        }

        public UISpringResult SpringResult
        {
            get { return mSpring; }
        }

        [StringComboBox]
        [Description("Selects the global direction for Static Check information. The static check shows the sum of forces \r\nand reactions in this direction. For moments, the summation is performed about the global origin.")]
        [Category("Statics Check")]
        [DisplayName("Direction")]
        public string Direction
        {
            // Turns the shared enum selection back into its dropdown label. It returns null for
            // any direction outside the six mapped ones.
            get
            {
                switch (mSelectedStaticsDirection)
                {
                    case GlobalDOF.DX: return "X Forces";
                    case GlobalDOF.DY: return "Y Forces";
                    case GlobalDOF.DZ: return "Z Forces";
                    case GlobalDOF.RX: return "X Moment";
                    case GlobalDOF.RY: return "Y Moment";
                    case GlobalDOF.RZ: return "Z Moment";
                    default: return null;
                }
            }
            set
            {
                // Only a different label updates the shared selection and refreshes categories.
                // The dictionary indexer throws KeyNotFoundException for a label that is not in
                // the map. For example, setting "Y Moment" stores RY, and StaticsCheck then
                // returns the RY entry. Only this instance's categories are invalidated, although
                // the selection is shared.
                if (value != Direction)
                {
                    mSelectedStaticsDirection = mStaticsCheckDirectionMap[value];
                    InvalidateCategories();
                }
            }
        }

        public UIStaticsCheck StaticsCheck
        {
            get
            {
                // Indexes by the shared selection. This works because the constructor adds all six
                // directions whenever it creates the dictionary.
                if (mStaticsChecks != null)
                    return mStaticsChecks[mSelectedStaticsDirection];
                else
                    return null;
            }
        }

        [Category("Self Weight")]
        [Description("Shows the weight of the model (members and plates) in this result \r\ncase.  If the loads are factored, this may also be factored.")]
        [Units(ETUnit.FORCE_UNIT, ETUnitRange.ANY_VALUE)]
        [DisplayName("X Weight")]
        public double XWeight
        {
            get
            {
                // Each weight component can be hidden on its own: Visible shows it only when that
                // component is nonzero.
                return mResult.SelfWeight.X;
            }
        }

        [DisplayName("Y Weight")]
        [Category("Self Weight")]
        [Description("Shows the weight of the model (members and plates) in this result \r\ncase.  If the loads are factored, this may also be factored.")]
        [Units(ETUnit.FORCE_UNIT, ETUnitRange.ANY_VALUE)]
        public double YWeight
        {
            get
            {
                return mResult.SelfWeight.Y; 
            }
        }

        [Units(ETUnit.FORCE_UNIT, ETUnitRange.ANY_VALUE)]
        [DisplayName("Z Weight")]
        [Category("Self Weight")]
        [Description("Shows the weight of the model (members and plates) in this result \r\ncase.  If the loads are factored, this may also be factored.")]
        public double ZWeight
        {
            get
            {
                return mResult.SelfWeight.Z; 
            }
        }

        [Category("Self Weight")]
        [Description("Shows the global X location for the center of gravity for this model.  \r\nThis only appears when self-weight is included in the result case.")]
        [Units(ETUnit.LENGTH_LARGE_UNIT, ETUnitRange.ANY_VALUE)]
        [DisplayName("X Center")]
        public double CenterX
        {
            get
            {
                // The center coordinates have no per-property check, so they show whenever the
                // Self Weight category is visible, even when a coordinate is 0.
                return mResult.SelfWeightLocation.X; 
            }
        }

        [Units(ETUnit.LENGTH_LARGE_UNIT, ETUnitRange.ANY_VALUE)]
        [Description("Shows the global Y location for the center of gravity for this model.  \r\nThis only appears when self-weight is included in the result case.")]
        [Category("Self Weight")]
        [DisplayName("Y Center")]
        public double CenterY
        {
            get
            {
                return mResult.SelfWeightLocation.Y; 
            }
        }

        [Description("Shows the global Z location for the center of gravity for this model.  \r\nThis only appears when self-weight is included in the result case.")]
        [DisplayName("Z Center")]
        [Units(ETUnit.LENGTH_LARGE_UNIT, ETUnitRange.ANY_VALUE)]
        [Category("Self Weight")]
        public double CenterZ
        {
            get
            {
                return mResult.SelfWeightLocation.Z; 
            }
        }

        [Category("Modal Results")]
        [DisplayName("Frequency (Hz)")]
        public string Frequency
        {
            get
            {
                // Formatted as a unitless string with no unit suffix; the display name carries the
                // unit. The remaining modal strings below are formatted the same way.
                return Unit.show(ETUnit.UNITLESS_UNIT, mFrequency, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.NO_UNIT);
            }
        }

        [Category("Modal Results")]
        [DisplayName("Period (Seconds)")]
        public string Period
        {
            get
            {
                return Unit.show(ETUnit.UNITLESS_UNIT, mPeriod, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.NO_UNIT);
            }
        }

        [Category("Modal Results")]
        [DisplayName("X Participation")]
        public string XParticipation
        {
            get
            {
                return Unit.show(ETUnit.UNITLESS_UNIT, mXParticipation, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.NO_UNIT);
            }
        }

        [DisplayName("Y Participation")]
        [Category("Modal Results")]
        public string YParticipation
        {
            get
            {
                return Unit.show(ETUnit.UNITLESS_UNIT, mYParticipation, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.NO_UNIT);
            }
        }

        [Category("Modal Results")]
        [DisplayName("Z Participation")]
        public string ZParticipation
        {
            get
            {
                return Unit.show(ETUnit.UNITLESS_UNIT, mZParticipation, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.NO_UNIT);
            }
        }

        /// <summary>
        /// Unlike the participation factors, the modal masses are returned as doubles tagged with
        /// MASS_UNIT, so the grid can apply unit conversion to them.
        /// </summary>
        [DisplayName("X Modal Mass")]
        [Units(ETUnit.MASS_UNIT, ETUnitRange.ANY_VALUE)]
        [Category("Modal Results")]
        public double XMass
        {
            get
            {
                return mXMass;
            }
        }

        [DisplayName("Y Modal Mass")]
        [Category("Modal Results")]
        [Units(ETUnit.MASS_UNIT, ETUnitRange.ANY_VALUE)]
        public double YMass
        {
            get
            {
                return mYMass;
            }
        }

        [Category("Modal Results")]
        [Units(ETUnit.MASS_UNIT, ETUnitRange.ANY_VALUE)]
        [DisplayName("Z Modal Mass")]
        public double ZMass
        {
            get
            {
                return mZMass;
            }
        }

        public override IReadOnlyList<string> StringDropDownOptions(string propertyName)
        {
            // Only the Direction property gets the map's labels as its dropdown list; any other
            // property goes to the base class.
            if (propertyName == "Direction")
                return mStaticsCheckDirectionMap.Keys.ToList();
            else
                return base.StringDropDownOptions(propertyName);
        }

        public override bool Visible(string propertyName, string categoryName)
        {
            // The category switch gives the default answer. The property switch then overrides it
            // completely for the properties it names by returning directly. Any category or
            // property not named keeps true. For example, XWeight in a ModeShape case is false
            // from both switches; in a linear case with self weight where X is 0, the category
            // would allow it but the property check hides it.
            bool result = true;
            switch (categoryName)
            {
                case "Displacements":
                case "Reactions":
                    result = HaveRealResults;
                    break;
                case "Self Weight":
                    result = HaveRealResults && mResult.HasSelfWeight;
                    break;
                case "Modal Results":
                    result = (mResult.ResultCaseType == ResultCaseType.ModeShape);
                    break;
            }

            switch (propertyName)
            {
                case nameof(SpringResult):
                    // Springs and members are checked against the current project's model, while
                    // plates are checked against this case's own PlateResults.
                    return HaveRealResults && VA.Controller.Project.Model.Springs.Count() > 0;

                case nameof(PlateResult):
                    return HaveRealResults && mResult.PlateResults.Any();

                case nameof(MemberForceResult):
                case nameof(MemberStressResult):
                    return HaveRealResults && VA.Controller.Project.Model.Members.Count() > 0;

                case nameof(ZWeight):
                    return HaveRealResults && mResult.HasSelfWeight && mResult.SelfWeight.Z.NotZero();

                case nameof(YWeight):
                    return HaveRealResults && mResult.HasSelfWeight && mResult.SelfWeight.Y.NotZero();

                case nameof(XWeight):
                    return HaveRealResults && mResult.HasSelfWeight && mResult.SelfWeight.X.NotZero();

                // Direction is hidden when the case has no statics check. StaticsCheck is not
                // named here, so it keeps the category result.
                case nameof(Direction):
                    return HaveRealResults && mStaticsChecks != null;
            }
            return result;
        }

        /// <summary>
        /// A case has "real" results only when it is neither a mode shape nor an influence line
        /// case. Displacements, reactions, self weight and the member, plate and spring results all
        /// depend on this.
        /// </summary>
        private bool HaveRealResults => mResult.ResultCaseType != ResultCaseType.ModeShape && mResult.ResultCaseType != ResultCaseType.InfluenceLine;
    }
}
