/*
 * A value type for a cell position in a WPF Grid, with a span in columns and rows and an Empty
 * sentinel at int.MinValue on both axes. Equality, inequality, Equals and GetHashCode use only Row
 * and Column, so values with different Width or Height still compare equal.
 */
using System.Windows.Controls;
using Telvonex.Core.Contracts;


namespace Client.LiveView.WorkspaceLiveView.Private
{
    internal struct GridCoordinates
    {
        public int Row;
        public int Column;
        public int Width;
        public int Height;
        /// <summary>
        /// Sentinel for "no cell". Like any two-argument value, its Width and Height are 1.
        /// </summary>
        private static GridCoordinates empty = new GridCoordinates(int.MinValue, int.MinValue);

        /// <summary>
        /// Takes the column first, then the row. The span defaults to one cell.
        /// </summary>
        public GridCoordinates(int column, int row)
            : this()
        {
            Column = column;
            Row = row;

            Width = 1;
            Height = 1;
        }

        public GridCoordinates(int column, int row, int width, int height)
            : this(column, row)
        {
            Width = width;
            Height = height;
        }

        public static GridCoordinates Empty
        {
            get
            {
                return empty;
            }
        }

        public static bool operator ==(GridCoordinates gridCoordinates1, GridCoordinates gridCoordinates2)
        {
            if (gridCoordinates1.Row == gridCoordinates2.Row &&
                gridCoordinates1.Column == gridCoordinates2.Column)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public static bool operator !=(GridCoordinates gridCoordinates1, GridCoordinates gridCoordinates2)
        {
            return !(gridCoordinates1 == gridCoordinates2);
        }

        /// <summary>
        /// Checks only the top-left cell and ignores Width and Height. Example: in a 3x3 grid, row
        /// 2 column 2 is inside, while row 3 and Empty are outside.
        /// </summary>
        public bool IsWithinBounds(Grid grid)
        {
            if (Row >= grid.RowDefinitions.Count || Column >= grid.ColumnDefinitions.Count)
            {
                return false;
            }

            if (Row < 0 || Column < 0)
            {
                return false;
            }

            return true;
        }

        public override int GetHashCode()
        {
            // Row ^ Column agrees with ==, which compares only these two fields, so equal values
            // always share a hash.
            return Row ^ Column;
        }

        public override bool Equals(object obj)
        {
            // Null, or a boxed value of any other type, is never equal.
            if (obj == null || obj.GetType() != GetType())
            {
                return false;
            }

            if ((GridCoordinates)obj != this)
            {
                return false;
            }

            return true;
        }
    }
}
