namespace Client.Common.UI.Controls
{
    using Telvonex.UI.Controls.Browse;

    /// <summary>
    /// A folder path box with a browse button, holding its own folder choice (<see cref="Path"/>).
    /// </summary>
    public class FolderBrowseControl : FolderBrowserControl
    {
        private readonly FolderBrowserControlViewModel viewModel = new FolderBrowserControlViewModel(true);

        public FolderBrowseControl()
        {
            DataContext = viewModel;
        }

        public string Path
        {
            get => viewModel.Path;
            set => viewModel.Path = value;
        }
    }
}
