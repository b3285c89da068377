/*
 * Status whose description is whatever text the caller passes in; the text cannot change after
 * construction.
 */
using Client.Configuration.Discovery;
using Telvonex.UI.Mvvm;

namespace Client.Configuration.Cameras.SetupWizard.Status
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
