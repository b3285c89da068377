namespace Client.Application.ApplicationWindow
{
    using System.Windows;

    /// <summary>
    /// Visualizes the about dialog.
    /// </summary>
    public partial class AboutDialog : Window
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AboutDialog"/> class.
        /// </summary>
        public AboutDialog()
        {
            // This loads the dialog's content defined in XAML.
            this.InitializeComponent();
        }
    }
}
