using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Client.Application.Alarms;
using Client.Application.Alarms.Private;
using Client.Application.Alarms.Private.UI;
using Client.Application.Jobs;
using Client.Application.Jobs.Private;
using Client.Application.LogOn;
using Client.Application.LogOn.Private;
using Client.Application.LogOn.Private.UI;
using Client.Application.LogOn.Services;
using Client.Application.Notifications;
using Client.Application.Settings;
using Client.Application.StatusBar.Private;
using Client.Application.Tasks.Private.TaskResults.Replace;
using Client.Application.Workspace.Private;
using Client.Application.Workspace.Private.Permission;
using Client.Application.Workspace.Private.Permission.Evaluators;
using Client.Common.Cache;
using Client.Common.Cache.Permission.Private;
using Client.Common.Cache.Private;
using Client.Common.NotificationArea;
using Client.Common.NotificationArea.Private;
using Client.Configuration.Application.Settings.Servers;
using Client.Configuration.Server.UserPermission;
using Client.Configuration.Workspace;
using Client.Logs.Data;
using Client.Management.CameraManagementTab.Configuration;
using Client.Management.CameraManagementTab.Flyout.Private;
using Client.Management.WorkspaceCameraManagement;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Threading;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.UI.Mvvm;
using Telvonex.UI.UIDispatcher;
using WindowsClientApi.Common;
using WindowsClientApi.Common.AlarmHandling;
using WindowsClientApi.Common.Jobs;
using WindowsClientApi.Common.LongRunning;
using WindowsClientApi.Common.Remoting;
using WindowsClientApi.Common.UserHandling.PrincipalIdentity;
using Xunit;
using LogOnStepDescriptions = Client.Application.LogOn.Private.UI.IConnectionDescriptionService;
using StatusDescription = Client.Application.ApplicationWindow.IConnectionDescriptionService;
using ConfigureItemId = Client.Configuration.Tab.ConfigureItemId;
using IConfigurationPageService = Client.Configuration.Tab.IConfigurationPageService;

namespace Client.Tests
{
    /// <summary>
    /// The client's start: the log-on page and the remembered servers, the permissions the main menu reads, the alarm
    /// counters, the jobs list and the client tasks the server hands out, and the status bar's connection state.
    /// </summary>
    public class StartTests : IDisposable
    {
        private static readonly TimeSpan Wait = TimeSpan.FromSeconds(20);

        // a fault in fire-and-forget work shows as a failed assertion instead of crashing the test host
        private readonly EventHandler<TaskFaultedEventArgs> faulted = (s, e) => { };

        public StartTests()
        {
            CrashOnFaultedTaskExtensions.TaskFaulted += faulted;
        }

        public void Dispose()
        {
            CrashOnFaultedTaskExtensions.TaskFaulted -= faulted;
        }

        // ---- start arguments ----

        [Fact]
        public void Arguments_TheClientsDevelopmentSwitchesAndProfilesAreKnownToItsArgumentParser()
        {
            var arguments = new Client.Application.ApplicationArgument.Private.ApplicationArgumentsService(null);

            arguments.RegisterArguments(new[] { "--NewClientStructure", "SingleInstance=false", "SystemServer", "--HealthMonitoring", "--ConfigWorkspace", "--CertificateManagement" });

            Assert.True(arguments.CommandLineOptions.IsDefined("NewClientStructure"));
            Assert.True(arguments.CommandLineOptions.IsDefined("SystemServer"));
            Assert.Equal("false", arguments.CommandLineOptions.GetOptionArg("SingleInstance"));
        }

        [Fact]
        public void Arguments_TheDeepLinkTheProtocolRegistrationPasses_IsLeftToTheDeepLinkService()
        {
            var arguments = new Client.Application.ApplicationArgument.Private.ApplicationArgumentsService(null);

            arguments.RegisterArguments(new[] { "--NewClientStructure", Client.Application.DeepLinks.DeepLinkConfiguration.Protocol + "://open?serverId=1&cameraId=2" });

            Assert.True(arguments.CommandLineOptions.IsDefined("NewClientStructure"));
        }

        // ---- log-on ----

        [Fact]
        public void LogOnPage_AllChosenServersRefusedOffersRetry_AndARetryThatSucceedsEndsThePage()
        {
            var chosen = new ChosenServers(new[] { Server("srv-a"), Server("srv-b") });
            int chooseCalls = 0, attempts = 0;
            var partials = new List<LogOnResult>();
            List<LogOnResult> shownAsFailed = null;

            var choose = Fake<IChooseServerControlViewModel>.Create((name, args) => name == "GetResultAsync" ? Task.FromResult(Counted(chosen, ref chooseCalls)) : null);
            var connecting = Fake<IConnectingControlViewModel>.Create((name, args) =>
            {
                if (name == "HandlePartialResult") partials.Add((LogOnResult)args[0]);
                return null;
            });
            var failed = Fake<IMultipleLogOnFailedControlViewModel>.Create((name, args) =>
            {
                shownAsFailed = ((IEnumerable<LogOnResult>)args[0]).ToList();
                return Task.FromResult(new MultipleLogOnFailedControlResult(true));
            });
            var initializer = Fake<IServerDataInitializer>.Create((name, args) => false);
            var logOn = Fake<ILogOnService>.Create((name, args) =>
            {
                var servers = (IList<ServerConnectData>)args[0];
                var report = (IPartialResult<LogOnResult>)args[2];
                attempts++;
                foreach (var server in servers)
                {
                    var code = attempts == 1 ? LogOnResultCode.AccessDenied : server.Address == "srv-a" ? LogOnResultCode.Success : LogOnResultCode.NoContact;
                    report.Report(Result(server.Address, code));
                }

                return Task.CompletedTask;
            });
            var page = new LogOnControlViewModel(choose, null, connecting, failed, initializer, logOn);

            page.OnLoaded();

            Assert.Equal(1, chooseCalls);
            Assert.Equal(2, attempts);
            Assert.Equal(2, shownAsFailed.Count);
            Assert.All(shownAsFailed, r => Assert.Equal(LogOnResultCode.AccessDenied, r.ResultCode));
            Assert.Equal(4, partials.Count);
            Assert.Same(connecting, page.Content);
        }

        [Fact]
        public async Task Credentials_ARefusedLogOnIsShown_AndLogOnWritesTheEnteredUserIntoEveryChosenServer()
        {
            var descriptions = Fake<LogOnStepDescriptions>.Create((name, args) => "Log on to srv-a");
            var credentials = new CredentialsControlViewModel(descriptions);
            var server = Server("srv-a");
            server.UserNameAndDomain = @"corp\old";

            var pending = credentials.GetResultAsync(new ChosenServers(server), "Wrong user name or password", "details");
            Assert.True(credentials.IsShowingErrorMessage);
            Assert.True(credentials.IsShowingErrorToolTip);
            Assert.Equal(@"corp\old", credentials.UserName);
            Assert.Equal("Log on to srv-a", credentials.Heading);

            credentials.IsNotCurrentUser = true;
            credentials.UserName = @"corp\alice";
            credentials.Password = "secret";
            credentials.IsSavingCredentials = true;
            credentials.LogOnCommand.Execute(null);
            credentials.ChangeServerCommand.Execute(null);
            var result = await pending;

            Assert.False(result.ShouldChangeServer);
            var written = result.ChosenServers.GetSingleServerData();
            Assert.Equal(new object[] { "corp", "alice", "secret", false, true },
                new object[] { written.Domain, written.UserName, written.Password, written.IsUsingCurrentUser, written.IsSavingCredentials });

            // several servers share one set of credentials, so none of them may bring its own
            var withUser = Server("srv-c");
            withUser.UserName = "bob";
            Exception refused = null;
            try
            {
                _ = credentials.GetResultAsync(new ChosenServers(new[] { Server("srv-b"), withUser }), null, null);
            }
            catch (Exception e)
            {
                refused = e;
            }

            Assert.NotNull(refused);

            credentials.IsCurrentUser = true;
            var several = new ChosenServers(new[] { Server("srv-d"), Server("srv-e") });
            var pendingSeveral = credentials.GetResultAsync(several, null, null);
            Assert.False(credentials.IsShowingErrorMessage);
            credentials.LogOnCommand.Execute(null);
            Assert.All((await pendingSeveral).ChosenServers.ServerData, s => Assert.True(s.IsUsingCurrentUser));
        }

        [Fact]
        public void ServerAddresses_HostPortAndIPv6AreRead_OneServerPerAddress_AndIPAddressesListBeforeHostNames()
        {
            var server = new ServerData { AddressAndPort = " [fe80::1]:29204 " };
            Assert.Equal(new object[] { "fe80::1", 29204, "[fe80::1]:29204" }, new object[] { server.Address, server.Port, server.AddressAndPort });
            server.AddressAndPort = "fe80::1";
            Assert.Equal(new object[] { "fe80::1", null }, new object[] { server.Address, server.Port });
            server.AddressAndPort = "srv-a:55756";
            Assert.Equal(new object[] { "srv-a", 55756 }, new object[] { server.Address, server.Port });
            Assert.Equal(new ServerData { AddressAndPort = "SRV-A:55756" }, server);
            Assert.NotEqual(new ServerData { AddressAndPort = "srv-a" }, server);

            var sorted = new[]
            {
                new ServerAddressAndPort("srv-b", null), new ServerAddressAndPort("127.0.0.20", 80), new ServerAddressAndPort("srv-a", 8080),
                new ServerAddressAndPort("127.0.0.3", null), new ServerAddressAndPort("srv-a", null),
            }.OrderBy(a => a).Select(a => a.ToString());
            Assert.Equal(new[] { "127.0.0.3", "127.0.0.20:80", "srv-a", "srv-a:8080", "srv-b" }, sorted);

            var inventory = new InventoryId(Guid.NewGuid());
            // one server however it is reached: the inventory id alone decides (ordering still goes by address)
            Assert.True(new ServerAddressAndPort("srv-a", 1, inventory) == new ServerAddressAndPort("cloud", 2, inventory));
            Assert.True(new ServerAddressAndPort("srv-a", 1) != new ServerAddressAndPort("srv-a", 2));
        }

        // ---- main menu: the entries are gated on the user's total permissions ----

        [Fact]
        public void MenuPermissions_AreTheUnionOverTheServers_AndAServerCountsOnlyOnceItsPermissionsArrived()
        {
            var live = Permissions(p => p.CanAccessLiveVideo = true);
            var admin = Permissions(p => p.CanManageSystem = true);
            var firstServer = new ServerId(Guid.NewGuid());
            var secondServer = new ServerId(Guid.NewGuid());
            var first = new PermissionCache(live, flushed: true);
            var second = new PermissionCache(admin, flushed: false);
            var caches = new Dictionary<ServerId, PermissionCache> { [firstServer] = first };
            var added = new Events();
            var servers = Fake<IServerInformationService>.Create(added.Or((name, args) => null));
            var cacheService = Fake<ICacheService>.Create((name, args) => name == "GetCache"
                ? caches[(ServerId)args[0]].Proxy
                : (object)caches.Values.Select(c => c.Proxy).ToList());
            var totals = new UserPermissionsCacheService(servers, cacheService, null);
            int changes = 0;
            totals.TotalPermissionsChanged += (s, e) => changes++;
            totals.Start();
            totals.Start();

            added.Raise("ServerAdded", new ServersChangedEventArgs(new[] { firstServer }));
            Assert.True(totals.TotalPermissions.CanAccessLiveVideo);
            Assert.False(totals.TotalPermissions.CanManageSystem);

            caches[secondServer] = second;
            added.Raise("ServerAdded", new ServersChangedEventArgs(new[] { secondServer }));
            Assert.Equal(1, changes);
            Assert.False(totals.TotalPermissions.CanManageSystem);

            second.Flush();
            Assert.True(totals.TotalPermissions.CanManageSystem);
            Assert.True(totals.TotalPermissions.CanAccessLiveVideo);
            Assert.False(totals.TotalPermissions.CanManageUsers);
            Assert.True(totals.IsPermissionsFlushed);
        }

        [Fact]
        public void MenuConnection_ALossWhileTheMenuIsUnloaded_KeepsManagingTheSystemOffWhenItLoadsAgain()
        {
            var reconnection = new Events();
            var menu = new Client.Application.ApplicationWindow.Private.Acs.AcsApplicationMenuViewModel(
                Fake<Client.Application.ApplicationWindow.Acs.IApplicationMenuCommandsProvider>.Create((name, args) => null),
                Fake<Client.Application.Workspace.ISelectedWorkspaceService>.Create((name, args) => null),
                Fake<Client.Application.Workspace.Permission.IWorkspacePermissionService>.Create((name, args) => name == "get_CanManageSystemOnCurrentServer" ? true : (object)null),
                Fake<Client.Application.Workspace.IWorkspaceService>.Create((name, args) => null),
                Fake<Client.Common.Reconnection.IReconnectionService>.Create(reconnection.Or((name, args) => null)),
                Fake<IServerInformationService>.Create((name, args) => null),
                workspace => null);
            menu.OnLoaded();
            Assert.True(menu.CanManageSystem);
            menu.OnUnloaded();

            reconnection.Raise("ReconnectionStateChanged", new Client.Common.Reconnection.ReconnectionStateEventArgs(Client.Common.Reconnection.ReconnectionState.Reconnecting, null, null));
            menu.OnLoaded();

            Assert.False(menu.IsConnected);
            Assert.False(menu.CanManageSystem);
        }

        [Fact]
        public async Task LogOn_StartsThePermissionCaches_SoOnceThePermissionsArriveRecordingsOpensAndTheConfigurationListFills()
        {
            var server = new ServerId(Guid.NewGuid());
            var dispatcher = Fake<IDispatcherService>.Create((name, args) =>
            {
                (args.FirstOrDefault() as Action)?.Invoke();
                return null;
            });
            var serverEvents = new Events();
            var servers = Fake<IServerInformationService>.Create(serverEvents.Or((name, args) => null));
            var selectionEvents = new Events();
            var selection = Fake<IServerSelectionService>.Create(selectionEvents.Or((name, args) => name == "get_SelectedServerId" ? (object)server : null));
            var cacheService = new CacheService(Fake<IRemoteServerConnectionService>.Create((name, args) => Fake<IRemoteServerConnection>.Create((n, a) => null)));
            // the server's user permission cache stands in: a real one flushes only on a WPF dispatcher (BaseCache reads Application.Current)
            var serverPermissions = new PermissionCache(Permissions(p => { p.CanManageSystem = true; p.CanAccessRecordedVideo = true; }), flushed: false);
            var workspacePermissions = new WorkspacePermissionsCache(servers, selection, cacheService, dispatcher);
            var totals = new UserPermissionsCacheService(servers, cacheService, dispatcher);
            // AcsCacheInitializer starts the permission caches alike, but its camera and view caches can't load under Mono
            // (CameraCache's AccessibleCameras is a PresentationFramework CollectionView)
            var initializer = new AcmCacheInitializer(cacheService, dispatcher,
                new Lazy<Client.Application.Workspace.IWorkspacePermissionsCache>(() => workspacePermissions),
                id => serverPermissions.Proxy,
                new Lazy<Client.Common.Cache.Permission.IUserPermissionsCacheService>(() => totals));
            bool? flushedWhenTotalChanged = null;
            totals.TotalPermissionsChanged += (s, e) => flushedWhenTotalChanged = totals.IsPermissionsFlushed;

            // the ACS workspaces: a button is accessible once AcsWorkspacePermissionService finds the permissions flushed and
            // the workspace's evaluator grants it (the service itself can't load under Mono: Client.Properties.Settings holds a
            // WindowState); the configuration workspace lists the pages the permissions allow
            var recordings = new AcsRecordingsPermissionEvaluator(workspacePermissions);
            var cameraManagement = Fake<ICameraManagementControlViewModel>.Create((name, args) => name == "get_Flyouts" ? new Client.Common.Flyout.IFlyoutItemViewModel[0] : null);
            var deviceManagement = new DeviceManagementViewModel(isAcm => cameraManagement, new FlyoutBarViewModel(null));
            var configuration = new ConfigurationControlViewModel(dispatcher, new Lazy<IEnumerable<IConfigurationItem>>(() => new IConfigurationItem[] { deviceManagement }), workspacePermissions);
            configuration.OnLoaded();

            // log-on: the server's caches start, the server is added and selected, then its permissions arrive
            await initializer.AddAndStartCachesAsync(server);
            serverEvents.Raise("ServerAdded", new ServersChangedEventArgs(new[] { server }));
            selectionEvents.Raise("SelectedServerChanging", new SelectedServerChangedEventArgs(ServerId.Empty, server));
            Assert.False(workspacePermissions.IsPermissionsFlushed);
            Assert.Empty(configuration.ConfigurationItems);
            serverPermissions.Flush();

            Assert.True(workspacePermissions.IsPermissionsFlushed);
            var recordingsAccess = recordings.Evaluate();
            Assert.Equal(new[] { Access.Granted, Access.Granted }, new[] { recordingsAccess.Access, recordingsAccess.AggregatedAccess });
            Assert.Same(deviceManagement, Assert.Single(configuration.ConfigurationItems));
            // the tab start opens its initial tabs on this event once the permissions are flushed
            Assert.True(flushedWhenTotalChanged);
        }

        // ---- alarms ----

        [Fact]
        public void Alarms_ANewAlarmIsCountedAndNotifiedUntilAcknowledged_OneFromAnUnknownServerIsDropped_AndTheHundredNewestStay()
        {
            var knownServer = Guid.NewGuid();
            var notified = new List<AlarmDto>();
            var messenger = new Messenger();
            var alarms = Alarms(messenger, knownServer, notified);
            var counter = new AlarmCounterControlViewModel(alarms);
            var badge = new NotificationCounterControlViewModel(alarms);
            counter.OnLoaded();
            badge.OnLoaded();

            messenger.Publish(new AlarmsChangedEventArgs(new[] { Alarm(knownServer, 1, 0), Alarm(Guid.NewGuid(), 2, 0) }, new AlarmDto[0]));
            Settle(alarms);

            Assert.Equal(1, counter.NewAlarmsCount);
            Assert.Equal("1", badge.CounterText);
            Assert.True(badge.HasAlarms);
            Assert.Equal(1, notified.Single().Id);

            var acknowledged = Alarm(knownServer, 1, 0);
            acknowledged.Acknowledged = true;
            messenger.Publish(new AlarmsChangedEventArgs(new AlarmDto[0], new[] { acknowledged }));
            Settle(alarms);

            Assert.Equal(0, counter.NewAlarmsCount);
            Assert.Equal("0", badge.CounterText);
            Assert.False(badge.HasAlarms);

            // the log keeps the hundred newest: the acknowledged alarm and the oldest of the batch make room
            messenger.Publish(new AlarmsChangedEventArgs(Enumerable.Range(10, 101).Select(i => Alarm(knownServer, i, i)).ToList(), new AlarmDto[0]));
            Settle(alarms);
            Assert.Equal(Enumerable.Range(11, 100), alarms.Select(a => a.Alarm.Id.Value).OrderBy(id => id));
            Assert.Equal(100, counter.NewAlarmsCount);
        }

        [Fact]
        public void Alarms_AnAcknowledgementQueuedBehindOtherWork_IsCountedOnceItIsApplied()
        {
            var knownServer = Guid.NewGuid();
            var messenger = new Messenger();
            var alarms = Alarms(messenger, knownServer, new List<AlarmDto>());
            var counter = new AlarmCounterControlViewModel(alarms);
            counter.OnLoaded();
            messenger.Publish(new AlarmsChangedEventArgs(new[] { Alarm(knownServer, 1, 0) }, new AlarmDto[0]));
            Settle(alarms);
            Assert.Equal(1, counter.NewAlarmsCount);

            // the collection's throttler is still busy with earlier work when the acknowledgement arrives
            var busy = new TaskCompletionSource<bool>();
            var throttler = (TaskThrottler)typeof(AlarmConcurrentObservableCollection).GetField("taskThrottler", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(alarms);
            throttler.Run(() => busy.Task).CrashOnFaulted();
            var acknowledged = Alarm(knownServer, 1, 0);
            acknowledged.Acknowledged = true;
            messenger.Publish(new AlarmsChangedEventArgs(new AlarmDto[0], new[] { acknowledged }));
            busy.SetResult(true);
            Settle(alarms);

            Assert.Equal(0, counter.NewAlarmsCount);
        }

        [Fact]
        public void AlarmNavigation_AnAlarmOfATypeWithoutAConfigurationPage_ReturnsFalse_AndNoAlarmTypeThrows()
        {
            var server = new ServerId(Guid.NewGuid());
            var pages = new List<ConfigureItemId>();
            var configurationPages = Fake<IConfigurationPageService>.Create((name, args) =>
            {
                pages.Add((ConfigureItemId)args[0]);
                return null;
            });
            var navigation = new AlarmNavigationService(configurationPages, Fake<ICacheService>.Create((name, args) => null));
            Func<AlarmType, List<AlarmLogModel>> selected = type => new List<AlarmLogModel> { new AlarmLogModel(1, 1, server) { AlarmType = type } };

            // a time service, a certificate, a system backup and a rule alarm: the caller falls back to the action tab
            foreach (var type in new[] { AlarmType.NTPServiceStopped, AlarmType.CertificatesNeedAttention, AlarmType.SystemBackupIsLegacy, AlarmType.RuleAlarm })
            {
                Assert.False(navigation.TryNavigateFromAlarms(selected(type)));
            }
            Assert.Empty(pages);

            foreach (AlarmType type in Enum.GetValues(typeof(AlarmType)))
            {
                navigation.TryNavigateFromAlarms(selected(type));
            }
            Assert.Equal(new[] { ConfigureItemId.StorageManagement, ConfigureItemId.RecordingMethod, ConfigureItemId.RecordingMethod }, pages.ToArray());
        }

        // ---- jobs ----

        [Fact]
        public void JobCommands_CancelByOwnerOrManagerWhileWaiting_RetryOnlyFailedOfOneKind_OpenOneFinishedJob()
        {
            var server = new ServerId(Guid.NewGuid());
            bool isManager = false;
            var permissionCache = Fake<IUserPermissionCache>.Create((name, args) =>
                name == "get_UserSid" ? "S-alice" : (object)Permissions(p => p.CanManageSystem = isManager));
            var cacheService = Fake<ICacheService>.Create((name, args) => (ServerId)args[0] == server ? permissionCache : null);
            var jobs = new JobsViewModel(null, cacheService, null, null, null, null, null);
            var mine = Job(server, "S-alice", JobStatus.WaitingForSls);
            var others = Job(server, "S-bob", JobStatus.WaitingForSls);
            var elsewhere = Job(new ServerId(Guid.NewGuid()), "S-alice", JobStatus.WaitingForSls);

            jobs.SelectedItems.Add(others);
            jobs.SelectedItems.Add(elsewhere);
            Assert.False(jobs.CancelJobsCommand.CanExecute(null));
            jobs.SelectedItems.Add(mine);
            Assert.True(jobs.CancelJobsCommand.CanExecute(null));
            mine.Status = JobStatus.Completed;
            Assert.False(jobs.CancelJobsCommand.CanExecute(null));
            isManager = true;
            Assert.True(jobs.CancelJobsCommand.CanExecute(null));

            jobs.SelectedItems.Clear();
            var failedExport = Ended(Job(server, "S-alice", JobStatus.Started), JobStatus.Failed, new ExportJobResultDto());
            var canceledExport = Ended(Job(server, "S-alice", JobStatus.Started), JobStatus.Canceled, new ExportJobResultDto());
            jobs.SelectedItems.Add(failedExport);
            jobs.SelectedItems.Add(canceledExport);
            Assert.True(jobs.RetryJobsCommand.CanExecute(null));
            Assert.False(jobs.OpenJobCommand.CanExecute(null));
            jobs.SelectedItems.Add(Ended(Job(server, "S-alice", JobStatus.Started), JobStatus.Failed, new IncidentReportJobResultDto()));
            Assert.False(jobs.RetryJobsCommand.CanExecute(null));

            jobs.SelectedItems.Clear();
            jobs.SelectedItems.Add(Ended(Job(server, "S-alice", JobStatus.Started), JobStatus.Completed, new ExportJobResultDto()));
            Assert.False(jobs.RetryJobsCommand.CanExecute(null));
            Assert.True(jobs.OpenJobCommand.CanExecute(null));
            Assert.True(jobs.ClearJobsCommand.CanExecute(null));
            jobs.SelectedItems[0] = Job(server, "S-alice", JobStatus.Started);
            Assert.False(jobs.OpenJobCommand.CanExecute(null));
            Assert.False(jobs.ClearJobsCommand.CanExecute(null));
        }

        [Fact]
        public void JobNotifications_AJobThatHasStartedAndOneThatHasEnded_EachShowTheirTaskbarNotification()
        {
            var server = new ServerId(Guid.NewGuid());
            var shown = new List<string>();
            var settings = Fake<IGeneralUserSettings>.Create((name, args) => name == "get_IsTasksTaskbarNotificationEnabled" ? (object)true : null);
            var dispatcher = Fake<IDispatcherService>.Create((name, args) =>
            {
                ((Action)args[0])();
                return null;
            });
            var notifications = Fake<INotificationService>.Create((name, args) =>
            {
                shown.Add(((Notification)args[0]).Message);
                return null;
            });
            var service = new JobService(null, dispatcher, notifications, settings, null, null, null, null, null);

            service.ShowNotification(Job(server, "S-alice", JobStatus.Started));
            service.ShowNotification(Ended(Job(server, "S-alice", JobStatus.Started), JobStatus.Completed, null));

            Assert.Equal(new[] { Client.Properties.Resources.TaskListControl_TaskStartedDescription, Client.Properties.Resources.TaskListControl_TaskFinishedDescription }, shown);
        }

        [Fact]
        public void ReplaceDeviceResult_APlainSuccess_ShowsTheDeviceReplacedWithItsArrow()
        {
            var result = new ReplaceDeviceControlViewModel(SimpleChildJobResult.Succeeded, DetailedChildJobResult.ReplaceDeviceFinishedSuccessfully, null, null, new string[0]);

            Assert.Equal(Client.Properties.Resources.ReplaceDeviceControlViewModel_DeviceReplaced, result.ImageText);
            Assert.Equal(System.Windows.Visibility.Visible, result.ReplaceArrowImageVisibility);
        }

        [Fact]
        public void ClientTask_RunsOnceEveryServerHandedItsParameter_AndEachServerHearsProgressAndResult()
        {
            var facade = new JobFacade();
            var messenger = new Messenger();
            var scheduler = new ClientJobScheduler(null, facade.Proxy, null, Fake<IServerInformationService>.Create((name, args) => null), messenger);
            scheduler.Start();
            Guid first = Guid.NewGuid(), second = Guid.NewGuid();
            var task = new SampleTask(Guid.NewGuid(), null, first, second);
            scheduler.RegisterClientTask(task);

            messenger.Publish(Start(task.TaskId, first));
            Assert.Equal(0, task.Runs);
            messenger.Publish(Start(task.TaskId, second));
            var completed = facade.WaitFor(2, r => r.IsComplete);
            Assert.True(SpinWait.SpinUntil(() => scheduler.Tasks.Count == 0, Wait));

            Assert.Equal(1, task.Runs);
            Assert.Equal(new[] { first, second }, task.ParametersFrom.Select(id => id.Value).OrderBy(id => id == second));
            Assert.Equal(new[] { first, second }, completed.Select(r => r.ServerId).OrderBy(id => id == second));
            Assert.All(completed, r => Assert.Same(task.Result, r.Result));
            Assert.Equal(2, facade.Signals.Count(r => r.Progress == 0.5));
        }

        [Fact]
        public void ClientTask_ACancelBeforeItStarts_AFailure_AndAnUnknownTaskAreAllAnsweredAsComplete()
        {
            var facade = new JobFacade();
            var messenger = new Messenger();
            var scheduler = new ClientJobScheduler(null, facade.Proxy, null, Fake<IServerInformationService>.Create((name, args) => null), messenger);
            scheduler.Start();
            var first = new ServerId(Guid.NewGuid());
            var second = new ServerId(Guid.NewGuid());
            var task = new SampleTask(Guid.NewGuid(), new InvalidOperationException("disk full"), first, second);
            scheduler.RegisterClientTask(task);

            var cancel = new CancelClientTaskEventArgs { TaskId = task.TaskId };
            SetServer(cancel, first);
            messenger.Publish(cancel);
            var cancelled = facade.Signals.Single();
            Assert.True(cancelled.IsCancelled && cancelled.IsComplete);
            Assert.Equal(new[] { second }, task.ServerIds);

            messenger.Publish(Start(task.TaskId, second));
            var failure = facade.WaitFor(2, r => r.IsComplete).Last();
            Assert.Equal((Guid)second, failure.ServerId);
            Assert.Equal(typeof(InvalidOperationException).AssemblyQualifiedName, failure.ExceptionType);
            Assert.Equal("disk full", failure.ExceptionMessage);
            Assert.False(failure.IsCancelled);

            var unknown = Guid.NewGuid();
            messenger.Publish(Start(unknown, first));
            var notFound = facade.Signals.Last();
            Assert.Equal(unknown, notFound.TaskId);
            Assert.True(notFound.IsComplete);
            Assert.Contains("not found", notFound.ExceptionMessage);
        }

        // ---- status bar ----

        [Fact]
        public void StatusBar_WarnsWhileAServerClockDiffers_AndRefreshesOnStatusChangesOnlyWhileLoaded()
        {
            var information = new List<ServerInformation> { Info(Guid.NewGuid(), "srv-a"), Info(Guid.NewGuid(), "srv-b") };
            var statusEvents = new Events();
            var description = Fake<StatusDescription>.Create((name, args) => "Connected to 2 servers");
            var servers = Fake<IServerInformationService>.Create((name, args) => information);
            var statuses = Fake<IServerStatusService>.Create(statusEvents.Or((name, args) => null));
            var status = new ConnectionStatusViewModel(description, servers, statuses, owner => null);
            var raised = 0;
            ((INotifyPropertyChanged)status).PropertyChanged += (s, e) => raised++;

            Assert.Equal("Connected to 2 servers", status.ConnectionStatusText);
            Assert.False(status.ShowServerTimeDifferenceWarning);
            information[1].IsServerUtcTimeMismatch = true;
            Assert.True(status.ShowServerTimeDifferenceWarning);

            status.OnLoaded();
            statusEvents.Raise("ServerStatusChanged", null);
            statusEvents.Raise("ServerStatusRemoved", null);
            Assert.True(raised >= 2);

            status.OnUnloaded();
            raised = 0;
            statusEvents.Raise("ServerStatusChanged", null);
            statusEvents.Raise("ServerStatusRemoved", null);
            Assert.Equal(0, raised);
        }

        // ---- notification area ----

        [Fact]
        public void NotificationArea_ShowsTheFirstOfTheQueue_HidingShowsTheNext_AndTheUserSettingTurnsItOffAndOn()
        {
            var enabled = true;
            var settingEvents = new Events();
            var settings = Fake<IGeneralUserSettings>.Create(settingEvents.Or((name, args) => name == "get_IsNotificationAreaEnabled" ? (object)enabled : null));
            var firmware = new MessageSource();
            var software = new MessageSource();
            var service = new NotificationAreaService(new INotificationMessageService[] { firmware, software });
            service.Initialize(new HostViewModel());
            var area = new NotificationAreaControlViewModel(settings, service);
            var upgrades = 0;

            // a message queued before the area is loaded is shown once it is, with its action
            firmware.Add("new firmware", MessageTypeAndPriority.NewFirmwareVersionAvailable, new RelayCommand(() => upgrades++));
            Assert.False(area.ShowNotification);
            area.OnLoaded();
            Assert.True(area.ShowNotification);
            Assert.Equal("new firmware", area.Message);
            area.MessageExecuteCommand.Execute(null);
            Assert.Equal(1, upgrades);

            // one of higher priority takes its place; hiding it brings the first back, hiding that one empties the area
            software.Add("new software", MessageTypeAndPriority.NewSoftwareVersionAvailable, new RelayCommand(() => { }));
            Assert.Equal("new software", area.Message);
            area.HideCommand.Execute(null);
            Assert.Equal("new firmware", area.Message);
            Assert.True(area.ShowNotification);

            enabled = false;
            settingEvents.Raise("PropertyChanged", new PropertyChangedEventArgs(nameof(IGeneralUserSettings.IsNotificationAreaEnabled)));
            Assert.False(area.ShowNotification);
            enabled = true;
            settingEvents.Raise("PropertyChanged", new PropertyChangedEventArgs(nameof(IGeneralUserSettings.IsNotificationAreaEnabled)));
            Assert.True(area.ShowNotification);

            area.HideCommand.Execute(null);
            Assert.False(area.ShowNotification);

            // a source taking back the message shown hides it too
            firmware.Add("new firmware", MessageTypeAndPriority.NewFirmwareVersionAvailable, new RelayCommand(() => upgrades++));
            Assert.True(area.ShowNotification);
            firmware.Remove(MessageTypeAndPriority.NewFirmwareVersionAvailable);
            Assert.False(area.ShowNotification);
        }

        // ---- helpers ----

        private static T Counted<T>(T value, ref int calls)
        {
            calls++;
            return value;
        }

        private static ServerData Server(string address)
        {
            return new ServerData { Address = address, ServerId = new ServerId(Guid.NewGuid()) };
        }

        private static LogOnResult Result(string address, LogOnResultCode code)
        {
            return new LogOnResult(new ServerId(Guid.NewGuid()), code, address, null, 0, default(CommunicationType), new int[0], address, null, null, null);
        }

        private static ServerInformation Info(Guid serverId, string name)
        {
            return new ServerInformation(new ServerId(serverId), name, "127.0.0.1", IPAddress.Loopback, 0, 0, default(InventoryId), false, false);
        }

        private static TotalUserPermissionsDto Permissions(Action<TotalUserPermissionsDto> grant)
        {
            var permissions = new TotalUserPermissionsDto();
            grant(permissions);
            return permissions;
        }

        private static AlarmDto Alarm(Guid serverId, int id, int minutes)
        {
            return new AlarmDto(serverId, id, 1) { Timestamp = new DateTime(2026, 1, 1, 12, 0, 0, DateTimeKind.Utc).AddMinutes(minutes), CameraIds = new List<int>() };
        }

        private static AlarmConcurrentObservableCollection Alarms(Messenger messenger, Guid knownServer, List<AlarmDto> notified)
        {
            var servers = Fake<IServerInformationService>.Create((name, args) =>
                name == "GetAllConnectionStates" ? new Dictionary<ServerId, ServerConnectionState>()
                : name == "TryGetServerInformation" && (ServerId)args[0] == new ServerId(knownServer) ? Info(knownServer, "srv-a") : null);
            var notifier = Fake<IAlarmNotifier>.Create((name, args) =>
            {
                notified.Add((AlarmDto)args[0]);
                return null;
            });
            var help = Fake<IAlarmHelpService>.Create((name, args) => name == "HasHelpTopic" ? (object)false : "alarms");
            return new AlarmConcurrentObservableCollection(messenger, servers, notifier, null, null, (alarm, serverName) => new AlarmLogItemViewModel(help, null, alarm, serverName));
        }

        /// <summary>Waits until the collection's queued work (adds, trims, updates) has all run.</summary>
        private static void Settle(AlarmConcurrentObservableCollection alarms)
        {
            var throttler = typeof(AlarmConcurrentObservableCollection).GetField("taskThrottler", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(alarms);
            var running = typeof(TaskThrottler).GetField("running", BindingFlags.NonPublic | BindingFlags.Instance);
            Assert.True(SpinWait.SpinUntil(() => (int)running.GetValue(throttler) == 0, Wait));
        }

        private static ServerJob Job(ServerId server, string ownerSid, JobStatus status)
        {
            return new ServerJob(Guid.NewGuid(), "Export", null, DateTime.UtcNow, new JobOwnerDto("user", "corp", ownerSid), new Guid[0], "srv-a", server) { Status = status };
        }

        private static ServerJob Ended(ServerJob job, JobStatus status, JobResultDto result)
        {
            job.Update(new JobEndedEventArgs { Status = status, Progress = 1d, JobResult = result });
            return job;
        }

        private static StartClientTaskEventArgs Start(Guid taskId, ServerId server)
        {
            var start = new StartClientTaskEventArgs { TaskId = taskId, Parameter = new JobParameterDto() };
            SetServer(start, server);
            return start;
        }

        private static void SetServer(ServerEventArgs e, ServerId server)
        {
            typeof(ServerEventArgs).GetProperty(nameof(ServerEventArgs.ServerId)).SetValue(e, (Guid)server);
        }

        /// <summary>A client task that reports half way, then returns its result or throws its failure.</summary>
        private sealed class SampleTask : ClientTaskBase<JobParameterDto, ClientTaskResultDto>
        {
            private readonly Exception failure;

            public SampleTask(Guid taskId, Exception failure, params ServerId[] serverIds) : base(taskId, serverIds)
            {
                this.failure = failure;
            }

            public int Runs;
            public List<ServerId> ParametersFrom = new List<ServerId>();
            public ClientTaskResultDto Result = new ClientTaskResultDto();

            protected override Task<ClientTaskResultDto> PerformTaskAsync(IDictionary<ServerId, JobParameterDto> results, IDictionary<ServerId, CancellationToken> tokens)
            {
                Interlocked.Increment(ref Runs);
                ParametersFrom.AddRange(results.Keys);
                ReportProgress(50);
                ReportProgress(52);
                return failure == null ? Task.FromResult(Result) : Task.FromException<ClientTaskResultDto>(failure);
            }
        }

        /// <summary>The server's job facade: records what the client signals back.</summary>
        private sealed class JobFacade
        {
            private readonly object sync = new object();
            public readonly List<ClientJobResultDto> Signals = new List<ClientJobResultDto>();

            public JobFacade()
            {
                Proxy = Fake<IJobFacade>.Create((name, args) =>
                {
                    lock (sync) Signals.Add((ClientJobResultDto)args[0]);
                    return Task.CompletedTask;
                });
            }

            public IJobFacade Proxy { get; }

            public List<ClientJobResultDto> WaitFor(int count, Func<ClientJobResultDto, bool> which)
            {
                Assert.True(SpinWait.SpinUntil(() => { lock (sync) return Signals.Count(which) >= count; }, Wait));
                lock (sync) return Signals.Where(which).ToList();
            }
        }

        /// <summary>Publishes on the caller's thread, as the client's messenger does for these subscriptions.</summary>
        private sealed class Messenger : IEventMessenger
        {
            private readonly List<Delegate> handlers = new List<Delegate>();

            public void Publish<TEventMessage>(TEventMessage eventMessage)
            {
                foreach (var handler in handlers.OfType<Action<TEventMessage>>().ToList()) handler(eventMessage);
            }

            public void Subscribe<TEventMessage>(Action<TEventMessage> eventHandler) => handlers.Add(eventHandler);

            public void Subscribe<TEventMessage>(Action<TEventMessage> eventHandler, Predicate<TEventMessage> filter) => handlers.Add(eventHandler);

            public void SubscribeOnUIThread<TEventMessage>(Action<TEventMessage> eventHandler) => handlers.Add(eventHandler);

            public void SubscribeOnUIThread<TEventMessage>(Action<TEventMessage> eventHandler, Predicate<TEventMessage> filter) => handlers.Add(eventHandler);

            public void Unsubscribe<TEventMessage>(Action<TEventMessage> eventHandler) => handlers.Remove(eventHandler);
        }

        /// <summary>A server's user permission cache whose permissions arrive with its flush.</summary>
        private sealed class PermissionCache
        {
            private readonly Events events = new Events();
            private readonly TotalUserPermissionsDto permissions;
            private bool flushed;

            public PermissionCache(TotalUserPermissionsDto permissions, bool flushed)
            {
                this.permissions = permissions;
                this.flushed = flushed;
                Proxy = Fake<IUserPermissionCache>.Create(events.Or((name, args) =>
                    name == "get_HasBeenFlushed" ? this.flushed
                    : name == "get_Permissions" ? (object)(this.flushed ? this.permissions : TotalUserPermissionsDto.NoPermissions) : null));
            }

            public IUserPermissionCache Proxy { get; }

            public void Flush()
            {
                flushed = true;
                events.Raise("FlushPerformed", EventArgs.Empty);
            }
        }

        /// <summary>A notification source whose messages the test adds and takes back.</summary>
        private sealed class MessageSource : INotificationMessageService
        {
            public event EventHandler<MessageAddedEventArgs> MessageAdded;

            public event EventHandler<MessageRemovedEventArgs> MessageRemoved;

            public void Initialize(IViewModelBase o)
            {
            }

            public void Add(string message, MessageTypeAndPriority type, ICommand action) => MessageAdded?.Invoke(this, new MessageAddedEventArgs(message, type, action));

            public void Remove(MessageTypeAndPriority type) => MessageRemoved?.Invoke(this, new MessageRemovedEventArgs(type));
        }

        /// <summary>Events of a fake: add_/remove_ calls keep the handlers, Raise calls them.</summary>
        private sealed class Events
        {
            private readonly Dictionary<string, Delegate> handlers = new Dictionary<string, Delegate>();

            public Func<string, object[], object> Or(Func<string, object[], object> answer)
            {
                return (name, args) =>
                {
                    if (name.StartsWith("add_") || name.StartsWith("remove_"))
                    {
                        var key = name.Substring(name.IndexOf('_') + 1);
                        handlers.TryGetValue(key, out var current);
                        handlers[key] = name.StartsWith("add_") ? Delegate.Combine(current, (Delegate)args[0]) : Delegate.Remove(current, (Delegate)args[0]);
                        return null;
                    }

                    return answer(name, args);
                };
            }

            public void Raise(string name, object e)
            {
                if (handlers.TryGetValue(name, out var handler) && handler != null)
                {
                    handler.DynamicInvoke(null, e);
                }
            }
        }

        /// <summary>An interface answered by a function of the member's name and arguments.</summary>
        private sealed class Fake<T> : RealProxy
        {
            private readonly Func<string, object[], object> answer;
            private object proxy;

            private Fake(Func<string, object[], object> answer) : base(typeof(T))
            {
                this.answer = answer;
            }

            public static T Create(Func<string, object[], object> answer)
            {
                var fake = new Fake<T>(answer);
                fake.proxy = fake.GetTransparentProxy();
                return (T)fake.proxy;
            }

            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                object result;
                switch (call.MethodName)
                {
                    case "Equals": result = ReferenceEquals(call.Args[0], proxy); break;
                    case "GetHashCode": result = RuntimeHelpers.GetHashCode(this); break;
                    case "ToString": result = typeof(T).Name; break;
                    default: result = answer(call.MethodName, call.Args); break;
                }

                var returnType = ((MethodInfo)call.MethodBase).ReturnType;
                if (result == null && returnType == typeof(Task))
                {
                    result = Task.CompletedTask;
                }
                else if (result == null && returnType.IsValueType && returnType != typeof(void))
                {
                    result = Activator.CreateInstance(returnType);
                }

                return new ReturnMessage(result, call.Args, call.ArgCount, call.LogicalCallContext, call);
            }
        }
    }
}
