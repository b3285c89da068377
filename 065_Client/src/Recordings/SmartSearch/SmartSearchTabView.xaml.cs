/*
 * WPF code-behind for the smart search tab, loading its XAML.
 */
namespace Client.Recordings.SmartSearch
{
    public partial class SmartSearchTabView
    {
        public SmartSearchTabView()
        {
            this.InitializeComponent();
        }
    }
}
