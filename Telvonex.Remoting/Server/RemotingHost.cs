using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Reflection;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Logging;
using Telvonex.Remoting.Common;
using Telvonex.Remoting.Wcf.Verifier;
using Telvonex.Remoting.Wire;

namespace Telvonex.Remoting.Server
{
    /// <summary>
    /// Server side of the remoting layer: serves the registered facades on a TLS port (scheme
    /// net.tcp), one request per connection. Every request carries the caller's credentials,
    /// checked before anything runs. Calls taking a result receiver (IRemoteResults&lt;T&gt;) keep running;
    /// their partial results wait in the call until the client polls for them.
    /// </summary>
    public sealed class RemotingHost : IDisposable
    {
        private readonly Dictionary<string, KeyValuePair<Type, object>> facades = new Dictionary<string, KeyValuePair<Type, object>>();
        private readonly ConcurrentDictionary<string, RunningCall> calls = new ConcurrentDictionary<string, RunningCall>();
        private readonly CancellationTokenSource stopping = new CancellationTokenSource();
        private readonly X509Certificate2 certificate;
        private readonly Func<NetworkCredential, bool> acceptCredentials;
        private readonly TcpListener listener;

        public RemotingHost(IPEndPoint endPoint, X509Certificate2 certificate, Func<NetworkCredential, bool> acceptCredentials)
        {
            this.certificate = certificate;
            this.acceptCredentials = acceptCredentials;
            listener = new TcpListener(endPoint);
        }

        /// <summary>
        /// The port served on (known after <see cref="Start"/>).
        /// </summary>
        public int Port => ((IPEndPoint)listener.LocalEndpoint).Port;

        public void Register<TContract>(TContract implementation) => Register(typeof(TContract), implementation);

        public void Register(Type contract, object implementation)
        {
            var problems = ContractVerifier.Verify(contract);
            foreach (var problem in problems)
            {
                Log.Warn("Contract {0}: {1}", contract.Name, problem);
            }

            facades[contract.FullName] = new KeyValuePair<Type, object>(contract, implementation);
        }

        public void Start()
        {
            listener.Start();
            Task.Run(AcceptLoopAsync);
        }

        public void Dispose()
        {
            stopping.Cancel();
            listener.Stop();
            foreach (var call in calls.Values)
            {
                call.Cancellation.Cancel();
            }
        }

        private async Task AcceptLoopAsync()
        {
            while (!stopping.IsCancellationRequested)
            {
                TcpClient client;
                try
                {
                    client = await listener.AcceptTcpClientAsync().ConfigureAwait(false);
                }
                catch (Exception) when (stopping.IsCancellationRequested)
                {
                    return;
                }

                _ = Task.Run(() => ServeAsync(client));
            }
        }

        private async Task ServeAsync(TcpClient client)
        {
            using (client)
            using (var ssl = new SslStream(client.GetStream(), false))
            {
                try
                {
                    await ssl.AuthenticateAsServerAsync(certificate, false, SslProtocols.Tls12, false).ConfigureAwait(false);
                    var request = await Framing.ReadAsync<RemoteRequest>(ssl, stopping.Token).ConfigureAwait(false);
                    var response = await HandleAsync(request).ConfigureAwait(false);
                    await Framing.WriteAsync(ssl, response, stopping.Token).ConfigureAwait(false);
                }
                catch (Exception ex) when (ex is AuthenticationException || ex is System.IO.IOException || ex is OperationCanceledException || ex is ObjectDisposedException)
                {
                    Log.Debug("Connection dropped: {0}", ex.Message);
                }
                catch (Exception ex)
                {
                    Log.Warn("Request failed: {0}", ex);
                }
            }
        }

        private async Task<RemoteResponse> HandleAsync(RemoteRequest request)
        {
            var credential = new NetworkCredential(request.UserName, request.Password, request.Domain);
            if (!acceptCredentials(credential))
            {
                Log.Info("Refused call from user '{0}'", request.UserName);
                return new RemoteResponse { Status = ResponseStatus.AccessDenied, FaultMessage = "The user name or password is incorrect." };
            }

            switch (request.Kind)
            {
                case RequestKind.Invoke:
                    return await InvokeAsync(request, credential).ConfigureAwait(false);
                case RequestKind.Poll:
                    return calls.TryGetValue(request.CallId ?? string.Empty, out var call)
                        ? await PollAsync(call, TimeSpan.FromMilliseconds(request.WaitMilliseconds)).ConfigureAwait(false)
                        : new RemoteResponse { Status = ResponseStatus.Faulted, FaultType = typeof(InvalidOperationException).FullName, FaultMessage = $"No running call {request.CallId}" };
                default:
                    if (calls.TryGetValue(request.CallId ?? string.Empty, out var toCancel))
                    {
                        toCancel.Cancellation.Cancel();
                    }

                    return new RemoteResponse { Status = ResponseStatus.Completed };
            }
        }

        private async Task<RemoteResponse> InvokeAsync(RemoteRequest request, NetworkCredential credential)
        {
            if (!facades.TryGetValue(request.Contract ?? string.Empty, out var facade))
            {
                return Fault(new InvalidOperationException($"No facade {request.Contract} on this server"));
            }

            var method = facade.Key.GetMethods()
                .Concat(facade.Key.GetInterfaces().SelectMany(i => i.GetMethods()))
                .FirstOrDefault(m => m.Name == request.Method && Parameters.Signature(m).SequenceEqual(request.ParameterTypes ?? new string[0]));
            if (method == null)
            {
                return Fault(new MissingMethodException(request.Contract, request.Method));
            }

            var call = new RunningCall(CancellationTokenSource.CreateLinkedTokenSource(stopping.Token));
            var parameters = method.GetParameters();
            var args = new object[parameters.Length];
            var hasReceiver = false;
            for (var i = 0; i < parameters.Length; i++)
            {
                var type = parameters[i].ParameterType;
                var itemType = Parameters.ResultItemType(type);
                if (type == typeof(CancellationToken))
                {
                    args[i] = call.Cancellation.Token;
                }
                else if (itemType != null)
                {
                    args[i] = QueuedResults.Create(type, itemType, call, i);
                    hasReceiver = true;
                }
                else
                {
                    args[i] = Parameters.Deserialize(type, request.Arguments[i]);
                }
            }

            call.Completion = RunAsync(method, facade.Value, args, credential);
            if (!hasReceiver)
            {
                await Task.WhenAny(call.Completion).ConfigureAwait(false);
                call.Cancellation.Dispose();
                return ToResponse(call, method);
            }

            var callId = Guid.NewGuid().ToString("N");
            call.Method = method;
            calls[callId] = call;
            var response = await PollAsync(call, TimeSpan.Zero).ConfigureAwait(false);
            response.CallId = callId;
            return response;
        }

        private static async Task<object> RunAsync(MethodInfo method, object facade, object[] args, NetworkCredential credential)
        {
            await Task.Yield();
            RemotingContext.Caller = credential;
            var result = method.Invoke(facade, args);
            if (result is Task task)
            {
                await task.ConfigureAwait(false);
                var resultType = Parameters.ResultType(method);
                return resultType == null ? null : task.GetType().GetProperty(nameof(Task<object>.Result)).GetValue(task);
            }

            return result;
        }

        private async Task<RemoteResponse> PollAsync(RunningCall call, TimeSpan wait)
        {
            await Task.WhenAny(call.Completion, call.ItemsAvailable(), Task.Delay(wait)).ConfigureAwait(false);
            var items = call.TakeItems();
            if (!call.Completion.IsCompleted || items.Length > 0 && call.HasMoreItems)
            {
                return new RemoteResponse { Status = ResponseStatus.Pending, Items = items };
            }

            foreach (var finished in calls.Where(c => c.Value == call).ToList())
            {
                calls.TryRemove(finished.Key, out _);
            }

            var response = ToResponse(call, call.Method);
            response.Items = items;
            return response;
        }

        private static RemoteResponse ToResponse(RunningCall call, MethodInfo method)
        {
            var completion = call.Completion;
            if (completion.IsCanceled)
            {
                return new RemoteResponse { Status = ResponseStatus.Canceled, FaultMessage = "The call was canceled" };
            }

            if (completion.IsFaulted)
            {
                var ex = completion.Exception.GetBaseException();
                if (ex is TargetInvocationException && ex.InnerException != null)
                {
                    ex = ex.InnerException;
                }

                return ex is OperationCanceledException
                    ? new RemoteResponse { Status = ResponseStatus.Canceled, FaultMessage = ex.Message }
                    : Fault(ex);
            }

            var resultType = Parameters.ResultType(method);
            return new RemoteResponse
            {
                Status = ResponseStatus.Completed,
                Result = resultType == null ? null : Parameters.Serialize(resultType, completion.Result)
            };
        }

        private static RemoteResponse Fault(Exception ex)
        {
            Log.Info("Call failed: {0}", ex.Message);
            return new RemoteResponse { Status = ResponseStatus.Faulted, FaultType = ex.GetType().FullName, FaultMessage = ex.Message };
        }

        /// <summary>
        /// A call still running on the server, with the partial results not yet fetched.
        /// </summary>
        internal sealed class RunningCall
        {
            private readonly Queue<string> items = new Queue<string>();
            private TaskCompletionSource<bool> itemsAvailable = new TaskCompletionSource<bool>();

            public RunningCall(CancellationTokenSource cancellation)
            {
                Cancellation = cancellation;
            }

            public CancellationTokenSource Cancellation { get; }

            public Task<object> Completion { get; set; }

            public MethodInfo Method { get; set; }

            public bool HasMoreItems
            {
                get
                {
                    lock (items)
                    {
                        return items.Count > 0;
                    }
                }
            }

            public void Add(int index, string item)
            {
                lock (items)
                {
                    items.Enqueue(index.ToString(CultureInfo.InvariantCulture) + ":" + item);
                    itemsAvailable.TrySetResult(true);
                }
            }

            public Task ItemsAvailable()
            {
                lock (items)
                {
                    return itemsAvailable.Task;
                }
            }

            public string[] TakeItems()
            {
                lock (items)
                {
                    var taken = items.ToArray();
                    items.Clear();
                    if (itemsAvailable.Task.IsCompleted)
                    {
                        itemsAvailable = new TaskCompletionSource<bool>();
                    }

                    return taken;
                }
            }
        }

        /// <summary>
        /// The server's stand-in for a client's result receiver: queues each posted item for the
        /// next poll. Waiting for posted items to be delivered (WhenPostedAsync) returns at once.
        /// Public and unsealed: DispatchProxy derives the proxy type from it in an assembly of its own.
        /// </summary>
        public class QueuedResults : DispatchProxy
        {
            private Type itemType;
            private RunningCall call;
            private int index;

            internal static object Create(Type receiverType, Type itemType, RunningCall call, int index)
            {
                var results = ProxyFactory.Create<QueuedResults>(receiverType);
                results.itemType = itemType;
                results.call = call;
                results.index = index;
                return results;
            }

            public override string ToString() => $"Remote result receiver {index} of a call";

            protected override object Invoke(MethodInfo method, object[] args)
            {
                if (method.Name == Parameters.PostMethodName)
                {
                    call.Add(index, Parameters.Serialize(itemType, args[0]));
                    return null;
                }

                if (method.ReturnType == typeof(Task))
                {
                    return Task.CompletedTask;
                }

                throw new NotSupportedException($"{method.Name} on a remote result receiver");
            }
        }
    }
}
