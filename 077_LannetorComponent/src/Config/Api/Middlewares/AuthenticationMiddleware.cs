/*
 * Request middleware that lets a request continue only when its Acs-Authorization header carries a
 * Basic credential whose decoded text, after the first character, passes
 * IApiAuthentication.IsValidApiKey. Development mode bypasses the check. Otherwise failures stop
 * the pipeline with 401, or with 500 for unexpected errors, and no body is written.
 */
using Microsoft.Extensions.Logging;
using Lannetor.Component.Shared;
using System.Text;
using Microsoft.AspNetCore.Http;


namespace Lannetor.Component.Config.Api.Middlewares
{
    public class AuthenticationMiddleware
    {
        private RequestDelegate _next;
        private readonly IApiAuthentication _apiAuthentication;
        private readonly ILogger<AuthenticationMiddleware> _logger;

        public AuthenticationMiddleware(RequestDelegate next,
                                        IApiAuthentication apiAuthentication,
                                        ILogger<AuthenticationMiddleware> logger)
        {
            _next = next;
            _apiAuthentication = apiAuthentication;
            _logger = logger;
        }

        public async Task InvokeAsync(HttpContext context)
        {
            if (ComponentConfiguration.IsDev)
            {
                await _next(context);
                return;
            }
            if (string.IsNullOrWhiteSpace(context.Request.Headers["Acs-Authorization"]))
            {
                context.Response.StatusCode = 401;
                return;
            }
            string header = context.Request.Headers["Acs-Authorization"].ToString();
            // Takes the text after the last occurrence of "Basic "; a header without that prefix
            // is decoded whole.
            string base64Credentials = header.Split("Basic ").Last();

            try
            {
                byte[] credBytes = Convert.FromBase64String(base64Credentials);
                string credentials = Encoding.UTF8.GetString(credBytes);
                // For decoded text :k1 the key checked is k1.
                string apiKey = credentials[1..]; //Escape first char for ":"

                if (!_apiAuthentication.IsValidApiKey(apiKey))
                {
                    context.Response.StatusCode = 401;
                    return;
                }

                // Downstream middleware runs inside this try, so exceptions it throws are also
                // turned into 401 for FormatException or 500 otherwise.
                await _next(context);
            }
            catch (FormatException)
            {
                context.Response.StatusCode = 401;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Unexpected error occurred when validating ACS API key.");
                context.Response.StatusCode = 500;
            }
        }
    }
}
