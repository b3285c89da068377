namespace Telvonex.Net.Cookie
{
    using System;

    /// <summary>
    /// A server at Uri refused the sign-in (OAuth) tokens of the session.
    /// </summary>
    public class IamEventArgs : EventArgs
    {
        public IamEventArgs(Uri uri)
        {
            Uri = uri;
        }

        public Uri Uri { get; }
    }
}
