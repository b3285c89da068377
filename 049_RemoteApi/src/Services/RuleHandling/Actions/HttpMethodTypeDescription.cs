using System;

namespace WindowsClientApi.Services.RuleHandling.Actions
{
    /// <summary>
    /// Can transefer a <c>HttpMethodType</c> to a <c>string</c>
    /// </summary>
    public static class HttpMethodTypeDescription
    {
        /// <summary>
        /// Return the description of the <c>HttpMethodType</c>
        /// </summary>
        /// <param name="httpMethodType">The http method type to describe</param>
        public static string GetDescription(this HttpMethodType httpMethodType)
        {
            // Maps to the upper-case method tokens used in HTTP request lines. Any other enum
            // value throws, so a new member needs a case here.
            switch (httpMethodType)
            {
                case HttpMethodType.Get:
                    return "GET";
                case HttpMethodType.Post:
                    return "POST";
                default:
                    throw new ArgumentException("Unknown http method type: " + httpMethodType, "httpMethodType");
            }
        }
    }
}
