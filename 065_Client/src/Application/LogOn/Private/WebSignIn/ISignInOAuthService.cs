namespace Client.Application.LogOn.Private.WebSignIn
{
    using System;
    using System.Globalization;
    using System.Runtime.InteropServices;
    using System.Threading;
    using System.Threading.Tasks;
    using Telvonex.Core.Logging;
    using Telvonex.Web;
    using Telvonex.Web.Account;
    using Telvonex.Web.OAuth;
    using CA.Core.ApplicationSettings;
    using CA.Core.Localization;
    using CA.Core.Web;
    using Client.Configuration.Application.MyTelvonex;
    using Client.Configuration.Application.Settings;

    /// <summary>
    /// What callers use of <see cref="SignInOAuthService"/>.
    /// </summary>
    public interface ISignInOAuthService
    {
        Task<Uri> TryGetTemporaryCredentialsAsync();

        Task<bool> TryStoreTokenCredentialsAsync(string verificationPin);
    }
}
