using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using Moq;
using Telvonex.ClientCommunication.Connection.Private.EventHandling;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.RemoteAsync;
using Telvonex.ClientCommunication.Servers;
using Telvonex.DependencyInjection;
using Telvonex.Remoting;
using Telvonex.Remoting.Common;
using WindowsClientApi.Common.NodeManagement;
using WindowsClientApi.Common.NodeManagement.Dtos;
using WindowsClientApi.Common.RemoteAsync;
using Xunit;

namespace Telvonex.ClientCommunication.Tests
{
    /// <summary>
    /// The client's remote caller (RemoteCaller, as the container's scan registers it): a call goes to its server's connection address; a job (the add
    /// server call) ends with the task result the server's events bring.
    /// </summary>
    public class RemoteCallerTests
    {
        private static readonly ServerId Selected = new ServerId(Guid.NewGuid());
        private static readonly RemoteUri SelectedUri = new RemoteUri(new Uri("net.tcp://127.0.0.1:55756/"), null, null);

        private readonly EventMessenger eventMessenger = new EventMessenger();
        private readonly List<RemoteUri> calledUris = new List<RemoteUri>();

        [Fact]
        public async Task AddServerJob_OnTheSelectedServer_EndsWithItsTaskResult_EvenWhenTheResultComesBeforeTheAnswer()
        {
            var taskId = Guid.NewGuid();
            var added = new AddNodeResponseDto("node", "10.0.0.5", default, new NodeRoleDto[0], null);
            var facade = new Mock<INodeProxyFacade>();
            facade.Setup(f => f.AddNodeAsync(It.IsAny<AddNodeDto>())).Returns(() =>
            {
                // the server's result event is handed on before the call's own answer
                new ServerEventMessenger(eventMessenger).Publish(TaskResultEventArgs.FromResult(Guid.NewGuid(), null));
                new ServerEventMessenger(eventMessenger).Publish(TaskResultEventArgs.FromResult(taskId, added));
                return new CancellableTaskDto<AddNodeResponseDto>(taskId);
            });

            var result = await Within(Caller(facade.Object).CallAsync(f => f.AddNodeAsync(new AddNodeDto(new HashSet<NodeRoleDto>(), "10.0.0.5"))).OnCurrentServer());

            Assert.Same(added, result);
            Assert.Equal(new[] { SelectedUri }, calledUris);
        }

        [Fact]
        public async Task Job_FailedOrCanceledOnTheServer_OrOnAServerNotConnected_Throws()
        {
            var failed = Guid.NewGuid();
            var canceled = Guid.NewGuid();
            var facade = new Mock<INodeProxyFacade>();
            facade.Setup(f => f.GetNodesAsync()).Returns(new CancellableTaskDto<IEnumerable<ListNodeDto>>(failed));
            facade.Setup(f => f.RemoveNodesAsync(It.IsAny<IEnumerable<NodeIdDto>>())).Returns(new CancellableTaskDto(canceled));
            var caller = Caller(facade.Object);

            var getNodes = caller.CallAsync(f => f.GetNodesAsync()).OnServer(Selected);
            var removeNodes = caller.CallAsync(f => f.RemoveNodesAsync(new NodeIdDto[0])).OnServer(Selected);
            await WaitForCalls(2);
            eventMessenger.Publish(TaskResultEventArgs.FromException(failed, "InvalidOperationException", new byte[1]));
            eventMessenger.Publish(TaskResultEventArgs.FromIsCanceled(canceled));

            await Assert.ThrowsAsync<FaultException>(() => Within(getNodes));
            await Assert.ThrowsAsync<OperationCanceledException>(() => Within(removeNodes));
            await Assert.ThrowsAsync<CommunicationException>(() => caller.CallAsync(f => f.GetNodesAsync()).OnServer(new ServerId(Guid.NewGuid())));
        }

        private IRemoteCaller<INodeProxyFacade> Caller(INodeProxyFacade facade)
        {
            var remotingClient = new Mock<IRemotingClient>();
            remotingClient.Setup(c => c.Call(It.IsAny<Func<TaskDto>>(), It.IsAny<RemoteUri>(), It.IsAny<CancellationToken>()))
                .Returns((Func<TaskDto> call, RemoteUri uri, CancellationToken ct) =>
                {
                    lock (calledUris)
                    {
                        calledUris.Add(uri);
                    }

                    return call();
                });
            var connection = new Mock<IRemoteServerConnection>();
            connection.SetupGet(c => c.RemoteUri).Returns(SelectedUri);
            var connections = new Mock<IRemoteServerConnectionService>();
            connections.Setup(c => c.TryGetRemoteServerConnection(Selected)).Returns(connection.Object);
            var selection = new Mock<IServerSelectionService>();
            selection.SetupGet(s => s.SelectedServerId).Returns(Selected);
            // the caller as the client's container makes it (004's scan), over these services
            var builder = new ContainerBuilder();
            builder.RegisterAllTypesInAssemblyOf<RemoteCaller<INodeProxyFacade>>();
            builder.RegisterAsSingleInstance(facade);
            builder.RegisterAsSingleInstance(remotingClient.Object);
            builder.RegisterAsSingleInstance(connections.Object);
            builder.RegisterAsSingleInstance(selection.Object);
            builder.RegisterAsSingleInstance<IEventMessenger>(eventMessenger);
            return builder.Build().Resolve<IRemoteCaller<INodeProxyFacade>>();
        }

        /// <summary>The task, or a failure when it has not ended within ten seconds (a result event missed).</summary>
        private static async Task<T> Within<T>(Task<T> task)
        {
            Assert.Same(task, await Task.WhenAny(task, Task.Delay(TimeSpan.FromSeconds(10))));
            return await task;
        }

        private static async Task Within(Task task)
        {
            Assert.Same(task, await Task.WhenAny(task, Task.Delay(TimeSpan.FromSeconds(10))));
            await task;
        }

        private async Task WaitForCalls(int count)
        {
            for (var i = 0; i < 500; i++)
            {
                lock (calledUris)
                {
                    if (calledUris.Count >= count)
                        return;
                }

                await Task.Delay(10);
            }
        }
    }
}
