/*
 * Fans out five alarm-list hot-key actions as events. Each public method raises its event once
 * with empty arguments, and the list controls subscribe while they are loaded.
 */
using System;
using Telvonex.Core.DependencyInjection;

namespace Client.Application.Alarms.Private.UI
{
    [SingleInstance]
    public class AlarmLogHotKeyService : IAlarmLogHotKeyService
    {
        public AlarmLogHotKeyService()
        {
            // A no-op handler on each event means raising it never meets a null delegate, even
            // when no control is subscribed or every control has since unsubscribed.
            NextAlarmSelected += (a, b) => { };
            PreviousAlarmSelected += (a, b) => { };
            RecordingPlayed += (a, b) => { };
            AlarmAcknowledged += (a, b) => { };
            AlarmRemoved += (a, b) => { };
        }

        public event EventHandler NextAlarmSelected;

        public event EventHandler PreviousAlarmSelected;

        public event EventHandler RecordingPlayed;

        public event EventHandler AlarmAcknowledged;

        public event EventHandler AlarmRemoved;

        public void SelectNextAlarm()
        {
            NextAlarmSelected(this, EventArgs.Empty);
        }

        public void SelectPreviousAlarm()
        {
            PreviousAlarmSelected(this, EventArgs.Empty);
        }

        public void PlayRecording()
        {
            RecordingPlayed(this, EventArgs.Empty);
        }

        public void AcknowledgeAlarm()
        {
            AlarmAcknowledged(this, EventArgs.Empty);
        }

        public void RemoveAlarm()
        {
            AlarmRemoved(this, EventArgs.Empty);
        }
    }
}
