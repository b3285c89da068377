namespace Client.Application.StatusBar
{
    using System.Windows.Controls;

    /// <summary>
    /// The Status bar control.
    /// </summary>
    public partial class StatusBarControl : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="StatusBarControl"/> class.
        /// </summary>
        public StatusBarControl()
        {
            // Loads the XAML markup that defines this control's content.
            this.InitializeComponent();
        }
    }
}
