/*
 * Status whose description is whatever text the creator passes in, fixed after construction.
 */
using Telvonex.UI.Mvvm;
using IStatusViewModel = Client.Configuration.Discovery.IStatusViewModel;

namespace Client.Discovery.Private.Status
{
    public class TextStatus : ViewModelBase, IStatusViewModel
    {
        public TextStatus(string description)
        {
            Description = description;
        }

        public string Description { get; private set; }
    }
}
