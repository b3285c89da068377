namespace Telvonex.Net.Cookie
{
    using System;

    /// <summary>
    /// Passes on that a server refused the session's sign-in tokens (IamEventArgs), so the session can be ended.
    /// </summary>
    public interface IOauthErrorPropagator
    {
        event EventHandler<EventArgs> OnOauthError;

        void Propagate(Uri uri);
    }
}
