/*
 * Base for monitors that sample resources on a dedicated background thread. The thread sleeps one
 * period, then calls the subclass's Measure once per period until it is interrupted. StartAsync
 * launches the thread and returns a completed task. Stop interrupts the thread and waits up to ten
 * seconds for it to end. Performance counters made through CreatePerformanceCounter are tracked so
 * that Dispose can release them.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

using Telvonex.BRIVIDOR.RecordingEngineAMP.Reports;
using Telvonex.Core.Logging;
using System.Threading.Tasks;

namespace Telvonex.BRIVIDOR.RecordingEngineAMP.Util
{
    public abstract class ResourceMonitor : IDisposable, IMonitor
    {
        readonly List<PerformanceCounter> performanceCounters;
        readonly Thread thread;
        bool isDisposed;
        int measurePeriodMs;
        Dictionary<string, string> propertyList;

        public abstract string Id { get; }

        public abstract List<Measurable> Measurables { get; }

        protected ResourceMonitor(int measurePeriodMs)
        {
            this.measurePeriodMs = measurePeriodMs;
            performanceCounters = new List<PerformanceCounter>();
            propertyList = new Dictionary<string, string>();
            // Being a background thread, it does not keep the process alive at exit.
            thread = new Thread(ThreadLoop) { IsBackground = true, Priority = ThreadPriority.AboveNormal };
            thread.Name = thread.ManagedThreadId + "_ResourceMonitor";
        }

        ~ResourceMonitor()
        {
            Dispose();
        }

        protected abstract void Measure();

        public virtual bool IsInitialized
        {
            get { return true; }
        }

        /// <summary>
        /// Nothing in this class sets it, so it stays null unless a subclass sets it.
        /// </summary>
        public virtual Error Error { get; protected set; }

        /// <summary>
        /// False before StartAsync and again once ThreadLoop has returned.
        /// </summary>
        public virtual bool IsRunning
        {
            get { return thread.IsAlive; }
        }

        public Dictionary<string, string> Properties
        {
            get { return propertyList; }
        }

        /// <summary>
        /// The thread is created once in the constructor, and a Thread can start only once, so a
        /// second StartAsync on the same monitor throws from Thread.Start.
        /// </summary>
        public virtual Task StartAsync(DateTime startTime)
        {
            thread.Start();

            return Task.FromResult(0);
        }

        public virtual Task StopAsync()
        {
            return Task.Factory.StartNew(() => Stop());
        }

        /// <summary>
        /// Interrupt throws ThreadInterruptedException in the thread at its next blocking call,
        /// usually the Sleep, and ThreadLoop treats that as the stop signal.
        /// </summary>
        public void Stop()
        {
            if (IsRunning)
            {
                thread.Interrupt();
                // Gives up after ten seconds with only a warning and leaves the thread running.
                if (!thread.Join(TimeSpan.FromSeconds(10)))
                {
                    Log.Warn("Could not interrupt ResourceMonitor thread.");
                }
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                {
                    foreach (PerformanceCounter performanceCounter in performanceCounters)
                    {
                        performanceCounter.Dispose();
                    }
                }
            }

            isDisposed = true;
        }

        /// <summary>
        /// The catch blocks only rethrow, so any failure creating the counter reaches the caller
        /// unchanged.
        /// </summary>
        protected PerformanceCounter CreatePerformanceCounter(string categoryName, string counterName, string instanceName)
        {
            PerformanceCounter performanceCounter;
            try
            {
                // Create performance counter
                performanceCounter = new PerformanceCounter(categoryName, counterName, instanceName, true);
            }
            catch (UnauthorizedAccessException)
            {
                throw;
            }
            catch (FormatException)
            {
                throw;
            }
            catch (InvalidOperationException)
            {
                throw;
            }

            // Primes the counter, since rate counters such as processor time need two readings;
            // the first Measure then already gets a real value.
            performanceCounter.NextValue();

            performanceCounters.Add(performanceCounter);

            return performanceCounter;
        }

        void ThreadLoop()
        {
            try
            {
                // The first measurement comes one full period after start; an interrupt during
                // this wait ends the thread without measuring.
                Thread.Sleep(measurePeriodMs);
            }
            catch (ThreadInterruptedException)
            {
                Log.Debug("Resource monitor stopped by interruption before entering loop");
                return;
            }

            while (true)
            {
                try
                {
                    Measure();
                    Thread.Sleep(measurePeriodMs);
                }
                catch (ThreadInterruptedException)
                {
                    Log.Debug("Resource monitor stopped by interruption");
                    break;
                }
                catch (Exception e)
                {
                    // Any other Measure failure is logged, and the loop goes on after another
                    // period, so one bad reading does not end the monitoring.
                    Log.Warn("Resource monitor exception: " + e);
                    try
                    {
                        Thread.Sleep(measurePeriodMs);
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
