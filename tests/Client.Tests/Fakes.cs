using System;
using System.Globalization;
using System.Reflection;
using System.Resources;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;

namespace Client.Tests
{
    /// <summary>
    /// An interface answered by a function of the member's name and arguments; members it gives no answer for
    /// return their type's default (a finished task for tasks).
    /// </summary>
    internal sealed class Fake<T> : RealProxy
    {
        private readonly Func<string, object[], object> answer;

        private Fake(Func<string, object[], object> answer) : base(typeof(T))
        {
            this.answer = answer;
        }

        public static T Create(Func<string, object[], object> answer = null) => (T)new Fake<T>(answer).GetTransparentProxy();

        public override IMessage Invoke(IMessage msg)
        {
            var call = (IMethodCallMessage)msg;
            try
            {
                var result = answer?.Invoke(call.MethodName, call.Args) ?? Default(((MethodInfo)call.MethodBase).ReturnType);
                return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
            }
            catch (Exception e)
            {
                return new ReturnMessage(e, call);
            }
        }

        private static object Default(Type type)
        {
            if (type == typeof(void))
                return null;
            if (type == typeof(Task))
                return Task.FromResult(0);
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Task<>))
            {
                var value = Default(type.GetGenericArguments()[0]);
                return typeof(Task).GetMethod(nameof(Task.FromResult)).MakeGenericMethod(type.GetGenericArguments()[0]).Invoke(null, new[] { value });
            }
            return type.IsValueType ? Activator.CreateInstance(type) : null;
        }
    }

    /// <summary>The client's resources answering each key with its own name (the client has no .resx).</summary>
    internal sealed class KeyNameResources : ResourceManager
    {
        public override string GetString(string name) => name;

        public override string GetString(string name, CultureInfo culture) => name;
    }

    /// <summary>The view model a progress dialog is shown over.</summary>
    internal sealed class HostViewModel : ViewModelBase
    {
    }

    /// <summary>Runs the progress work at once, with a progress view model that takes whatever it is told.</summary>
    internal sealed class RunningProgressService : IProgressService
    {
        private static readonly IProgressViewModel Model = Fake<IProgressViewModel>.Create();

        public Task ShowProgressAsync(Func<IProgressViewModel, CancellationToken, Task> work) => work(Model, CancellationToken.None);

        public Task ShowProgressAsync(TimeSpan delay, Func<IProgressViewModel, CancellationToken, Task> work) => work(Model, CancellationToken.None);

        public Task<T> ShowProgressAsync<T>(Func<IProgressViewModel, CancellationToken, Task<T>> work) => work(Model, CancellationToken.None);

        public Task<T> ShowProgressAsync<T>(TimeSpan delay, Func<IProgressViewModel, CancellationToken, Task<T>> work) => work(Model, CancellationToken.None);

        public Task ShowProgressAsync(object owner, Func<IProgressViewModel, CancellationToken, Task> work) => work(Model, CancellationToken.None);

        public Task ShowProgressAsync(object owner, TimeSpan delay, Func<IProgressViewModel, CancellationToken, Task> work) => work(Model, CancellationToken.None);

        public Task<T> ShowProgressAsync<T>(object owner, Func<IProgressViewModel, CancellationToken, Task<T>> work) => work(Model, CancellationToken.None);

        public Task<T> ShowProgressAsync<T>(object owner, TimeSpan delay, Func<IProgressViewModel, CancellationToken, Task<T>> work) => work(Model, CancellationToken.None);
    }
}
