namespace Client.Configuration.Rules.Controls.MotionSettings 
{
    /// <summary>
    /// Interaction logic for MotionSettingsControl.xaml
    /// </summary>
    public partial class MotionSettingsControl 
    {
        /// <summary>
        /// Loads the markup, which declares only an empty Grid.
        /// </summary>
        public MotionSettingsControl()
        {
            InitializeComponent();
        }
    }
}
