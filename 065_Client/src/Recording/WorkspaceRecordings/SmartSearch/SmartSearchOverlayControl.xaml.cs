using System.Windows.Controls;

namespace Client.Recording.WorkspaceRecordings.SmartSearch
{
    /// <summary>
    /// The smart search area drawn over a playback view frame (its view model is an ISmartSearchOverlayControlViewModel);
    /// the smart search control disables it while a search runs.
    /// </summary>
    public partial class SmartSearchOverlayControl : UserControl
    {
        public SmartSearchOverlayControl()
        {
            InitializeComponent();
        }
    }
}
