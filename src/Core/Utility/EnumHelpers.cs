using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;

namespace IXRARIX.Core.Utility
{
    public static class EnumHelpers
    {
        /// <summary>
        /// Every value of the enum, in declaration order.
        /// </summary>
        public static IEnumerable<T> EnumerateEnum<T>() where T : struct, Enum => Enum.GetValues(typeof(T)).Cast<T>();

        /// <summary>
        /// The enum's values, listed once on first use. With skipFirst the first value (a
        /// placeholder such as Unknown) is left out.
        /// </summary>
        public static Lazy<IReadOnlyList<T>> BuildLazyCollection<T>(bool skipFirst = false) where T : struct, Enum
            => new Lazy<IReadOnlyList<T>>(() => EnumerateEnum<T>().Skip(skipFirst ? 1 : 0).ToList());

        /// <summary>
        /// The value's Description attribute, or else its name with underscores as spaces and a
        /// space before each capital that follows a lower-case letter: Dead_Loads and DeadLoads
        /// both give "Dead Loads".
        /// </summary>
        public static string GetNiceName(this Enum value)
        {
            string name = value.ToString();
            var field = value.GetType().GetField(name);
            var description = field?.GetCustomAttributes(typeof(DescriptionAttribute), false).OfType<DescriptionAttribute>().FirstOrDefault();
            if (description != null)
                return description.Description;

            var text = new StringBuilder();
            for (int i = 0; i < name.Length; i++)
            {
                if (char.IsUpper(name[i]) && i > 0 && char.IsLower(name[i - 1]))
                    text.Append(' ');
                text.Append(name[i] == '_' ? ' ' : name[i]);
            }
            return text.ToString();
        }

        /// <summary>
        /// The enum value the text names, by its name or by its nice name (<see cref="GetNiceName"/>),
        /// ignoring case and surrounding spaces; null when the text names none.
        /// </summary>
        public static T? Parse<T>(this string text) where T : struct, Enum
        {
            string trimmed = text?.Trim();
            if (string.IsNullOrEmpty(trimmed))
                return null;
            foreach (T value in EnumerateEnum<T>())
            {
                if (string.Equals(value.ToString(), trimmed, StringComparison.OrdinalIgnoreCase)
                    || string.Equals(value.GetNiceName(), trimmed, StringComparison.OrdinalIgnoreCase))
                    return value;
            }
            return null;
        }
    }
}
