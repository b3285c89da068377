namespace Client.Common.UI.Controls
{
    using System;

    /// <summary>
    /// One second of a reconnection countdown passed; the seconds still left.
    /// </summary>
    public class SecondExpiredEventArgs : EventArgs
    {
        public SecondExpiredEventArgs(int secondsLeft)
        {
            SecondsLeft = secondsLeft;
        }

        public int SecondsLeft { get; }
    }
}
