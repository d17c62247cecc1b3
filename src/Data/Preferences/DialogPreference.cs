using System;

namespace IXRARIX.Data.Preferences
{
    /// <summary>
    /// A setting that is a dialog of its own (e.g. the graphics card settings): the preferences
    /// dialog shows a button for it that runs <see cref="DialogValue"/>. It holds no value, so
    /// nothing of it is saved.
    /// </summary>
    public class DialogPreference
    {
        public DialogPreference(string name)
        {
            Name = name;
        }

        public string Name { get; }

        /// <summary>
        /// Opens the dialog; set by the part of the program that owns the settings.
        /// </summary>
        public Action DialogValue { get; set; }

        /// <summary>
        /// Runs the dialog; false if none was set.
        /// </summary>
        public bool ShowDialog()
        {
            if (DialogValue == null)
                return false;
            DialogValue();
            return true;
        }
    }
}
