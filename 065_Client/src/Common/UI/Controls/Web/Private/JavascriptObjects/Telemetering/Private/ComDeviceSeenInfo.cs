/*
 * Holds one COM device's telemetry counters: how often it was listed and how often a command ran
 * on it. Each increment happens under a private lock.
 */
using Client.Common.UI.Controls.Web.Private.JavascriptObjects.UsbBridge;

namespace Client.Common.UI.Controls.Web.Private.JavascriptObjects.Telemetering.Private;

internal sealed class ComDeviceSeenInfo
{
    private readonly object updateLock = new();

    public ComDeviceSeenInfo(ComDevice initial)
    {
        this.ComDevice = initial;
        // The sighting that creates the entry counts as the first.
        this.SeenCount = 1;
    }

    public ComDevice ComDevice { get; private set; }

    public int SeenCount { get; private set; }

    public int CommandExecutionCount { get; private set; }

    public void RegisterSighting()
    {
        lock (this.updateLock)
        {
            this.SeenCount++;
        }
    }

    public void RegisterCommandExecution()
    {
        lock (this.updateLock)
        {
            this.CommandExecutionCount++;
            // An execution also counts as a sighting, so SeenCount always exceeds
            // CommandExecutionCount.
            this.SeenCount++;
        }
    }
}
