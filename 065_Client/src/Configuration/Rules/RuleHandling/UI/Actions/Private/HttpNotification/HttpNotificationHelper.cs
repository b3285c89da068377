/*
 * Translates between the HTTP method and authentication enums and the strings shown in the
 * action's combo boxes. Mapping to strings folds unset values into defaults, and mapping back
 * compares against the same static fields. As a result, an unset method comes back as Get, while
 * an unset authentication method round-trips through the digest-only text. Any value without a
 * case throws ArgumentException.
 */
using System;
using WindowsClientApi.Services.RuleHandling.Actions;

namespace Client.Configuration.Rules.RuleHandling.UI.Actions.Private.HttpNotification
{
    internal static class HttpNotificationHelper
    {
        public static readonly string GetMethod = "GET";
        public static readonly string PostMethod = "POST";
        public static readonly string PutMethod = "PUT";
        /// <summary>
        /// The authentication texts come from localized resources, so the view model's list and the
        /// comparisons below must use these fields rather than literal text.
        /// </summary>
        public static readonly string DigestAuthWithBasicFallback = Properties.Resources.HttpNotificationActionDialog_DigestWithBasicFallback;
        public static readonly string DigestAuthOnly = Properties.Resources.HttpNotificationActionDialog_Digest;
        public static readonly string ForceBasicAuth = Properties.Resources.HttpNotificationActionDialog_ForceBasic;

        /// <summary>
        /// NotSet is shown as GET; for example, a new action with no method displays GET and is
        /// saved as Get.
        /// </summary>
        public static string GetMethodString(HttpMethodType methodType)
        {
            switch (methodType)
            {
                case HttpMethodType.NotSet:
                    return GetMethod;

                case HttpMethodType.Get:
                    return GetMethod;

                case HttpMethodType.Post:
                    return PostMethod;

                case HttpMethodType.Put:
                    return PutMethod;

                default:
                    throw new ArgumentException(@"Unhandled HTTP method", nameof(methodType));
            }
        }

        public static string GetAuthenticationMethodString(HttpAuthenticationMethodDto authenticationMethodType)
        {
            switch (authenticationMethodType)
            {
                // Digest only is represented by NotSet in both directions.
                case HttpAuthenticationMethodDto.NotSet:
                    return DigestAuthOnly;

                case HttpAuthenticationMethodDto.DigestAuthWithBasicFallback:
                    return DigestAuthWithBasicFallback;

                case HttpAuthenticationMethodDto.ForceBasicAuth:
                    return ForceBasicAuth;

                default:
                    throw new ArgumentException(@"Unhandled Authentication method", nameof(authenticationMethodType));
            }
        }

        /// <summary>
        /// The == comparison is ordinal and case-sensitive, so "get" or null falls through to the
        /// exception.
        /// </summary>
        public static HttpMethodType GetMethodType(string method)
        {
            if (method == GetMethod)
            {
                return HttpMethodType.Get;
            }

            if (method == PostMethod)
            {
                return HttpMethodType.Post;
            }

            if (method == PutMethod)
            {
                return HttpMethodType.Put;
            }

            throw new ArgumentException(@"Unhandled HTTP method", nameof(method));
        }

        public static HttpAuthenticationMethodDto GetAuthenticationMethodType(string authenticationMethod)
        {
            if (authenticationMethod == DigestAuthOnly)
            {
                return HttpAuthenticationMethodDto.NotSet;
            }

            if (authenticationMethod == DigestAuthWithBasicFallback)
            {
                return HttpAuthenticationMethodDto.DigestAuthWithBasicFallback;
            }

            if (authenticationMethod == ForceBasicAuth)
            {
                return HttpAuthenticationMethodDto.ForceBasicAuth;
            }

            throw new ArgumentException(@"Unhandled Authentication method", nameof(authenticationMethod));
        }
    }
}
