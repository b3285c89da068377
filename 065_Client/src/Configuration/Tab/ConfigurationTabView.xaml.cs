using System.Windows.Controls;

namespace Client.Configuration.Tab
{
    public partial class ConfigurationTabView : UserControl
    {
        public ConfigurationTabView()
        {
            // Loads the XAML markup; named elements stay null until this call returns.
            InitializeComponent();
        }
    }
}
