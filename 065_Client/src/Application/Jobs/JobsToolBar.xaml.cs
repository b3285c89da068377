using System.Windows.Controls;

namespace Client.Application.Jobs
{
    /// <summary>
    /// Interaction logic for JobsToolBar.xaml
    /// </summary>
    public partial class JobsToolBar : ToolBar
    {
        /// <summary>
        /// Toolbar for the jobs view; its content comes entirely from the XAML.
        /// </summary>
        public JobsToolBar()
        {
            InitializeComponent();
        }
    }
}
