using System;
using System.Linq.Expressions;

namespace IXRARIX.Core.Utility.Reflection
{
    /// <summary>
    /// Reads names from expressions, so that a property's name is written as code that follows a
    /// rename rather than as a string.
    /// </summary>
    public static class ReflectionUtils
    {
        /// <summary>
        /// The name of the property a lambda such as <c>() => obj.Material</c> reads.
        /// </summary>
        public static string ExtractPropertyName<T>(Expression<Func<T>> propertyExpression)
        {
            var body = propertyExpression.Body;
            // A value-type property read as object comes wrapped in a conversion.
            if (body is UnaryExpression unary && unary.NodeType == ExpressionType.Convert)
                body = unary.Operand;
            if (body is MemberExpression member)
                return member.Member.Name;
            throw new ArgumentException("The expression does not read a property: " + propertyExpression, nameof(propertyExpression));
        }
    }
}
