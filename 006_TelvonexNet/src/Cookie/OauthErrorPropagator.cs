namespace Telvonex.Net.Cookie
{
    using System;
    using Telvonex.Core.DependencyInjection;

    /// <summary>
    /// One instance shared by whoever reports and whoever handles refused tokens.
    /// </summary>
    [SingleInstance]
    public class OauthErrorPropagator : IOauthErrorPropagator
    {
        public event EventHandler<EventArgs> OnOauthError;

        public void Propagate(Uri uri)
        {
            OnOauthError?.Invoke(this, new IamEventArgs(uri));
        }
    }
}
