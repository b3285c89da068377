/*
 * Finds attached DirectInput game controllers other than the jog dial, puts every axis on a -1000
 * to 1000 range and keeps them in a shared locked list. A BackgroundWorker polls each device about
 * every 30 ms and hands it to ProcessJoystickState through ReportProgress. That handler reads the
 * current state, filters it against the device's previous state, and raises move, button and error
 * events. A failed poll reports progress without a device, which raises the error event and
 * searches for devices again. JoystickStart must run before polling does anything, and
 * JoystickStop unhooks the handlers, disposes the devices and cancels the worker.
 */
namespace Client.Application.Hotkeys
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.IO;
    using System.Linq;
    using System.Threading;
    using System.Windows;
    using System.Windows.Interop;
    using Telvonex.Core.Logging;
    using Client.Application.Hotkeys.Private.Data;

    using SharpDX;
    using SharpDX.DirectInput;

    /// <summary>
    /// Handles communication with the Telvonex Joystick.
    /// </summary>
    public static class TelvonexJoystick
    {
        /// <summary>
        /// Enumerate values for the joystick axises.
        /// </summary>
        private enum TelvonexIndex
        {
            /// <summary>
            /// TelvonexX index.
            /// </summary>
            TelvonexX = 0,

            /// <summary>
            /// TelvonexY index.
            /// </summary>
            TelvonexY = 1,

            /// <summary>
            /// TelvonexZ index.
            /// </summary>
            TelvonexZ = 2
        }

        #region properties
        /// <summary>
        /// Every joystick telvonex is rescaled to -1000 to 1000, and all filter values below are in
        /// these units.
        /// </summary>
        private const int MaxValue = 1000;
        /// <summary>
        /// Lower end of the axis range set on each device in JoystickSearch.
        /// </summary>
        private const int MinValue = -1000;
        /// <summary>
        /// Pause in milliseconds between polling rounds, passed to Thread.Sleep.
        /// </summary>
        private const int JoystickStatusCheckInterval = 30;
        /// <summary>
        /// Instance-name prefix, compared case-sensitively, that selects the smaller Telvonex
        /// filter values.
        /// </summary>
        private const string TelvonexJoystickName = "TELVONEX";
        /// <summary>
        /// Any instance name containing this text is skipped during the search.
        /// </summary>
        private const string TelvonexJogDial = "TELVONEX T8313";

        /// <summary>
        /// Telvonex joysticks use a smaller dead zone, threshold and overlap than other joysticks.
        /// </summary>
        private const int TelvonexDeadZone = 50;
        /// <summary>
        /// An axis change this small or smaller is ignored; see FilterThreshold.
        /// </summary>
        private const int TelvonexThreshold = 5;
        /// <summary>
        /// Largest reversal FilterJitter ignores before it accepts a change of direction.
        /// </summary>
        private const int TelvonexOverlap = 10;

        /// <summary>
        /// Filter values for joysticks whose name does not start with TelvonexJoystickName.
        /// </summary>
        private const int PublicDeadZone = 250;
        private const int PublicThreshold = 10;
        private const int PublicOverlap = 50;

        /// <summary>
        /// Shared by the poll thread and the thread handling progress events, so every add, remove,
        /// clear and poll pass locks it.
        /// </summary>
        private static readonly IList<TelvonexJoystickDevice> JoystickDevices = new List<TelvonexJoystickDevice>();
        /// <summary>
        /// Holds the last movement direction per telvonex, -1, 0 or 1; it is shared by all joysticks,
        /// not kept per device.
        /// </summary>
        private static readonly int[] Directions = new int[Enum.GetNames(typeof(TelvonexIndex)).Length];

        /// <summary>
        /// Remembered so ProcessJoystickState can search for devices again after an error. It is
        /// replaced only when a non-null window is passed to JoystickStart.
        /// </summary>
        private static Window mainWindow;
        private static BackgroundWorker joystickPollWorker;

        /// <summary>
        /// Handles the move event from the joystick.
        /// </summary>
        public static event EventHandler<JoystickEventArgs> JoystickMove;

        /// <summary>
        /// Handles the button up event from the joystick.
        /// </summary>
        public static event EventHandler<JoystickEventArgs> JoystickButtonUp;

        /// <summary>
        /// Handles the button down event from the joystick.
        /// </summary>
        public static event EventHandler<JoystickEventArgs> JoystickButtonDown;

        /// <summary>
        /// Handles the event when the a communication error occurs while polling the state.
        /// </summary>
        public static event EventHandler JoystickError;
        #endregion

        /// <summary>
        /// Starts joystick polling.
        /// </summary>
        /// <param name="parentWindow">The window on which inputs are acquired.</param>
        public static void JoystickStart(Window parentWindow)
        {
            Log.Info("JoystickStart");

            // With a null window the old one is kept, but InitiateJoystick still gets null, so
            // JoystickSearch logs an error and returns without clearing or re-adding devices.
            if (parentWindow != null)
            {
                mainWindow = parentWindow;
            }

            InitiateJoystick(parentWindow);

            // A new worker is created on every start. ReportProgress requires
            // WorkerReportsProgress, and CancelAsync requires WorkerSupportsCancellation;
            // otherwise they throw InvalidOperationException.
            joystickPollWorker = new BackgroundWorker();

            joystickPollWorker.DoWork += JoystickPollThread;

            joystickPollWorker.ProgressChanged += ProcessJoystickState;

            joystickPollWorker.WorkerReportsProgress = true;

            joystickPollWorker.WorkerSupportsCancellation = true;

            if (!joystickPollWorker.IsBusy)
            {
                Log.Info("Background worker started");

                joystickPollWorker.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Stop joystick polling.
        /// </summary>
        public static void JoystickStop()
        {
            Log.Info("JoystickStop");

            if (joystickPollWorker == null)
            {
                return;
            }

            // Handlers are removed first, so progress reports still queued after this point no
            // longer reach ProcessJoystickState.
            joystickPollWorker.DoWork -= JoystickPollThread;

            joystickPollWorker.ProgressChanged -= ProcessJoystickState;

            try
            {
                // Disposes and clears the device list under its lock, so the poll loop iterates an
                // empty list until it sees the cancellation.
                Dispose();
            }
            catch (FileNotFoundException e)
            {
                Log.Error("File not found {0}", e);
            }

            Log.Info("Background worker stopped");

            // Only sets CancellationPending; the poll loop checks it after each sleep, so it ends
            // within about one round.
            joystickPollWorker.CancelAsync();
        }

        public static bool IsDeviceAttached()
        {
            // Only devices DirectInput reports as type Joystick count; other game controls in the
            // list do not.
            return GetDevice(SharpDX.DirectInput.DeviceType.Joystick) != null;
        }

        private static void InitiateJoystick(Window parentWindow)
        {
            Log.Info("InitiateJoystick");

            try
            {
                JoystickSearch(parentWindow);
            }
            catch (FileNotFoundException e)
            {
                Log.Error("File not found {0}", e);
            }
        }

        private static void JoystickSearch(Window parentWindow)
        {
            Log.Info("JoystickSearch");

            if (parentWindow == null)
            {
                Log.Error("Parent window is null");

                return;
            }

            // Clears the previous devices first, so a search after an error does not add a device
            // twice.
            Dispose();

            var directInput = new DirectInput();

            var joystickDevices = directInput.GetDevices(DeviceClass.GameControl, DeviceEnumerationFlags.AttachedOnly);

            // With nothing attached the list stays empty and the poll loop just sleeps.
            if (joystickDevices.Count <= 0)
            {
                return;
            }

            Log.Info("Devices found");

            var parentWindowHandle = new WindowInteropHelper(parentWindow).Handle;

            foreach (var joystickInstance in joystickDevices)
            {
                if (joystickInstance.InstanceName.Contains(TelvonexJogDial))
                {
                    continue; //// skip the jog dial, it is not a joystick
                }

                Log.Info("Joystick {0} found", joystickInstance.InstanceName);

                var joystickDevice = new Joystick(directInput, joystickInstance.InstanceGuid);

                try
                {
                    // NonExclusive and Background let the device be read while the window is
                    // unfocused and shared with other applications.
                    joystickDevice.SetCooperativeLevel(parentWindowHandle, CooperativeLevel.NonExclusive | CooperativeLevel.Background);

                    foreach (var joystickDeviceObject in joystickDevice.GetObjects())
                    {
                        if (HasPropertyOf(joystickDeviceObject, DeviceObjectTypeFlags.Telvonex))
                        {
                            // Every telvonex is set to the same range so the dead zone and hysteresis
                            // values mean the same on every device.
                            joystickDevice.GetObjectPropertiesById(joystickDeviceObject.ObjectId).Range = new InputRange(MinValue, MaxValue);
                        }
                    }

                    // The device must be acquired before Poll and GetCurrentState can read it.
                    joystickDevice.Acquire();
                }
                catch (SharpDXException e)
                {
                    // A device that fails setup is disposed and skipped; the remaining devices are
                    // still set up.
                    Log.Error("Failed to set up joystick {0}", e);
                    joystickDevice.Dispose();
                    continue;
                }
                
                // Starts from a fresh state, so the first filtering compares against its default
                // values.
                var telvonexJoystickDevice = new TelvonexJoystickDevice(joystickDevice, new TelvonexJoystickState());

                lock (JoystickDevices)
                {
                    JoystickDevices.Add(telvonexJoystickDevice);
                }
            }
        }

        private static bool HasPropertyOf(DeviceObjectInstance deviceObject, DeviceObjectTypeFlags flags)
        {
            // True when the object's id flags share any bit with the given flags.
            return (deviceObject.ObjectId.Flags & flags) != 0;
        }

        private static void JoystickPollThread(object sender, DoWorkEventArgs eventArgs)
        {
            // Reused each round and filled while the list is locked. Failed devices are removed
            // only after the pass, because changing the list inside the foreach would throw.
            IList<TelvonexJoystickDevice> failedDevices = new List<TelvonexJoystickDevice>();

            while (true)
            {
                failedDevices.Clear();

                lock (JoystickDevices)
                foreach (var joystickDevice in JoystickDevices)
                {
                    try
                    {
                        joystickDevice.JoystickDevice.Poll();

                        // The device travels as UserState; its state is read later in
                        // ProcessJoystickState.
                        joystickPollWorker.ReportProgress(0, joystickDevice);
                    }
                    catch (SharpDXException poll)
                    {
                        failedDevices.Add(joystickDevice);

                        Log.Info("Joystick poll failed {0}", poll);
                        
                        // Reporting without a UserState is the failure signal that makes the
                        // handler raise the error event and search again.
                        joystickPollWorker.ReportProgress(0);
                    }
                    catch (NullReferenceException e)
                    {
                        failedDevices.Add(joystickDevice);

                        Log.Info("Joystick error {0}", e);
                        
                        joystickPollWorker.ReportProgress(0);
                    }
                }

                Thread.Sleep(JoystickStatusCheckInterval);

                // Cancellation is checked only after the sleep, so the failed devices from the
                // last round are not removed.
                if (joystickPollWorker.CancellationPending)
                {
                    eventArgs.Cancel = true;

                    return;
                }

                lock (JoystickDevices)
                foreach (var failedDevice in failedDevices)
                {
                    failedDevice.JoystickDevice.Dispose();

                    JoystickDevices.Remove(failedDevice);
                }
            }
        }

        private static void Dispose()
        {
            Log.Info("Dispose");

            lock (JoystickDevices)
            {
                foreach (var joystickDevice in JoystickDevices)
                {
                    joystickDevice.JoystickDevice.Dispose();
                }

                JoystickDevices.Clear();
            }
        }

        /// <summary>
        /// Handles events raised from the joystick polling thread.
        /// </summary>
        /// <param name="sender">The end of the BackgroundWorker that invoked this event.</param>
        /// <param name="eventArgs">Event arguments from the BackgroundWorker.</param>
        private static void ProcessJoystickState(object sender, ProgressChangedEventArgs eventArgs)
        {
            // A null UserState means a poll failed (see JoystickPollThread).
            if (eventArgs.UserState != null)
            {
                var joystickDevice = (TelvonexJoystickDevice)eventArgs.UserState;

                try
                {
                    var isTelvonexJoystick = joystickDevice.JoystickDevice.Information.InstanceName.StartsWith(TelvonexJoystickName, StringComparison.Ordinal);

                    // The filtered result replaces the stored state and becomes the previous state
                    // for the next report. If reading fails, the stored state is kept.
                    joystickDevice.JoystickState = FilterInput(joystickDevice.JoystickState, joystickDevice.JoystickDevice.GetCurrentState(), isTelvonexJoystick);
                }
                catch (SharpDXException e)
                {
                    Log.Info("Joystick error {0}", e);

                    SendJoystickErrorEvent(sender);
                }
                catch (NullReferenceException e)
                {
                    Log.Info("Joystick error {0}", e);

                    SendJoystickErrorEvent(sender);
                }

                // Move and zoom share one event; handlers check IsMoveDetected and IsZoomDetected
                // on the state.
                if (joystickDevice.JoystickState.IsMoveDetected || joystickDevice.JoystickState.IsZoomDetected)
                {
                    SendJoystickMoveEvent(sender, joystickDevice.JoystickState);
                }

                if (joystickDevice.JoystickState.IsButtonDownDetected)
                {
                    SendJoystickButtonDownEvent(sender, joystickDevice.JoystickState);
                }

                if (joystickDevice.JoystickState.IsButtonUpDetected)
                {
                    SendJoystickButtonUpEvent(sender, joystickDevice.JoystickState);
                }
            }
            else
            {
                SendJoystickErrorEvent(sender);

                // Clears all devices and enumerates them again using the remembered window.
                InitiateJoystick(mainWindow);
            }
        }

        private static void SendJoystickMoveEvent(object sender, TelvonexJoystickState telvonexJoystickState)
        {
            JoystickMove?.Invoke(sender, new JoystickEventArgs(telvonexJoystickState));
        }

        private static void SendJoystickButtonDownEvent(object sender, TelvonexJoystickState telvonexJoystickState)
        {
            JoystickButtonDown?.Invoke(sender, new JoystickEventArgs(telvonexJoystickState));
        }

        private static void SendJoystickButtonUpEvent(object sender, TelvonexJoystickState telvonexJoystickState)
        {
            JoystickButtonUp?.Invoke(sender, new JoystickEventArgs(telvonexJoystickState));
        }

        private static void SendJoystickErrorEvent(object sender)
        {
            JoystickError?.Invoke(sender, EventArgs.Empty);
        }

        private static TelvonexJoystickDevice GetDevice(DeviceType deviceType)
        {
            // Returns the first matching device, or null if there is none.
            return JoystickDevices.FirstOrDefault(joystickDevice => joystickDevice.JoystickDevice.Information.Type == deviceType);
        }

        /// <summary>
        /// Uses a dead zone as well as threshold and overlap values for implementing hysteresis.
        /// There is no hysteresis when the joystick speed changes, as opposed to changing direction.
        /// </summary>
        /// <param name="joystickState">Joystick State.</param>
        /// <param name="deviceState">the joystick device.</param>
        /// <param name="isTelvonexJoystick">determines if the joystick is an telvonex.</param>
        /// <returns>The filtered joystick state.</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage(
            "StyleCop.CSharp.MaintainabilityRules",
            "SA1119:StatementMustNotUseUnnecessaryParenthesis",
            Justification = "Parenthesis needed for parameter to be passed as reference")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage(
            "StyleCop.CSharp.Spacing",
            "SA1008:OpeningParenthesisMustBeSpacedCorrectly",
            Justification = "Conflicts with Telvonex.Analyzers rule")]
        private static TelvonexJoystickState FilterInput(TelvonexJoystickState joystickState, JoystickState deviceState, bool isTelvonexJoystick)
        {
            // Non-Telvonex values are the defaults; the Telvonex values are smaller.
            var deadZone = PublicDeadZone;
            var threshold = PublicThreshold;
            var overlap = PublicOverlap;

            if (isTelvonexJoystick)
            {
                deadZone = TelvonexDeadZone;
                threshold = TelvonexThreshold;
                overlap = TelvonexOverlap;
            }

            var filteredJoystickState = new TelvonexJoystickState
            {
                X = deviceState.X,
                Y = deviceState.Y,
                Z = deviceState.Z
            };

            // Zoom takes whichever of Z and RotationZ has the larger magnitude. For example, Z =
            // 100 and RotationZ = -300 gives -300.
            if (Math.Abs(deviceState.Z) < Math.Abs(deviceState.RotationZ))
            {
                filteredJoystickState.Z = deviceState.RotationZ;
            }

            // Filters run in order: dead zone, then threshold, then jitter. The last two compare
            // against the previous filtered state, not the raw value.
            filteredJoystickState.X = FilterDeadZone(filteredJoystickState.X, deadZone);

            filteredJoystickState.Y = FilterDeadZone(filteredJoystickState.Y, deadZone);

            filteredJoystickState.Z = FilterDeadZone(filteredJoystickState.Z, deadZone);

            filteredJoystickState.X = FilterThreshold(filteredJoystickState.X, joystickState.X, threshold);

            filteredJoystickState.Y = FilterThreshold(filteredJoystickState.Y, joystickState.Y, threshold);

            filteredJoystickState.Z = FilterThreshold(filteredJoystickState.Z, joystickState.Z, threshold);
            
            // Directions is indexed per axis but shared across devices, so two joysticks polled
            // together update the same entries.
            filteredJoystickState.X = FilterJitter(filteredJoystickState.X, joystickState.X, ref Directions[(int)TelvonexIndex.TelvonexX], overlap);
            
            filteredJoystickState.Y = FilterJitter(filteredJoystickState.Y, joystickState.Y, ref Directions[(int)TelvonexIndex.TelvonexY], overlap);
            
            filteredJoystickState.Z = FilterJitter(filteredJoystickState.Z, joystickState.Z, ref Directions[(int)TelvonexIndex.TelvonexZ], overlap);
            
            // Any difference from the previous filtered X or Y counts as movement, including a
            // return to 0, so the stop is reported too.
            if (filteredJoystickState.X != joystickState.X || filteredJoystickState.Y != joystickState.Y)
            {
                filteredJoystickState.IsMoveDetected = true;
            }

            if (filteredJoystickState.Z != joystickState.Z)
            {
                filteredJoystickState.IsZoomDetected = true;
            }

            var deviceButtons = deviceState.Buttons;

            var oldButtons = joystickState.GetButtons();

            // The loop runs to the filtered state's button count, so deviceButtons must hold at
            // least that many entries.
            for (var index = 0; index < filteredJoystickState.GetButtons().Length; index++)
            {
                if (deviceButtons[index])
                {
                    filteredJoystickState.SetButton(index, true);

                    if (!oldButtons[index])
                    {
                        // Down is flagged only on the change from released to pressed, so a held
                        // button raises one down event.
                        filteredJoystickState.SetButtonDown(index);
                    }
                }
                else
                {
                    filteredJoystickState.SetButton(index, false);

                    if (oldButtons[index])
                    {
                        // Up is flagged only on the change from pressed to released.
                        filteredJoystickState.SetButtonUp(index);
                    }
                }
            }

            return filteredJoystickState;
        }

        /// <summary>
        /// Values inside the band become 0, and values outside it are shifted toward zero by the
        /// band width so output starts at 0. With deadZone 50: 30 gives 0, 300 gives 250, and -300
        /// gives -250.
        /// </summary>
        private static int FilterDeadZone(int value, int deadZone)
        {
            var newValue = value;

            if (Math.Abs(newValue) <= deadZone)
            {
                newValue = 0;
            }
            else if (newValue < -deadZone)
            {
                newValue += deadZone;
            }
            else
            {
                newValue -= deadZone;
            }

            return newValue;
        }

        /// <summary>
        /// Keeps the previous value when the change is within the threshold. With threshold 5: old
        /// 200 and new 204 gives 200, while new 206 gives 206.
        /// </summary>
        private static int FilterThreshold(int value, int oldValue, int threshold)
        {
            var newValue = value;

            if (Math.Abs(newValue - oldValue) <= threshold)
            {
                newValue = oldValue;
            }

            return newValue;
        }

        /// <summary>
        /// Tracks the axis's last direction of change (-1, 0 or 1). A reversal no larger than the
        /// overlap is ignored, and a larger one is accepted and flips the direction. With direction
        /// 1, old 300 and overlap 10: 290 returns 300, while 280 returns 280 and sets direction to
        /// -1.
        /// </summary>
        private static int FilterJitter(int value, int oldValue, ref int direction, int overlap)
        {
            var newValue = value;

            // A value of 0 resets the direction, so the next movement starts fresh.
            if (newValue == 0)
            {
                direction = 0;
                return newValue;
            }

            var diff = newValue - oldValue;

            // With no stored direction, the first nonzero change sets it. A zero change falls
            // through and returns the value unchanged.
            if (direction == 0 && diff != 0)
            {
                direction = diff / Math.Abs(diff);

                return newValue;
            }

            // A change in the current direction, or no change, is passed through; this is why
            // speed changes have no hysteresis.
            if (diff * direction >= 0)
            {
                return newValue;
            }

            if (Math.Abs(diff) <= overlap)
            {
                newValue = oldValue;
            }
            else
            {
                direction = diff / Math.Abs(diff);
            }

            return newValue;
        }
    }
}
