/*
 * Keeps one running copy of the application per user and product version, and brings the main
 * window forward when a named event is signaled. The constructor builds a named mutex and a named
 * auto-reset event from the same name. BlockedByOtherInstance tries to take the mutex.
 * StartListener runs a background loop that waits on the event. Dispose cancels that loop,
 * releases the mutex if owned and signals the event so the waiting loop wakes and exits. When
 * DevelopmentFeatures.SingleInstance is off, nothing is created and every public method returns at
 * once.
 */
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.Core.Threading.CrashOnFaulted;
using System;
using System.Security.Principal;
using System.Threading;
using System.Windows;
using CA.Core;
using CA.Core.FeatureToggling;
using CA.Core.FileSystem;

namespace Client.Application.SingleInstance;

public sealed class SingleInstanceService : ISingleInstanceService
{
  private readonly Mutex mutex;
  private readonly CancellationTokenSource cts;
  private readonly EventWaitHandle eventWaitHandle;
  private bool hasOwnership;
  private bool isDisposed;

  public SingleInstanceService(string uniqueName, IFileVersionUtilities fileVersionUtilities)
  {
    if (!DevelopmentFeatures.SingleInstance)
      return;

    IFileVersionInfo fileVersionInfo = fileVersionUtilities.GetInfoForEntryAssembly();
    var sid = WindowsIdentity.GetCurrent().User?.Value ?? string.Empty;

    // The sid is globally unique, unless there are multiple Windows Domains in the same organization
    string eventId = uniqueName + fileVersionInfo.ProductVersion + sid;

    cts = new CancellationTokenSource();
    // The mutex name has no Global prefix, so it lives in the session namespace, while the event
    // is created in the global namespace under the same name.
    mutex = new Mutex(false, eventId);
    eventWaitHandle = new EventWaitHandle(false, EventResetMode.AutoReset, $@"Global\{eventId}");
  }

  public void ReleaseOwnership()
  {
    if (!DevelopmentFeatures.SingleInstance || isDisposed || !hasOwnership)
      return;

    try
    {
      // ReleaseMutex throws ApplicationException when the calling thread does not hold the mutex;
      // that case is logged and hasOwnership stays true.
      mutex.ReleaseMutex();
      hasOwnership = false;
    }
    catch (ApplicationException e) when (e.IsNotFatal())
    {
      Log.Warn(e);
    }
  }

  public bool BlockedByOtherInstance()
  {
    if (!DevelopmentFeatures.SingleInstance)
      return false;

    try
    {
      // To avoid the race condition where 2 applications start at the same time, wait a few seconds before we give up
      if (mutex.WaitOne(TimeSpan.FromSeconds(3), true))
      {
        hasOwnership = true;
        return false;
      }

      // The three-second wait ran out with the mutex still held elsewhere, so this instance is
      // blocked.
      return true;
    }
    catch (Exception e) when (e.IsNotFatal())
    {
      Log.Warn(e);
      // Any non-fatal error during the wait lets this instance start instead of blocking it.
      return false;
    }
  }

  public void StartListener()
  {
    if (!DevelopmentFeatures.SingleInstance)
      return;

    var ct = cts.Token;
    // The loop gets the same token as the task; any fault of the task goes through CrashOnFaulted.
    LongRunningTask.Run(() => Loop(ct), ct).CrashOnFaulted();
  }

  public void Dispose()
  {
    if (!DevelopmentFeatures.SingleInstance || isDisposed)
      return;

    isDisposed = true;
    // Cancelling before the event is signaled below means the loop, once woken, sees the cancelled
    // token and ends instead of focusing the window.
    cts.Cancel();
    cts.Dispose();

    if (hasOwnership)
      mutex.ReleaseMutex();

    mutex.Dispose();
    // Wakes the WaitOne in Loop so the background task can finish.
    eventWaitHandle.Set();
    eventWaitHandle.Dispose();
  }

  private void Loop(CancellationToken ct)
  {
    try
    {
      // WaitOne with no timeout blocks until the event is signaled and then returns true, so the
      // loop only ends through an exception.
      while (eventWaitHandle.WaitOne())
      {
        ct.ThrowIfCancellationRequested();
        // Invoke runs the focus call on the UI thread; with no current Application or Dispatcher
        // nothing is done.
        System.Windows.Application.Current?.Dispatcher?.Invoke(WindowFocusHelper.BringToFocus);
      }
    }
    catch (OperationCanceledException)
    {
      // Intentionally left empty.
    }
    catch (Exception e) when (e.IsNotFatal())
    {
      Log.Warn(e);
    }
  }
}

public static class WindowFocusHelper
{
  public static void BringToFocus()
  {
    Log.Info("Received request to show main window");

    var mainWindow = System.Windows.Application.Current?.MainWindow;
    if (mainWindow == null)
      return;

    if (mainWindow.WindowState == WindowState.Minimized)
      mainWindow.WindowState = WindowState.Normal;

    // Setting Topmost to true and then back raises the window above others while keeping its own
    // Topmost value.
    var topMost = mainWindow.Topmost;
    mainWindow.Topmost = true;
    mainWindow.Topmost = topMost;
  }
}
