/*
 * Exposes cached lists of Prop and PlasticProp values, built lazily; the parameterless
 * SimpleProperties.Builder constructor walks them to seed its dictionaries with 0 and null
 * entries.
 */
using System.Collections.Generic;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;

namespace IXRARIX.Core.ShapeCalculator
{
    public static class Extensions
    {
        /// <summary>
        /// Lazy defers building each list until its first read, then hands back the same list on
        /// later reads.
        /// </summary>
        private static readonly System.Lazy<IReadOnlyList<Prop>>       mProps = EnumHelpers.BuildLazyCollection<Prop>();
        private static readonly System.Lazy<IReadOnlyList<PlasticProp>> mPlasticProps = EnumHelpers.BuildLazyCollection<PlasticProp>(); 
        
        public static IEnumerable<Prop> Props
        {
            get { return mProps.Value; }
        }

        public static IEnumerable<PlasticProp> PlasticProps
        {
            get { return mPlasticProps.Value; }
        }
    }
}
