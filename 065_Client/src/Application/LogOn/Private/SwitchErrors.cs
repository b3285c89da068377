/*
 * Turns a client switch result code into the user-facing message from the resource strings.
 * SwitchAborted yields an empty string, and a code without a case here throws the exception built
 * by Asserter.FailException.
 */
namespace Client.Application.LogOn.Private
{
    using System.Text.RegularExpressions;
    using Telvonex.Core.Contracts;
    using Client.Properties;

    public static class SwitchErrors
    {
        public static string ToMessage(ClientSwitchResultCode resultCode)
        {
            string message;

            switch (resultCode)
            {
                case ClientSwitchResultCode.DownloadOfClientInstallerFailed:
                    message = Resources.SwitchErrors_DownloadFailed;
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

            // Resource texts are unescaped so sequences such as \n become real characters; the
            // empty aborted message passes through unchanged.
            return Regex.Unescape(message);
        }
    }
}
