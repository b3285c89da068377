using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Security.Authentication;
using System.ServiceModel;
using System.ServiceModel.Security;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.Remoting.Common;
using Telvonex.Remoting.Plugins;
using Telvonex.Remoting.Wire;

namespace Telvonex.Remoting.Client
{
    /// <summary>
    /// Client side of the remoting layer. A facade call goes to the server named (in this order)
    /// by <see cref="Call{T}"/>, by its first argument when that is a uri, or by the first resolver
    /// that knows. A call taking a result receiver (IRemoteResults&lt;T&gt;) keeps running on the server;
    /// its partial results are fetched by long polling and handed to the caller's receiver.
    /// </summary>
    [SingleInstance]
    public class RemotingClient : IRemotingClient
    {
        private static readonly TimeSpan PollWait = TimeSpan.FromSeconds(10);

        private readonly AsyncLocal<Target> ambientTarget = new AsyncLocal<Target>();
        private readonly ConcurrentDictionary<string, RemoteUri> knownServers = new ConcurrentDictionary<string, RemoteUri>(StringComparer.OrdinalIgnoreCase);
        private readonly ConcurrentDictionary<CancellationTokenSource, RemoteUri> runningCalls = new ConcurrentDictionary<CancellationTokenSource, RemoteUri>();
        private readonly List<IResolver> resolvers = new List<IResolver>();
        private readonly IClientExceptionWhitelist exceptionWhitelist;
        private readonly Func<IEnumerable<IResolver>> registeredResolvers;

        public RemotingClient(IClientExceptionWhitelist exceptionWhitelist)
            : this(exceptionWhitelist, Enumerable.Empty<IResolver>)
        {
        }

        /// <param name="exceptionWhitelist">Exceptions server faults may be rebuilt as</param>
        /// <param name="registeredResolvers">The program's resolvers, asked (when first needed) for the server of calls that do not name one</param>
        public RemotingClient(IClientExceptionWhitelist exceptionWhitelist, Func<IEnumerable<IResolver>> registeredResolvers)
        {
            this.exceptionWhitelist = exceptionWhitelist;
            this.registeredResolvers = registeredResolvers;
        }

        public T Call<T>(Func<T> call, RemoteUri remoteUri, CancellationToken ct)
        {
            var previous = ambientTarget.Value;
            ambientTarget.Value = new Target(remoteUri, ct);
            try
            {
                return call();
            }
            finally
            {
                ambientTarget.Value = previous;
            }
        }

        public void Disconnect(RemoteUri remoteUri)
        {
            knownServers.TryRemove(Authority(remoteUri), out _);
            foreach (var running in runningCalls.Where(c => ReferenceEquals(c.Value, remoteUri)).ToList())
            {
                running.Key.Cancel();
            }
        }

        public object CreateProxy(Type contract) => RemoteProxy.Create(contract, this);

        public void AddResolver(IResolver resolver)
        {
            lock (resolvers)
            {
                resolvers.Add(resolver);
            }
        }

        internal object Invoke(Type contract, MethodInfo method, object[] args)
        {
            var target = FindTarget(method, args);
            var resultType = Parameters.ResultType(method);

            if (typeof(Task).IsAssignableFrom(method.ReturnType))
            {
                var task = InvokeAsync(target, contract, method, args);
                return resultType == null
                    ? task
                    : typeof(RemotingClient).GetMethod(nameof(Typed), BindingFlags.NonPublic | BindingFlags.Static).MakeGenericMethod(resultType).Invoke(null, new object[] { task });
            }

            return InvokeAsync(target, contract, method, args).GetAwaiter().GetResult();
        }

        private static async Task<T> Typed<T>(Task<object> task) => (T)await task.ConfigureAwait(false);

        private Target FindTarget(MethodInfo method, object[] args)
        {
            var ct = args.OfType<CancellationToken>().FirstOrDefault();

            var ambient = ambientTarget.Value;
            if (ambient != null)
            {
                return new Target(ambient.Uri, ct.CanBeCanceled ? ct : ambient.Ct);
            }

            if (args.Length > 0 && args[0] is Uri uri)
            {
                if (uri is RemoteUri remoteUri && remoteUri.ServerId == null)
                {
                    return new Target(remoteUri, ct);
                }

                if (knownServers.TryGetValue(Authority(uri), out var known))
                {
                    return new Target(known, ct);
                }
            }

            var methodCall = new MethodCall(method, args);
            List<IResolver> current;
            lock (resolvers)
            {
                current = resolvers.ToList();
            }

            current.AddRange(registeredResolvers());

            foreach (var resolver in current)
            {
                var remoteCall = resolver.Resolve(methodCall).FirstOrDefault();
                if (remoteCall != null && remoteCall.RemoteUri.ServerId == null)
                {
                    return new Target(remoteCall.RemoteUri, ct);
                }
            }

            throw new CommunicationException($"No server known for {method.DeclaringType?.Name}.{method.Name}");
        }

        private async Task<object> InvokeAsync(Target target, Type contract, MethodInfo method, object[] args)
        {
            var parameters = method.GetParameters();
            var request = new RemoteRequest
            {
                Kind = RequestKind.Invoke,
                Contract = contract.FullName,
                Method = method.Name,
                ParameterTypes = Parameters.Signature(method),
                Arguments = parameters.Select((p, i) => Parameters.StaysLocal(p.ParameterType) ? null : Parameters.Serialize(p.ParameterType, args[i])).ToArray()
            };

            knownServers[Authority(target.Uri)] = target.Uri;

            using (var callCts = CancellationTokenSource.CreateLinkedTokenSource(target.Ct))
            {
                runningCalls[callCts] = target.Uri;
                try
                {
                    var response = await ClientTransport.SendAsync(target.Uri, request, callCts.Token).ConfigureAwait(false);
                    if (response.Status == ResponseStatus.Pending)
                    {
                        response = await PollAsync(target.Uri, response, parameters, args, callCts.Token).ConfigureAwait(false);
                    }

                    return ToResult(response, Parameters.ResultType(method), callCts.Token);
                }
                finally
                {
                    runningCalls.TryRemove(callCts, out _);
                }
            }
        }

        private async Task<RemoteResponse> PollAsync(RemoteUri uri, RemoteResponse response, ParameterInfo[] parameters, object[] args, CancellationToken ct)
        {
            var callId = response.CallId;
            using (ct.Register(() => SendCancelAsync(uri, callId)))
            {
                while (true)
                {
                    Deliver(response.Items, parameters, args);
                    if (response.Status != ResponseStatus.Pending)
                    {
                        return response;
                    }

                    var poll = new RemoteRequest { Kind = RequestKind.Poll, CallId = callId, WaitMilliseconds = (int)PollWait.TotalMilliseconds };
                    response = await ClientTransport.SendAsync(uri, poll, CancellationToken.None).ConfigureAwait(false);
                }
            }
        }

        private static async void SendCancelAsync(RemoteUri uri, string callId)
        {
            try
            {
                await ClientTransport.SendAsync(uri, new RemoteRequest { Kind = RequestKind.Cancel, CallId = callId }, CancellationToken.None).ConfigureAwait(false);
            }
            catch (CommunicationException ex)
            {
                Log.Debug("Cancel of call {0} on {1} failed: {2}", callId, uri, ex.Message);
            }
        }

        private static void Deliver(string[] items, ParameterInfo[] parameters, object[] args)
        {
            foreach (var item in items ?? new string[0])
            {
                var separator = item.IndexOf(':');
                var index = int.Parse(item.Substring(0, separator), System.Globalization.CultureInfo.InvariantCulture);
                var itemType = Parameters.ResultItemType(parameters[index].ParameterType);
                var value = Parameters.Deserialize(itemType, item.Substring(separator + 1));
                Parameters.PostMethod(parameters[index].ParameterType).Invoke(args[index], new[] { value });
            }
        }

        private object ToResult(RemoteResponse response, Type resultType, CancellationToken ct)
        {
            switch (response.Status)
            {
                case ResponseStatus.Completed:
                    return resultType == null ? null : Parameters.Deserialize(resultType, response.Result);
                case ResponseStatus.Canceled:
                    throw new OperationCanceledException(response.FaultMessage, ct);
                case ResponseStatus.AccessDenied:
                    throw new SecurityAccessDeniedException(response.FaultMessage, new InvalidCredentialException(response.FaultMessage));
                default:
                    throw CreateFault(response.FaultType, response.FaultMessage);
            }
        }

        private Exception CreateFault(string typeName, string message)
        {
            var whitelisted = exceptionWhitelist.TryCreate(typeName, message);
            if (whitelisted != null)
            {
                return whitelisted;
            }

            if (!DevelopmentFeatures.EnableDeserializationWhitelist)
            {
                var type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(typeName, false)).FirstOrDefault(t => t != null);
                if (type != null && typeof(Exception).IsAssignableFrom(type) && type.GetConstructor(new[] { typeof(string) }) != null)
                {
                    return (Exception)Activator.CreateInstance(type, message);
                }
            }

            return new FaultException($"{typeName}: {message}");
        }

        private static string Authority(Uri uri) => uri.Scheme + "://" + uri.Authority;

        private sealed class Target
        {
            public Target(RemoteUri uri, CancellationToken ct)
            {
                Uri = uri;
                Ct = ct;
            }

            public RemoteUri Uri { get; }

            public CancellationToken Ct { get; }
        }
    }
}
