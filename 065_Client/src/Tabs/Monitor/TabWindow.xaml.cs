using Client.Common.RenderWindow;

namespace Client.Tabs.Monitor
{
    /// <summary>
    /// Interaction logic for TabWindow.xaml
    /// </summary>
    public partial class TabWindow : MediaChromeWindow
    {
        /// <summary>
        /// Built from TabWindow.xaml, which adds no content to MediaChromeWindow.
        /// </summary>
        public TabWindow()
        {
            InitializeComponent();
        }
    }
}
