namespace CA.Core.WebProxy
{
    /// <summary>
    /// A browser request is relayed when it holds bytes and is not larger than the relay takes at once.
    /// </summary>
    public class WebProxyRequestValidationService : IWebProxyRequestValidationService
    {
        /// <summary>
        /// 16 MB.
        /// </summary>
        private const int MaximumRequestSize = 16 * 1024 * 1024;

        public void ValidateRequest(byte[] request)
        {
            if (request == null || request.Length == 0)
            {
                throw new InvalidWebProxyRequestException(WebProxyRequestErrorCode.InvalidRequest, "The request is empty.");
            }

            if (request.Length > MaximumRequestSize)
            {
                throw new InvalidWebProxyRequestException(WebProxyRequestErrorCode.RequestTooLarge, $"The request has {request.Length} bytes.");
            }
        }
    }
}
