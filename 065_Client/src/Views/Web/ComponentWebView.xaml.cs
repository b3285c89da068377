namespace Client.Views.Web
{
    /// <summary>
    /// Interaction logic for ComponentWebView.xaml
    /// </summary>
    public partial class ComponentWebView : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Code-behind only loads the XAML markup and holds no logic.
        /// </summary>
        public ComponentWebView()
        {
            InitializeComponent();
        }
    }
}
