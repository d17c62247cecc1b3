using System.Collections.Generic;

namespace IXRARIX.Data.Preferences
{
    /// <summary>
    /// A named group of preferences, shown together and kept under one heading in the file.
    /// </summary>
    public class PreferenceCategory
    {
        private readonly List<BasePreference> mPreferences = new List<BasePreference>();

        public PreferenceCategory(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public IReadOnlyList<BasePreference> Preferences => mPreferences;

        public void AddPreference(BasePreference preference)
        {
            Core.Utility.Debugging.AssertObject(preference, "preference added to category " + Name);
            mPreferences.Add(preference);
        }
    }
}
