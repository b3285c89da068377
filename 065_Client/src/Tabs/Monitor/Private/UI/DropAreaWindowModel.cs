/*
 * View model for drop-area windows; it adds nothing to WindowViewModelBase.
 */
using Telvonex.UI.Mvvm;

namespace Client.Tabs.Monitor.Private.UI
{
    class DropAreaWindowModel : WindowViewModelBase
    {
        public DropAreaWindowModel()
        {
        }
    }
}
