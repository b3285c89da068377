/*
 * View model pairing a status type with a numeric count; both properties notify changes through
 * the base Get/Set store.
 */
using Telvonex.UI.Mvvm;

namespace Client.Configuration.Servers.Private
{
    internal class SegmentViewModel : ViewModelBase
    {
        public string StatusType
        {
            get => Get<string>();
            set => Set(value);
        }

        public double Count
        {
            get => Get<double>();
            set => Set(value);
        }
    }
}
