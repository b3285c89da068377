using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Threading;
using System.Threading.Tasks;
using Client.Application.Alarms.Private;
using Client.Application.Alarms.Private.UI;
using Client.Application.LogOn;
using Client.Configuration.Application.ServerLists.Private;
using Client.Configuration.Application.ServerLists.Private.FileParsing;
using Client.Configuration.Application.Settings.Servers;
using Client.Configuration.Cameras.Record.Data;
using Client.Configuration.Cameras.Record.Process.Storage;
using Client.Configuration.Discovery;
using Client.Configuration.Storage.Management;
using Client.Configuration.Storage.Management.Data;
using Client.Properties;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Controls.Progress;
using WindowsClientApi.Common;
using WindowsClientApi.Common.AlarmHandling;
using WindowsClientApi.Services.StorageManagement;
using WindowsClientApi.Services.StorageManagement.StorageIdentification;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// The services the client's start needs: the log-on page's saved server lists, the recording storage a new camera
    /// records to and the alarm toolbar's view of the alarm list. The client has no .resx, so while
    /// these tests run its Resources answer each key with its name; they run apart from the parallel tests for that reason.
    /// </summary>
    [Collection(StartServicesCollection.Name)]
    public class StartServicesTests : IDisposable
    {
        private static readonly FieldInfo ResourceManagerField =
            typeof(Resources).GetField("resourceMan", BindingFlags.NonPublic | BindingFlags.Static);

        private static readonly Guid Server = new Guid("cccccccc-0000-0000-0000-000000000003");

        private readonly object previousResources;

        public StartServicesTests()
        {
            previousResources = ResourceManagerField.GetValue(null);
            ResourceManagerField.SetValue(null, new KeyNameResources());
        }

        public void Dispose()
        {
            ResourceManagerField.SetValue(null, previousResources);
        }

        // ---- log-on page: saved server lists ----

        [Fact]
        public void ServerLists_DuplicatesWithinAListAreDropped_AndTheRecentConnectionsAreStoredAsTheFirstList()
        {
            var inventory = Guid.NewGuid();
            var stored = new SerializableServerLists
            {
                Lists =
                {
                    StoredList("Recent", Stored("a", 29204), Stored("b", null), Stored("a", 29204), Stored("a", 80)),
                    StoredList("Office", StoredV2("c", inventory), StoredV2("d", inventory), Stored("c", null), Stored("b", null)),
                },
            };
            var exported = new ExportedServerLists { Lists = { new ExportedServerList { Name = "File", Servers = new List<ExportedServerData>
            {
                new ExportedServerData { Address = "a", Port = 29204, IsUsingDefaultPort = true },
                new ExportedServerData { Address = "a", Port = 1234, IsUsingDefaultPort = true },
                new ExportedServerData { Address = "a", Port = 29204 },
            } } } };

            new ServerListFilter().RemoveDuplicates(stored);
            new ServerListFilter().RemoveDuplicates(exported);

            Assert.Equal(new[] { "a:29204", "b:", "a:80" }, stored.Lists[0].Servers.Select(server => server.Address + ":" + server.Port));
            Assert.Equal(new[] { "c", "c", "b" }, stored.Lists[1].Servers.Select(server => server.Address));
            Assert.True(stored.Lists[1].Servers[0].IsRemoteAccessV2Server);
            Assert.Equal(new[] { true, false }, exported.Lists[0].Servers.Select(server => server.IsUsingDefaultPort));

            var service = new ServerListService(new ServerListFilter(), Fake<ILastUsedServersService>.Create());
            service.ReplaceServerLists(new ServerList(new[] { Entry("r", null, null) }), new List<ServerList> { new ServerList(new[] { Entry("o", 1, null) }) { Name = "Office" } });
            var written = service.GetSerializableServerLists().Lists;
            Assert.Equal(new[] { "r", "o" }, written.Select(list => list.Servers.Single().Address));
            Assert.Equal("Office", written[1].Name);
        }

        [Fact]
        public void ServerLists_ALogOnPutsTheServerFirstInRecentConnections_AndUpdatesItsEntriesInTheSavedLists()
        {
            var service = new ServerListService(new ServerListFilter(), Fake<ILastUsedServersService>.Create());
            var office = new ServerList(new[] { Entry("x", 1, "old"), Entry("b", null, "old") }) { Name = "Office" };
            service.ReplaceServerLists(new ServerList(new[] { Entry("a", null, "old"), Entry("b", null, "old") }), new List<ServerList> { office });

            service.UpdateServerListsAfterLogOn(Entry("b", null, "new"));

            Assert.Equal(new[] { "b:", "a:" }, service.RecentConnectionsList.Select(Key));
            Assert.Equal("new", service.RecentConnectionsList[0].UserName);
            Assert.Equal(new[] { "old", "new" }, office.Select(server => server.UserName));
        }

        // ---- recording storage for new cameras ----

        [Fact]
        public async Task RecordingStorage_TheDefaultsStorageIsPreferred_AutomaticOrAnUnreachableOneTakesTheRecordingStorageWithMostFreeSpace()
        {
            var local = new LocalDiskIdentityDto(Server, "C:", @"C:\");
            var nas = new NasIdentityDto(Server, "Share", @"\\nas\rec");
            var bigButNoRecordingStorage = new LocalDiskIdentityDto(Server, "E:", @"E:\");
            var chosen = "C:";
            var service = StorageService(new StorageIdentityDto[] { local, nas, bigButNoRecordingStorage },
                new[] { Storage(@"c:", 10), Storage(@"\\nas\rec\", 50), Storage(@"F:\", 900) }, () => chosen);

            var preferred = await service.GetPreferredRecordingStorageAsync(new ServerId(Server), new[] { 1, 2, 2 }, CancellationToken.None);
            Assert.Equal(new[] { 1, 2 }, preferred.Keys.OrderBy(id => id));
            Assert.All(preferred.Values, storage => Assert.Same(local, storage));

            chosen = "Automatic";
            Assert.Same(nas, (await service.GetPreferredRecordingStorageAsync(new ServerId(Server), new[] { 1 }, CancellationToken.None))[1]);

            chosen = "Removed disk";
            Assert.Same(nas, (await service.GetPreferredRecordingStorageAsync(new ServerId(Server), new[] { 1 }, CancellationToken.None))[1]);
        }

        [Fact]
        public async Task RecordingStorage_WithNoRecordingStorageTheFirstLocalDiskIsDefault_AndWithNoneReachableNoCameraGetsOne()
        {
            var nas = new NasIdentityDto(Server, "Share", @"\\nas\rec");
            var local = new LocalDiskIdentityDto(Server, "D:", @"D:\");
            var device = Guid.NewGuid();

            var service = StorageService(new StorageIdentityDto[] { nas, local }, new StorageModel[0], () => "Automatic");
            Assert.Same(local, (await service.GetDefaultRecordingStorageAsync(new ServerId(Server), new[] { device }, CancellationToken.None))[device]);

            var nothing = StorageService(new StorageIdentityDto[0], new StorageModel[0], () => "Automatic");
            Assert.Empty(await nothing.GetDefaultRecordingStorageAsync(new ServerId(Server), new[] { device }, CancellationToken.None));
        }

        [Fact]
        public async Task RecordingStorage_OnlyLocalDisksAndSharesAreOffered_AndTheServersStoragesAreReadAgainOnlyOnRefresh()
        {
            var reachable = new StorageIdentityDto[]
            {
                new LocalDiskIdentityDto(Server, "C:", @"C:\"), new TelvonexRecorderIdentityDto(Server, "Recorder", new IdDto(Server, 7)), new NasIdentityDto(Server, "Share", @"\\nas\rec"),
            };
            var reads = 0;
            var facade = Fake<IStorageFacade>.Create((name, args) => name == "GetAllAccessibleStoragesAsync" ? Task.FromResult((IReadOnlyList<StorageIdentityDto>)reachable) : null);
            var information = Fake<IStorageInformationService>.Create((name, args) =>
            {
                reads++;
                return Task.FromResult((IReadOnlyList<StorageModel>)new[] { Storage(@"C:\", (ulong)reads) });
            });
            var service = new RecordingStorageService(facade, information, Fake<IDefaultCameraConfigurationUserSettings>.Create());

            var offered = await service.GetAllAccessibleStoragesAsync(new ServerId(Server), CancellationToken.None);
            Assert.Equal(new[] { "LocalDiskIdentificationModel C:", "NasIdentificationModel Share" }, offered.Select(model => model.GetType().Name + " " + model.DisplayName));
            Assert.Equal(@"\\nas\rec", ((NasIdentificationModel)offered[1]).RootPath);

            var first = await service.GetRecordingStoragesAsync(new ServerId(Server), CancellationToken.None, false);
            Assert.Same(first, await service.GetRecordingStoragesAsync(new ServerId(Server), CancellationToken.None, false));
            Assert.Equal(2UL, (await service.GetRecordingStoragesAsync(new ServerId(Server), CancellationToken.None, true)).Single().Free);
        }

        // ---- add device: each discovered row's factory makes the row's tooltip ----

        [Fact]
        public void AddDeviceRow_ToolTipFactory_MakesTheAcsToolTipOfThatRow()
        {
            var builder = new Telvonex.DependencyInjection.ContainerBuilder();
            builder.Register<Client.Common.UI.Controls.CustomToolTip.Private.AcsPreInstalledCameraToolTipViewModel>();
            var row = Fake<Client.Discovery.Private.IDiscoveredDeviceViewModel>.Create();

            var toolTip = builder.Build().Resolve<Func<Client.Discovery.Private.IDiscoveredDeviceViewModel, Client.Common.UI.Controls.CustomToolTip.IPreInstalledCameraToolTipViewModel>>()(row);

            Assert.Same(row, ((Client.Common.UI.Controls.CustomToolTip.Private.AcsPreInstalledCameraToolTipViewModel)toolTip).DiscoveredDevice);
        }

        // ---- alarm toolbar: the alarm list and its selection ----

        [Fact]
        public void AlarmToolbar_ChecksLookAtTheWholeList_RemoveAndAcknowledgeTakeOnlyTheSelection()
        {
            var help = Fake<Client.Application.Alarms.IAlarmHelpService>.Create((name, args) => name == "HasHelpTopic" ? (object)false : "alarms");
            var acknowledged = new AlarmLogItemViewModel(help, null, new AlarmDto(Server, 1, 1) { Acknowledged = true, CameraIds = new List<int>() }, "srv");
            var open = new AlarmLogItemViewModel(help, null, new AlarmDto(Server, 2, 1) { CameraIds = new List<int>() }, "srv");
            var openUnselected = new AlarmLogItemViewModel(help, null, new AlarmDto(Server, 3, 1) { CameraIds = new List<int>() }, "srv");
            var listed = new List<AlarmLogItemViewModel> { acknowledged, open, openUnselected };
            var removed = new List<AlarmLogItemViewModel>();
            var alarms = Fake<IAlarmConcurrentObservableCollection>.Create((name, args) =>
            {
                if (name == "RemoveAlarms")
                    removed.AddRange((IEnumerable<AlarmLogItemViewModel>)args[0]);
                return name == "GetEnumerator" ? ((IEnumerable<AlarmLogItemViewModel>)listed).GetEnumerator() : null;
            });
            var selection = new ObservableCollection<object> { acknowledged };
            var control = Fake<Client.Application.Alarms.IAlarmLogControlViewModel>.Create((name, args) =>
                name == "get_Alarms" ? alarms : name == "get_SelectedItems" ? (object)selection : null);
            var sent = new List<AlarmDto>();
            var facade = Fake<IAlarmFacade>.Create((name, args) =>
            {
                sent.AddRange((IList<AlarmDto>)args[0]);
                return Task.FromResult(0);
            });
            var progress = Fake<IProgressService>.Create((name, args) =>
                args.OfType<Func<IProgressViewModel, CancellationToken, Task>>().Single()(Fake<IProgressViewModel>.Create(), CancellationToken.None));
            var service = new AlarmLogItemsService(new AlarmLogService(null, facade, progress, null), control, null);
            var acknowledgements = 0;
            service.AlarmAcknowledged += (_, _) => acknowledgements++;

            Assert.True(service.HasUnacknowledgedAlarms());

            service.RemoveSelectedAlarms();
            Assert.Equal(new[] { acknowledged }, removed);

            selection.Add(open);
            service.AcknowledgeSelectedAlarms(null);
            Assert.Equal(new[] { 2 }, sent.Select(alarm => alarm.Id.Value));
            Assert.Equal(1, acknowledgements);
        }

        // ---- helpers ----

        private static SerializableServerList StoredList(string name, params SerializableServerData[] servers)
        {
            return new SerializableServerList { Name = name, Servers = servers.ToList() };
        }

        private static SerializableServerData Stored(string address, int? port)
        {
            return new SerializableServerData { Address = address, Port = port, ServerId = Guid.NewGuid() };
        }

        private static SerializableServerData StoredV2(string address, Guid inventory)
        {
            return new SerializableServerData { Address = address, InventoryId = inventory, IsRemoteAccessV2Server = true };
        }

        private static ServerData Entry(string address, int? port, string userName)
        {
            return new ServerData { Address = address, Port = port, UserName = userName };
        }

        private static string Key(ServerData server) => server.Address + ":" + server.Port;

        private static StorageModel Storage(string root, ulong free)
        {
            return new StorageModel(1, 1, new ServerId(Server)) { RootDirectory = root, Free = free };
        }

        private static RecordingStorageService StorageService(IReadOnlyList<StorageIdentityDto> reachable, IReadOnlyList<StorageModel> storages, Func<string> chosen)
        {
            var facade = Fake<IStorageFacade>.Create((name, args) => name == "GetAllAccessibleStoragesAsync" ? Task.FromResult(reachable) : null);
            var information = Fake<IStorageInformationService>.Create((name, args) => name == "GetStoragesAsync" ? Task.FromResult(storages) : null);
            var settings = Fake<IDefaultCameraConfigurationUserSettings>.Create((name, args) => name == "get_Storage" ? chosen() : null);
            return new RecordingStorageService(facade, information, settings);
        }
    }

    /// <summary>
    /// The start service and hot-key tests swap the client's resource manager for the time they run (the hot-key tests
    /// also switch the tab start on), so they run apart from the tests that run in parallel.
    /// </summary>
    [CollectionDefinition(Name, DisableParallelization = true)]
    public class StartServicesCollection
    {
        public const string Name = "StartServices";
    }
}
