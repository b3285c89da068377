/*
 * Code-behind for a dialog whose only logic is loading its XAML-defined layout.
 */
namespace Client.Configuration.Cameras.MediaProfiles.Private.UI
{
    /// <summary>
    /// Interaction logic for ConfigureMediaProfilesDialog.xaml
    /// </summary>
    public partial class ConfigureMediaProfilesDialog
    {

        public ConfigureMediaProfilesDialog()
        {
            // Builds the controls declared in the XAML; they are unavailable until this call runs.
            InitializeComponent();
        }
    }
}
