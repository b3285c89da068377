namespace SystemReport.Private.UI
{
    /// <summary>
    /// The report dialog; ApplicationService shows it with MainWindowViewModel.
    /// </summary>
    public partial class MainWindow
    {
        public MainWindow()
        {
            InitializeComponent();
        }
    }
}
