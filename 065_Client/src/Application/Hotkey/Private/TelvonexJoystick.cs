/*
 * Finds attached DirectInput game controllers for a WPF window, polls them on a BackgroundWorker,
 * filters their readings and raises move, zoom, button and error events. JoystickStart runs the
 * search into JoystickDevices, then the worker loop polls each device every 30 ms under
 * JoystickDevicesLock and hands it to ProcessJoystickState through ReportProgress.
 * ProcessJoystickState runs FilterInput against the device's previous state and raises the events.
 * A report that carries no device raises JoystickError and starts a new search. The device list,
 * the Directions array, the settings and the SpaceMouse input are static state shared by all
 * devices.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Interop;
using SharpDX;
using SharpDX.DirectInput;
using ClientCommonSettings = Client.Common.UI.Customization.ICustomizationClientSettings;
using Telvonex.Core.Logging;
using Telvonex.DependencyInjection;
using System.IO;

namespace Client.Application.Hotkey.Private;

/// <summary>
/// Class to handle joystick events.
/// </summary>
public static class TelvonexJoystick
{
    /// <summary>
    /// Gets the joystick move event.
    /// </summary>
    public static event EventHandler<JoystickEventArgs>? JoystickMove;

    /// <summary>
    /// Gets the joystick button down event.
    /// </summary>
    public static event EventHandler<JoystickEventArgs>? JoystickButtonDown;

    /// <summary>
    /// Gets the joystick button up event.
    /// </summary>
    public static event EventHandler<JoystickEventArgs>? JoystickButtonUp;

    /// <summary>
    /// Gets the joystick error event.
    /// </summary>
    public static event EventHandler? JoystickError;

    /// <summary>
    /// Joystick start method to start search for joysticks.
    /// </summary>
    /// <param name="parentWindow">The parent window.</param>
    public static void JoystickStart(Window parentWindow)
    {
        Log.Info("JoystickStart");
        // A null window leaves mainWindow unchanged. It is still passed on, so JoystickSearch logs
        // an error and returns, and no devices are found.
        if (parentWindow != null)
        {
            mainWindow = parentWindow;
        }

        InitiateJoystick(parentWindow);
        // With no devices found, no new worker is created or started, and the settings and dead
        // zone are not read.
        if (!JoystickDevices.Any())
        {
            return;
        }

        // ProgressChanged carries each polled device from the worker thread to
        // ProcessJoystickState. Cancellation support is what lets JoystickStop end the loop
        // through CancelAsync.
        joystickPollWorker = new BackgroundWorker();
        joystickPollWorker.DoWork += JoystickPollThread;
        joystickPollWorker.ProgressChanged += ProcessJoystickState;
        joystickPollWorker.WorkerReportsProgress = true;
        joystickPollWorker.WorkerSupportsCancellation = true;

        // The settings must be resolved before polling, because FilterInput reads the SpaceMouse
        // sensitivities from them. A dead zone of zero or less keeps the current telvonexDeadZone,
        // which is 50 unless an earlier call changed it.
        clientSettings = ServiceResolver.Resolve<ClientCommonSettings>();
        if (clientSettings.JoystickDeadZone > 0)
        {
            telvonexDeadZone = clientSettings.JoystickDeadZone;
        }

        Log.Info($"Joystick dead zone: {telvonexDeadZone}");

        if (!joystickPollWorker.IsBusy)
        {
            Log.Info("Background worker started");
            joystickPollWorker.RunWorkerAsync();
        }
    }

    /// <summary>
    /// Joystick stop method to stop search for joysticks.
    /// </summary>
    public static void JoystickStop()
    {
        Log.Info("JoystickStop");

        // If no worker was ever created, the device list is left as it is.
        if (joystickPollWorker is null)
        {
            return;
        }

        // The handlers are detached first, so progress reports still queued after this point no
        // longer reach ProcessJoystickState. Removing DoWork does not stop a loop that is already
        // running; CancelAsync below does that.
        joystickPollWorker.DoWork -= JoystickPollThread;
        joystickPollWorker.ProgressChanged -= ProcessJoystickState;
        try
        {
            // Disposing and clearing the list under the lock leaves the running loop with nothing
            // to poll until it sees the cancellation.
            Dispose();
        }
        catch (FileNotFoundException ex)
        {
            Log.Warn("File not found {0}", ex);
        }

        Log.Info("Background worker stopped");
        joystickPollWorker.CancelAsync();
    }

    /// <summary>
    /// Determines whether [is device attached].
    /// </summary>
    /// <returns>
    ///   <c>true</c> if [is device attached]; otherwise, <c>false</c>.
    /// </returns>
    public static bool IsDeviceAttached()
    {
        // Returns true when a listed device reports the DirectInput Joystick type, or when any
        // listed device is flagged as a SpaceMouse. A list that holds only other controller types
        // gives false.
        return GetDevice(DeviceType.Joystick) != null || IsSpaceMouseAttached();
    }

    /// <summary>
    /// Determines whether spacemouse is attached.
    /// </summary>
    /// <returns>
    ///   <c>true</c> if [is space mouse attached]; otherwise, <c>false</c>.
    /// </returns>
    public static bool IsSpaceMouseAttached()
    {
        return JoystickDevices.Any(j => j.IsSpaceMouse);
    }

    /// <summary>
    /// Initiate joystick.
    /// </summary>
    /// <param name="parentWindow">The parent window.</param>
    private static void InitiateJoystick(Window parentWindow)
    {
        Log.Info("InitiateJoystick");
        // Only FileNotFoundException is caught here; any other exception from the search reaches
        // the caller.
        try
        {
            JoystickSearch(parentWindow);
        }
        catch (FileNotFoundException e)
        {
            Log.Error("File not found {0}", e);
        }
    }

    /// <summary>
    /// Search for joysticks and initiate it.
    /// </summary>
    /// <exception cref="FileNotFoundException">Error testing function.</exception>
    private static void JoystickSearch(Window parentWindow)
    {
        Log.Info("JoystickSearch");
        if (parentWindow == null)
        {
            Log.Error("Parent window is null");
            return;
        }

        // Releasing the earlier devices first keeps a repeated search, such as the one after a
        // poll error, from adding the same controllers twice.
        Dispose();

        DirectInput directInput = new DirectInput();

        IList<DeviceInstance>? allDevices;

        try
        {
            // Only game controllers that are attached right now are listed. An access violation
            // ends the search with the list left empty.
            allDevices = directInput.GetDevices(DeviceClass.GameControl, DeviceEnumerationFlags.AttachedOnly);
        }
        catch (AccessViolationException ex)
        {
            Log.Info($"Unable to retrieve devices {ex}");
            return;
        }

        if (allDevices.Count <= 0)
        {
            return;
        }

        Log.Info("Devices found");

        // SetCooperativeLevel needs the native handle of the window.
        var actWindow = new WindowInteropHelper(parentWindow).Handle;

        foreach (DeviceInstance deviceInstance in allDevices)
        {
            // A device is skipped if its instance name contains any entry of
            // DoNotUseAsJoystickList as an ordinal, case-sensitive substring.
            if (DoNotUseAsJoystickList.Any(m => deviceInstance.InstanceName.Contains(m, StringComparison.Ordinal)))
            {
                continue;
            }

            Log.Info("Joystick {0} found", deviceInstance.InstanceName);

            Joystick joystickDevice;
            try
            {
                joystickDevice = new Joystick(directInput, deviceInstance.InstanceGuid);
            }
            catch (SharpDXException ex)
            {
                Log.Error($"Failed to create joystick {ex}");
                continue;
            }

            try
            {
                // With NonExclusive and Background, the device is read even when the window has no
                // focus, and other programs can still use it.
                joystickDevice.SetCooperativeLevel(actWindow, CooperativeLevel.NonExclusive | CooperativeLevel.Background);

                foreach (DeviceObjectInstance deviceObject in joystickDevice.GetObjects())
                {
                    // Only objects whose ObjectId flags include the Telvonex type get the new
                    // range; all other objects keep their own ranges.
                    if (HasPropertyOf(deviceObject, DeviceObjectTypeFlags.Telvonex))
                    {
                        // Every telvonex is rescaled to -1000..1000, so dead zone, threshold and overlap
                        // are in these units. For example, a dead zone of 250 is a quarter of full
                        // deflection.
                        joystickDevice.GetObjectPropertiesById(deviceObject.ObjectId).Range = new InputRange(
                            MinValue,
                            MaxValue
                        );
                    }
                }

                // The range must be set before Acquire. If any setup step fails, the device is
                // disposed and skipped, and the remaining devices are still set up.
                joystickDevice.Acquire();
            }
            catch (SharpDXException ex)
            {
                Log.Error($"Failed to set up joystick {ex}");
                joystickDevice.Dispose();
                continue;
            }
            // A new device starts from an empty state, so its first poll is compared against zero
            // axes and released buttons.
            var joystickState = new TelvonexJoystickState();
            var telvonexJoystickDevice = new TelvonexJoystickDevice(
                joystickDevice,
                joystickState,
                SpecialJoysticks.Any(m => deviceInstance.InstanceName.Contains(m, StringComparison.Ordinal))
            );
            // There is one spaceMouseInput for all devices, and it is built on mainWindow. A later
            // SpaceMouse replaces the earlier instance.
            if (telvonexJoystickDevice.IsSpaceMouse)
            {
                spaceMouseInput = new SpaceMouseInput(mainWindow);
            }

            // The lock is needed because the poll loop may be walking this list on the worker
            // thread.
            lock (JoystickDevicesLock)
            {
                JoystickDevices.Add(telvonexJoystickDevice);
            }
        }
    }

    private static bool HasPropertyOf(DeviceObjectInstance deviceObject, DeviceObjectTypeFlags flags)
    {
        // Returns true if any bit of flags is set in the object's identifier flags.
        return (deviceObject.ObjectId.Flags & flags) != 0;
    }

    private static void JoystickPollThread(object? sender, DoWorkEventArgs eventArgs)
    {
        IList<TelvonexJoystickDevice> faultyJoysticks = [];

        while (true)
        {
            faultyJoysticks.Clear();

            // ReportProgress only posts the device. ProcessJoystickState runs later, on the
            // context captured when the worker started, outside this lock.
            lock (JoystickDevicesLock)
            {
                foreach (TelvonexJoystickDevice telvonexJoystickDevice in JoystickDevices)
                {
                    try
                    {
                        telvonexJoystickDevice.JoystickDevice.Poll();
                        joystickPollWorker?.ReportProgress(0, telvonexJoystickDevice);
                    }
                    catch (SharpDXException ex)
                    {
                        faultyJoysticks.Add(telvonexJoystickDevice);
                        Log.Info("Joystick poll failed {0}", ex);
                        // A report with no user state is the error signal. ProcessJoystickState
                        // then raises JoystickError and runs a new search.
                        joystickPollWorker?.ReportProgress(0);
                    }
                    catch (NullReferenceException ex)
                    {
                        faultyJoysticks.Add(telvonexJoystickDevice);
                        Log.Info("Joystick error {0}", ex);
                        joystickPollWorker?.ReportProgress(0);
                    }
                }
            }

            // JoystickStatusCheckInterval is in milliseconds, so each device is polled at most
            // about 33 times a second.
            Thread.Sleep(JoystickStatusCheckInterval);

            // The loop only ends here, after the sleep. A cancel request therefore takes effect
            // after the current pass and one more interval.
            if (joystickPollWorker?.CancellationPending != null && joystickPollWorker.CancellationPending)
            {
                eventArgs.Cancel = true;
                return;
            }

            // Faulty devices are disposed and removed under the lock. This happens after the
            // sleep, so the device list is not changed while it is being walked.
            lock (JoystickDevicesLock)
            {
                foreach (TelvonexJoystickDevice faultyJoystick in faultyJoysticks)
                {
                    faultyJoystick.JoystickDevice.Dispose();
                    JoystickDevices.Remove(faultyJoystick);
                }
            }
        }
    }

    private static void Dispose()
    {
        // Releases every DirectInput device and empties the list. It runs both before each search
        // and on stop.
        Log.Info("Dispose");
        lock (JoystickDevicesLock)
        {
            foreach (TelvonexJoystickDevice telvonexJoystickDevice in JoystickDevices)
            {
                telvonexJoystickDevice.JoystickDevice.Dispose();
            }

            JoystickDevices.Clear();
        }
    }

    private static void ProcessJoystickState(object? sender, ProgressChangedEventArgs eventArgs)
    {
        // A null user state means a poll failed in the loop.
        if (eventArgs.UserState != null)
        {
            var telvonexJoystickDevice = (TelvonexJoystickDevice)eventArgs.UserState;

            try
            {
                // Devices whose name starts with TELVONEX (ordinal, case-sensitive) get the
                // configurable dead zone and tighter filtering.
                var isTelvonexJoystick = telvonexJoystickDevice.JoystickDevice.Information.InstanceName.StartsWith(
                    TelvonexJoystickName,
                    StringComparison.Ordinal
                );
                // The previous filtered state goes in so changes and button edges can be found.
                // The result replaces it, and the next poll is compared against it.
                telvonexJoystickDevice.JoystickState = FilterInput(
                    telvonexJoystickDevice.JoystickState,
                    telvonexJoystickDevice.JoystickDevice.GetCurrentState(),
                    isTelvonexJoystick,
                    telvonexJoystickDevice.IsSpaceMouse
                );
            }
            catch (SharpDXException ex)
            {
                Log.Info("Joystick error {0}", ex);
                SendJoystickErrorEvent(sender);
            }
            catch (NullReferenceException ex)
            {
                Log.Info("Joystick error {0}", ex);
                SendJoystickErrorEvent(sender);
            }

            // One move event covers both a pan or tilt change and a zoom change. Button down and
            // button up events can both be raised from one report, for different buttons.
            if (telvonexJoystickDevice.JoystickState.IsMoveDetected || telvonexJoystickDevice.JoystickState.IsZoomDetected)
            {
                SendJoystickMoveEvent(sender, telvonexJoystickDevice.JoystickState);
            }

            if (telvonexJoystickDevice.JoystickState.IsButtonDownDetected)
            {
                SendJoystickButtonDownEvent(sender, telvonexJoystickDevice.JoystickState);
            }

            if (telvonexJoystickDevice.JoystickState.IsButtonUpDetected)
            {
                SendJoystickButtonUpEvent(sender, telvonexJoystickDevice.JoystickState);
            }
        }
        else
        {
            // Runs on the reporting context. The new search disposes and clears all devices and
            // lists them again using mainWindow.
            SendJoystickErrorEvent(sender);
            InitiateJoystick(mainWindow);
        }
    }

    private static void SendJoystickMoveEvent(object? sender, TelvonexJoystickState telvonexJoystickState)
    {
        JoystickMove?.Invoke(sender, new JoystickEventArgs(telvonexJoystickState));
    }

    private static void SendJoystickButtonDownEvent(object? sender, TelvonexJoystickState telvonexJoystickState)
    {
        JoystickButtonDown?.Invoke(sender, new JoystickEventArgs(telvonexJoystickState));
    }

    private static void SendJoystickButtonUpEvent(object? sender, TelvonexJoystickState telvonexJoystickState)
    {
        JoystickButtonUp?.Invoke(sender, new JoystickEventArgs(telvonexJoystickState));
    }

    private static void SendJoystickErrorEvent(object? sender)
    {
        JoystickError?.Invoke(sender, EventArgs.Empty);
    }

    private static TelvonexJoystickDevice? GetDevice(DeviceType deviceType)
    {
        // Returns the first device whose DirectInput type matches, or null if none does.
        return JoystickDevices.FirstOrDefault(joystickDevice => joystickDevice.JoystickDevice.Information.Type == deviceType);
    }

    /// <summary>
    /// Remove unwanted jitter at small values on the telvonex.
    /// Apply dead zone, deactivate threshold, deactivate jitter.
    /// </summary>
    /// <param name="joystickState">Current state.</param>
    /// <param name="deviceState">Input state.</param>
    /// <param name="isTelvonexJoystick">True if Telvonex joystick.</param>
    /// <param name="isSpaceMouse">True if SpaceMouse.</param>
    /// <returns>The filtered joysticek state.</returns>
    private static TelvonexJoystickState FilterInput(
        TelvonexJoystickState joystickState,
        JoystickState deviceState,
        bool isTelvonexJoystick,
        bool isSpaceMouse
    )
    {
        // Generic devices use dead zone 250, threshold 10 and overlap 50. Devices whose name
        // starts with TELVONEX use telvonexDeadZone (50 by default), threshold 5 and overlap 10.
        int deadZone = PublicDeadZone;
        var threshold = PublicThreshold;
        var overlap = PublicOverlap;

        if (isTelvonexJoystick)
        {
            deadZone = telvonexDeadZone;
            threshold = TelvonexThreshold;
            overlap = TelvonexOverlap;
        }

        var filteredJoystickState = new TelvonexJoystickState();

        // Checked after the Telvonex case, so SpaceMouse values win if both apply.
        if (isSpaceMouse)
        {
            deadZone = SpaceMouseDeadZone;
            threshold = SpaceMouseThreshold;
            overlap = SpaceMouseOverlap;

            // Each sensitivity is divided by 25. For example, a PanSensitivity of 50 gives a
            // factor of 2.0, so a SpaceMouse X of 120 becomes 240. This needs clientSettings,
            // which JoystickStart resolves.
            double panFactor =
                clientSettings.PanSensitivity / Convert.ToDouble(SpaceMouseSensitivityDivisor); // Calculate compensation factor.
            double tiltFactor =
                clientSettings.TiltSensitivity / Convert.ToDouble(SpaceMouseSensitivityDivisor); // Calculate compensation factor.
            double zoomFactor =
                clientSettings.ZoomSensitivity / Convert.ToDouble(SpaceMouseSensitivityDivisor); // Calculate compensation factor.

            if (spaceMouseInput != null)
            {
                filteredJoystickState.X = (int)(spaceMouseInput.X * panFactor);
                filteredJoystickState.Y = (int)(spaceMouseInput.Y * tiltFactor);
                filteredJoystickState.Z = (int)(spaceMouseInput.RotationZ * zoomFactor);
            }
            else
            {
                // With no SpaceMouseInput, all three axes stay at zero, and only buttons can cause
                // events.
                filteredJoystickState.X = 0;
                filteredJoystickState.Y = 0;
                filteredJoystickState.Z = 0;
            }
        }
        else
        {
            filteredJoystickState.X = deviceState.X;
            filteredJoystickState.Y = deviceState.Y;
            filteredJoystickState.Z = deviceState.Z;

            // Z takes whichever of Z and RotationZ has the larger magnitude. For example, Z=100
            // and RotationZ=-300 gives -300. A tie keeps Z.
            if (Math.Abs(deviceState.Z) < Math.Abs(deviceState.RotationZ))
            {
                filteredJoystickState.Z = deviceState.RotationZ;
            }
        }

        // The three filters run in order: dead zone, then threshold, then jitter. Each one works
        // on the output of the one before.
        filteredJoystickState.X = FilterDeadZone(filteredJoystickState.X, deadZone);
        filteredJoystickState.Y = FilterDeadZone(filteredJoystickState.Y, deadZone);
        filteredJoystickState.Z = FilterDeadZone(filteredJoystickState.Z, deadZone);

        filteredJoystickState.X = FilterThreshold(filteredJoystickState.X, joystickState.X, threshold);
        filteredJoystickState.Y = FilterThreshold(filteredJoystickState.Y, joystickState.Y, threshold);
        filteredJoystickState.Z = FilterThreshold(filteredJoystickState.Z, joystickState.Z, threshold);

        // Directions keeps the last movement sign per telvonex between calls.
        filteredJoystickState.X = FilterJitter(filteredJoystickState.X, joystickState.X, ref Directions[(int)TelvonexIndex.TelvonexX], overlap);
        filteredJoystickState.Y = FilterJitter(filteredJoystickState.Y, joystickState.Y, ref Directions[(int)TelvonexIndex.TelvonexY], overlap);
        filteredJoystickState.Z = FilterJitter(filteredJoystickState.Z, joystickState.Z, ref Directions[(int)TelvonexIndex.TelvonexZ], overlap);

        // The flags compare against the previous filtered state. A stick held still, even at full
        // deflection, raises no further move events.
        if (filteredJoystickState.X != joystickState.X || filteredJoystickState.Y != joystickState.Y)
        {
            filteredJoystickState.IsMoveDetected = true;
        }

        if (filteredJoystickState.Z != joystickState.Z)
        {
            filteredJoystickState.IsZoomDetected = true;
        }

        var deviceButtons = deviceState.Buttons;
        var telvonexButtons = joystickState.GetButtons();
        // Edge detection: a button pressed now and not before gets a down mark; a button released
        // now and pressed before gets an up mark.
        for (int index = 0; index < filteredJoystickState.GetButtons().Length; index++)
        {
            if (deviceButtons[index])
            {
                filteredJoystickState.SetButton(index, true);
                if (!telvonexButtons[index])
                {
                    filteredJoystickState.SetButtonDown(index);
                }
            }
            else
            {
                filteredJoystickState.SetButton(index, false);
                if (telvonexButtons[index])
                {
                    filteredJoystickState.SetButtonUp(index);
                }
            }
        }

        return filteredJoystickState;
    }

    /// <summary>
    /// The deadZone is subtracted so output starts at zero at the edge of the zone. With 250: 200
    /// gives 0, 400 gives 150 and -400 gives -150.
    /// </summary>
    private static int FilterDeadZone(int value, int deadZone)
    {
        var tempValue = value;
        if (Math.Abs(tempValue) <= deadZone)
        {
            tempValue = 0;
        }
        else if (tempValue < -deadZone)
        {
            tempValue += deadZone;
        }
        else
        {
            tempValue -= deadZone;
        }

        return tempValue;
    }

    /// <summary>
    /// A non-zero value within the threshold of the old value keeps the old value. With threshold
    /// 10 and old value 150, 158 stays 150 but 165 passes. A value of zero always passes, so a
    /// released stick returns to rest.
    /// </summary>
    private static int FilterThreshold(int value, int oldValue, int threshold)
    {
        var tempValue = value;
        if (value != 0 && Math.Abs(tempValue - oldValue) <= threshold)
        {
            tempValue = oldValue;
        }

        return tempValue;
    }

    /// <summary>
    /// direction holds the sign of the last accepted movement, and zero resets it. A first change
    /// sets it, and movement in the same direction passes. A reversal within overlap keeps the old
    /// value; a larger one is accepted and flips direction. With overlap 50, direction +1 and old
    /// 300: 270 is held at 300, while 240 is accepted and sets direction to -1.
    /// </summary>
    private static int FilterJitter(int value, int oldValue, ref int direction, int overlap)
    {
        var tempValue = value;
        if (tempValue == 0)
        {
            direction = 0;
            return tempValue;
        }

        var difference = tempValue - oldValue;

        if (direction == 0 && difference != 0)
        {
            direction = difference / Math.Abs(difference);
            return tempValue;
        }

        if (difference * direction >= 0)
        {
            return tempValue;
        }

        if (Math.Abs(difference) <= overlap)
        {
            tempValue = oldValue;
        }
        else
        {
            direction = difference / Math.Abs(difference);
        }

        return tempValue;
    }

    private enum TelvonexIndex
    {
        TelvonexX,
        TelvonexY,
        TelvonexZ,
    }

    private const int MaxValue = 1000;

    /// <summary>
    /// Range set on every telvonex during the search.
    /// </summary>
    private const int MinValue = -1000;
    /// <summary>
    /// This is the sleep between poll passes, in milliseconds.
    /// </summary>
    private const int JoystickStatusCheckInterval = 30;
    /// <summary>
    /// This is compared as an ordinal, case-sensitive prefix of the instance name.
    /// </summary>
    private const string TelvonexJoystickName = "TELVONEX";
    private const int TelvonexThreshold = 5;
    private const int TelvonexOverlap = 10;

    /// <summary>
    /// These values apply to devices that are neither Telvonex-named nor SpaceMouse.
    /// </summary>
    private const int PublicDeadZone = 250;
    private const int PublicThreshold = 10;
    private const int PublicOverlap = 50;

    /// <summary>
    /// No dead zone is applied to SpaceMouse values, only threshold and jitter filtering.
    /// </summary>
    private const int SpaceMouseDeadZone = 0;
    private const int SpaceMouseThreshold = 10;
    private const int SpaceMouseOverlap = 10;
    private const int SpaceMouseSensitivityDivisor = 25;

    /// <summary>
    /// These are substrings; a device whose instance name contains one of them is never opened.
    /// </summary>
    private static readonly List<string> DoNotUseAsJoystickList = ["TELVONEX T8313", "Keypad"];
    /// <summary>
    /// A device whose name contains one of these is flagged as a SpaceMouse.
    /// </summary>
    private static readonly List<string> SpecialJoysticks = ["SpaceMouse"];

    /// <summary>
    /// This list is changed only under JoystickDevicesLock in the search, the poll loop and
    /// Dispose.
    /// </summary>
    private static readonly IList<TelvonexJoystickDevice> JoystickDevices = [];

    private static readonly object JoystickDevicesLock = new();

    /// <summary>
    /// One slot per TelvonexIndex member.
    /// </summary>
    private static readonly int[] Directions = new int[Enum.GetNames(typeof(TelvonexIndex)).Length];

    /// <summary>
    /// This stays null until JoystickStart finds at least one device.
    /// </summary>
    private static ClientCommonSettings? clientSettings;

    /// <summary>
    /// Used for Telvonex joysticks unless settings give a positive value.
    /// </summary>
    private static int telvonexDeadZone = 50;

    /// <summary>
    /// Holds the last non-null window given to JoystickStart; later searches after a poll error use
    /// it.
    /// </summary>
    private static Window mainWindow;
    /// <summary>
    /// Dispose does not clear this, so it outlives the device list.
    /// </summary>
    private static SpaceMouseInput? spaceMouseInput;
    private static BackgroundWorker? joystickPollWorker;
}
