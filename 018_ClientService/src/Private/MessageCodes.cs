/*
 * Defines the text prefixes of the pipe protocol, with helpers to test for a prefix and to strip
 * it.
 */
namespace ClientService.Private
{
    using System;

    internal static class MessageCodes
    {
        public const string InstallRequest = "INSTALL: ";
        public const string ExitCodeResponse = "EXITCODE: ";
        public const string ErrorResponse = "ERROR: ";
        /// <summary>
        /// Starts with ErrorResponse, so an IsCodeType test for ERROR: also matches signature
        /// errors.
        /// </summary>
        public const string ErrorSignatureResponse = "ERROR:  SIGNATURE: ";

        public static bool IsCodeType(string text, string dataType)
        {
            return !string.IsNullOrWhiteSpace(text) && text.StartsWith(dataType, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Expects IsCodeType to have matched first; text shorter than the prefix makes Substring
        /// throw.
        /// </summary>
        public static string ParseData(string text, string dataType)
        {
            return text.Substring(dataType.Length);
        }
    }
}
