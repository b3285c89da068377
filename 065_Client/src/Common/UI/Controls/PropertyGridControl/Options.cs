namespace Client.Common.UI.Controls.PropertyGridControl
{
    using System.Collections.Generic;

    /// <summary>
    /// The value of a row that is one of fixed choices; the grid shows it as a list. SelectedValue is
    /// null while nothing is chosen.
    /// </summary>
    public class Options
    {
        public Options(params OptionItem[] items)
        {
            ItemSource = items;
        }

        public IReadOnlyList<OptionItem> ItemSource { get; }

        public OptionItem SelectedValue { get; set; }
    }
}
