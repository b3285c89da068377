/*
 * Maps the answer, ignore, terminate and end-all hotkeys to door-station call-control events. It
 * tracks ringing calls reported by the notification service in arrival order, at most one per
 * camera, and each per-call hotkey acts on the oldest of them. A handler returns false when no
 * call is waiting; otherwise it raises the matching event on the UI thread and returns true.
 */
using Telvonex.Core.DependencyInjection;
using Client.Application.Hotkey;
using Client.Application.Hotkey.Settings;
using System;
using System.Collections.Generic;
using System.Linq;
using Telvonex.UI.UIDispatcher;

namespace Client.Views.Cameras.DoorStation.Private
{
    [SingleInstance]
    internal class SpeakerHotkeyService : ISpeakerHotkeyService, IHotkeyPlugin
    {
        private readonly IDispatcherService dispatcherService;
        private readonly List<IncomingCall> incomingCalls;

        public SpeakerHotkeyService(IDoorStationNotificationService doorStationNotificationService, IDispatcherService dispatcherService)
        {
            this.dispatcherService = dispatcherService;

            incomingCalls = new List<IncomingCall>();

            // Hotkey table read by the hotkey plugin host; none of the four handlers uses its
            // object argument.
            Hotkeys = new Dictionary<HotkeyName, Func<object, bool>>
                      {
                          {HotkeyName.AnswerCall, AnswerCall},
                          {HotkeyName.IgnoreCall, IgnoreCall},
                          {HotkeyName.TerminateCall, TerminateCall},
                          {HotkeyName.EndAllCalls, EndCalls}
                      };

            // Calling adds a call, while Active, Canceled and Idle each remove that camera's
            // entry.
            doorStationNotificationService.Calling += AddIncomingCallToQueue;
            doorStationNotificationService.Active += RemoveCallFromQueue;
            doorStationNotificationService.Canceled += RemoveCallFromQueue;
            doorStationNotificationService.Idle += RemoveCallFromQueue;
        }

        public event EventHandler<DoorStationEventArgs> AnswerCallRequested;
        public event EventHandler<DoorStationEventArgs> IgnoreCallRequested;
        public event EventHandler<DoorStationEventArgs> TerminateCallRequested;
        public event EventHandler<EventArgs> EndCallsRequested;

        public IDictionary<HotkeyName, Func<object, bool>> Hotkeys { get; }

        private bool AnswerCall(object o)
        {
            // The first entry is the oldest camera still ringing, because new calls are appended
            // at the end.
            var incomingCall = incomingCalls.FirstOrDefault();

            if (incomingCall == null)
            {
                return false;
            }

            // The call is read before dispatching, so the event carries the call that was first
            // when the key was pressed, even if the list changes before the UI thread runs it.
            dispatcherService.DispatchOnUIThread(() => AnswerCallRequested?.Invoke(this, new DoorStationEventArgs(incomingCall.CameraId, incomingCall.CallId)));
            return true;
        }

        private bool IgnoreCall(object arg)
        {
            var incomingCall = incomingCalls.FirstOrDefault();

            if (incomingCall == null)
            {
                return false;
            }

            dispatcherService.DispatchOnUIThread(() => IgnoreCallRequested?.Invoke(this, new DoorStationEventArgs(incomingCall.CameraId, incomingCall.CallId)));
            return true;
        }

        private bool TerminateCall(object arg)
        {
            var incomingCall = incomingCalls.FirstOrDefault();

            if (incomingCall == null)
            {
                return false;
            }

            dispatcherService.DispatchOnUIThread(() => TerminateCallRequested?.Invoke(this, new DoorStationEventArgs(incomingCall.CameraId, incomingCall.CallId)));
            return true;
        }

        private bool EndCalls(object arg)
        {
            // Returns true even when no call is being tracked.
            dispatcherService.DispatchOnUIThread(() => EndCallsRequested?.Invoke(this, new EventArgs()));
            return true;
        }

        private void AddIncomingCallToQueue(object sender, DoorStationEventArgs e)
        {
            // A new call from a camera already listed replaces its entry and moves it to the end;
            // for example, calls from cameras A, B and then A again leave the order B, A.
            incomingCalls.RemoveAll(id => id.CameraId == e.CameraId);
            incomingCalls.Add(new IncomingCall(e.CameraId, e.CallId));
        }

        private void RemoveCallFromQueue(object sender, DoorStationEventArgs e)
        {
            incomingCalls.RemoveAll(id => id.CameraId == e.CameraId);
        }
    }
}
