namespace Client.LiveView.Views.Data
{
    using System.Diagnostics;
    using Telvonex.UI.Mvvm;

    /// <summary>
    /// A view model for placeholders for the live view.
    /// </summary>
    [DebuggerDisplay("[{Column}, {Row}, {Width}, {Height}]")]
    public class PlaceholderViewModel : ViewModelBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PlaceholderViewModel"/> class.
        /// </summary>
        /// <param name="column">The column to place the placeholder in (0-based indexing).</param>
        /// <param name="row">The row to place the placeholder in (0-based indexing).</param>
        /// <param name="width">The width of the placeholder.</param>
        /// <param name="height">The height of the placeholder.</param>
        public PlaceholderViewModel(int column = 0, int row = 0, int width = 1, int height = 1)
        {
            // The defaults make a one-by-one slot in the top-left cell at column 0, row 0.
            Column = column;
            Row = row;
            Width = width;
            Height = height;
        }

        /// <summary>
        /// Gets or sets the column to place the placeholder in (0-based indexing).
        /// </summary>
        /// <value>The column.</value>
        public int Column
        {
            get
            {
                // The values are stored through the ViewModelBase property store, so setting them
                // raises change notification for bindings.
                return Property(() => Column);
            }

            set
            {
                Property(() => Column, value);
            }
        }

        /// <summary>
        /// Gets or sets the row to place the placeholder in (0-based indexing).
        /// </summary>
        /// <value>The row.</value>
        public int Row
        {
            get
            {
                return Property(() => Row);
            }

            set
            {
                Property(() => Row, value);
            }
        }

        /// <summary>
        /// Gets or sets the width of the placeholder.
        /// </summary>
        /// <value>The width.</value>
        public int Width
        {
            get
            {
                return Property(() => Width);
            }

            set
            {
                Property(() => Width, value);
            }
        }

        /// <summary>
        /// Gets or sets the height of the placeholder.
        /// </summary>
        /// <value>The height.</value>
        public int Height
        {
            get
            {
                return Property(() => Height);
            }

            set
            {
                Property(() => Height, value);
            }
        }
    }
}
