using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using Client.Application.ApplicationArgument.Private;
using Client.Application.LogOn.Private.NewConnection;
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
    /// current Windows user, and the remote server list's reloads. A reload builds a server from the cleared text, which
    /// asks the service locator, so these share the collection that sets it.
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
