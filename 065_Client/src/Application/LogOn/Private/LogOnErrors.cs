/*
 * Turns a failed log-on result into user-facing text taken from the resources. ToMessage picks a
 * text for each result code and formats extra details in for a protocol version mismatch and for a
 * first certificate trust. ToTooltip gives a detailed text only for mismatched credentials and an
 * empty string for every other known code. Both pass their result through Regex.Unescape, so
 * escape sequences in resource texts become real characters. Both raise an assertion failure for
 * any code their switch does not list, so adding a result code means extending both switches.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using WindowsClientApi.Common.Versions;
using Telvonex.Core.Contracts;

namespace Client.Application.LogOn.Private
{
    /// <summary>
    /// Stateless; all texts come from Properties.Resources in the current UI culture.
    /// </summary>
    public static class LogOnErrors
    {
        /// <summary>
        /// Expects a result whose code is listed below; for CertificateFirstTrust the result must
        /// also carry certificate validation details.
        /// </summary>
        public static string ToMessage(LogOnResult result)
        {
            string messageFormat;
            switch (result.ResultCode)
            {
                case LogOnResultCode.CredentialsMismatch:
                    messageFormat = Properties.Resources.InvalidCredentials;
                    break;
                case LogOnResultCode.CredentialsMissing:
                    messageFormat = Properties.Resources.LogOnErrorMessage_NoCredentials;
                    break;
                case LogOnResultCode.AccessDenied:
                    messageFormat = Properties.Resources.LogOnErrorMessage_User_Invalid;
                    break;
                case LogOnResultCode.NoContact:
                    messageFormat = Properties.Resources.LogOnErrorMessage_NoContact;
                    break;
                case LogOnResultCode.NoServerResponse:
                    messageFormat = Properties.Resources.LogOnErrorMessage_NoServerResponse;
                    break;
                case LogOnResultCode.CommunicationFailure:
                    messageFormat = Properties.Resources.ProgressErrorMessage_CommunicationError_Pro;
                    break;
                case LogOnResultCode.ResolveHostNameFailure:
                    messageFormat = Properties.Resources.LogOnErrorMessage_UnableToLocateServerHostName;
                    break;
                case LogOnResultCode.AlreadyConnected:
                    messageFormat = Properties.Resources.LogOnErrorMessage_AlreadyConnected;
                    break;
                case LogOnResultCode.ServerMismatch:
                    messageFormat = Properties.Resources.LogOnErrorMessage_ServerMismatch;
                    break;
                case LogOnResultCode.ProtocolVersionMismatch:
                    // The server's protocol version picks the text and ErrorDetails fills its
                    // placeholder; a missing switch target passes a null version on.
                    messageFormat = string.Format(CultureInfo.CurrentCulture,
                        GetProtocolVersionMismatchMessage(result.ClientSwitchTarget?.ProtocolVersion),
                        result.ErrorDetails);
                    break;
                case LogOnResultCode.ServerTooBusy:
                    messageFormat = Properties.Resources.LogOnErrorMessage_Connection_ServerTooBusy;
                    break;
                case LogOnResultCode.TemporaryUserProfile:
                    messageFormat = Properties.Resources.LogOnErrorMessage_TemporaryUserProfile;
                    break;
                case LogOnResultCode.UserProfilePermissionDenied:
                    messageFormat = Properties.Resources.LogOnErrorMessage_UserProfilePermissionDenied;
                    break;
                case LogOnResultCode.UserProfileInvalidPath:
                    messageFormat = Properties.Resources.LogOnErrorMessage_UserProfileInvalidPath;
                    break;
                case LogOnResultCode.ServerSessionFailure:
                    messageFormat = Properties.Resources.LogOnErrorMessage_ServerSessionFailure;
                    break;
                case LogOnResultCode.MyTelvonexCredentialsMismatch:
                    messageFormat = Properties.Resources.LogOnErrorMessage_MyTelvonexCredentialsMismatch;
                    break;
                case LogOnResultCode.RemoteAccessNoContact:
                    messageFormat = Properties.Resources.LogOnErrorMessage_RemoteAccessNoContact;
                    break;
                case LogOnResultCode.CertificateFirstTrust:
                    // Inserts the endpoint name of the certificate being trusted into the warning
                    // text.
                    messageFormat = string.Format(CultureInfo.CurrentCulture,
                        Properties.Resources.LogOnErrorMessage_CertificateWarning,
                        result.CertificateValidationDetails.EndPointName);
                    break;
                case LogOnResultCode.RemoteAccessV2NoProxySet:
                    messageFormat = Properties.Resources.RemoteAccessV2_Connect_IssueReasonNoProxySet;
                    break;
                // The missing-organization and missing-server cases share one text.
                case LogOnResultCode.RemoteAccessV2NoOrganization:
                case LogOnResultCode.RemoteAccessV2NoServer:
                    messageFormat = Properties.Resources.RemoteAccessV2_Connect_IssueReasonNoOrgOrServer;
                    break;
                case LogOnResultCode.IamError:
                    messageFormat = Properties.Resources.LogOnErrorMessage_Connection_IamNotRunning;
                    break;
                case LogOnResultCode.EntraIdNotSupported:
                    messageFormat = Properties.Resources.LogOnErrorMessage_EntraIdNotSupported;
                    break;
                case LogOnResultCode.EntraIdSignInFailed:
                    messageFormat = Properties.Resources.LogOnErrorMessage_EntraIdSignedInFailed;
                    break;
                case LogOnResultCode.NtlmRejectedAndIpWasUsed:
                    messageFormat = Properties.Resources.LogOnErrorMessage_NtlmRejectedAndIpWasUsed;
                    break;
                case LogOnResultCode.NtlmRejectedAndHostnameWasUsed:
                    messageFormat = Properties.Resources.LogOnErrorMessage_NtlmRejectedAndHostnameWasUsed;
                    break;
                default:
                    // Reached for codes not listed, such as a newly added enum member; the
                    // exception comes from Asserter.
                    throw Asserter.FailException("Unknown result code: {0}", result.ResultCode);
            }

            // Also applied to the formatted texts, so escape sequences inside inserted details are
            // converted as well.
            return Regex.Unescape(messageFormat);
        }

        /// <summary>
        /// Same input rules as ToMessage, but only credential mismatches get their own tooltip
        /// text.
        /// </summary>
        public static string ToTooltip(LogOnResult result)
        {
            string tooltipFormat;
            switch (result.ResultCode)
            {
                case LogOnResultCode.CredentialsMismatch:
                    tooltipFormat = Properties.Resources.InvalidCredentials_Detailed;
                    break;
                case LogOnResultCode.CredentialsMissing:
                case LogOnResultCode.AccessDenied:
                case LogOnResultCode.NoContact:
                case LogOnResultCode.NoServerResponse:
                case LogOnResultCode.CommunicationFailure:
                case LogOnResultCode.ResolveHostNameFailure:
                case LogOnResultCode.AlreadyConnected:
                case LogOnResultCode.ServerMismatch:
                case LogOnResultCode.ProtocolVersionMismatch:
                case LogOnResultCode.ServerTooBusy:
                case LogOnResultCode.TemporaryUserProfile:
                case LogOnResultCode.UserProfilePermissionDenied:
                case LogOnResultCode.UserProfileInvalidPath:
                case LogOnResultCode.ServerSessionFailure:
                case LogOnResultCode.MyTelvonexCredentialsMismatch:
                case LogOnResultCode.RemoteAccessNoContact:
                case LogOnResultCode.CertificateFirstTrust:
                case LogOnResultCode.RemoteAccessV2NoProxySet:
                case LogOnResultCode.RemoteAccessV2NoOrganization:
                case LogOnResultCode.RemoteAccessV2NoServer:
                case LogOnResultCode.IamError:
                case LogOnResultCode.EntraIdNotSupported:
                case LogOnResultCode.EntraIdSignInFailed:
                case LogOnResultCode.NtlmRejectedAndIpWasUsed:
                case LogOnResultCode.NtlmRejectedAndHostnameWasUsed:
                    // All other known codes deliberately get no tooltip; callers receive an empty
                    // string, not null.
                    tooltipFormat = string.Empty;
                    break;
                default:
                    throw Asserter.FailException("Unknown result code: {0}", result.ResultCode);
            }

            // Unescaping keeps the detailed credential text consistent with the message
            // formatting.
            return Regex.Unescape(tooltipFormat);
        }

        /// <summary>
        /// Chooses between the multi-version text and the unsupported text for a protocol version
        /// mismatch.
        /// </summary>
        private static string GetProtocolVersionMismatchMessage(Version serverProtocolVersion)
        {
            // Version's comparison operator treats null as lower, so a null server version gives
            // the unsupported text; for example, a server version above the oldest compatible
            // protocol selects the multi-version text, while an equal or lower one selects
            // unsupported.
            if (serverProtocolVersion > AcsVersions.OldestCompatibleProtocol)
            {
                // Multi-version
                return Properties.Resources.LogOnErrorMessage_ProtocolVersionMismatch_MultipleVersions;
            }
            
            // Not multi-version
            return Properties.Resources.LogOnErrorMessage_ProtocolVersionMismatch_Unsupported;
        }
    }
}
