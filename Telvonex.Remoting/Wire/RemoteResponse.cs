using System.Runtime.Serialization;

namespace Telvonex.Remoting.Wire
{
    internal enum ResponseStatus
    {
        Completed,
        Pending,
        Faulted,
        Canceled,
        AccessDenied
    }

    /// <summary>
    /// One response frame: the result of a finished call, or the partial results gathered so far
    /// of a call still running (Pending, with its CallId), or the fault it ended with.
    /// </summary>
    [DataContract]
    internal sealed class RemoteResponse
    {
        [DataMember] public ResponseStatus Status { get; set; }
        [DataMember] public string CallId { get; set; }
        [DataMember] public string Result { get; set; }
        [DataMember] public string[] Items { get; set; }
        [DataMember] public string FaultType { get; set; }
        [DataMember] public string FaultMessage { get; set; }
    }
}
