namespace Client.Views.Tab
{
    /// <summary>
    /// Interaction logic for NavigationTabView.xaml
    /// </summary>
    public partial class NavigationTabView
    {
        /// <summary>
        /// Loads the markup. Named elements are null until this has run.
        /// </summary>
        public NavigationTabView()
        {
            InitializeComponent();
        }
    }
}
