/*
 * Sends a recording storage settings object to the server through the recording storage settings
 * facade as a background task. The settings are null-checked at construction and kept by
 * reference. RecordingStorageSettings returns them again, so a completion handler can see what was
 * sent.
 */
namespace Client.Configuration.Cameras.Record.Communication
{
    using System;

    using Telvonex.ClientCommunication;
    using Telvonex.ClientCommunication.Connection;
    using Telvonex.UI.Modules.Progress;

    using WindowsClientApi.Video.Recording;

    public class UpdateRecordingStorageSettingsTask : AsyncTask
    {
        private RecordingStorageSettingsDto settings;

        internal UpdateRecordingStorageSettingsTask(IRemoteServer remoteServer, RecordingStorageSettingsDto settings)
            : base(remoteServer)
        {
            if (settings == null)
            {
                throw new ArgumentNullException("settings");
            }

            this.settings = settings;
        }

        public RecordingStorageSettingsDto RecordingStorageSettings
        {
            get
            {
                return this.settings;
            }
        }

        protected override AsyncTaskCompletedEventArgs AsyncTaskWorker()
        {
            using (IServiceHelper<IRecordingStorageSettingsFacade> serviceHelper = this.RemoteServer.GetFacade<IRecordingStorageSettingsFacade>())
            {
                this.PostProgress(0);

                // The update is sent before the cancel check, so a cancel requested during the
                // call does not stop it. The task only reports itself cancelled afterwards.
                serviceHelper.Service.UpdateRecordingStorageSettings(this.settings);
            }

            if (this.IsCancelPending)
            {
                return new AsyncTaskCompletedEventArgs(null, true, this);
            }

            return new AsyncTaskCompletedEventArgs(null, false, this);
        }
    }
}
