using Client.Common.RenderWindow;

namespace Client.Tabs.Monitor
{
    /// <summary>
    /// Interaction logic for TabWindow.xaml
    /// </summary>
    public partial class TabWindow : MediaChromeWindow
    {
        /// <summary>
        /// Built from TabWindow.xaml: the tabs of the screen (TabWindowModel.TabNavigationViewModel).
        /// </summary>
        public TabWindow()
        {
            InitializeComponent();
        }
    }
}
