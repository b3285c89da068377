namespace Admin.UI
{
    /// <summary>
    /// Interaction logic for DeveloperControl.xaml
    /// </summary>
    public partial class DeveloperControl
    {
        /// <summary>
        /// Only loads the markup; the behaviour is in DeveloperControlViewModel.
        /// </summary>
        public DeveloperControl()
        {
            InitializeComponent();
        }
    }
}
