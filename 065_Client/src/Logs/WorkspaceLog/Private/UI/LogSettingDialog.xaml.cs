/*
 * Dialog that edits how many days one server keeps its logs and sends the new value to that
 * server. Assigning LogSettings copies its DaysToKeepLogs into DeleteLogBuffer through a
 * property-changed callback. On OK the input is validated, a new settings object is built from the
 * server id and DeleteLogBuffer, and it is sent asynchronously before the dialog closes with a
 * true result.
 */
using System;
using System.Windows;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Client.Common.RenderWindow;
using Client.Common.UI.UIHelpers;
using WindowsClientApi.Common.LogHandling.Dtos;

namespace Client.Logs.WorkspaceLog.Private.UI
{
    public partial class LogSettingDialog : ChromeWindow
    {
        /// <summary>
        /// Fixed at construction. It becomes the Guid in the settings sent when OK is clicked.
        /// </summary>
        private readonly ServerId serverId;
        private readonly IDeleteLogInterval deleteLogInterval;

        public static readonly DependencyProperty DeleteLogBufferProperty =
            DependencyProperty.Register("DeleteLogBuffer", typeof(uint), typeof(LogSettingDialog));

        public static readonly DependencyProperty ServerNameProperty =
            DependencyProperty.Register("ServerName", typeof(string), typeof(LogSettingDialog));

        /// <summary>
        /// The change callback means every LogSettings assignment updates DeleteLogBuffer,
        /// including the one in ButtonOK_Click.
        /// </summary>
        private static readonly DependencyProperty LogSettingsProperty =
            DependencyProperty.Register("LogSettings", typeof(LogSettingsDto), typeof(LogSettingDialog),
                new PropertyMetadata(DeleteLogIntervalChanged));

        public LogSettingDialog(ServerId serverId)
        {
            this.serverId = serverId;
            deleteLogInterval = ServiceLocator.Get<IDeleteLogInterval>();
            InitializeComponent();
        }

        public LogSettingsDto LogSettings
        {
            get
            {
                return (LogSettingsDto) GetValue(LogSettingsProperty);
            }
            set
            {
                SetValue(LogSettingsProperty, value);
            }
        }

        public uint DeleteLogBuffer
        {
            get
            {
                return (uint) GetValue(DeleteLogBufferProperty);
            }
            set
            {
                SetValue(DeleteLogBufferProperty, value);
            }
        }

        public string ServerName
        {
            get
            {
                return (string) GetValue(ServerNameProperty);
            }
            set
            {
                SetValue(ServerNameProperty, value);
            }
        }

        /// <summary>
        /// For example, DaysToKeepLogs of 30 sets DeleteLogBuffer to 30. A negative day count makes
        /// Convert.ToUInt32 throw OverflowException.
        /// </summary>
        private static void DeleteLogIntervalChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var sld = (LogSettingDialog) sender;
            var allowedLogInterval = (LogSettingsDto) e.NewValue;
            sld.DeleteLogBuffer = Convert.ToUInt32(allowedLogInterval.DaysToKeepLogs);
        }

        private void ButtonOK_Click(object sender, RoutedEventArgs e)
        {
            // If validation fails, nothing is sent and the dialog stays open.
            var inputCorrect = DataBindingHelper.ValidateAndUpdate(this);

            if (inputCorrect)
            {
                Telvonex.Core.Logging.Log.Info("Log setting - Button OK clicked");
                // A DeleteLogBuffer above int.MaxValue makes Convert.ToInt32 throw. This
                // assignment triggers DeleteLogIntervalChanged again, which writes back the same
                // day count.
                LogSettings = new LogSettingsDto((Guid) serverId, Convert.ToInt32(DeleteLogBuffer));
                // The call is not awaited, so the dialog closes before the server has answered.
                deleteLogInterval.SetAsync(this, LogSettings).FailOnFaulted();
                DialogResult = true;
            }
        }
    }
}
