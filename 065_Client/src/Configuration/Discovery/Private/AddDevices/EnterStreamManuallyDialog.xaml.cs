/*
 * Code-behind for a XAML dialog whose constructor only loads its markup.
 */
namespace Client.Configuration.Discovery.Private.AddDevices
{
    public partial class EnterStreamManuallyDialog
    {
        public EnterStreamManuallyDialog()
        {
            this.InitializeComponent();
        }
    }
}
