using Client.LiveView.Views.UI;

namespace Client.LiveView.WorkspaceLiveView.Private.Monitor
{
    /// <summary>
    /// Shows the view page of an <see cref="IViewPageContainerControlViewModel"/> in a frame: each
    /// new CurrentViewPageViewModel is navigated to as a new ViewPage.
    /// </summary>
    public partial class ViewPageContainerControl
    {
        public ViewPageContainerControl()
        {
            InitializeComponent();
        }

        public ViewPage ViewPage => ViewPageFrame.Content as ViewPage;
    }
}
