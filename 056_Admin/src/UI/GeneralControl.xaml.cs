namespace Admin.UI
{
    /// <summary>
    /// Interaction logic for GeneralControl.xaml
    /// </summary>
    public partial class GeneralControl
    {
        /// <summary>
        /// Only loads the markup for the network and proxy fields.
        /// </summary>
        public GeneralControl()
        {
            InitializeComponent();
        }
    }
}
