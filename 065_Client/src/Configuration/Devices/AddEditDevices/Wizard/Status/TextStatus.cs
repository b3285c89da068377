/*
 * Status that carries only a fixed description, used for errors that offer no action, such as
 * trust or communication failures.
 */
using Client.Configuration.Discovery;
using Telvonex.UI.Mvvm;
using JetBrains.Annotations;

namespace Client.Configuration.Devices.AddEditDevices.Wizard.Status
{
    public class TextStatus : ViewModelBase, IStatusViewModel
    {
        public TextStatus([NotNull] string description)
        {
            Description = description;
        }

        public string Description { get; private set; }
    }
}
