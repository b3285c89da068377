namespace Client.Application.Tasks.Private.TaskResults
{
    using System.Diagnostics.CodeAnalysis;
    using System.Windows;
    using Client.Common.RenderWindow;

    /// <summary>
    /// Interaction logic for TaskResultDialog.xaml
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1401:FieldsMustBePrivate", Justification = "stylecop isn't understanding myself.")]
    public partial class TaskResultDialog : ChromeWindow
    {
        /// <summary>
        /// Initializes a new instance of the TaskResultDialog class.
        /// </summary>
        public TaskResultDialog()
        {
            InitializeComponent();
        }

        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            // Workaround, after this dialog loaded, MaxWidth and MaxHeight become very small 
            // which make user are unable to enlarge dialog at first click on maximum button.
            this.MaxWidth = double.PositiveInfinity;
            this.MaxHeight = double.PositiveInfinity;
        }
    }
}
