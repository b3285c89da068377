/*
 * Rejects a request with 401 unless its Host header names a loopback host and its remote address,
 * when known, is loopback. Setting context.Result stops the request before the action runs.
 */
using System.Net;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;

namespace Telvonex.Vehicle.Data.Filters
{
    /// <summary>
    /// Authorize requests coming from localhost (loopback address 127.0.0.1/localhost)
    /// </summary>
    public class AuthorizationFilterVerifyRequest : IAuthorizationFilter
    {
        /// <summary>
        /// Compared, ignoring case, against Request.Host.Host, which drops the port, so
        /// localhost:5000 matches; an IPv6 host appears in its bracketed form.
        /// </summary>
        private static readonly string[] Localhost = { "127.0.0.1", "localhost", "[::1]" };

        public void OnAuthorization(AuthorizationFilterContext context)
        {
            string requestHost = context.HttpContext.Request.Host.Host;
            // A null remote address skips the loopback test, leaving only the host-name check.
            IPAddress? remoteIpAddress = context.HttpContext.Connection.RemoteIpAddress;

            // Endpoint can only be called by local software.
            if (Localhost.All(s => !string.Equals(s, requestHost, StringComparison.InvariantCultureIgnoreCase))
                || (remoteIpAddress != null && !IPAddress.IsLoopback(remoteIpAddress)))
            {
                context.Result = new StatusCodeResult((int)System.Net.HttpStatusCode.Unauthorized);
            }
        }
    }
}
