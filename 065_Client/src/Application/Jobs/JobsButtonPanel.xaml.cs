using System.Windows.Controls;

namespace Client.Application.Jobs
{
    /// <summary>
    /// Interaction logic for JobsButtonPanel.xaml
    /// </summary>
    public partial class JobsButtonPanel : StackPanel
    {
        public JobsButtonPanel()
        {
            // Loads JobsButtonPanel.xaml, which declares no child elements.
            InitializeComponent();
        }
    }
}
