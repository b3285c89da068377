/*
 * Hands a ProcessResult to service command callbacks; the result is null when the launch was
 * canceled.
 */
using System;

namespace Admin.Process
{
    public class ServiceProcessEventArgs : EventArgs
    {
        internal ServiceProcessEventArgs(ProcessResult processResult)
        {
            this.ProcessResult = processResult;
        }

        internal ProcessResult ProcessResult { get; private set; }
    }
}
