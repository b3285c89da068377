/*
 * Creates a new Session for each successful logon, combining the logon result and connection
 * details from the caller with the shared session facade, event receiver and remoting client.
 */
using Telvonex.ClientCommunication.Connection.Private.EventHandling;
using Telvonex.Core.DependencyInjection;
using Telvonex.Remoting;
using Telvonex.Remoting.Common;
using System;
using System.Collections.Generic;
using WindowsClientApi.Common.Remoting;

namespace Telvonex.ClientCommunication.Connection.Private
{
    [SingleInstance]
    internal class SessionProvider : ISessionProvider
    {
        private readonly ISessionFacade sessionFacade;
        private readonly IServerEventReceiver serverEventReceiver;
        private readonly IRemotingClient remotingClient;
        /// <summary>
        /// Called once per Provide, so every session gets the messenger this factory returns at
        /// that moment rather than one captured at construction.
        /// </summary>
        private readonly Func<IServerEventMessenger> serverEventMessengerProvider;

        public SessionProvider(ISessionFacade sessionFacade, IServerEventReceiver serverEventReceiver, IRemotingClient remotingClient, Func<IServerEventMessenger> serverEventMessengerProvider)
        {
            this.sessionFacade = sessionFacade;
            this.serverEventReceiver = serverEventReceiver;
            this.remotingClient = remotingClient;
            this.serverEventMessengerProvider = serverEventMessengerProvider;
        }

        /// <summary>
        /// The failed attempts and remoteUri are passed unchanged into the Session, alongside the
        /// communication type and port that succeeded.
        /// </summary>
        public ISession Provide(LogOnDto logOnDto, CommunicationType communicationType, int port, IReadOnlyList<(CommunicationType, int)> failedConnectionAttempts, RemoteUri remoteUri) => new Session(
            sessionFacade,
            serverEventReceiver,
            serverEventMessengerProvider(),
            remotingClient,
            logOnDto,
            communicationType,
            port,
            failedConnectionAttempts,
            remoteUri);
    }
}
