/*
 * Holds a named part's material and its own SimpleProperties, read-only after construction;
 * SimpleProperties.Builder.AddPart collects these into a section's Parts list, which FindPart
 * searches by name with a case-insensitive comparison.
 */
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Utility;

namespace IXRARIX.Core.ShapeCalculator
{
    public class PartProperties
    {
        private readonly string mName;
        private readonly IMeshMaterial mMaterial;
        private readonly SimpleProperties mProperties;

        public string Name => mName;
        public IMeshMaterial Material => mMaterial;
        public SimpleProperties Properties => mProperties;

        /// <summary>
        /// All three values are fixed here with no setters, so changing a part means building a new
        /// instance.
        /// </summary>
        public PartProperties(string name, IMeshMaterial material, SimpleProperties properties)
        {
            IXRARIX.Core.Utility.Debugging.AssertString(name, "name sent to PartProperties");
            Debugging.AssertObject(material, "material sent to PartProperties");
            Debugging.AssertObject(properties, "properties sent to PartProperties");
            mName = name;
            mMaterial = material;
            mProperties = properties;
        }

    }
}
