using System;
using System.Collections.Generic;
using System.Linq;

namespace IXRARIX.Data.Preferences
{
    /// <summary>
    /// A preference that is one of a list of options; the value is the option's index (an enum's
    /// options are listed in the enum's order, so the index casts to the enum).
    /// </summary>
    public class ListPreference : BasePreference
    {
        private readonly int mDefault;
        private int mCurrent;

        public ListPreference(string name, IEnumerable<string> options, int current)
            : base(name)
        {
            Options = options.ToList();
            CheckIndex(current);
            mDefault = current;
            mCurrent = current;
        }

        /// <summary>
        /// The options of an enum, the current one given as its enum value.
        /// </summary>
        public static ListPreference FromEnum<T>(string name, T current) where T : struct, Enum
        {
            return new ListPreference(name, Enum.GetNames(typeof(T)), Convert.ToInt32(current));
        }

        public IReadOnlyList<string> Options { get; }

        /// <summary>
        /// The index of the chosen option.
        /// </summary>
        public int CurrentOption
        {
            get { return mCurrent; }
            set
            {
                CheckIndex(value);
                mCurrent = value;
            }
        }

        /// <summary>
        /// The chosen option's name, as it is saved.
        /// </summary>
        public override string ValueText => Options[mCurrent];

        public override bool SetValue(string text)
        {
            var index = Options.ToList().FindIndex(o => string.Equals(o, text?.Trim(), StringComparison.OrdinalIgnoreCase));
            if (index < 0)
                return false;
            mCurrent = index;
            return true;
        }

        public override void ResetDefault()
        {
            mCurrent = mDefault;
        }

        private void CheckIndex(int index)
        {
            Core.Utility.Debugging.AssertCondition(index >= 0 && index < Options.Count, $"option {index} of preference {Name}");
        }
    }
}
