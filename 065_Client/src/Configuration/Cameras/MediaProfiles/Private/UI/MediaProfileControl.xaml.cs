/*
 * Code-behind for a user control whose content comes wholly from its XAML, loaded by
 * InitializeComponent.
 */
namespace Client.Configuration.Cameras.MediaProfiles.Private.UI
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for MediaProfileControl.xaml
    /// </summary>
    public partial class MediaProfileControl : UserControl
    {
        public MediaProfileControl()
        {
            this.InitializeComponent();
        }
    }
}
