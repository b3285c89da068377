using System.Windows.Input;

namespace Telvonex.UI.Controls.Browse
{
    /// <summary>
    /// A folder path typed in or chosen with Browse.
    /// </summary>
    public interface IFolderBrowserControlViewModel
    {
        string Path { get; set; }

        ICommand BrowseCommand { get; }
    }
}
