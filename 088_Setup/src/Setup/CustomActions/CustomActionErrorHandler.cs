using System;
using WixToolset.Dtf.WindowsInstaller;

namespace Setup.CustomActions
{
    /// <summary>
    ///  Custom action to detect out of disk space errors.
    /// </summary>
    public static class CustomActionErrorHandler
    {
        /// <summary>
        /// Well-known SID of the LocalSystem account.
        /// </summary>
        private const string SystemUserSid = "S-1-5-18";

        /// <summary>
        /// Evaluates conditions and writes to the registry depending on the error code.
        /// </summary>
        /// <returns>Success if the action is completed, failure if error happens.</returns>
        [CustomAction]
        public static ActionResult HandleError(Session session)
        {
            try
            {
                // The out-of-disk error code is written only when the installer reports no disk
                // space and runs as LocalSystem.
                if (session["OutOfDiskSpace"] == "1" && session["UserSID"] == SystemUserSid)
                {
                    CustomActionWriteErrorCode.WriteOutOfDiskErrorCode(session);
                }
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                session.Log($"Something went wrong with either function call: '{nameof(CustomActionWriteErrorCode.WriteOutOfDiskErrorCode)}' or evaluating conditions in {nameof(HandleError)}");
            }
            finally
            {
                // Telemetry is sent whether or not the check throws, and the action always returns
                // Success so it cannot cause a failure of its own.
                CustomActionTelemetry.SaveAndSendTelemetry(session);
            }
            return ActionResult.Success;
        }
    }
}
