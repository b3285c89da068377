namespace Client.Common.UI.UIHelpers
{
    /// <summary>
    /// One column of a list whose columns are known only at run time: its header and the binding
    /// path of its cell data.
    /// </summary>
    public class ColumnDescriptor
    {
        public string ColumnHeader { get; set; }

        public string ColumnData { get; set; }

        /// <summary>
        /// The column's width on screen in pixels (the PDF export sizes its columns from it).
        /// </summary>
        public double Width { get; set; }
    }
}
