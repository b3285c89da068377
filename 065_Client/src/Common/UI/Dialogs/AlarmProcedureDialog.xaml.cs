/*
 * Shows an alarm's procedure document in an embedded browser, lets the user acknowledge the alarm,
 * and opens recordings for the alarm's cameras. Setting Alarm copies its server id through
 * AlarmChanged. Setting LocalFilePath deletes the previous temporary file, stores the new path and
 * calls Reload, which recomputes HasRecordings and switches between the browser and the
 * no-procedure text. Setting AlarmProcedure does not trigger Reload, so it must be assigned before
 * LocalFilePath for the browser to appear. Closing the window disposes the browser and deletes the
 * current temporary file.
 */
using Telvonex.Core.Logging;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using CA.Core.FileSystem;
using Client.Application.Alarms;
using Client.Common.RenderWindow;
using Client.Logs;
using Client.Logs.Data;
using AlarmLogModel = Client.Logs.Data.AlarmLogModel;
using System;
using System.Linq;
using System.Security;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace Client.Common.UI.Dialogs;

/// <summary>
/// Interaction logic for AlarmProcedureDialog.xaml
/// </summary>
public partial class AlarmProcedureDialog : ChromeWindow
{
    /// <summary>
    /// Alarm service resolved once in the constructor and used only for acknowledging.
    /// </summary>
    private readonly IAlarm alarm;
    /// <summary>
    /// Temporary file shown in the browser; the dialog deletes it when the path is replaced and
    /// when the window closes.
    /// </summary>
    private string localFilePath;
    /// <summary>
    /// Copied from the alarm by AlarmChanged and passed with the acknowledge request; it keeps its
    /// old value if Alarm is set to null.
    /// </summary>
    private ServerId serverId;

    /// <summary>
    /// The change callback keeps serverId in step with the bound alarm.
    /// </summary>
    public static readonly DependencyProperty AlarmProperty =
        DependencyProperty.Register("Alarm", typeof(AlarmLogModel), typeof(AlarmProcedureDialog), new PropertyMetadata(AlarmChanged));

    /// <summary>
    /// There is no change callback, so assigning this alone leaves the view as it is; Reload reads
    /// it on the next LocalFilePath assignment.
    /// </summary>
    public static readonly DependencyProperty AlarmProcedureProperty =
        DependencyProperty.Register("AlarmProcedure", typeof(AlarmProcedure), typeof(AlarmProcedureDialog));

    /// <summary>
    /// Recomputed by every Reload; CanExecuteGoToRecordings reads it to enable or disable the
    /// go-to-recordings command.
    /// </summary>
    public static readonly DependencyProperty HasRecordingsProperty =
        DependencyProperty.Register("HasRecordings", typeof(bool), typeof(AlarmProcedureDialog));

    public static readonly DependencyProperty CanAccessRecordingsProperty =
        DependencyProperty.Register("CanAccessRecordings", typeof(bool), typeof(AlarmProcedureDialog));

    /// <summary>
    /// Initializes a new instance of the <see cref="AlarmProcedureDialog"/> class.
    /// </summary>
    public AlarmProcedureDialog()
    {
        this.alarm = ServiceLocator.Get<IAlarm>();
        this.InitializeComponent();
    }

    public AlarmLogModel Alarm
    {
        get { return (AlarmLogModel)this.GetValue(AlarmProperty); }
        set { this.SetValue(AlarmProperty, value); }
    }

    public AlarmProcedure AlarmProcedure
    {
        get { return (AlarmProcedure)this.GetValue(AlarmProcedureProperty); }
        set { this.SetValue(AlarmProcedureProperty, value); }
    }

    public bool HasRecordings
    {
        get { return (bool)this.GetValue(HasRecordingsProperty); }
        set { this.SetValue(HasRecordingsProperty, value); }
    }

    public bool CanAccessRecordings
    {
        get { return (bool)this.GetValue(CanAccessRecordingsProperty); }
        set { this.SetValue(CanAccessRecordingsProperty, value); }
    }

    public string LocalFilePath
    {
        get
        {
            return this.localFilePath;
        }

        set
        {
            // The old file is deleted only when the path really changes, so assigning the same
            // path again keeps the file.
            if (this.localFilePath != value)
            {
                this.DeleteTemporaryFile();
                this.localFilePath = value;
            }

            // Runs on every assignment, including an unchanged path, so reassigning the path
            // refreshes the view.
            this.Reload();
        }
    }

    private static void AlarmChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
    {
        // A null alarm is ignored and serverId is left as it was.
        if (e.NewValue != null)
        {
            AlarmProcedureDialog alarmProcedure = (AlarmProcedureDialog)o;
            AlarmLogModel alarm = (AlarmLogModel)e.NewValue;
            alarmProcedure.serverId = alarm.ServerId;
        }
    }

    private void Window_Closed(object sender, EventArgs e)
    {
        Log.Info("ControlEvent - Dialog closed");
        if (this.Browser != null)
        {
            this.Browser.Dispose();
        }

        // Deletes the file only; localFilePath still holds the old path afterwards.
        this.DeleteTemporaryFile();
    }

    /// <summary>
    /// Handle the procedure update label and text fields..
    /// </summary>
    private void Reload()
    {
        // For example, an alarm with two camera ids gives true, and an alarm with none, or no
        // alarm at all, gives false.
        if (this.Alarm != null && this.Alarm.CameraIds.Any())
        {
            this.HasRecordings = true;
        }
        else
        {
            this.HasRecordings = false;
        }

        // Both a procedure and a file path are needed to show the browser; if either is missing,
        // the no-procedure text is shown instead.
        if (this.AlarmProcedure != null && this.localFilePath != null)
        {
            this.TextBlockNoProcedure.Visibility = Visibility.Hidden;
            this.Browser.Visibility = Visibility.Visible;

            try
            {
                // An absolute local path such as C:\temp\p.html becomes a file URI, while a
                // relative or malformed path throws UriFormatException.
                this.Browser.Source = new Uri(this.localFilePath);
            }
            catch (UriFormatException exception)
            {
                // Each navigation failure is logged and swallowed, and the browser stays visible
                // with its previous content.
                Log.Error($"Couldn't navigate. {exception}");
            }
            catch (ObjectDisposedException exception)
            {
                Log.Error($"Couldn't navigate. {exception}");
            }
            catch (InvalidOperationException exception)
            {
                Log.Error($"Couldn't navigate. {exception}");
            }
            catch (SecurityException exception)
            {
                Log.Error($"Couldn't navigate. {exception}");
            }
        }
        else
        {
            this.TextBlockNoProcedure.Visibility = Visibility.Visible;
            this.Browser.Visibility = Visibility.Hidden;
        }
    }

    private void DeleteTemporaryFile()
    {
        if (this.localFilePath != null)
        {
            FileUtilities.TryDelete(this.localFilePath);
        }
    }

    private void ButtonClose_Click(object sender, RoutedEventArgs e)
    {
        Log.Info("ControlEvent - Cancel click");
        this.Close();
    }

    private void MarkAsAcknowledged_Click(object sender, RoutedEventArgs e)
    {
        Log.Info("ControlEvent - Mark as acknowledged click");
        // The task is not awaited here; CrashOnFaulted is applied to it instead.
        this.MarkAsAcknowledgedAsync().CrashOnFaulted();
    }

    private async Task MarkAsAcknowledgedAsync()
    {
        // The model is captured before the await so the result goes to this alarm even if Alarm is
        // replaced while the request runs.
        AlarmLogModel savedAlarm = this.Alarm;
        bool result = await this.alarm.AcknowledgeAlarmAsync(this, this.serverId, this.Alarm);
        // The flag takes the service's answer directly, so a false result also clears it.
        savedAlarm.Acknowledged = result;
    }

    private void ExecuteGoToRecordings(object sender, ExecutedRoutedEventArgs e)
    {
        Log.Info("ControlEvent - Go to recordings click");

        if (this.Alarm != null)
        {
            // One entry per camera id, each paired with the alarm's timestamp; cameras A and B on
            // an alarm at 10:00 give two tuples, both stamped 10:00.
            var recordings = this.Alarm.CameraIds.Select(id => new Tuple<CameraId, DateTime>(id, this.Alarm.Timestamp)).ToList();
            ServiceLocator.Get<IRecordingActionService>().OpenActionTab(recordings);
        }

        // The event is marked handled even when no alarm is set.
        e.Handled = true;
    }

    private void CanExecuteGoToRecordings(object sender, CanExecuteRoutedEventArgs e)
    {
        // Enabled exactly when the last Reload found at least one camera id.
        e.CanExecute = this.HasRecordings;
        e.Handled = true;
    }
}
