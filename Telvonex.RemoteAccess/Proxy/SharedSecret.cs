namespace Telvonex.RemoteAccess.Proxy
{
    /// <summary>
    /// The secret local clients of the remote access proxy are validated with.
    /// </summary>
    public class SharedSecret
    {
        public SharedSecret(string value)
        {
            Value = value;
        }

        public string Value { get; }
    }
}
