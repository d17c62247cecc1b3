/*
 * Holds an editable copy of an extremes-only flag for a property grid and turns it back into an
 * immutable filter when asked. The attributes on the property set its label, help text and grid
 * category. A change notice is raised only when the flag really changes.
 */
using System.ComponentModel;

namespace IXRARIX.Data.Report
{
    /// <summary>
    /// The editable form of an <see cref="ExtremeFilter"/>, shown in the selected table's
    /// property grid.
    /// </summary>
    public class ExtremeFilterBuilder : UIObject
    {
        private bool mExtremesOnly;

        public ExtremeFilterBuilder(ExtremeFilter filter)
        {
            // A null filter starts the builder with the flag off.
            mExtremesOnly = filter?.ExtremesOnly ?? false;
        }

        [DisplayName("Extremes Only")]
        [Description("Show only the rows that hold the largest or smallest value of a column.")]
        [Category("Extremes")]
        public bool ExtremesOnly
        {
            get => mExtremesOnly;
            set
            {
                if (mExtremesOnly != value)
                {
                    mExtremesOnly = value;
                    // Not raised when the same value is set again, so listeners do no work for
                    // repeated sets.
                    OnPropertyChanged(nameof(ExtremesOnly));
                }
            }
        }

        public ExtremeFilter ToImmutable()
        {
            return new ExtremeFilter(mExtremesOnly);
        }

        public override string ToString()
        {
            // A fresh filter is built on each call, so the text always reflects the current flag.
            return ToImmutable().ToString();
        }
    }
}
