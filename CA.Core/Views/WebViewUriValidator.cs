using System;

namespace CA.Core.Views
{
    /// <summary>
    /// Checks the address of a web page view before it is stored.
    /// </summary>
    public static class WebViewUriValidator
    {
        /// <summary>
        /// The longest address a web page view may hold.
        /// </summary>
        public const int MaxUriLength = 2048;

        public enum UriValidationResultCode
        {
            Success,
            UriStringTooLong,
            UriNotValid
        }

        /// <summary>
        /// validatedUri is the address without surrounding blanks (null for null). An address without
        /// a scheme is checked as an http address, the way web page views open it.
        /// </summary>
        public static UriValidationResultCode Validate(string uriString, out string validatedUri)
        {
            validatedUri = uriString?.Trim();

            if (string.IsNullOrEmpty(validatedUri))
            {
                return UriValidationResultCode.UriNotValid;
            }

            if (validatedUri.Length > MaxUriLength)
            {
                return UriValidationResultCode.UriStringTooLong;
            }

            string absolute = validatedUri.Contains("://") ? validatedUri : "http://" + validatedUri;

            return Uri.TryCreate(absolute, UriKind.Absolute, out _)
                       ? UriValidationResultCode.Success
                       : UriValidationResultCode.UriNotValid;
        }
    }
}
