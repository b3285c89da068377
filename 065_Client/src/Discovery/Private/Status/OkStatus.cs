/*
 * Status whose description is always an empty string.
 */
using Telvonex.UI.Mvvm;
using IStatusViewModel = Client.Configuration.Discovery.IStatusViewModel;

namespace Client.Discovery.Private.Status
{
    public class OkStatus : ViewModelBase, IStatusViewModel
    {
        public string Description { get { return string.Empty; } }
    }
}
