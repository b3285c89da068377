/*
 * Status view model with an empty description and no command.
 */
using Telvonex.UI.Mvvm;

namespace Client.Configuration.Discovery.Private.Status
{
    public class OkStatus : ViewModelBase, IStatusViewModel
    {
        public string Description => string.Empty;
    }
}
