namespace CA.Core.WebProxy
{
    /// <summary>
    /// Checks a browser request before it is relayed.
    /// </summary>
    public interface IWebProxyRequestValidationService
    {
        /// <exception cref="InvalidWebProxyRequestException">The request may not be relayed.</exception>
        void ValidateRequest(byte[] request);
    }
}
