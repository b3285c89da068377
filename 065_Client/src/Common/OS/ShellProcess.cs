/*
 * Starts a command through the Windows shell, so its associated handler opens it, and shows an
 * error message box if starting fails. Start requires a non-null message and title.
 * StartWithDelegate logs the launch failure and turns it into false. Start then picks the thread
 * for the box: if the owner's dispatcher belongs to another thread the box is queued onto that
 * dispatcher, otherwise it is shown on the calling thread, unowned when owner is null.
 */
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Threading;
using Telvonex.Core.Contracts;
using System.Threading.Tasks;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.Core.Threading.CrashOnFaulted;

namespace Client.Common.OS;

public static class ShellProcess
{
    /// <summary>
    /// Matches ShowMessage's signature so it can be handed to Dispatcher.BeginInvoke together with
    /// its three arguments.
    /// </summary>
    private delegate void ShowMessageDelegate(Window owner, string errorMessage, string errorTitle);

    public static void Start(string command, Window owner, string errorMessage, string errorTitle)
    {
        errorMessage.RequiresNotNull();
        errorTitle.RequiresNotNull();

        var processStartInfo = new ProcessStartInfo(command)
        {
            UseShellExecute = true,
        };

        if (!StartWithDelegate(processStartInfo))
        {
            // An owned MessageBox must be shown on the owner's UI thread. BeginInvoke only queues
            // the call, so Start returns before the box appears.
            if (owner != null && !owner.Dispatcher.CheckAccess())
            {
                var dispatcherDelegate = new ShowMessageDelegate(ShowMessage);
                owner.Dispatcher.BeginInvoke(DispatcherPriority.Normal, dispatcherDelegate, owner, errorMessage, errorTitle).Task.CrashOnFaulted();
            }
            else
            {
                ShowMessage(owner, errorMessage, errorTitle);
            }
        }
    }

    /// <summary>
    /// Only Win32Exception and InvalidOperationException are turned into false; any other exception
    /// from Process.Start reaches the caller of Start.
    /// </summary>
    private static bool StartWithDelegate(ProcessStartInfo processStartInfo)
    {
        try
        {
            Process.Start(processStartInfo);
            return true;
        }
        catch (Win32Exception ex)
        {
            Log.Error("Shell start failed. {0}", ex);
            return false;
        }
        catch (InvalidOperationException ex)
        {
            Log.Error("Shell start failed. {0}", ex);
            return false;
        }
    }

    private static void ShowMessage(Window? owner, string errorMessage, string errorTitle)
    {
        if (owner != null)
        {
            MessageBox.Show(owner, errorMessage, errorTitle, MessageBoxButton.OK, MessageBoxImage.Error);
        }
        else
        {
            MessageBox.Show(errorMessage, errorTitle, MessageBoxButton.OK, MessageBoxImage.Error);
        }
    }
}
