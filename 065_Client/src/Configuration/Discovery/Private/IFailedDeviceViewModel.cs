/*
 * Describes one failed device through read-only identity and reason fields. Only ResultType is
 * settable, and it chooses between the not-added and not-configured outcomes.
 */
using Client.Configuration.Discovery.Private.AddDevices.Wizard.Result;
using Telvonex.UI.Mvvm;

namespace Client.Configuration.Discovery.Private
{
    public interface IFailedDeviceViewModel : IViewModelBase
    {
        string Name { get; }

        string IpAddress { get; }

        string MacAddress { get; }

        string Model { get; }

        ResultType ResultType { get; set; }

        string Reason { get; }

        bool IsDuplicate { get; }
    }
}
