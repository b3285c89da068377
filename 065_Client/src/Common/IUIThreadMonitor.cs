namespace Client.Common
{
    using System;
    using System.Diagnostics;
    using System.Threading;
    using System.Threading.Tasks;
    using Telvonex.Core.Logging;
    using Telvonex.Core.Threading;
    using Telvonex.UI.UIDispatcher;
    using Microsoft.Win32;

    /// <summary>
    /// What callers use of <see cref="UIThreadMonitor"/>.
    /// </summary>
    public interface IUIThreadMonitor
    {
        void Start();
    }
}
