/*
 * Converts server information, stored server settings and log-on results into a
 * ServerAddressAndPort, and turns log-on result codes and connection states into a
 * ServerStatusCode. Each address overload follows the same rule: a remote access V2 server is
 * identified by its inventory id with address and port left null, and any other server by address
 * and port alone. The status mappings mostly pair members of the same name. Any value without a
 * case throws the exception built by Asserter.FailException rather than falling back to a default
 * status.
 */
using System;

using Telvonex.ClientCommunication.Servers;

using Telvonex.Core.Contracts;

using Client.Configuration.Application.Settings.Servers;

namespace Client.Application.LogOn.Private.Status
{
    internal static class Converter
    {
        internal static ServerAddressAndPort ToServerAddressAndPort(ServerInformation serverInformation)
        {
            // Remote access V2 servers carry no usable address here, so both address and port are
            // passed as null and only the inventory id identifies the server.
            if (serverInformation.IsRemoteAccessV2Server)
            {
                return new ServerAddressAndPort(null, null, serverInformation.InventoryId);
            }

            // Non-V2 servers are keyed by address and port, and the inventory id is not passed at
            // all.
            return new ServerAddressAndPort(serverInformation.Address, serverInformation.Port);
        }

        /// <summary>
        /// Same V2-versus-address rule as the ServerInformation overload, applied to a stored
        /// server entry.
        /// </summary>
        internal static ServerAddressAndPort ToServerAddressAndPort(ServerData serverData)
        {
            if (serverData.IsRemoteAccessV2Server)
            {
                return new ServerAddressAndPort(null, null, serverData.InventoryId);
            }

            return new ServerAddressAndPort(serverData.Address, serverData.Port);
        }

        /// <summary>
        /// Same rule again, applied to the server described by a log-on result.
        /// </summary>
        internal static ServerAddressAndPort ToServerAddressAndPort(LogOnResult logOnResult)
        {
            if (logOnResult.IsRemoteAccessV2Server)
            {
                return new ServerAddressAndPort(null, null, logOnResult.InventoryId);
            }

            return new ServerAddressAndPort(logOnResult.Address, logOnResult.Port);
        }

        /// <summary>
        /// Pairs each log-on result code with the status of the same name, with two exceptions:
        /// Success becomes Connected, and the second credentials-mismatch code below is folded into
        /// CredentialsMismatch.
        /// </summary>
        internal static ServerStatusCode ToServerStatusCode(LogOnResultCode logOnResultCode)
        {
            switch (logOnResultCode)
            {
                case LogOnResultCode.Success:
                    return ServerStatusCode.Connected;
                case LogOnResultCode.CredentialsMismatch:
                    return ServerStatusCode.CredentialsMismatch;
                case LogOnResultCode.CredentialsMissing:
                    return ServerStatusCode.CredentialsMissing;
                case LogOnResultCode.AccessDenied:
                    return ServerStatusCode.AccessDenied;
                case LogOnResultCode.NoContact:
                    return ServerStatusCode.NoContact;
                case LogOnResultCode.NoServerResponse:
                    return ServerStatusCode.NoServerResponse;
                case LogOnResultCode.CommunicationFailure:
                    return ServerStatusCode.CommunicationFailure;
                case LogOnResultCode.ResolveHostNameFailure:
                    return ServerStatusCode.ResolveHostNameFailure;
                case LogOnResultCode.NoLicenseChosen:
                    return ServerStatusCode.NoLicenseChosen;
                case LogOnResultCode.AlreadyConnected:
                    return ServerStatusCode.AlreadyConnected;
                case LogOnResultCode.ServerMismatch:
                    return ServerStatusCode.ServerMismatch;
                case LogOnResultCode.ProtocolVersionMismatch:
                    return ServerStatusCode.ProtocolVersionMismatch;
                case LogOnResultCode.ServerTooBusy:
                    return ServerStatusCode.ServerTooBusy;
                case LogOnResultCode.TemporaryUserProfile:
                    return ServerStatusCode.TemporaryUserProfile;
                case LogOnResultCode.ServerSessionFailure:
                    return ServerStatusCode.ServerSessionFailure;
                case LogOnResultCode.RemoteAccessNoContact:
                    return ServerStatusCode.RemoteAccessNoContact;
                // This account-specific mismatch maps to the plain CredentialsMismatch status, so
                // callers that read only the status cannot tell the two apart.
                case LogOnResultCode.MyTelvonexCredentialsMismatch:
                    return ServerStatusCode.CredentialsMismatch;
                case LogOnResultCode.CertificateFirstTrust:
                    return ServerStatusCode.CertificateFirstTrust;
                case LogOnResultCode.SecurityVerificationFailed:
                    return ServerStatusCode.SecurityVerificationFailed;
                case LogOnResultCode.UserProfilePermissionDenied:
                    return ServerStatusCode.UserProfilePermissionDenied;
                case LogOnResultCode.UserProfileInvalidPath:
                    return ServerStatusCode.UserProfileInvalidPath;
                case LogOnResultCode.RemoteAccessV2NoOrganization:
                    return ServerStatusCode.RemoteAccessV2NoOrganization;
                case LogOnResultCode.RemoteAccessV2NoProxySet:
                    return ServerStatusCode.RemoteAccessV2NoProxySet;
                case LogOnResultCode.RemoteAccessV2NoServer:
                    return ServerStatusCode.RemoteAccessV2NoServer;
                case LogOnResultCode.IamError:
                    return ServerStatusCode.IamError;
                case LogOnResultCode.EntraIdSignInFailed:
                    return ServerStatusCode.EntraIdSignInFailed;
                case LogOnResultCode.EntraIdSignInCancelled:
                    return ServerStatusCode.EntraIdSignInCancelled;
                case LogOnResultCode.EntraIdNotSupported:
                    return ServerStatusCode.EntraIdNotSupported;
                case LogOnResultCode.NtlmRejectedAndIpWasUsed:
                    return ServerStatusCode.NtlmRejectedAndIpWasUsed;
                case LogOnResultCode.NtlmRejectedAndHostnameWasUsed:
                    return ServerStatusCode.NtlmRejectedAndHostnameWasUsed;
                default:
                    // Adding a LogOnResultCode member without a case here makes this method throw
                    // at run time for that code.
                    throw Asserter.FailException("Unsupported state {0}", logOnResultCode);
            }
        }

        /// <summary>
        /// The event's ServerFileVersion acts as the mismatch marker, so a reconnection failure
        /// reported with any file version at all becomes ProtocolVersionMismatch.
        /// </summary>
        internal static ServerStatusCode ToServerStatusCode(ServerConnectionStateChangedEventArgs eventArgs)
        {
            return ToServerStatusCode(eventArgs.NewConnectionState, eventArgs.ServerFileVersion);
        }

        /// <summary>
        /// protocolVersionMismatch only matters for the two reconnection failures. Any non-null version
        /// turns them into ProtocolVersionMismatch; the version value itself is never read.
        /// </summary>
        internal static ServerStatusCode ToServerStatusCode(ServerConnectionState state, Version protocolVersionMismatch = null)
        {
            switch (state)
            {
                case ServerConnectionState.Disconnected:
                    return ServerStatusCode.Disconnected;
                case ServerConnectionState.Connected:
                    return ServerStatusCode.Connected;
                case ServerConnectionState.Reconnecting:
                    return ServerStatusCode.Reconnecting;
                case ServerConnectionState.Disconnecting:
                    return ServerStatusCode.Disconnecting;
                // Example: ReconnectionFailed with a null version gives ReconnectionFailed, while
                // DisconnectedReconnectionFailure with any Version object gives
                // ProtocolVersionMismatch.
                case ServerConnectionState.ReconnectionFailed:
                case ServerConnectionState.DisconnectedReconnectionFailure:
                    return protocolVersionMismatch != null ? ServerStatusCode.ProtocolVersionMismatch : ServerStatusCode.ReconnectionFailed;
                case ServerConnectionState.LogOnStarting:
                    return ServerStatusCode.LogOnStarting;
                default:
                    // Any other state, including a value cast from an integer outside the enum,
                    // ends up here and throws.
                    throw Asserter.FailException("Unsupported state {0}", state);
            }
        }
    }
}
