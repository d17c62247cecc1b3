/*
 * Records a change to a named property of a given object type as a change with the Window type.
 */
#region Using Directives

using System;
using System.Linq.Expressions;

#endregion

namespace IXRARIX.VisualAnalysis
{
    public class FilterChange : Data.Change
    {
        public readonly string ChangedProperty;
        public readonly Type ObjectType;

        /// <summary>
        /// The change type is always Window; both arguments are stored as given, with no null check
        /// here.
        /// </summary>
        public FilterChange(string property, Type objectType) : base(Data.ChangeType.Window)
        {
            ChangedProperty = property;
            ObjectType = objectType;
        }
    }
}
