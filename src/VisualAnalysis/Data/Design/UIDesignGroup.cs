using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using IXRARIX.Core.Utility;
using IXRARIX.Data;
using IXRARIX.Design.Members;
using IXRARIX.Design.Members.Aluminum;
using IXRARIX.Design.Members.CFS;
using IXRARIX.Design.Members.Concrete;
using IXRARIX.Design.Members.Generic;
using IXRARIX.Design.Members.Steel;
using IXRARIX.Design.Members.Wood;

namespace IXRARIX.VisualAnalysis.Data.Design
{
    /// <summary>
    /// Editor adapter over a design group: its name, and its code parameters through the
    /// parameter editor of its design type. Template is the edited copy (null when nothing
    /// changed), which is handed to ModifyDesignGroups.
    /// </summary>
    public class UIDesignGroup : UIObject
    {
        private readonly DesignGroup mOriginal;
        private DesignGroup mTemplate;
        private readonly UIDesignParameters mParameters;

        /// <param name="llReductions">The project's live load reduction factors, which the
        /// parameter editors offer.</param>
        public UIDesignGroup(DesignGroup group, IEnumerable<double> llReductions)
        {
            Debugging.AssertObject(group, "group sent to UIDesignGroup");
            mOriginal = group;
            mParameters = MakeParameters(group.Parameters, llReductions);
        }

        [Browsable(false)]
        public DesignGroup Original => mOriginal;

        /// <summary>
        /// The editor of the group's code parameters.
        /// </summary>
        [Browsable(false)]
        public UIDesignParameters Parameters => mParameters;

        /// <summary>
        /// The edited copy: a rename, or a copy carrying the edited parameters; null when nothing
        /// changed. A parameter edit made after the copy was built reaches it only after
        /// ClearTemplate.
        /// </summary>
        [Browsable(false)]
        public DesignGroup Template
        {
            get
            {
                if (mTemplate == null && mParameters.Template != null)
                {
                    mTemplate = new DesignGroup(mOriginal, true);
                    mTemplate.Parameters = mParameters.Template;
                }
                return mTemplate;
            }
        }

        [DisplayName("Group Name")]
        [Category("Design Group")]
        [Description("The name for the Design Group.  This will appear on all design reports to help you sort results.")]
        public string GroupName
        {
            get => mOriginal.Name;
            set
            {
                mTemplate = null;
                if (GroupName != value)
                {
                    mTemplate = new DesignGroup(mOriginal, true);
                    mTemplate.Name = value;
                }
            }
        }

        [DisplayName("Members")]
        [Category("Design Group")]
        [Description("The members in the design group. All grouped members are given the same section.")]
        public string Members => mOriginal.Count == 0 ? "Empty" : $"{mOriginal.Count} Members: {string.Join(", ", mOriginal.Select(m => m.Name))}";

        public void ClearTemplate()
        {
            mTemplate = null;
            mParameters.ClearTemplate(mOriginal.Parameters);
        }

        public override string Heading(bool plural) => mOriginal.DesignType.Name() + (plural ? " Design Groups" : " Design Group");

        /// <summary>
        /// The parameter editor of a design type.
        /// </summary>
        private static UIDesignParameters MakeParameters(ParametersBuilder parameters, IEnumerable<double> llReductions)
        {
            switch (parameters)
            {
                case SteelParameters.Builder steel: return new UISteelParameters(steel, llReductions);
                case WoodParameters.Builder wood: return new UIWoodParameters(wood, llReductions);
                case CFSParameters.Builder cfs: return new UIColdFormParameters(cfs, llReductions);
                case AluminumParameters.Builder aluminum: return new UIAluminumParameters(aluminum, llReductions);
                case ConcreteParametersBuilder concrete:
                    return parameters.DesignType == MemberDesignType.ConcreteColumn
                        ? (UIDesignParameters)new UIConcreteColumnParams(concrete, llReductions)
                        : new UIConcreteBeamParams(concrete, llReductions);
                case GenericParameters.Builder generic: return new UIGenericParameters(generic, llReductions);
                default: throw new IXRARIXException("No parameter editor for " + parameters.DesignType + ".");
            }
        }
    }
}
