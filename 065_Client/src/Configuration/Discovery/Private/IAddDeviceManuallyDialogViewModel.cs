/*
 * Dialog view model that holds an address to search, with an async search that returns a bool.
 */
using System.Threading.Tasks;
using Telvonex.UI.Mvvm;

namespace Client.Configuration.Discovery.Private
{
    internal interface IAddDeviceManuallyDialogViewModel : IDialogViewModelBase
    {
        string AddressToSearch { get; set; }

        Task<bool> SearchAddressAsync();
    }
}
