/*
 * Two kinds of device outcome: not added, or not configured.
 */
namespace Client.Configuration.Discovery.Private.AddDevices.Wizard.Result
{
    public enum ResultType
    {
        NotAdded,
        NotConfigured
    }
}
