using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;
using Client.Configuration.Cameras.ScheduledExport.Data;
using Client.Recording.WorkspaceRecordings.SmartSearch;
using Client.Recording.WorkspaceRecordings.SmartSearch.Private;
using Client.Recording.WorkspaceRecordings.SmartSearch.Private.Metadata;
using Client.Recording.WorkspaceRecordings.SmartSearch.Private.Video;
using Telvonex.ClientCommunication.Servers;
using WindowsClientApi.Common;
using WindowsClientApi.Video.Metadata;
using Xunit;

// One test at a time: run beside the other tests, Mono's assembly loading crashed the test host now and then (seen here).
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Client.Tests
{
    /// <summary>
    /// The default start's smart search (Recordings), started on the UI thread: the image search hands every chunk's
    /// trigger times to the aggregator there, which reports the clips to the bound result list, and the metadata search
    /// hands the server's results to it there.
    /// </summary>
    public class SmartSearchTests
    {
        /// <summary>One UI thread for the tests (Mono's WindowsBase runs one dispatcher per process).</summary>
        private static readonly Dispatcher UI = StartUIThread();

        [Fact]
        public async Task ImageSearch_ChunksThatWaitedForTheirTurn_AreHandedOnOnTheUIThread()
        {
            var onUIThread = new List<bool>();
            var aggregator = Fake<IIntervalAggregator>.Create((name, args) =>
            {
                if (name == "AddTriggerTimes")
                {
                    onUIThread.Add(UI.CheckAccess());
                }

                return null;
            });
            var session = Fake<IImageMotionSearchSession>.Create((name, args) =>
                name == "SearchAsync" ? Task.Run(() => (IList<DateTime>)new List<DateTime>()) : null);
            var jobs = new[] { Job(0), Job(1), Job(2) };
            var service = new ImageMotionSearchService(
                Fake<IImageMotionSearchSplitter>.Create((name, args) => jobs), a => session, (camera, results) => aggregator, 1);
            var parameters = new MotionSearchParameters(Configuration(), new RecordingViewModel[0], Interval());

            await OnUIThread(() => service.SearchAsync(parameters, null, null, CancellationToken.None));

            Assert.Equal(new[] { true, true, true }, onUIThread);
        }

        [Fact]
        public async Task MetadataSearch_ResultsPostedFromThePollThread_AreHandedOnOnTheUIThread()
        {
            var onUIThread = new List<bool>();
            var facade = Fake<IMetadataSmartSearchFacade>.Create((name, args) => Task.Run(() =>
                ((IRemoteResults<MetadataSmartSearchPartialResultDto>)args[2]).Post(
                    new MetadataSmartSearchPartialResultDto(1, 0.5, new MetadataSmartSearchResultDto(DateTime.Today, DateTime.Today.AddMinutes(1))))));
            var service = new MetadataSearchService(facade);
            var partialResult = new Telvonex.Core.Threading.Progress<SmartSearchResult>(result => onUIThread.Add(UI.CheckAccess()));

            await OnUIThread(() => service.SearchAsync(Configuration(), Interval(), partialResult, null, CancellationToken.None));
            // The facade's task may end before the search awaits it, so the search ends before the result it posted is
            // handed on: wait for the UI thread's queue.
            await OnUIThread(() => Task.CompletedTask);

            Assert.Equal(new[] { true }, onUIThread);
        }

        private static SmartSearchConfiguration Configuration()
        {
            return new SmartSearchConfiguration { CameraId = 1, ServerId = new ServerId(Guid.NewGuid()) };
        }

        private static SearchInterval Interval()
        {
            return new SearchInterval(DateTime.Today, DateTime.Today.AddHours(1), DateTime.Today);
        }

        /// <summary>
        /// Starts the work on the UI thread, as the search command, the log-on page and the dispatcher do, and waits for
        /// its end.
        /// </summary>
        internal static async Task OnUIThread(Func<Task> work)
        {
            var done = new TaskCompletionSource<bool>();
            UI.BeginInvoke(DispatcherPriority.Normal, new Action(async () =>
            {
                try
                {
                    await work();
                    done.SetResult(true);
                }
                catch (Exception e)
                {
                    done.SetException(e);
                }
            }));

            Assert.Same(done.Task, await Task.WhenAny(done.Task, Task.Delay(10000)));
            await done.Task;
        }

        private static ImageMotionSearchJob Job(long index)
        {
            return new ImageMotionSearchJob(index, DateTime.Today, new RecordingViewModel[0], null);
        }

        /// <summary>A UI thread: a running dispatcher with a synchronization context that posts to it, as WPF's.</summary>
        private static Dispatcher StartUIThread()
        {
            var started = new TaskCompletionSource<Dispatcher>();
            var thread = new Thread(() =>
            {
                SynchronizationContext.SetSynchronizationContext(new PostingContext(Dispatcher.CurrentDispatcher));
                started.SetResult(Dispatcher.CurrentDispatcher);
                Dispatcher.Run();
            });
            thread.IsBackground = true;
            thread.Start();
            return started.Task.Result;
        }

        /// <summary>WPF's DispatcherSynchronizationContext posts so; Mono's WindowsBase has none that runs.</summary>
        private sealed class PostingContext : SynchronizationContext
        {
            private readonly Dispatcher dispatcher;

            public PostingContext(Dispatcher dispatcher)
            {
                this.dispatcher = dispatcher;
            }

            public override void Post(SendOrPostCallback d, object state)
            {
                dispatcher.BeginInvoke(DispatcherPriority.Normal, d, state);
            }
        }
    }
}
