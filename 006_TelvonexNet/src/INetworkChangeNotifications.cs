using System;
using System.Threading;

namespace Telvonex.Net
{
    /// <summary>
    /// Notifications that any network address or interface has changed.
    /// </summary>
    public interface INetworkChangeNotifications
    {
        /// <summary>
        /// The bool given to the callback says whether an address changed.
        /// </summary>
        void Register(Action<bool> notifications);

        /// <summary>
        /// Changes within the hysteresis window are reported as a single notification.
        /// </summary>
        void Register(TimeSpan hysteresis, Action<bool> notifications);

        void Unregister(Action<bool> notifications);

        void Receive(CancellationToken ct, Action<bool> notifications);

        void Receive(TimeSpan hysteresis, CancellationToken ct, Action<bool> notifications);
    }
}
