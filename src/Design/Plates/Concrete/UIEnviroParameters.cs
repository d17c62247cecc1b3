using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data;
using IXRARIX.Design.Members.Concrete;
using System.ComponentModel;

namespace IXRARIX.Design.Plates.Concrete
{
    /// <summary>
    /// Grid rows of the environmental settings. Getters read the original; an edit that differs
    /// from it is held in Template (null when nothing differs).
    /// </summary>
    public class UIEnviroParameters : UIObject
    {
        private EnviroParameters mOriginal;
        private EnviroParameters mTemplate;
        private ConcreteCodes.Specification mCodeType;

        public UIEnviroParameters(EnviroParameters original, ConcreteCodes.Specification codeType)
        {
            ResetTemplate(original, codeType);
        }

        [Browsable(false)]
        public EnviroParameters Template => mTemplate;

        /// <summary>
        /// Shows the given settings with no edit pending.
        /// </summary>
        public void ResetTemplate(EnviroParameters original, ConcreteCodes.Specification codeType)
        {
            mOriginal = original;
            mCodeType = codeType;
            mTemplate = null;
        }

        [Category("Environmental Structures"), DisplayName("Exposure"), BooleanText("Severe", "Normal")]
        public bool SevereExposure
        {
            get => mOriginal.SevereExposure;
            set => mTemplate = value == mOriginal.SevereExposure ? null : new EnviroParameters(value);
        }

        public override string Description(string propertyName)
            => "Environmental exposure, which sets the environmental durability factor Sd of " + ConcreteCodes.Name(mCodeType) + " 9.2.6.";
    }
}
