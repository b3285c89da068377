/*
 * Bridges the jog/shuttle device library to static .NET events. JogShuttleStart creates the
 * handler, subscribes to its four callbacks and takes a snapshot of the attached devices.
 * JogShuttleStop unsubscribes and empties that list, so Start must run before IsDeviceAttached is
 * used or any event can fire. Each callback wraps a fresh TelvonexJogShuttleState in
 * JogShuttleEventArgs and raises it with a null sender, usually on JogShuttleUpdate first and then
 * on the specific event. Backward jog steps are thinned out through a counter that all devices
 * share.
 */
using System.Collections.Generic;
using System.Linq;
using TelvonexJoystickModuleLib;
using Client.Application.Hotkeys.Private.Data;
using Telvonex.Core.Logging;
using System;

namespace Client.Application.Hotkeys
{
    public static class TelvonexJogShuttle
    {
        private static TelvonexJogDialHandler jogShuttleHandler;
        /// <summary>
        /// Counts -1 jog steps since the last raised jog event, across all devices.
        /// </summary>
        private static int jogWheelBackwardTrigger;
        private static List<TelvonexJogDial> jogShuttleDevices;
        public static event EventHandler<JogShuttleEventArgs> JogShuttleUpdate;
        public static event EventHandler<JogShuttleEventArgs> KeyDown;
        public static event EventHandler<JogShuttleEventArgs> KeyUp;
        public static event EventHandler<JogShuttleEventArgs> JogMoved;
        public static event EventHandler<JogShuttleEventArgs> ShuttleMoved;

        public static bool IsDeviceAttached()
        {
            // Reflects only the devices counted when JogShuttleStart ran; devices attached later
            // are not in the list.
            return jogShuttleDevices.Any();
        }

        /// <summary>
        /// Lists the attached jog/shuttle devices and listens to their buttons and wheels.
        /// </summary>
        public static void JogShuttleStart()
        {
            jogShuttleHandler = new TelvonexJogDialHandlerClass();
            jogShuttleHandler.ButtonDown += TelvonexJogShuttle_ButtonDown;
            jogShuttleHandler.ButtonUp += TelvonexJogShuttle_ButtonUp;
            jogShuttleHandler.JogMove += TelvonexJogShuttle_JogMove;
            jogShuttleHandler.ShuttleMove += TelvonexJogShuttle_ShuttleMove;
            jogShuttleDevices = new List<TelvonexJogDial>();
            // The handler exposes its devices through Count and Item(i), so the list is a snapshot
            // taken once here.
            for (int i = 0; i < jogShuttleHandler.Count; i++)
            {
                jogShuttleDevices.Add(jogShuttleHandler.Item(i));
            }
        }

        public static void JogShuttleStop()
        {
            if (jogShuttleHandler != null)
            {
                jogShuttleHandler.ButtonDown -= TelvonexJogShuttle_ButtonDown;
                jogShuttleHandler.ButtonUp -= TelvonexJogShuttle_ButtonUp;
                jogShuttleHandler.JogMove -= TelvonexJogShuttle_JogMove;
                jogShuttleHandler.ShuttleMove -= TelvonexJogShuttle_ShuttleMove;
                jogShuttleHandler = null;
            }

            // Replaced with an empty list rather than null, so IsDeviceAttached returns false
            // after a stop.
            jogShuttleDevices = new List<TelvonexJogDial>();
        }

        private static void TelvonexJogShuttle_ButtonDown(int joystickId, int buttonIndex)
        {
            TelvonexJogShuttleState jogShuttleState = new TelvonexJogShuttleState();
            jogShuttleState.SetButtonCommand(buttonIndex);
            Log.Debug("TelvonexJogShuttle_ButtonDown {0}", buttonIndex);
            JogShuttleEventArgs args = new JogShuttleEventArgs(jogShuttleState);
            // Update listeners are notified before KeyDown listeners, and both receive the same
            // args object.
            JogShuttleUpdate?.Invoke(null, args);
            KeyDown?.Invoke(null, args);
        }

        private static void TelvonexJogShuttle_ButtonUp(int jogdialid, int buttonIndex)
        {
            Log.Debug("TelvonexJogShuttle_ButtonUp {0}", buttonIndex);
            TelvonexJogShuttleState jogShuttleState = new TelvonexJogShuttleState();
            jogShuttleState.SetButtonCommand(buttonIndex);
            JogShuttleEventArgs args = new JogShuttleEventArgs(jogShuttleState);
            // Unlike button down, a release raises only KeyUp and not JogShuttleUpdate.
            KeyUp?.Invoke(null, args);
        }

        private static void TelvonexJogShuttle_JogMove(int joystickId, int moveValue)
        {
            if (moveValue == -1)
            {
                jogWheelBackwardTrigger++;
            }

            // Evaluates as (counter >= 8 && -1) || +1, so every forward step is raised but only
            // every eighth backward step. Example: seven -1 events raise nothing, and the eighth
            // brings the counter to 8 and fires. A +1 in between fires at once and resets the
            // count to 0. Any other value raises nothing.
            if (jogWheelBackwardTrigger >= 8 && moveValue == -1 || moveValue == 1)
            {
                jogWheelBackwardTrigger = 0;
                TelvonexJogShuttleState jogShuttleState = new TelvonexJogShuttleState { JogWheel = moveValue, IsJogWheelMoveDetected = true };
                JogShuttleEventArgs args = new JogShuttleEventArgs(jogShuttleState);
                JogShuttleUpdate?.Invoke(null, args);
                JogMoved?.Invoke(null, args);
            }
        }

        private static void TelvonexJogShuttle_ShuttleMove(int joystickId, int moveValue)
        {
            // Shuttle positions pass through unfiltered, and every callback raises both events.
            TelvonexJogShuttleState jogShuttleState = new TelvonexJogShuttleState { ShuttleWheel = moveValue, IsShuttleWheelMoveDetected = true };
            JogShuttleEventArgs args = new JogShuttleEventArgs(jogShuttleState);
            JogShuttleUpdate?.Invoke(null, args);
            ShuttleMoved?.Invoke(null, args);
        }
    }
}
