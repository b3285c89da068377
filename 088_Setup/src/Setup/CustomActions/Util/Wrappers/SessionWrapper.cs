/*
 * Adapts an installer Session to ISessionWrapper: custom action data comes straight from the
 * session, while logging and process runs go through LogUtil and ProcessUtil with the same
 * session.
 */
using System;
using WixToolset.Dtf.WindowsInstaller;

namespace Setup.CustomActions.Util.Wrappers
{
    internal class SessionWrapper : ISessionWrapper
    {
        private readonly Session session;

        public SessionWrapper(Session session)
        {
            this.session = session;
        }

        public CustomActionData CustomActionData => session.CustomActionData;

        public void WriteLog(string msg)
        {
            LogUtil.WriteLog(session, msg);
        }

        /// <summary>
        /// Defaults are no arguments, no timeout value, no captured output and no focused window,
        /// and all of them are passed to ProcessUtil unchanged.
        /// </summary>
        public bool TryRunProcess(string filePath, string arguments = null, TimeSpan? waitForExitTimeout = null,
            bool captureOutput = false, bool focusWindow = false)
        {
            return ProcessUtil.TryRunProcess(session, filePath, arguments, waitForExitTimeout, captureOutput,
                focusWindow);
        }
    }
}
