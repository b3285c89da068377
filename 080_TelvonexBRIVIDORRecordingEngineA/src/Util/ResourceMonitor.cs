/*
 * Base for monitors that call Measure periodically on their own background thread. StartAsync
 * starts the thread and returns a completed task, and Stop interrupts it and waits up to ten
 * seconds. IsRunning follows the thread's IsAlive, so it is false before start and after the loop
 * exits. Because a Thread can be started only once, a second StartAsync on the same instance
 * throws ThreadStateException. Counters made through CreatePerformanceCounter are tracked so that
 * Dispose releases them.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Brividor.RecordingEngineAmp.Reports;
using Telvonex.Core.Logging;

namespace Telvonex.Brividor.RecordingEngineAmp.Util
{
    abstract class ResourceMonitor : IDisposable, IMonitor
    {
        #region IMonitor Members

        public abstract String Id
        {
            get;
        }
        public virtual bool IsInitialized
        {
            get { return true; }
        }

        public virtual Error Error
        {
            get;
            protected set;
        }

        public virtual bool IsRunning
        {
            get
            {
                // True from thread start until ThreadLoop returns.
                return thread.IsAlive;
            }
        }

        public abstract List<Reports.Measurable> Measurables
        {
            get;
        }

        public Dictionary<string, string> Properties
        {
            get
            {
                return this.propertyList;
            }
        }

        public virtual Task StartAsync(DateTime startTime)
        {
            this.thread.Start();
            return Task.FromResult(0);
        }

        public virtual Task StopAsync()
        {
            return Task.Factory.StartNew(() =>
            {
                this.Stop();
            });
        }

        #endregion

        readonly List<PerformanceCounter> performanceCounters;
        readonly Thread thread;
        bool isDisposed;
        int measurePeriodMs;
        Dictionary<string, string> propertyList;

        protected abstract void Measure();
        
        protected ResourceMonitor(int measurePeriodMs)
        {
            this.measurePeriodMs = measurePeriodMs;
            this.performanceCounters = new List<PerformanceCounter>();

            this.propertyList = new Dictionary<string, string>();

            // A background thread does not keep the process alive; AboveNormal priority helps keep
            // samples on time.
            thread = new Thread(ThreadLoop)
            {
                IsBackground = true,
                Priority = ThreadPriority.AboveNormal
            };
            // Named from the managed thread id, e.g. "12_ResourceMonitor".
            thread.Name = thread.ManagedThreadId.ToString() + "_ResourceMonitor";
        }


        ~ResourceMonitor()
        {
            Dispose();
        }

        public void Stop()
        {
            // Interrupt raises ThreadInterruptedException in the thread's Sleep, or at its next
            // blocking call; a Join timeout is only logged, and the thread may keep running.
            if (IsRunning)
            {
                this.thread.Interrupt();
                if (!this.thread.Join(TimeSpan.FromSeconds(10)))
                {
                    Log.Warn("Could not interrupt ResourceMonitor thread.");
                }
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Counters are disposed only when disposing is true.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.isDisposed)
            {
                if (disposing)
                {
                    foreach (var performanceCounter in this.performanceCounters)
                    {
                        performanceCounter.Dispose();
                    }
                }
            }
            this.isDisposed = true;
        }

        /// <summary>
        /// Opens a read-only counter; each catch clause rethrows unchanged, so failures reach the
        /// caller, which SystemMonitor catches.
        /// </summary>
        protected PerformanceCounter CreatePerformanceCounter(string categoryName, string counterName, string instanceName)
        {
            PerformanceCounter pc;
            try
            {
                pc = new PerformanceCounter(categoryName, counterName, instanceName, readOnly: true);
            }
            catch(System.UnauthorizedAccessException)
            {
                throw;
            }
            catch(System.FormatException)
            {
                throw;
            }
            catch (System.InvalidOperationException)
            {
                throw;
            }
            // A rate counter such as % Processor Time returns 0 on its first NextValue, so this
            // first reading makes the first Measure return a real value.
            pc.NextValue();
            // Tracked only after creation and the first read succeed.
            performanceCounters.Add(pc);
            return pc;
        }

        void ThreadLoop()
        {
            try
            {
                // The first Measure comes one period after start, e.g. 1000 ms, which also gives
                // the primed counters an interval.
                Thread.Sleep(this.measurePeriodMs);
            }
            catch (ThreadInterruptedException)
            {
                Log.Debug("Resource monitor stopped by interruption before entering loop");
                return;
            }
            while (true)
            {
                // An interrupt during Measure or during the Sleep ends the loop.
                try
                {
                    this.Measure();
                    Thread.Sleep(this.measurePeriodMs);
                }
                catch (ThreadInterruptedException)
                {
                    Log.Debug("Resource monitor stopped by interruption");
                    break;
                }
                catch(Exception e)
                {
                    // Any other exception is logged, then the loop sleeps one period before
                    // retrying, so a failing Measure repeats at most once per period; an interrupt
                    // during that sleep also ends the loop.
                    Log.Warn("Resource monitor exception: " + e);
                    try
                    {
                        Thread.Sleep(this.measurePeriodMs);
                    }
                    catch (ThreadInterruptedException)
                    {
                        Log.Debug("Resource monitor stopped by interruption");
                        break;
                    }
                }
            }
        }
    }
}
