namespace Client.Management.Restart.Private
{
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using WindowsClientApi.Common;

    /// <summary>
    /// Interface for RestartService.
    /// </summary>
    internal interface IRestartService
    {
        /// <summary>
        /// Restart a list of devices, regardless of if they are disconnected cameras or connected video encoders.
        /// </summary>
        /// <param name="devices">The devices to be restarted.</param>
        /// <returns>The Task that runs the action.</returns>
        Task RestartDevicesAsync(IEnumerable<IdDto> devices);
    }
}
