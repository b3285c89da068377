namespace Client.Configuration.Storage.Management.UI
{
    /// <summary>
    /// Interaction logic for StorageUsageView.xaml
    /// </summary>
    public partial class StorageUsageView
    {
        /// <summary>
        /// Builds the visual tree declared in StorageUsageView.xaml.
        /// </summary>
        public StorageUsageView()
        {
            InitializeComponent();
        }
    }
}
