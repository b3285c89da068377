namespace Client.LiveView.Views.UI
{
    using System.Windows.Controls;

    /// <summary>
    /// Page loaded into the hotspot frame; hosts the layout item of the view frame placed into the hotspot.
    /// </summary>
    public partial class HotspotViewPage : Page
    {
        public HotspotViewPage()
        {
            InitializeComponent();
        }
    }
}
