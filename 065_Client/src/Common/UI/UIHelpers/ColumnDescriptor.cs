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
    }
}
