/*
 * Maps a client switch result code to a user-facing message and, for download failures, to a link.
 * Download failures format the target application version into their message, an aborted switch
 * gives an empty message, and an unlisted code throws through the asserter. Every message passes
 * through Regex.Unescape, so escape sequences such as \n in the resource text become real
 * characters.
 */
using Telvonex.Core.Contracts;
using Client.Properties;
using CA.Core.Properties;
using System.Text.RegularExpressions;

namespace Client.Application.LogOn.Private.ClientSwitch
{
    public static class SwitchErrors
    {
        public static string ToMessage(ClientSwitchResultCode resultCode, LogOnResult logOnResult)
        {
            string message;
            switch (resultCode)
            {
                case ClientSwitchResultCode.DownloadOfClientInstallerFailed:
                case ClientSwitchResultCode.DownloadNotSupported:
                    // ClientSwitchTarget may be null, and then a null version is passed to
                    // FormatUI.
                    message = Resources.SwitchErrors_DownloadFailed.FormatUI(logOnResult.ClientSwitchTarget?.ApplicationVersion);
                    break;
                case ClientSwitchResultCode.InstallFailed:
                    message = Resources.SwitchErrors_InstallFailed;
                    break;
                case ClientSwitchResultCode.NewDotNetVersionSuccessfullyInstalled:
                    message = Resources.SwitchErrors_NewDotNetVersionInstalled;
                    break;
                case ClientSwitchResultCode.SwitchAborted:
                    message = string.Empty;
                    break;
                case ClientSwitchResultCode.SwitchFailed:
                    message = Resources.SwitchErrors_SwitchFailed;
                    break;
                default:
                    throw Asserter.FailException("Unknown result code: {0}", resultCode);
            }

            // An unrecognized escape after a backslash makes Unescape throw ArgumentException.
            return Regex.Unescape(message);
        }

        public static string ToErrorLink(ClientSwitchResultCode resultCode)
        {
            // Only the two download result codes get a link, and every other code gets an empty
            // string.
            if (resultCode == ClientSwitchResultCode.DownloadOfClientInstallerFailed || resultCode == ClientSwitchResultCode.DownloadNotSupported)
            {
                return "https://www.vendor.example/client-download/list";
            }

            return string.Empty;
        }
    }
}
