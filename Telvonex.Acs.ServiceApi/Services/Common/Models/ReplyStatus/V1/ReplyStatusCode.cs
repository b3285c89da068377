namespace Telvonex.Acs.ServiceApi.Services.Common.Models.ReplyStatus.V1
{
    /// <summary>
    /// Status codes of a reply, HTTP-like: 2xx succeeded.
    /// </summary>
    public static class ReplyStatusCode
    {
        public const int Ok = 200;
        public const int BadRequest = 400;
        public const int NotFound = 404;
        public const int Conflict = 409;
        public const int Failed = 500;

        public static bool IsOk(int statusCode) => statusCode >= 200 && statusCode < 300;
    }
}
