/*
 * Saves and restores DataGrid column display positions and widths, pairing saved entries with
 * columns by index.
 */
using System.Linq;
using System.Windows.Controls;

namespace IXRARIX.UI.Utilities
{
    public class DataGridColumnState
    {
        public class State
        {
            public State(int order, double width)
            {
                Order = order;
                Width = width;
            }

            public int Order { get; }
            public double Width { get; }
        }

        public static State[] Save(DataGrid grid)
        {
            return grid.Columns.Select(column => new State(column.DisplayIndex, column.Width.DesiredValue)).ToArray();
        }

        public static void Get(DataGrid grid, State[] states)
        {
            if (states == null)
                return;
            // Zip stops at the shorter list, so extra columns or states are ignored; states are
            // applied in ascending Order, and a negative Order leaves that column untouched.
            foreach (var (column, state) in grid.Columns.Zip(states, (col, state) => (col: col, state: state)).OrderBy(x => x.state.Order))
                if (state.Order > -1)
                {
                    column.DisplayIndex = state.Order;
                    column.Width = state.Width;
                }
        }
    }
}
