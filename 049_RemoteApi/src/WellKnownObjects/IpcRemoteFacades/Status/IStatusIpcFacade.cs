
namespace WellKnownObjects.IpcRemoteFacades.Status
{
    /// <summary>
    /// Interface for (anonymous) retrieving status from a Service
    /// </summary>
    public interface IStatusIpcFacade
    {
        /// <summary>
        /// The status of the server when this method is invoked, including the status
        /// of its different services.
        /// </summary>
        StatusDto Status { get; }
    }
}
