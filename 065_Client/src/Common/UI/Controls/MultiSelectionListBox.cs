namespace Client.Common.UI.Controls
{
    using System.Windows.Controls;

    /// <summary>
    /// A list box that keeps its multiple selection when the user activates the context menu.
    /// </summary>
    public class MultiSelectionListBox : ListBox
    {
        /// <summary>
        /// When exactly one item is selected, "SelectionMode" is temporarily set to "SelectionMode.Single"
        /// while the base handler runs; otherwise the current mode is kept, which keeps the list box from
        /// changing selection when the user activates the context menu with secondary mouse button.
        /// <see cref="Selector.OnSelectionChanged"/>
        /// </summary>
        /// <param name="e">The <see cref="SelectionChangedEventArgs"/> instance containing the event data.</param>
        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            // With zero or several items selected, the base runs in the current mode.
            if (this.SelectedItems.Count != 1)
            {
                base.OnSelectionChanged(e);
                return;
            }

            var currentSelectionMode = this.SelectionMode;
            // The mode is restored afterwards, so callers see their own SelectionMode unchanged.
            this.SelectionMode = SelectionMode.Single;
            base.OnSelectionChanged(e);
            this.SelectionMode = currentSelectionMode;
        }
    }
}
