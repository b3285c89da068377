/*
 * Immutable event data carrying a message text and a flag marking it as a warning; the flag
 * defaults to false.
 */
using System;

namespace Client.Views.Cameras
{
    public class MessageEventArgs : EventArgs
    {
        #region Public Constructors

        public MessageEventArgs(string message, bool isWarning = false)
        {
            Message = message;
            IsWarning = isWarning;
        }

        #endregion Public Constructors

        #region Public Properties

        public string Message { get; }

        public bool IsWarning { get; }

        #endregion Public Properties
    }
}
