/*
 * Keeps one running copy per product version and Windows user, and lets later launches bring that
 * copy forward. A named mutex, built from a fixed id, the product version and the user SID, acts
 * as the lock. A named auto-reset event with the same name under Global\ carries the activation
 * signal. The first process takes the mutex, and StartListener then runs a loop that activates the
 * app each time the event is set. A later process fails the wait and sets the event when it is
 * disposed. When multiple instances are allowed, no handles are created and each method returns
 * immediately.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading;
using System.Windows;
using AcsServiceControl.Properties;
using Telvonex.Core;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading.CrashOnFaulted;
using CA.Core.ApplicationSettings;
using ILog = log4net.ILog;

namespace AcsServiceControl.SingleInstance
{
    internal sealed class ServiceControlSingleInstanceService : IServiceControlSingleInstanceService
    {
        private const string UniqueApplicationId = @"PribeVoServiceControl - 89a30de9-26a9-4a17-b897-33a5750fe5ad";

        private readonly Mutex mutex;
        private readonly EventWaitHandle eventWaitHandle;
        private readonly CancellationTokenSource cts;
        private readonly bool allowMultipleInstances;
        private ServiceControl.Process.IActivateApplication app;
        private bool hasOwnership;
        private bool isDisposed;

        public ServiceControlSingleInstanceService(bool allowMultipleInstances, IProductInformation productInformation)
        {
            this.allowMultipleInstances = allowMultipleInstances;

            if (allowMultipleInstances)
            {
                return;
            }

            // The SID makes the name per user; if there is no user, it is empty.
            var sid = WindowsIdentity.GetCurrent().User?.Value ?? string.Empty;

            var uniqueId = UniqueApplicationId + productInformation.ProductVersion + sid;

            this.cts = new CancellationTokenSource();
            // Created without initial ownership; ownership is taken by the wait below.
            this.mutex = new Mutex(false, uniqueId);

            // The Global\ prefix puts the event in the machine-wide namespace, while the
            // unprefixed mutex name goes in the session namespace.
            this.eventWaitHandle = new EventWaitHandle(false, EventResetMode.AutoReset, @"Global\" + uniqueId);
        }

        public bool IsAnInstanceAlreadyRunning()
        {
            if (allowMultipleInstances)
            {
                return false;
            }

            try
            {
                // Waits up to three seconds, which gives a closing instance time to release the
                // mutex. Any non-fatal exception from the wait is logged and treated as no other
                // instance, so startup continues.
                if (this.mutex.WaitOne(TimeSpan.FromSeconds(3), true))
                {
                    hasOwnership = true;
                    return false;
                }

                Log.Info($"Other instance already running, signaling the other instance to show itself");

                return true;
            }
            catch (Exception exp) when (exp.IsNotFatal())
            {
                Log.Warn(exp);
                return false;
            }
        }

        public void StartListener(ServiceControl.Process.IActivateApplication activeApplication)
        {
            if (allowMultipleInstances)
            {
                return;
            }

            app = activeApplication;
            var ct = this.cts.Token;

            Telvonex.Core.Threading.LongRunningTask.Run(() => Loop(ct), ct).CrashOnFaulted();
        }

        public void Dispose()
        {
            if (allowMultipleInstances || isDisposed)
            {
                return;
            }

            isDisposed = true;

            // Cancelling before Set means the loop wakes, sees the cancellation and exits without
            // activating the app.
            this.cts.Cancel();
            this.cts.Dispose();

            if (hasOwnership)
            {
                // The mutex is released only if this process took it, because releasing an unowned
                // mutex throws.
                this.mutex.ReleaseMutex();
            }

            this.mutex.Dispose();
            this.eventWaitHandle.Set();
            this.eventWaitHandle.Dispose();
        }

        private void Loop(CancellationToken ct)
        {
            try
            {
                // Blocks with no timeout. Each Set of the auto-reset event wakes a single wait
                // once.
                while (this.eventWaitHandle.WaitOne())
                {
                    ct.ThrowIfCancellationRequested();
                    this.app.Activate();
                }
            }
            catch (OperationCanceledException _)
            {
            }
            catch (TargetInvocationException exception)
            {
                Log.Warn(exception);
                // An exception from Activate shows an error box and ends the loop, so later
                // launches no longer activate this instance.
                MessageBox.Show(ServiceControl.Properties.Resources.SingleInstanceApplication_ErrorMessage, ServiceControl.Properties.Resources.SingleInstanceApplication_ErrorTitle, MessageBoxButton.OK, MessageBoxImage.Error);
            }
            catch (Exception exp) when (exp.IsNotFatal())
            {
                Log.Warn(exp);
            }
        }
    }
}
