using System.Windows;

namespace Client.Tabs.Monitor.Private.UI
{
    /// <summary>
    /// Interaction logic for DropAreaWindow.xaml
    /// </summary>
    public partial class DropAreaWindow : Window
    {
        /// <summary>
        /// Window that AcsMonitorService shows on each screen free to take a dragged item.
        /// </summary>
        public DropAreaWindow()
        {
            InitializeComponent();
        }
    }
}
