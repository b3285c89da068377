using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Telvonex.UI.UIDispatcher;
using Xunit;

// One test at a time: run beside the other tests, Mono's assembly loading crashed the test host now and then (seen here).
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Telvonex.UI.Tests
{
    public class ConcurrentObservableCollectionTests
    {
        /// <summary>
        /// The UI thread: a dispatcher thread whose dispatcher DispatcherService.Initialize takes, as the starts do,
        /// before the first test of this class runs.
        /// </summary>
        private static readonly Dispatcher UI;

        static ConcurrentObservableCollectionTests()
        {
            UI = StartUIThread();
        }

        [Fact]
        public async Task Change_OnAnotherThread_IsReportedOnTheUIThread_BeforeTheCallReturns()
        {
            var collection = new ConcurrentObservableCollection<int>();
            var reports = new List<string>();
            collection.CollectionChanged += (s, e) => reports.Add($"{e.Action} at {e.NewStartingIndex} of {collection.Count}, UI thread: {UI.CheckAccess()}");

            await Task.Run(() =>
            {
                collection.Add(1);
                collection.Add(2);
                Assert.Equal(2, reports.Count);
            });

            Assert.Equal(new[] { "Add at 0 of 1, UI thread: True", "Add at 1 of 2, UI thread: True" }, reports);
        }

        /// <summary>
        /// A caller's SyncLock.Write block on a worker (as the components page's refresh) while the UI thread changes
        /// the list: the UI thread's change waits for the block, and the block's own change is still made and reported.
        /// </summary>
        [Fact]
        public async Task WriteBlockOnAWorker_HoldsOffTheUIThreadsChange_AndItsOwnChangeGoesThrough()
        {
            var collection = new ConcurrentObservableCollection<int>();
            var counts = new List<int>();
            collection.CollectionChanged += (s, e) => counts.Add(collection.Count);
            var uiAdded = new ManualResetEventSlim();
            var heldOff = false;

            var worker = Task.Run(() =>
            {
                collection.SyncLock.AcquireWriterLock(Timeout.Infinite);
                try
                {
                    UI.BeginInvoke(DispatcherPriority.Normal, new System.Action(() =>
                    {
                        collection.Add(1);
                        uiAdded.Set();
                    }));
                    heldOff = !uiAdded.Wait(200) && collection.Count == 0;
                    collection.Add(2);
                }
                finally
                {
                    collection.SyncLock.ReleaseWriterLock();
                }
            });

            Assert.Same(worker, await Task.WhenAny(worker, Task.Delay(5000)));
            Assert.True(heldOff);
            Assert.True(uiAdded.Wait(5000));
            Assert.Equal(new[] { 1, 2 }, counts);
            Assert.Equal(new[] { 1, 2 }, collection.ToArray());
        }

        /// <summary>
        /// A caller's own lock around its changes on the UI thread and on a worker (ACM add devices: cached devices
        /// added on the UI thread, subscription results on the poll thread): both finish, and each report agrees
        /// with the list the UI thread reads.
        /// </summary>
        [Fact]
        public async Task ChangesUnderACallersLock_OnTheUIThreadAndAWorker_BothFinish()
        {
            var collection = new ConcurrentObservableCollection<int>();
            var callersLock = new object();
            int shown = 0, disagreements = 0;
            collection.CollectionChanged += (s, e) =>
            {
                shown = e.Action == NotifyCollectionChangedAction.Add ? shown + 1 : collection.Count;
                disagreements += shown == collection.Count && UI.CheckAccess() ? 0 : 1;
            };
            var workerHolds = new ManualResetEventSlim();
            System.Action<int> add = sign => Enumerable.Range(1, 50).ToList().ForEach(i =>
            {
                lock (callersLock)
                {
                    workerHolds.Set();
                    collection.Add(sign * i);
                }
            });

            var both = Task.WhenAll(OnUIThread(() =>
            {
                workerHolds.Wait();
                add(1);
            }), Task.Run(() => add(-1)));

            Assert.Same(both, await Task.WhenAny(both, Task.Delay(20000)));
            await OnUIThread(() => { });
            Assert.Equal(100, shown);
            Assert.Equal(0, disagreements);
        }

        [Fact]
        public void Changes_AreReportedOnePerCall()
        {
            var collection = new ConcurrentObservableCollection<int>();
            var actions = new List<string>();
            collection.CollectionChanged += (s, e) => actions.Add(e.Action.ToString());

            collection.Add(3);
            collection.AddRange(new[] { 1, 2 });
            collection.AddRange(Enumerable.Empty<int>());
            collection.Sort((a, b) => a.CompareTo(b));
            Assert.Equal(2, collection.RemoveAll(i => i > 1));
            Assert.False(collection.Remove(99));
            collection.Move(0, 0);

            Assert.Equal(new[] { "Add", "Reset", "Reset", "Reset", "Move" }, actions);
            Assert.Equal(new[] { 1 }, collection.ToArray());
        }

        [Fact]
        public async Task Enumeration_IsASnapshot_WhileOtherThreadsAdd()
        {
            var collection = new ConcurrentObservableCollection<int>(Enumerable.Range(0, 1000));

            var adding = Task.Run(() =>
            {
                for (var i = 0; i < 1000; i++)
                {
                    collection.Add(i);
                }
            });

            var sums = 0L;
            foreach (var item in collection)
            {
                sums += item;
            }

            await adding;
            Assert.Equal(2000, collection.Count);
            Assert.True(sums >= 499500);
        }

        private static Task OnUIThread(System.Action action)
        {
            var done = new TaskCompletionSource<bool>();
            UI.BeginInvoke(DispatcherPriority.Normal, new System.Action(() =>
            {
                action();
                done.SetResult(true);
            }));
            return done.Task;
        }

        private static Dispatcher StartUIThread()
        {
            var started = new TaskCompletionSource<Dispatcher>();
            var thread = new Thread(() =>
            {
                new DispatcherService().Initialize();
                started.SetResult(Dispatcher.CurrentDispatcher);
                Dispatcher.Run();
            });
            thread.IsBackground = true;
            thread.Start();
            return started.Task.Result;
        }
    }
}
