/*
 * Holds usage counters for one COM device: the device object from its first sighting, how often it
 * was seen, and how often a command ran on it. A private lock guards each increment so concurrent
 * callers don't lose counts.
 */
using Client.Common.UI.Controls.Web.Private.Behaviors.JavascriptObjects.UsbBridge;

namespace Client.Common.UI.Controls.Web.Private.Behaviors.JavascriptObjects.Telemetering.Private
{
    internal sealed class ComDeviceSeenInfo
    {
        private readonly object updateLock = new();

        public ComDeviceSeenInfo(ComDevice initial)
        {
            ComDevice = initial;

            SeenCount = 1;
        }

        public ComDevice ComDevice { get; private set; }

        public int SeenCount { get; private set; }

        public int CommandExecutionCount { get; private set; }

        public void RegisterSighting()
        {
            lock (updateLock)
            {
                SeenCount++;
            }
        }

        public void RegisterCommandExecution()
        {
            lock (updateLock)
            {
                CommandExecutionCount++;

                // A command execution also counts as a sighting, so SeenCount is never below
                // CommandExecutionCount.
                SeenCount++;
            }
        }
    }
}
