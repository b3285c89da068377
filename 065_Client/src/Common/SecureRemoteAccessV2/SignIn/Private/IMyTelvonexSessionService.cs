namespace Client.Common.SecureRemoteAccessV2.SignIn.Private
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;
    using Telvonex.Core.DependencyInjection;
    using Telvonex.Core.Logging;
    using Telvonex.Core.Threading;
    using Telvonex.Core.Threading.CrashOnFaulted;
    using Telvonex.UI.Mvvm;
    using Telvonex.UI.Telemetry;
    using Client.Application.ApplicationWindow;
    using Client.Properties;
    using CA.Core.Extensions.System;
    using CA.Core.Time;
    using CA.Core.Time.Private;

    /// <summary>
    /// What callers use of <see cref="MyTelvonexSessionService"/>.
    /// </summary>
    internal interface IMyTelvonexSessionService
    {
        event EventHandler SessionExpired;

        void Start(DateTime sessionExpirationDate);

        void Stop();
    }
}
