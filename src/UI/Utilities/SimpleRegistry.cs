using Microsoft.Win32;

namespace IXRARIX.UI.Utilities
{
    /// <summary>
    /// Reads and writes the string values of one registry key, e.g. the name and e-mail address a beta tester
    /// entered.
    /// </summary>
    public class SimpleRegistry
    {
        public enum Base
        {
            HKCU
        }

        private readonly string mKeyPath;
        private readonly RegistryKey mBase;

        public SimpleRegistry(string keyPath, Base baseKey)
        {
            mKeyPath = keyPath;
            // HKCU is the only base the program uses.
            mBase = Registry.CurrentUser;
        }

        /// <summary>
        /// The value under the name, or null where the key or the value is missing.
        /// </summary>
        public string GetString(string name)
        {
            using (RegistryKey key = mBase.OpenSubKey(mKeyPath))
            {
                return key?.GetValue(name) as string;
            }
        }

        /// <summary>
        /// Stores the value under the name, creating the key where it is missing.
        /// </summary>
        public void SetString(string name, string value)
        {
            using (RegistryKey key = mBase.CreateSubKey(mKeyPath))
            {
                key.SetValue(name, value);
            }
        }
    }
}
