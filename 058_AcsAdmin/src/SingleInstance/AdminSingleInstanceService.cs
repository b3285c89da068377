/*
 * Keeps one admin instance per product version and Windows user by holding a named mutex, and lets
 * another launch bring the running one forward through a named auto-reset event. StartListener
 * runs a background loop that calls Activate on each event signal, and Dispose stops that loop and
 * releases the mutex when owned.
 */
namespace AcsAdmin.SingleInstance
{
	using System;
	using System.Diagnostics;
	using System.Reflection;
	using System.Security.Principal;
	using System.Threading;
	using System.Windows;

	using Admin.Process;

	using Telvonex.Core.Logging;
	using Telvonex.Core.Threading;

	using Admin.Properties;

	internal class AdminSingleInstanceService : IAdminSingleInstanceService, IDisposable
	{
		private const string UniqueApplicationId = "PribeVoServiceControl - 89a30de9-26a9-4a17-b897-33a5750fe5ad";
		private readonly Mutex mutex;
		private readonly EventWaitHandle eventWaitHandle;
		private readonly CancellationTokenSource cts;
		/// <summary>
		/// When true, no handles are created and every public method returns at once, so the handle
		/// fields stay null.
		/// </summary>
		private readonly bool allowMultipleInstances;

		private IActivateApplication app;
		private bool hasOwnership;
		private bool isDisposed;

		public AdminSingleInstanceService(bool allowMultipleInstances)
		{
			this.allowMultipleInstances = allowMultipleInstances;

			if (allowMultipleInstances)
			{
				return;
			}

			var versionInfo = FileVersionInfo.GetVersionInfo(Assembly.GetEntryAssembly().Location);
			var sid = WindowsIdentity.GetCurrent().User?.Value ?? string.Empty;
			// Adding the product version and user SID to the name means different versions or
			// users do not block each other.
			var uniqueApplicationId = UniqueApplicationId + versionInfo.ProductVersion + sid;

			this.cts = new CancellationTokenSource();
			this.mutex = new Mutex(false, uniqueApplicationId);
			this.eventWaitHandle = new EventWaitHandle(false, EventResetMode.AutoReset, "Global\\" + uniqueApplicationId);
		}

		public bool IsAnInstanceAlreadyRunning()
		{
			if (this.allowMultipleInstances)
			{
				return false;
			}

			try
			{
				// Waits up to three seconds, which covers a holder that is still shutting down;
				// success means this process now owns the mutex.
				if (this.mutex.WaitOne(TimeSpan.FromSeconds(3), true))
				{
					this.hasOwnership = true;
					return false;
				}

				Log.Info("Other instance already running, signaling the other instance to show itself");
				return true;
			}
			catch (Exception ex) when (ex.IsNotFatal())
			{
				Log.Warn(ex);
				// A failed check is treated as no other instance, so startup continues.
				return false;
			}
		}

		public void StartListener(IActivateApplication activeApplication)
		{
			if (this.allowMultipleInstances)
			{
				return;
			}

			this.app = activeApplication;

			var ct = this.cts.Token;

			LongRunningTask.Run(() => this.Loop(ct), ct).FailOnFaulted();
		}

		public void Dispose()
		{
			if (this.allowMultipleInstances || this.isDisposed)
			{
				return;
			}

			this.isDisposed = true;

			// Cancelling before the Set below matters: the woken loop then sees the cancelled
			// token and exits instead of calling Activate.
			this.cts.Cancel();
			this.cts.Dispose();

			if (this.hasOwnership)
			{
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
				while (this.eventWaitHandle.WaitOne())
				{
					ct.ThrowIfCancellationRequested();

					this.app.Activate();
				}
			}
			catch (OperationCanceledException)
			{
				// Do nothing, this is an expected scenario
			}
			catch (TargetInvocationException ex)
			{
				Log.Warn(ex);
				MessageBox.Show(Resources.SingleInstanceApplication_ErrorMessage, Resources.SingleInstanceApplication_ErrorTitle, MessageBoxButton.OK, MessageBoxImage.Error);

				// No throw here, will crash admin
			}
			catch (Exception ex) when (ex.IsNotFatal())
			{
				Log.Warn(ex);
			}
		}
	}
}
