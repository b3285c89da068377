using Client.Common.RenderWindow;

namespace Client.Configuration.Cameras.Record.UI.Storage
{
    /// <summary>
    /// Adds a local drive or a network share as a recording disk; AddRecordingDiskViewModel is its DataContext.
    /// </summary>
    public partial class AddRecordingDiskDialog : ChromeWindow
    {
        public AddRecordingDiskDialog()
        {
            InitializeComponent();
        }
    }
}
