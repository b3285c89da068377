/*
 * A view model for a rectangular placeholder on a grid, given by its column and row and its width
 * and height in cells, with values kept through the base class's Property helper.
 */
using System.Diagnostics;
using Telvonex.UI.Mvvm;

namespace Client.Views.Data
{
    [DebuggerDisplay("[{Column}, {Row}, {Width}, {Height}]")]
    public class PlaceholderViewModel : ViewModelBase
    {
        /// <summary>
        /// Without arguments the placeholder covers one cell at column 0, row 0.
        /// </summary>
        public PlaceholderViewModel(int column = 0, int row = 0, int width = 1, int height = 1)
        {
            Column = column;
            Row = row;
            Width = width;
            Height = height;
        }

        public int Column
        {
            get => Property(() => Column);
            set => Property(() => Column, value);
        }

        public int Row
        {
            get => Property(() => Row);
            set => Property(() => Row, value);
        }

        public int Width
        {
            get => Property(() => Width);
            set => Property(() => Width, value);
        }

        public int Height
        {
            get => Property(() => Height);
            set => Property(() => Height, value);
        }
    }
}
