/*
 * Lifecycle states of a server connection, from Undefined through connecting, connected and
 * reconnecting to the failure states, followed by alias names that reuse existing values for
 * different parts of the application. Undefined is the first member, so it is the default of an
 * uninitialised field.
 */
using System.Reflection;

namespace Telvonex.ClientCommunication.Servers
{
    /// <summary>
    /// Server connection state
    /// </summary>
    [Obfuscation(Exclude = true)]
    public enum ServerConnectionState
    {
        /// <summary>
        /// Not connected and not going to connect
        /// </summary>
        Undefined,

        /// <summary>
        /// Disconnected
        /// </summary>
        Disconnected,

        /// <summary>
        /// Trying to connect
        /// </summary>
        Connecting,

        /// <summary>
        /// Connected
        /// </summary>
        Connected,

        /// <summary>
        /// Trying to reconnect after the connection disturbance
        /// </summary>
        Reconnecting,

        /// <summary>
        /// Disconnecting
        /// </summary>
        Disconnecting,

        /// <summary>
        /// Connection or session is in faulted state
        /// </summary>
        Faulted,

        /// <summary>
        /// State not known
        /// </summary>
        Unknown,

        /// <summary>
        /// Starting to log on
        /// </summary>
        LogOnStarting,

        /// <summary>
        /// Reconnecting gave up
        /// </summary>
        ReconnectionFailed,

        /// <summary>
        /// Disconnected after reconnecting failed
        /// </summary>
        DisconnectedReconnectionFailure,

        /// <summary>
        /// Disconnected after logging on failed
        /// </summary>
        DisconnectedLogOnFailure,

        // The name the cache service gives the start of a reconnection attempt.
        ReconnectionAttemptStarted = Reconnecting,
        // The name the recording method page gives the reconnecting state.
        WaitingForReconnect = Reconnecting,

        // The names the configuration pages give the connected and disconnected states.
        Online = Connected,
        /// <summary>
        /// Aliases compare equal to the state they name, so Established == Connected is true, and a
        /// switch cannot list both as cases.
        /// </summary>
        Established = Connected,
        /// <summary>
        /// ToString on an aliased value may print any of the names sharing that value, so parse or
        /// compare values, not strings.
        /// </summary>
        UpgradableConnection = Connected,
        /// <summary>
        /// Aliases add no new numbers; inserting a member above them would shift every later value,
        /// such as Connected from 3.
        /// </summary>
        Offline = Disconnected,
        // The name the storage page gives a server it can't reach.
        Unavailable = Disconnected,
        // The name the certificate commands give a connected server (its certificate was trusted to connect).
        HttpsCertifiedTrusted = Connected,
        // The name the motion detection activity poller gives the connected state it polls in.
        Controlled = Connected,
        // The name the firmware upgrade dialog gives a connected server it may ask for firmware bounds.
        Ready = Connected
    }
}
