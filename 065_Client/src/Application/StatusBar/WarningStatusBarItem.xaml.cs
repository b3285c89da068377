namespace Client.Application.StatusBar
{
    using System.Windows.Controls.Primitives;

    /// <summary>
    /// Interaction logic for WarningStatusBarItem.xaml
    /// </summary>
    public partial class WarningStatusBarItem : StatusBarItem
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WarningStatusBarItem"/> class.
        /// </summary>
        public WarningStatusBarItem()
        {
            // InitializeComponent loads the paired XAML, so it has to run before any named part is
            // used.
            this.InitializeComponent();
        }
    }
}
