namespace Client.Application.Tasks
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for TaskListControlToolBar.xaml.
    /// </summary>
    public partial class TaskListControlToolBar : ToolBar
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TaskListControlToolBar"/> class.
        /// </summary>
        public TaskListControlToolBar()
        {
            // Builds the toolbar's content from its XAML.
            this.InitializeComponent();
        }
    }
}
