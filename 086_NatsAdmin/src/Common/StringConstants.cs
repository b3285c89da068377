namespace NatsAdmin.Common;

internal static class StringConstants
{
    /// <summary>
    /// Name of the HttpClient whose handler checks the ACS server's certificate.
    /// </summary>
    public static string HttpClientForAcsApi => "ACS API NatsAdmin HTTP Client";
}
