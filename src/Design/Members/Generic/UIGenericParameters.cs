using System.Collections.Generic;
using System.Collections.Immutable;
using System.ComponentModel;
using System.IO;

namespace IXRARIX.Design.Members.Generic
{
    /// <summary>
    /// The property grid of generic design: only the rows every code shares (deflection limits
    /// and size constraints).
    /// </summary>
    [DisplayName("Generic Design")]
    public class UIGenericParameters : UIDesignParameters<GenericParameters.Builder>
    {
        static readonly ImmutableList<string> mCategoryOrder = ImmutableList<string>.Empty
            .Add("Deflections - Strong (dy)").Add("Deflections - Weak (dz)").Add("Size Constraints");

        public UIGenericParameters(GenericParameters.Builder parameters, IEnumerable<double> LLReductions) : base(parameters, LLReductions)
        {
        }

        /// <summary>
        /// The generic builder has no copy constructor; it is copied by writing it and reading it
        /// back.
        /// </summary>
        protected override void UpdateTemplate()
        {
            using (var memory = new MemoryStream())
            {
                var writer = new BinaryWriter(memory);
                ParameterFactory.Write(writer, mOriginal);
                writer.Flush();
                memory.Position = 0;
                mTemplate = (GenericParameters.Builder)ParameterFactory.Read(new BinaryReader(memory), null);
            }
        }

        public override ImmutableList<string> GetOrderedCategories() => mCategoryOrder;
    }
}
