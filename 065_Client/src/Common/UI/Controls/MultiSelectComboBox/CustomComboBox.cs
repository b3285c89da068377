namespace Client.Common.UI.Controls.MultiSelectComboBox
{
    using System.Windows.Controls;

    /// <summary>
    /// The combo box of the client's forms whose items may carry their own check boxes.
    /// </summary>
    public class CustomComboBox : ComboBox
    {
    }
}
