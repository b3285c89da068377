/*
 * Event arguments carrying a nullable success flag that is set at construction and is read-only
 * afterwards.
 */
using System;

namespace ServiceControl.UI.Commands
{
    internal class ExecutedEventArgs : EventArgs
    {
        internal ExecutedEventArgs(bool? successful)
        {
            WasSuccessful = successful;
        }

        internal bool? WasSuccessful { get; private set; }
    }
}
