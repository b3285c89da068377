using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using Client.Application.ApplicationArgument.Private;
using Client.Application.LogOn;
using Client.Application.LogOn.Private.NewConnection;
using Client.Application.LogOn.Private.Status;
using Client.Application.LogOn.Private.Status.Events;
using Client.Application.LogOn.Private.UI;
using Client.Application.ServerDiscovery;
using Client.Common.SecureRemoteAccessV2.SignIn.Private;
using Client.Configuration.Application.Settings.Servers;
using Telvonex.ClientCommunication.Prism;
using Telvonex.UI.Mvvm;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// Log-on: the credentials a start's command line gives, the credentials dialog shown for a server that uses the
    /// current Windows user, the remote server list's reloads, and the order in which server status changes are sent. A
    /// reload builds a server from the cleared text, which asks the service locator, so these share the collection that
    /// sets it.
    /// </summary>
    [Collection(DeviceManagementCollection.Name)]
    public class LogOnTests
    {
        [Fact]
        public void CommandLineStart_PlainTextPassword_IsUsedForTheLogOn()
        {
            var arguments = new ApplicationArgumentsService(null);
            arguments.RegisterArguments(new[] { "--switched", "--addressAndPort=srv-a:29204", "--userName=operator", "--password=secret" });

            Assert.True(new ServerDataInitializer(null, arguments, null, null).TryGetInitialServerFromCommandLine(out var chosen));
            Assert.Equal("secret", chosen.GetSingleServerData().Password);
        }

        [Fact]
        public void CredentialsDialog_ForAServerUsingTheCurrentWindowsUser_OkKeepsThatChoice()
        {
            var server = new ServerData { Address = "srv-a", IsUsingCurrentUser = true };
            var dialog = new ServerCredentialsDialogViewModel(server, null, null);
            bool? result = null;
            dialog.DialogResultCommand = new RelayCommand(value => result = (bool)value);

            dialog.OkCommand.Execute(null);

            Assert.True(result);
            Assert.True(server.IsUsingCurrentUser);
        }

        [Fact]
        public async Task RemoteServerList_ReloadCancelledWhileTheLoadBeforeItRuns_LetsNoSecondLoadRunAtOnce()
        {
            foreach (var create in new Func<IRemoteServerList, ISolmeBexSignInService, IAsyncCommand>[]
            {
                (list, signIn) => (IAsyncCommand)new ChooseServerControlViewModel(null, null, _ => null, _ => null, _ => null, list, signIn, null, null).ReloadRemoteServerListCommand,
                (list, signIn) => (IAsyncCommand)new NewConnectionDialogViewModel(null, list, signIn).ReloadRemoteServerListCommand,
            })
            {
                var loads = 0;
                var firstLoad = new TaskCompletionSource<RemoteAccessResult>();
                var list = Fake<IRemoteServerList>.Create((name, args) =>
                    name == nameof(IRemoteServerList.InitializeRemoteServerList) && Interlocked.Increment(ref loads) > 0 ? null
                    : name == nameof(IRemoteServerList.GetRemoteAccessV2ServersAsync) ? (loads == 1 ? firstLoad.Task : Task.FromResult(RemoteAccessResult.Ok))
                    : name.StartsWith("get_") ? new ObservableCollection<RemoteServerViewModel>()
                    : (object)null);
                var signIn = Fake<ISolmeBexSignInService>.Create((name, args) => name == "get_IsSignedIn" ? true : (object)null);
                var reload = create(list, signIn);

                // The first load waits for its remote access answer; the second waits for the first, and the third
                // reload cancels it while it waits.
                ServiceLocator.SetLocator(Fake<IServiceLocator>.Create());
                try
                {
                    await reload.ExecuteAsync(null);
                    await reload.ExecuteAsync(null);
                    await reload.ExecuteAsync(null);
                }
                finally
                {
                    ServiceLocator.SetLocator(null);
                }
                var loadsWhileTheFirstRuns = WaitFor(() => loads > 1, 500) ? loads : 1;
                firstLoad.SetResult(RemoteAccessResult.Ok);

                Assert.Equal(1, loadsWhileTheFirstRuns);
                Assert.True(WaitFor(() => loads == 2, 5000));
            }
        }

        [Fact]
        public void ServerStatusChanged_NewChangeAsTheWindowEnds_IsSentAfterTheQueuedOlderOne()
        {
            var firstWindow = new TaskCompletionSource<bool>();
            var windows = 0;
            var delays = Fake<IServerStatusChangedEventNotifierDelays>.Create((name, args) =>
                Interlocked.Increment(ref windows) == 1 ? firstWindow.Task : new TaskCompletionSource<bool>().Task);
            var batchSending = new ManualResetEventSlim();
            var gate = new ManualResetEventSlim();
            var sent = new List<ServerStatusChange>();
            var calls = 0;
            var notifier = new ServerStatusChangedEventNotifier(delays, e =>
            {
                if (Interlocked.Increment(ref calls) == 2)
                {
                    batchSending.Set();
                    gate.Wait(5000);
                }
                lock (sent)
                {
                    sent.AddRange(e.ServerStatusChanges);
                }
            });
            var server = new ServerAddressAndPort("srv-a", 29204);
            var first = new ServerStatusChange(server, null, ServerStatusCode.Disconnected);
            var older = new ServerStatusChange(server, null, ServerStatusCode.LogOnStarting);
            var newer = new ServerStatusChange(server, null, ServerStatusCode.Disconnected);

            notifier.NotifyServerStatusChangedAsync(first);
            var queued = notifier.NotifyServerStatusChangedAsync(older);
            firstWindow.SetResult(true);
            // The listener holds the queued batch while the newer change comes in.
            Assert.True(batchSending.Wait(5000));
            var direct = Task.Run(() => notifier.NotifyServerStatusChangedAsync(newer));
            direct.Wait(1000);
            gate.Set();

            Assert.True(queued.Wait(5000));
            Assert.True(WaitFor(() => { lock (sent) return sent.Count == 3; }, 5000));
            Assert.Equal(new[] { first, older, newer }, sent);
        }

        private static bool WaitFor(Func<bool> condition, int milliseconds)
        {
            var watch = Stopwatch.StartNew();
            while (!condition())
            {
                if (watch.ElapsedMilliseconds > milliseconds)
                    return false;
                Thread.Sleep(10);
            }
            return true;
        }
    }
}
