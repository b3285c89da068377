namespace Client.Common.UI.Controls.ServerSelection
{
    /// <summary>
    /// Interaction logic for MainServerSelectionControl.xaml.
    /// </summary>
    public sealed partial class MainServerSelectionControl
    {
        /// <summary>
        /// Its view model is supplied through the DataContext by its host.
        /// </summary>
        public MainServerSelectionControl()
        {
            InitializeComponent();
        }
    }
}
