using Telvonex.UI.Mvvm;

namespace Client.Application.RemoteAccessV2
{
    /// <summary>
    /// View model of the remote access data usage dialog the status bar item opens.
    /// </summary>
    public class RemoteAccessV2UsageViewModel : DialogViewModelBase
    {
    }
}
