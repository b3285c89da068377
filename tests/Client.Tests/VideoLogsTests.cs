using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using CA.Core.Hysteresis;
using Client.Application.Settings;
using Client.Common;
using Client.Logs.Data;
using Client.Logs.Private;
using Client.Recording.WorkspaceRecordings.SmartSearch;
using Client.Recording.WorkspaceRecordings.SmartSearch.Private.Metadata;
using Client.Recording.WorkspaceRecordings.SmartSearch.Private.Video;
using Client.Recordings.Data;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Threading;
using Telvonex.UI.UIDispatcher;
using WindowsClientApi.Common;
using WindowsClientApi.Common.AlarmHandling;
using WindowsClientApi.Common.LogHandling;
using WindowsClientApi.Common.LogHandling.Dtos;
using WindowsClientApi.Common.ServerManagement;
using WindowsClientApi.Video.Metadata;
using WindowsClientApi.VideoSourceHandling.Metadata;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// Client logs and recordings: the log search with its pages, the live log list fed by the server's events, the
    /// smart search (metadata query and motion hits), and the range rules export requests rest on. (An export request
    /// itself needs a CameraModel, whose constructor reads a resource string the sources don't hold.)
    /// </summary>
    public class VideoLogsTests
    {
        private static readonly Guid ServerGuid = new Guid("aaaaaaaa-2222-3333-4444-555555555555");
        private static readonly ServerId Server = new ServerId(ServerGuid);

        // ---- log search: count, then one page at a time ----

        [Fact]
        public async Task Search_AsksForTheCountThenTheFirstPage_AndMapsTheRows()
        {
            var facade = new FakeLogFacade(totalCount: 250, pageSize: 100);
            var logs = new SearchLogConcurrentObservableCollection(ServerInfo(), Settings(pageSize: 100), facade.Proxy, Dispatcher());
            var start = new DateTime(2026, 1, 1, 0, 0, 0, DateTimeKind.Utc);

            await logs.SearchAsync(Server, start, start.AddHours(1), "door", true, false, true);

            var page = Assert.Single(facade.PageRequests);
            Assert.Equal("door|True|False|True|0|100", page);
            Assert.Equal(new[] { ServerGuid, ServerGuid }, facade.ServersAsked);
            Assert.Equal(250, logs.NumberOfResults);
            Assert.Equal(3, logs.NumberOfPages);
            Assert.Equal(new[] { 0, 1, 2 }, logs.PageNumbers.ToArray());
            Assert.False(logs.IsLoading);
            var audit = Assert.IsType<AuditLogModel>(logs.First());
            Assert.Equal("Site A", audit.ServerName);
            Assert.Equal("-", audit.UserName);
            Assert.Equal("p0-0", audit.Description);
        }

        [Fact]
        public async Task LoadPage_AsksOnlyForPagesInRange_AndTheNavigatorSkipsFarPages()
        {
            var facade = new FakeLogFacade(totalCount: 2000, pageSize: 100);
            var logs = new SearchLogConcurrentObservableCollection(ServerInfo(), Settings(pageSize: 100), facade.Proxy, Dispatcher());
            await logs.SearchAsync(Server, DateTime.UtcNow.AddDays(-1), DateTime.UtcNow, null, true, true, true);
            Assert.Equal(new[] { 0, 1, 2, 3, 4, 10, 15, 19 }, logs.PageNumbers.ToArray());

            await logs.LoadNextPageAsync();
            await logs.LoadPageAsync(20);
            await logs.LoadPageAsync(-1);
            await logs.LoadPageAsync(1);

            Assert.Equal(new[] { "|True|True|True|0|100", "|True|True|True|1|100" }, facade.PageRequests);
            Assert.Equal("p1-0", logs.First().Description);

            await logs.LoadPageAsync(19);
            Assert.Equal(new[] { 0, 4, 9, 15, 16, 17, 18, 19 }, logs.PageNumbers.ToArray());
        }

        [Fact]
        public async Task Search_EndInTheFutureIsClampedToNow_AndAFailingServerLeavesNoResults()
        {
            var facade = new FakeLogFacade(totalCount: 5, pageSize: 100);
            var logs = new SearchLogConcurrentObservableCollection(ServerInfo(), Settings(pageSize: 100), facade.Proxy, Dispatcher());
            var before = DateTime.UtcNow;

            await logs.SearchAsync(Server, before.AddHours(-1), before.AddDays(3), null, true, true, true);
            Assert.InRange(logs.End, before, DateTime.UtcNow);
            Assert.Equal(5, logs.Count);

            facade.Fail = true;
            await logs.SearchAsync(Server, before.AddHours(-1), before, null, true, true, true);

            Assert.Empty(logs);
            Assert.Equal(0, logs.NumberOfResults);
            Assert.Empty(logs.PageNumbers);
            Assert.False(logs.IsLoading);
        }

        // ---- live log: entries and alarms pushed by the server ----

        [Fact]
        public async Task LiveLog_AddsNewestFirst_AcknowledgesKnownAlarms_AndKeepsTheNewestEntries()
        {
            var messenger = new FakeMessenger();
            var logs = new LiveLogConcurrentObservableCollection(ServerInfo(), Settings(pageSize: 100, maxLive: 2), messenger.Proxy);
            logs.Start();

            messenger.Raise(new AlarmsChangedEventArgs(new List<AlarmDto> { Alarm(7, acknowledged: false) }, new List<AlarmDto>()));
            await WaitFor(() => logs.Count == 1);
            messenger.Raise(new LogEntryDtoEventArgs(Audit(1, "first")));
            await WaitFor(() => logs.Count == 2);

            messenger.Raise(new AlarmsChangedEventArgs(new List<AlarmDto>(), new List<AlarmDto> { Alarm(7, acknowledged: true), Alarm(8, acknowledged: true) }));
            var alarm = Assert.IsType<AlarmLogModel>(logs.Last());
            Assert.True(alarm.Acknowledged);
            Assert.Equal("Site A", alarm.ServerName);
            Assert.Equal(new[] { 3, 4 }, alarm.CameraIds.Select(c => c.DatabaseId).ToArray());
            Assert.Equal(2, logs.Count);

            messenger.Raise(new LogEntryDtoEventArgs(Audit(2, "second")));
            // One snapshot: Count and the first entry read apart could straddle the insert that the trim follows.
            await WaitFor(() => logs.ToList() is var snapshot && snapshot.Count == 2 && snapshot[0].Description == "second");

            Assert.Equal(new[] { "second", "first" }, logs.Select(l => l.Description).ToArray());
        }

        // ---- export: the range and encoding rules of an export request ----

        [Fact]
        public void ExportRules_CroppedEventMatch_RangeOverlap_AndOpenH264Limits()
        {
            // Long requests (over 150 s) allow 10 % to be cropped, short ones 15 s.
            Assert.True(ExportRequestHelper.IsMatchingCroppedEventDuration(TimeSpan.FromSeconds(300), TimeSpan.FromSeconds(270)));
            Assert.False(ExportRequestHelper.IsMatchingCroppedEventDuration(TimeSpan.FromSeconds(300), TimeSpan.FromSeconds(269)));
            Assert.True(ExportRequestHelper.IsMatchingCroppedEventDuration(TimeSpan.FromSeconds(60), TimeSpan.FromSeconds(45)));
            Assert.False(ExportRequestHelper.IsMatchingCroppedEventDuration(TimeSpan.FromSeconds(60), TimeSpan.FromSeconds(44)));

            var left = new DateTime(2026, 1, 1, 12, 0, 0, DateTimeKind.Utc);
            Assert.False(ExportRequestHelper.IsOverlappingRange(left.AddMinutes(-5), left, left, left.AddMinutes(5)));
            Assert.True(ExportRequestHelper.IsOverlappingRange(left.AddMinutes(-5), left.AddSeconds(1), left, left.AddMinutes(5)));
            Assert.False(ExportRequestHelper.IsOverlappingRange(left.AddMinutes(5), left.AddMinutes(6), left, left.AddMinutes(5)));
            Assert.True(ExportRequestHelper.IsOverlappingRange(left.AddDays(1), left.AddDays(2), left, null));

            Assert.True(ExportRequestHelper.CanBeEncodedWithOpenH264(3840, 2160, 30));
            Assert.True(ExportRequestHelper.CanBeEncodedWithOpenH264(3840, 2160, 64));
            Assert.False(ExportRequestHelper.CanBeEncodedWithOpenH264(3840, 2160, 65));
            Assert.False(ExportRequestHelper.CanBeEncodedWithOpenH264(7680, 4320, 1));
            Assert.Equal(TimeSpan.Zero, ExportRequestHelper.DurationOf(left, left.AddSeconds(-1)));
        }

        // ---- smart search: the metadata query and the motion hits ----

        [Fact]
        public async Task MetadataSearch_SendsTheAreaAndInterval_AndMapsHitsAndProgress()
        {
            SmartSearchCriteriaDto sent = null;
            var facade = Fake<IMetadataSmartSearchFacade>.Create((name, args) =>
            {
                Assert.Equal(ServerGuid, ((ServerIdDto)args[0]).ServerId);
                sent = (SmartSearchCriteriaDto)args[1];
                var hit = new MetadataSmartSearchPartialResultDto(5, 0.5, new MetadataSmartSearchResultDto(T(10), T(12)));
                hit.ChangeServerId(ServerGuid);
                ((IRemoteResults<MetadataSmartSearchPartialResultDto>)args[2]).Post(hit);
                ((IRemoteResults<MetadataSmartSearchProgressResultDto>)args[3]).Post(new MetadataSmartSearchProgressResultDto(5, 0.257));
                return Task.CompletedTask;
            });
            var configuration = new SmartSearchConfiguration(new[] { new Point(-1, 1), new Point(0.5, -0.25) }, 0.4) { CameraId = 5, ServerId = Server };
            var hits = new List<SmartSearchResult>();
            var progress = new List<int>();

            // started off the test's synchronization context, so the hits are handed on at once (on the UI thread's context
            // they are posted to it: SmartSearchTests)
            await Task.Run(() => new MetadataSearchService(facade).SearchAsync(configuration, new SearchInterval(T(0), T(60), T(30)),
                new Results<SmartSearchResult>(hits.Add), new Results<int>(progress.Add), CancellationToken.None));

            Assert.Equal(5, sent.CameraDetectionArea.CameraId);
            Assert.Equal(new[] { "-1;1", "0.5;-0.25" }, sent.CameraDetectionArea.DetectionArea.Select(p => FormattableString.Invariant($"{p.X};{p.Y}")).ToArray());
            Assert.Equal(new[] { T(0), T(60), T(30) }, new[] { sent.SearchInterval.StartTime, sent.SearchInterval.EndTime, sent.SearchInterval.CurrentTime });
            var result = Assert.Single(hits);
            Assert.Equal(new CameraId(5, Server), result.CameraId);
            Assert.Equal(T(10), result.StartTime);
            Assert.Equal(T(12), result.EndTime);
            Assert.Equal(new[] { 25 }, progress);
        }

        [Fact]
        public async Task MetadataSearch_CommunicationAndParseFailuresBecomeSearchErrors_CancellationPassesThrough()
        {
            Exception toThrow = null;
            var facade = Fake<IMetadataSmartSearchFacade>.Create((name, args) => Task.FromException(toThrow));
            var service = new MetadataSearchService(facade);
            var configuration = new SmartSearchConfiguration { CameraId = 5, ServerId = Server };
            Task Search() => service.SearchAsync(configuration, new SearchInterval(T(0), T(60), T(0)), null, null, CancellationToken.None);

            toThrow = CommunicationException();
            await Assert.ThrowsAsync<MetadataSearchException>(Search);
            toThrow = new MetadataXmlParseDtoException();
            await Assert.ThrowsAsync<MetadataSearchException>(Search);
            toThrow = new OperationCanceledException();
            await Assert.ThrowsAsync<OperationCanceledException>(Search);
        }

        [Fact]
        public void MotionSearch_ChunksFinishingOutOfOrder_AreJoinedInTimeOrderIntoHits()
        {
            var hits = new List<SmartSearchResult>();
            var aggregator = new IntervalAggregator(new IntervalBuilder(), new CameraId(5, Server), new Results<SmartSearchResult>(hits.Add));

            aggregator.AddTriggerTimes(1, new[] { T(20), T(21) }, CancellationToken.None);
            Assert.Empty(hits);

            aggregator.AddTriggerTimes(0, new[] { T(0), T(1), T(2) }, CancellationToken.None);
            var first = Assert.Single(hits);
            Assert.Equal(new[] { T(0), T(2) }, new[] { first.StartTime, first.EndTime });

            aggregator.CloseInterval();
            Assert.Equal(new[] { T(20), T(21) }, new[] { hits[1].StartTime, hits[1].EndTime });
            Assert.Equal(new CameraId(5, Server), hits[1].CameraId);
        }

        // ---- helpers and fakes ----

        private static DateTime T(int seconds) => new DateTime(2026, 3, 4, 5, 0, 0, DateTimeKind.Utc).AddSeconds(seconds);

        private static AuditLogDto Audit(int id, string description) =>
            new AuditLogDto(ServerGuid, id, 1) { Description = description, UserName = " ", ComponentName = "web" };

        private static AlarmDto Alarm(int id, bool acknowledged) =>
            new AlarmDto(ServerGuid, id, 1) { Title = "Motion", Acknowledged = acknowledged, CameraIds = new List<int> { 3, 4 } };

        // WCF's CommunicationException, which the client code catches (this test project doesn't reference WCF).
        private static Exception CommunicationException() => (Exception)Activator.CreateInstance(Type.GetType(
            "System.ServiceModel.CommunicationException, System.ServiceModel, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089", true));

        private static async Task WaitFor(Func<bool> condition)
        {
            for (var i = 0; i < 500 && !condition(); i++)
            {
                await Task.Delay(20);
            }

            Assert.True(condition());
        }

        private static IServerInformationService ServerInfo() =>
            Fake<IServerInformationService>.Create((name, args) =>
                name == "TryGetServerInformation" && (ServerId)args[0] == Server
                    ? new ServerInformation(Server, "Site A", "127.0.0.1", null, 0, 0, default(InventoryId), false, false)
                    : null);

        private static IGeneralUserSettings Settings(int pageSize, int maxLive = 1000) =>
            Fake<IGeneralUserSettings>.Create((name, args) =>
                name == "get_LogPageSize" ? pageSize : name == "get_MaxLiveLogEntries" ? (object)maxLive : null);

        // Nothing is run on the UI thread (it only asks WPF's CommandManager to requery).
        private static IDispatcherService Dispatcher() =>
            Fake<IDispatcherService>.Create((name, args) => name == "BeginDispatchOnUIThread" ? Task.CompletedTask : null);

        private sealed class Results<T> : IPartialResult<T>, Telvonex.Core.Threading.IProgress<T>
        {
            private readonly Action<T> add;

            public Results(Action<T> add)
            {
                this.add = add;
            }

            public void Report(T value) => add(value);
        }

        private sealed class FakeLogFacade
        {
            private readonly long totalCount;
            private readonly int pageSize;

            public FakeLogFacade(long totalCount, int pageSize)
            {
                this.totalCount = totalCount;
                this.pageSize = pageSize;
                Proxy = Fake<ILogFacade>.Create(Answer);
            }

            public ILogFacade Proxy { get; }

            public bool Fail { get; set; }

            public List<string> PageRequests { get; } = new List<string>();

            public List<Guid> ServersAsked { get; } = new List<Guid>();

            private object Answer(string name, object[] args)
            {
                ServersAsked.AddRange(((IList<ServerIdDto>)args[0]).Select(s => s.ServerId));
                if (Fail)
                {
                    return Task.FromException<IList<long>>(new InvalidOperationException("down"));
                }

                if (name == "GetCountOfLogsFromServerAsync")
                {
                    return Task.FromResult<IList<long>>(new List<long> { totalCount });
                }

                var page = (int)args[7];
                Assert.Equal(pageSize, (int)args[8]);
                PageRequests.Add($"{args[3]}|{args[4]}|{args[5]}|{args[6]}|{page}|{args[8]}");
                var count = (int)Math.Min(pageSize, totalCount - (long)page * pageSize);
                IList<LogDto> rows = Enumerable.Range(0, count).Select(i => (LogDto)Audit(i, $"p{page}-{i}")).ToList();
                return Task.FromResult(rows);
            }
        }

        private sealed class FakeMessenger
        {
            private readonly Dictionary<Type, Delegate> handlers = new Dictionary<Type, Delegate>();

            public FakeMessenger()
            {
                Proxy = Fake<IEventMessenger>.Create((name, args) =>
                {
                    if (name == "Subscribe")
                    {
                        handlers[args[0].GetType().GetGenericArguments()[0]] = (Delegate)args[0];
                    }

                    return null;
                });
            }

            public IEventMessenger Proxy { get; }

            public void Raise<T>(T message) => ((Action<T>)handlers[typeof(T)])(message);
        }

        private sealed class Fake<T> : RealProxy
        {
            private readonly Func<string, object[], object> answer;

            private Fake(Func<string, object[], object> answer) : base(typeof(T))
            {
                this.answer = answer;
            }

            public static T Create(Func<string, object[], object> answer) => (T)new Fake<T>(answer).GetTransparentProxy();

            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                return new ReturnMessage(answer(call.MethodName, call.Args), null, 0, call.LogicalCallContext, call);
            }
        }
    }
}
