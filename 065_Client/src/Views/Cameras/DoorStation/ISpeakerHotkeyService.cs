/*
 * Events for hotkey requests to answer, ignore or terminate a door-station call, and to end calls.
 */
using System;

namespace Client.Views.Cameras.DoorStation
{
    public interface ISpeakerHotkeyService
    {
        event EventHandler<DoorStationEventArgs> AnswerCallRequested;

        event EventHandler<DoorStationEventArgs> IgnoreCallRequested;

        event EventHandler<DoorStationEventArgs> TerminateCallRequested;

        event EventHandler<EventArgs> EndCallsRequested;
    }
}
