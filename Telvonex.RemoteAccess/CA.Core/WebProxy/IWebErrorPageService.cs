namespace CA.Core.WebProxy
{
    /// <summary>
    /// An HTTP error response with a small page the browser shows.
    /// </summary>
    public interface IWebErrorPageService
    {
        byte[] GenerateErrorResponse(string header, string message, string details);
    }
}
