/*
 * Exposes one bindable IsHidden flag, held in the ViewModelBase property store through Get and
 * Set.
 */
using Telvonex.UI.Mvvm;
using Client.Common.UI.Converters;

namespace Client.Configuration.Cameras.SetupWizard.Private.Configure.Storage
{
    internal class SeparatorViewModel : ViewModelBase
    {
        public bool IsHidden
        {
            get => this.Get<bool>();
            set => this.Set(value);
        }
    }
}
