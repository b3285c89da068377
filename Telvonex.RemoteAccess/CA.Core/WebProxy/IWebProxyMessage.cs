namespace CA.Core.WebProxy
{
    /// <summary>
    /// A relayed HTTP message whose headers can be read and removed before it is sent on.
    /// </summary>
    public interface IWebProxyMessage
    {
        bool TryGetHeaderValue(string name, out string value);

        void RemoveHeader(string name);

        byte[] GetByteArray();
    }
}
