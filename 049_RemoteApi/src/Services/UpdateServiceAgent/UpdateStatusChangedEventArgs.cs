using System.Runtime.Serialization;
using WindowsClientApi.Common;

namespace WindowsClientApi.Services.UpdateServiceAgent
{
    /// <summary>
    /// Raised by a server when the state of its update agent changed.
    /// </summary>
    [DataContract]
    public class UpdateStatusChangedEventArgs : ServerEventArgs
    {
    }
}
