using System.Runtime.Serialization;

namespace Telvonex.Remoting.Wire
{
    internal enum RequestKind
    {
        Invoke,
        Poll,
        Cancel
    }

    /// <summary>
    /// One request frame. Invoke names a contract method and carries its arguments, each
    /// serialized as its declared parameter type (null for CancellationToken and result receivers).
    /// Poll waits up to WaitMilliseconds for the partial results of a running call; Cancel stops it.
    /// </summary>
    [DataContract]
    internal sealed class RemoteRequest
    {
        [DataMember] public RequestKind Kind { get; set; }
        [DataMember] public string UserName { get; set; }
        [DataMember] public string Password { get; set; }
        [DataMember] public string Domain { get; set; }
        [DataMember] public string Contract { get; set; }
        [DataMember] public string Method { get; set; }
        [DataMember] public string[] ParameterTypes { get; set; }
        [DataMember] public string[] Arguments { get; set; }
        [DataMember] public string CallId { get; set; }
        [DataMember] public int WaitMilliseconds { get; set; }
    }
}
