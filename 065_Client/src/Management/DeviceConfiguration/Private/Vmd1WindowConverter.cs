namespace Client.Management.DeviceConfiguration.Private
{
    using System.Collections.Generic;
    using System.Linq;

    using WindowsClientApi.DeviceHandling.DeviceConfiguration.MotionDetection;

    /// <summary>
    /// Reads the names of motion detection (VMD1) windows.
    /// </summary>
    internal static class Vmd1WindowConverter
    {
        private const string NameKey = "Name";

        /// <summary>
        /// The Name parameter of each window; windows without parameters or without a name are left out.
        /// </summary>
        public static IReadOnlyList<string> GetWindowNames(IEnumerable<Vmd1WindowDto> windows)
        {
            return windows
                .Where(window => window.Parameters != null && window.Parameters.ContainsKey(NameKey))
                .Select(window => window.Parameters[NameKey])
                .ToList();
        }
    }
}
