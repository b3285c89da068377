/*
 * Keeps three hotkey lists: built-in defaults created in the constructor, a stored list read and
 * written through the settings base, and a locked working copy that the UI edits. After a load,
 * LoadCompleted clones the stored entries into the working copy, leaving out navigate-to-camera
 * and navigate-to-view-by-id entries, and then reconciles the copy with the defaults. Before a
 * save, SaveStarting writes back only the working entries that differ from a default and drops
 * older stored matches. ResetToDefault and LoadDefault replace the working copy with fresh clones
 * of the defaults. The add and delete events fire only when a caller invokes the matching Send
 * method.
 */
using TelvonexJoystickModuleLib;
using Telvonex.ClientCommunication.Prism;
using Telvonex.Core.DependencyInjection;
using CA.Core.ApplicationSettings;
using Client.Application.Hotkey.Private;
using Client.Common.Settings;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Xml.Serialization;

namespace Client.Application.Hotkey.Settings
{
    /// <summary>
    /// Holds the hotkey settings.
    /// </summary>
    [SingleInstance]
    [XmlRoot("HotkeySettings")]
    public class HotkeySettings : SettingBase, IHotkeySettings
    {
        /// <summary>
        /// Tokens joined with "+" to build keyboard patterns, so Control + "+" + Shift + "+L"
        /// yields "CONTROL+SHIFT+L". Plus and Comma carry brackets and Minus does not, so Control +
        /// "+" + Plus yields "CONTROL+[+]".
        /// </summary>
        public const string Control = "CONTROL";
        public const string Shift = "SHIFT";
        public const string Alt = "ALT";
        public const string Left = "LEFT";
        public const string Right = "RIGHT";
        public const string Up = "UP";
        public const string Down = "DOWN";
        public const string Plus = "[+]";
        public const string Minus = "-";
        public const string Comma = "[,]";
        public const string Tab = "TAB";
        public const string Space = "SPACE";

        /// <summary>
        /// Number of GotoPresetByIndex defaults, with ids 0 to 19. Only the first nine get a
        /// keyboard pattern and only the first four get a joystick pattern.
        /// </summary>
        private const int MaxNumberOfPresets = 20;

        /// <summary>
        /// Holds a copy of the hotkeys loaded. This copy is the list the operator is working with (via the UI).
        /// </summary>
        [XmlIgnore]
        private Collection<HotkeyModel> workingHotkeys = new Collection<HotkeyModel>();

        /// <summary>
        /// DefaultHotkeys must exist before GenerateDefaultHotkeys runs, because every
        /// AddDefaultHotkey call appends to it. Hotkeys is set through the base store so it holds
        /// an empty list until a load replaces it.
        /// </summary>
        public HotkeySettings()
        {
            DefaultHotkeys = new Collection<HotkeyModel>();
            Hotkeys = new List<HotkeyModel>();

            GenerateDefaultHotkeys();
        }

        /// <summary>
        /// Raised only through SendHotkeysAddedEvent; adding to the working copy does not raise it.
        /// </summary>
        public event EventHandler<HotkeyAddedEventArgs> HotkeyAddedEvent;

        public event EventHandler<HotkeyDeletedEventArgs> HotkeyDeletedEvent;

        /// <summary>
        /// Gets the version property of this setting.
        /// </summary>
        /// <value>
        /// The version.
        /// </value>
        public override int Version
        {
            // Reported schema number of this setting, fixed at 4 for every instance.
            get { return 4; }
        }

        /// <summary>
        /// Gets the name of the file this setting stores/reads in/from.
        /// </summary>
        /// <value>
        /// The name of the file.
        /// </value>
        public override string FilePath
        {
            // Resolved through the service locator on every access, so ILocations must be
            // registered before this property is read.
            get { return ServiceLocator.Get<ILocations>().HotkeySettingsFilePath; }
        }

        public override bool IsFlat
        {
            get { return true; }
        }

        /// <summary>
        /// Gets or sets the hotkeys.
        /// </summary>
        /// <value>
        /// The hotkeys.
        /// </value>
        [XmlArray("Hotkeys")]
        [XmlArrayItem("Hotkey")]
        public List<HotkeyModel> Hotkeys 
        { 
            // Backed by the base class Get/Set store rather than a field. SaveStarting adds to and
            // removes from the list this getter returns.
            get { return Get<List<HotkeyModel>>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Gets the hotkeys (working copy).
        /// Use this if the actual list of hotkeys will be based upon user modification.
        /// </summary>
        /// <value>
        /// A list of hotkeys.
        /// </value>
        [XmlIgnore]
        public IEnumerable<HotkeyModel> WorkingHotkeys
        {
            get
            {
                // The lock is the same one every mutator takes, so a reader never sees a
                // half-rebuilt list.
                lock (workingHotkeys)
                {
                    // Returns a snapshot, so callers can enumerate while other threads add or
                    // remove entries. The HotkeyModel objects are the same instances, so editing
                    // one changes the working copy.
                    return workingHotkeys.ToList();
                }
            }
        }

        /// <summary>
        /// Gets or sets the default hotkeys.
        /// </summary>
        /// <value>
        /// The default hotkeys.
        /// </value>
        [XmlIgnore]
        public Collection<HotkeyModel> DefaultHotkeys { get; set; }

        /// <summary>
        /// The keypad pattern strings are recomputed through KeypadHelper on each access from a
        /// KEYPAD_BUTTON value. For example, KeypadView comes from the DELETE button and
        /// KeypadCamera from INSERT.
        /// </summary>
        private static string KeypadView
        {
            get { return KeypadHelper.ConvertToString(KEYPAD_BUTTON.DELETE); }
        }

        private static string KeypadCamera
        {
            get { return KeypadHelper.ConvertToString(KEYPAD_BUTTON.INSERT); }
        }

        private static string KeypadTool
        {
            get { return KeypadHelper.ConvertToString(KEYPAD_BUTTON.HOME); }
        }

        private static string KeypadTab
        {
            get { return KeypadHelper.ConvertToString(KEYPAD_BUTTON.PERIOD); }
        }

        private static string KeypadAlt
        {
            get { return KeypadHelper.ConvertToString(KEYPAD_BUTTON.END); }
        }

        private static string Keypad1
        {
            get { return KeypadHelper.ConvertToString(KEYPAD_BUTTON.KP1); }
        }

        private static string KeypadF1
        {
            get { return KeypadHelper.ConvertToString(KEYPAD_BUTTON.F1); }
        }

        private static string KeypadF2
        {
            get { return KeypadHelper.ConvertToString(KEYPAD_BUTTON.F2); }
        }

        private static string KeypadF3
        {
            get { return KeypadHelper.ConvertToString(KEYPAD_BUTTON.F3); }
        }

        private static string KeypadF4
        {
            get { return KeypadHelper.ConvertToString(KEYPAD_BUTTON.F4); }
        }

        private static string KeypadF5
        {
            get { return KeypadHelper.ConvertToString(KEYPAD_BUTTON.F5); }
        }

        private static string KeypadF10
        {
            get { return KeypadHelper.ConvertToString(KEYPAD_BUTTON.F10); }
        }

        private static string KeypadPlus
        {
            get { return KeypadHelper.ConvertToString(KEYPAD_BUTTON.PLUS); }
        }

        private static string KeypadMinus
        {
            get { return KeypadHelper.ConvertToString(KEYPAD_BUTTON.MINUS); }
        }

        /// <summary>
        /// The joystick pattern strings are built by casting a JOYSTICK_BUTTON to int before
        /// conversion. The mapping is not sequential by name: Previous is T1, PlayPause is T2, Next
        /// is T3 and Flag is T4.
        /// </summary>
        private static string JoystickJ4
        {
            get { return JoystickHelper.ConvertToString((int)JOYSTICK_BUTTON.JB4); }
        }

        private static string JoystickJ5
        {
            get { return JoystickHelper.ConvertToString((int)JOYSTICK_BUTTON.JB5); }
        }

        private static string JoystickJ6
        {
            get { return JoystickHelper.ConvertToString((int)JOYSTICK_BUTTON.JB6); }
        }

        private static string JoystickPrevious
        {
            get { return JoystickHelper.ConvertToString((int)JOYSTICK_BUTTON.T1); }
        }

        private static string JoystickNext
        {
            get { return JoystickHelper.ConvertToString((int)JOYSTICK_BUTTON.T3); }
        }

        private static string JoystickPlayPause
        {
            get { return JoystickHelper.ConvertToString((int)JOYSTICK_BUTTON.T2); }
        }

        private static string JoystickFlag
        {
            get { return JoystickHelper.ConvertToString((int)JOYSTICK_BUTTON.T4); }
        }

        private static string JoystickM1
        {
            get { return JoystickHelper.ConvertToString((int)JOYSTICK_BUTTON.B1); }
        }

        private static string JoystickM2
        {
            get { return JoystickHelper.ConvertToString((int)JOYSTICK_BUTTON.B2); }
        }

        private static string JoystickTopLeft
        {
            get { return JoystickHelper.ConvertToString((int)JOYSTICK_BUTTON.JB7); }
        }

        private static string JoystickTopRight
        {
            get { return JoystickHelper.ConvertToString((int)JOYSTICK_BUTTON.JB8); }
        }

        private static string JoystickTopLeftToggled
        {
            get { return JoystickHelper.ConvertToString((int)JOYSTICK_BUTTON.LJB4); }
        }

        private static string JoystickTopRightToggled
        {
            get { return JoystickHelper.ConvertToString((int)JOYSTICK_BUTTON.RJB4); }
        }

        /// <summary>
        /// The jog pattern strings come from JOG_BUTTON values, also cast to int. For example,
        /// Previous is C, PlayPause is Z and Next is V.
        /// </summary>
        private static string JogLeft
        {
            get { return JogHelper.ConvertToString((int)JOG_BUTTON.LEFT); }
        }

        private static string JogFlag
        {
            get { return JogHelper.ConvertToString((int)JOG_BUTTON.X); }
        }

        private static string JogPrevious
        {
            get { return JogHelper.ConvertToString((int)JOG_BUTTON.C); }
        }

        private static string JogPlayPause
        {
            get { return JogHelper.ConvertToString((int)JOG_BUTTON.Z); }
        }

        private static string JogNext
        {
            get { return JogHelper.ConvertToString((int)JOG_BUTTON.V); }
        }

        private static string JogRight
        {
            get { return JogHelper.ConvertToString((int)JOG_BUTTON.RIGHT); }
        }

        /// <summary>
        /// Resets the hotkeys to default.
        /// </summary>
        public void ResetToDefault()
        {
            // Each default is cloned so that UI edits to the working copy never alter
            // DefaultHotkeys, which SaveStarting and UpdateHotkeyList compare against. Clearing
            // and refilling under one lock keeps readers from seeing an empty or partial list.
            lock (workingHotkeys)
            {
                workingHotkeys.Clear();
                foreach (var hotkey in DefaultHotkeys.Select(h => (HotkeyModel)h.Clone()))
                {
                    workingHotkeys.Add(hotkey);
                }
            }
        }

        public void SendHotkeysAddedEvent(IEnumerable<HotkeyModel> addedHotkeys)
        {
            // The sequence is materialized with ToList before wrapping, so later changes to the
            // caller's sequence do not alter the event args. With no subscribers, nothing is
            // invoked.
            HotkeyAddedEvent?.Invoke(this, new HotkeyAddedEventArgs(new ReadOnlyCollection<HotkeyModel>(addedHotkeys.ToList())));
        }

        public void SendHotkeysDeletedEvent(IEnumerable<HotkeyModel> hotkeysDeleted)
        {
            // Same snapshotting as the added event: the ReadOnlyCollection wraps a fresh list, not
            // the caller's sequence.
            HotkeyDeletedEvent?.Invoke(this, new HotkeyDeletedEventArgs(new ReadOnlyCollection<HotkeyModel>(hotkeysDeleted.ToList())));
        }

        /// <summary>
        /// Loads the default values.
        /// </summary>
        public override void LoadDefault()
        {
            // The base load runs first, and the working copy is then set to plain clones of the
            // defaults. UpdateHotkeyList is not needed here because the copy already matches the
            // defaults exactly.
            base.LoadDefault();
            ResetToDefault();
        }

        public override void SaveStarting()
        {
            // The defaults are snapshotted once, before the loop, for the identity checks. Working
            // entries identical to a default are not stored, so the file keeps only user
            // overrides. For example, if OpenLogs is rebound to CONTROL+L, any stored IsSame match
            // is replaced by the working entry; if it is set back to CONTROL+SHIFT+L, the stored
            // entry is only removed.
            var defaultHotkeys = DefaultHotkeys.ToList();
            //copy the working hotkeys to the saved hotkey list
            lock (workingHotkeys)
            {
                foreach (var workingHotkey in workingHotkeys)
                {
                    // The non-default branch: the working entry differs from every default, so it
                    // becomes the stored override.
                    if (!defaultHotkeys.Contains(h => h.IsIdentical(workingHotkey)))
                    {
                        //find an entry in the current (possibly modified) collection that matches this one by name of the hotkey action to bind (regardless of pattern)
                        var matchingHotkey = Hotkeys.FirstOrDefault(h => h.IsSame(workingHotkey));
                        // Clears the older stored entry before the new one is appended, so one
                        // action does not end up stored twice.
                        if (matchingHotkey != null)
                        {
                            //remove this one, as we have just found a newer one
                            Hotkeys.Remove(matchingHotkey);
                        }

                        //Camera and view hotkeys are added in the navigate to camera and view dialogs
                        if (!IsCameraOrViewHotkeyDefault(workingHotkey))
                        {
                            // Navigate-to-camera or view-by-id entries with no patterns skip this
                            // add, so they end up dropped from the stored list rather than saved
                            // empty. The working instance itself is stored, not a clone, so after
                            // a save both lists share these objects.
                            Hotkeys.Add(workingHotkey);
                        }
                    }
                    else
                    {
                        //find an entry in the current (possibly modified) collection that matches this one
                        var matchingHotkey = Hotkeys.FirstOrDefault(h => h.IsSame(workingHotkey));
                        // The working entry equals a default, so any stored override for it is
                        // removed and the default applies again after the next load.
                        if (matchingHotkey != null)
                        {
                            //remove this one, as we have just found a newer one
                            Hotkeys.Remove(matchingHotkey);
                        }
                    }
                }
            }
            // Runs after the reconciliation so the base class sees the final Hotkeys list.
            base.SaveStarting();
        }

        /// <summary>
        /// Load is completed
        /// </summary>
        public override void LoadCompleted()
        {
            // The base completes first so that Hotkeys holds the loaded list before it is copied.
            base.LoadCompleted();

            //copy the loaded hotkeys to the working hotkey list
            lock (workingHotkeys)
            {
                workingHotkeys.Clear();
                // Navigate-by-id entries stay only in Hotkeys and never reach the working copy.
                // The others are cloned, so working edits do not touch the stored list until
                // SaveStarting copies them back.
                foreach (var hotkey in Hotkeys.Where(h => h.Name != HotkeyName.NavigateToCameraById && h.Name != HotkeyName.NavigateToViewById).Select(h => (HotkeyModel)h.Clone()).ToList())
                {
                    workingHotkeys.Add(hotkey);
                }
            }
            // Reconciliation must follow the copy, because it edits the working list just filled.
            UpdateHotkeyList();
        }

        /// <summary>
        /// The caller's instance is added as is, with no clone and no duplicate check.
        /// </summary>
        public void AddWorkingHotkey(HotkeyModel hotkey)
        {
            lock (workingHotkeys)
            {
                workingHotkeys.Add(hotkey);
            }
        }

        /// <summary>
        /// Collection.Remove removes the first equal entry and does nothing when none is found.
        /// </summary>
        public void RemoveWorkingHotkey(HotkeyModel hotkey)
        {
            lock (workingHotkeys)
            {
                workingHotkeys.Remove(hotkey);
            }
        }

        /// <summary>
        /// Updates the hotkey modifiable list
        /// Adds newly added default hotkeys, if missing in the user's changeable list.
        /// Removes obsolete hotkeys from the user's changeable list
        /// </summary>
        private void UpdateHotkeyList()
        {
            // First pass: entries with no IsSame match among the defaults are removed, except
            // navigate-by-id ones. Second pass: defaults missing from the list are cloned in. For
            // example, a default newly added to GenerateDefaultHotkeys appears after the next load
            // even though the file lacks it.
            lock (workingHotkeys)
            {
                //remove any hotkeys from our list that aren't in our current default list (but ignore Camera and View hotkeys)
                List<HotkeyModel> itemsToBeRemoved = new();
                foreach (var hotkey in workingHotkeys)
                {
                    if (hotkey.Name != HotkeyName.NavigateToCameraById && hotkey.Name != HotkeyName.NavigateToViewById)
                    {
                        var defaultHotkey = DefaultHotkeys.Any(h => h.IsSame(hotkey));
                        if (!defaultHotkey)
                        {
                            // Removal is deferred to a separate list because removing from
                            // workingHotkeys inside its own foreach would throw
                            // InvalidOperationException.
                            itemsToBeRemoved.Add(hotkey);
                        }
                    }
                }
                foreach (var itemToBeRemoved in itemsToBeRemoved)
                {
                    workingHotkeys.Remove(itemToBeRemoved);
                }

                //add any default hotkeys we don't already have
                List<HotkeyModel> newDefaultHotkeys = [];
                foreach (HotkeyModel defaultHotkey in DefaultHotkeys.ToList())
                {
                    // Compares against the working list as it stood after the removals. Clones
                    // found here are appended only after the scan finishes.
                    if (!workingHotkeys.Any(h => h.IsSame(defaultHotkey)))
                    {
                        var newHotkey = (HotkeyModel)defaultHotkey.Clone();
                        newDefaultHotkeys.Add(newHotkey);
                    }
                }

                foreach (var newDefaultHotkey in newDefaultHotkeys)
                {
                    // New defaults go after the existing entries, in DefaultHotkeys order.
                    workingHotkeys.Add(newDefaultHotkey);
                }
            }
        }

        /// <summary>
        /// Generates the default hotkeys.
        /// </summary>
        private void GenerateDefaultHotkeys()
        {
            // Each call appends one HotkeyModel. The call order fixes the order of DefaultHotkeys
            // and so the order in which missing defaults are appended on load. For OpenLogs, the
            // keyboard pattern is "CONTROL+SHIFT+L" and the keypad pattern is the F4 string.
            AddDefaultHotkey(HotkeyName.OpenLogs, Control + "+" + Shift + "+L", keypadPattern:KeypadF4);
            AddDefaultHotkey(HotkeyName.OpenConfiguration, Control + "+" + Shift + "+O", keypadPattern:KeypadF5);
            AddDefaultHotkey(HotkeyName.OpenHotkey, Control + "+" + Shift + "+H", keypadPattern:KeypadF2);
            AddDefaultHotkey(HotkeyName.OpenNewConnection, Control + "+" + Shift + "+N");
            AddDefaultHotkey(HotkeyName.CloseTab, Control + "+W");
            // The keypad pattern chains two keypad button strings with "+": the End string, then
            // the Period string.
            AddDefaultHotkey(HotkeyName.NavigateLeftTab, Control + "+" + Shift + "+" + Tab, keypadPattern: KeypadAlt + "+" + KeypadTab);
            AddDefaultHotkey(HotkeyName.NavigateRightTab, Control + "+" + Tab, keypadPattern: KeypadTab);

            AddDefaultHotkey(HotkeyName.DeviceAssigIPAddresses, Control + "+" + Shift + "+A");
            AddDefaultHotkey(HotkeyName.DeviceSetPassword, Control + "+" + Shift + "+P");
            AddDefaultHotkey(HotkeyName.DeviceUpgradeFirmware, Control + "+" + Shift + "+W");
            AddDefaultHotkey(HotkeyName.DeviceRestart, Control + "+" + Shift + "+R");
            AddDefaultHotkey(HotkeyName.DeviceRestoreToFactorySettings, Control + "+" + Shift + "+F");
            AddDefaultHotkey(HotkeyName.DeviceInstallDeviceApplication, Control + "+" + Shift + "+I");
            AddDefaultHotkey(HotkeyName.DeviceReload, Control + "+" + Shift + "+E");
            AddDefaultHotkey(HotkeyName.DeviceConfigure, Control + "+" + Shift + "+C");
            AddDefaultHotkey(HotkeyName.DeviceCreateConfigurationFile, Control + "+" + Shift + "+Z");
            AddDefaultHotkey(HotkeyName.DeviceAddUser, Control + "+" + Shift + "+U");
            AddDefaultHotkey(HotkeyName.DeviceRemoveUser, Control + "+" + Shift + "+X");
            AddDefaultHotkey(HotkeyName.DeviceListUsers, Control + "+" + Shift + "+S");
            AddDefaultHotkey(HotkeyName.DeviceTag, Control + "+" + Shift + "+T");
            AddDefaultHotkey(HotkeyName.DeviceCollectData, Control + "+" + Shift + "+B");

            AddDefaultHotkey(HotkeyName.OpenViews, Control + "+" + Shift + "+V", keypadPattern:KeypadView);
            // Calls with no pattern arguments create an entry with an empty Patterns list. It is
            // still a default, so UpdateHotkeyList keeps it in the working copy.
            AddDefaultHotkey(HotkeyName.SwitchWindowFocus);
            AddDefaultHotkey(HotkeyName.SwitchNavigationMode);

            // Because of the ?? string.Empty, a keypad pattern is added even if the conversion
            // returns null, unlike the other calls, where a null pattern is skipped.
            AddDefaultHotkey(HotkeyName.NavigateToNextCameraOrView, Control + "+N", keypadPattern:KeypadCamera ?? string.Empty);
            AddDefaultHotkey(HotkeyName.NavigateToPreviousCameraOrView, Control + "+P", keypadPattern: KeypadAlt + "+" + KeypadCamera);

            AddDefaultHotkey(HotkeyName.ShowBrowserDeveloperOptions, "F12");

            AddDefaultHotkey(HotkeyName.RightMouseButtonPressed, joystickPattern:JoystickJ6);
            AddDefaultHotkey(HotkeyName.LeftMouseButtonPressed, joystickPattern: JoystickJ5);
            AddDefaultHotkey(HotkeyName.JoystickMovementToggle);

            AddDefaultHotkey(HotkeyName.InformationOverlayToggle, Control + "+I");
            // The pattern string is "CONTROL+I,D", written with a bare comma rather than the
            // bracketed Comma constant.
            AddDefaultHotkey(HotkeyName.InformationDebugOverlayToggle, Control + "+I," + "D");
            AddDefaultHotkey(HotkeyName.TakeSnapshot, Control + "+S");
            // Right and Left give "CONTROL+SHIFT+ALT+RIGHT" and "CONTROL+SHIFT+ALT+LEFT".
            AddDefaultHotkey(HotkeyName.SequenceNext, Control + "+" + Shift + "+" + Alt + "+" + Right);
            AddDefaultHotkey(HotkeyName.SequencePrevious, Control + "+" + Shift + "+" + Alt + "+" + Left);
            AddDefaultHotkey(HotkeyName.SequenceStartStop, Control + "+" + Shift + "+" + Alt + "+P");

            AddDefaultHotkey(HotkeyName.SplitNext, joystickPattern: JoystickTopRight);
            AddDefaultHotkey(HotkeyName.SplitPrevious, joystickPattern: JoystickTopLeft);

            AddDefaultHotkey(HotkeyName.ToggleSingleSplitView);

            AddDefaultHotkey(HotkeyName.ToggleManualRecording);

            AddDefaultHotkey(HotkeyName.PtzPanLeft, Control + "+" + Left);
            AddDefaultHotkey(HotkeyName.PtzPanRight, Control + "+" + Right);
            AddDefaultHotkey(HotkeyName.PtzTiltUp, Control + "+" + Up);
            AddDefaultHotkey(HotkeyName.PtzTiltDown, Control + "+" + Down);
            // Control + Plus yields "CONTROL+[+]", and Control + Minus on the next line yields
            // "CONTROL+-".
            AddDefaultHotkey(HotkeyName.PtzZoomIn, Control + "+" + Plus);
            AddDefaultHotkey(HotkeyName.PtzZoomOut, Control + "+" + Minus);
            AddDefaultHotkey(HotkeyName.PtzRestoreZoom, Control + "+0");

            AddDefaultHotkey(HotkeyName.ToggleMute, Control + "+M");

            AddDefaultHotkey(HotkeyName.FullScreenToggle, "F11");

            // One hotkey can carry patterns for several devices. SetPatterns adds them in the
            // order keyboard, joystick, jog, keypad.
            AddDefaultHotkey(HotkeyName.PlayPause, Control + "+" + Space, joystickPattern: JoystickPlayPause,
                jogPattern: JogPlayPause);
            AddDefaultHotkey(HotkeyName.ToggleInstantReplayMode, Control + "+" + Alt + "+R");
            AddDefaultHotkey(HotkeyName.MoveRight, Control + "+" + "R", joystickPattern: JoystickM2, jogPattern: JogRight);
            AddDefaultHotkey(HotkeyName.StepForward, Control + "+" + Alt + "+F", joystickPattern: JoystickTopRightToggled);
            AddDefaultHotkey(HotkeyName.StepBackward, Control + "+" + Alt + "+B", joystickPattern: JoystickTopLeftToggled);

            AddDefaultHotkey(HotkeyName.MoveEventForward, Control + "+" + Alt + "+" + "N", joystickPattern: JoystickNext, jogPattern: JogNext);
            AddDefaultHotkey(HotkeyName.MoveEventBackward, Control + "+" + Alt + "+" + "P", joystickPattern: JoystickPrevious, jogPattern: JogPrevious);
            
            // Yields "CONTROL+SHIFT+[+]" and "CONTROL+SHIFT+-", the Shift variants of the PTZ zoom
            // keys.
            AddDefaultHotkey(HotkeyName.TimelineZoomIn, Control + "+" + Shift + "+" + Plus);
            AddDefaultHotkey(HotkeyName.TimelineZoomOut, Control + "+" + Shift + "+" + Minus);

            AddDefaultHotkey(HotkeyName.AnswerCall, Control + "+T");
            AddDefaultHotkey(HotkeyName.TerminateCall, Control + "+" + Alt + "+X");
            AddDefaultHotkey(HotkeyName.IgnoreCall, Control + "+D");
            AddDefaultHotkey(HotkeyName.EndAllCalls, Control + "+E");
            AddDefaultHotkey(HotkeyName.StartOrStopSpeaking);
            AddDefaultHotkey(HotkeyName.PushToTalk);

            // A jog-only binding: no keyboard, joystick or keypad pattern is added.
            AddDefaultHotkey(HotkeyName.ToggleTimelineMarkers, jogPattern: JogLeft);
            AddDefaultHotkey(HotkeyName.ToggleBookmark, Control + "+" + "B", joystickPattern: JoystickFlag, jogPattern: JogFlag);
            AddDefaultHotkey(HotkeyName.GotoNextBookmark, Control + "+K");
            AddDefaultHotkey(HotkeyName.GotoPreviousBookmark, Control + "+J");

            AddDefaultHotkey(HotkeyName.RefreshTimeline, "F5");
            AddDefaultHotkey(HotkeyName.GotoNowInTimeline);

            AddDefaultHotkey(HotkeyName.PlaybackSpeedUp, Control + "+" + Alt + "+U");
            AddDefaultHotkey(HotkeyName.PlaybackSpeedDown, Control + "+" + Alt + "+D");

            AddDefaultHotkey(HotkeyName.ToggleActionTab, Control + "+X");
            AddDefaultHotkey(HotkeyName.AddToExportList, Control + "+Q");

            AddDefaultHotkey(HotkeyName.SwitchJoystickMode, joystickPattern: JoystickM1);
            AddDefaultHotkey(HotkeyName.FocusFar, keypadPattern:KeypadPlus);
            AddDefaultHotkey(HotkeyName.FocusNear, keypadPattern:KeypadMinus);
            AddDefaultHotkey(HotkeyName.AutoFocus, keypadPattern:KeypadF10);

            // The preset hotkeys are generated last, so they sit at the end of DefaultHotkeys.
            AddDefaultPresetHotkeys(MaxNumberOfPresets);
        }

        private void AddDefaultPresetHotkeys(int numberOfPresets)
        {
            for (var index = 0; index < numberOfPresets; index++)
            {
                // Traced values: index 0 gives joystick ConvertToString(0) and "CONTROL+1"; index
                // 3 gives ConvertToString(3) and "CONTROL+4"; index 8 gives only "CONTROL+9";
                // indexes 9 to 19 get no patterns, only an Id. The raw index is passed to
                // JoystickHelper here, where other calls pass a cast JOYSTICK_BUTTON.
                var joystickPattern = index < 4 ? JoystickHelper.ConvertToString(index) : null;
                var keyboardPattern = index < 9
                    ? string.Format(CultureInfo.InvariantCulture, "{0}+{1}", Control, (index + 1))
                    : null;

                // All presets share the name GotoPresetByIndex; only the Id tells them apart.
                AddDefaultHotkey(HotkeyName.GotoPresetByIndex, keyboardPattern, joystickPattern, id:index);
            }
        }

        /// <summary>
        /// Adds a default hotkey.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="keyboardPattern">The keyboard pattern.</param>
        /// <param name="joystickPattern">The joystick pattern.</param>
        /// <param name="jogPattern">The jog pattern.</param>
        /// <param name="keypadPattern">The keypad pattern.</param>
        /// <param name="id">The id.</param>
        private void AddDefaultHotkey(HotkeyName name, string keyboardPattern = null, string joystickPattern = null, string jogPattern = null, string keypadPattern = null, int id = 0)
        {
            // The Id stays 0 for every default except the preset entries.
            var hotkey = new HotkeyModel(name) { Id = id };
            SetPatterns(hotkey, keyboardPattern, joystickPattern, jogPattern, keypadPattern);
            DefaultHotkeys.Add(hotkey);
        }

        /// <summary>
        /// Sets the patterns.
        /// </summary>
        private static void SetPatterns(HotkeyModel hotkey, string keyboardPattern, string joystickPattern, string jogPattern, string keypadPattern)
        {
            // A null pattern means no entry for that device. An empty string is not null, so it
            // still adds a pattern.
            if (keyboardPattern != null)
            {
                hotkey.Patterns.Add(new HotkeyPattern { InputDevice = InputDevice.Keyboard, Pattern = keyboardPattern });
            }
            if (joystickPattern != null)
            {
                hotkey.Patterns.Add(new HotkeyPattern { InputDevice = InputDevice.Joystick, Pattern = joystickPattern });
            }
            if (jogPattern != null)
            {
                hotkey.Patterns.Add(new HotkeyPattern { InputDevice = InputDevice.Jog, Pattern = jogPattern });
            }
            if (keypadPattern != null)
            {
                hotkey.Patterns.Add(new HotkeyPattern { InputDevice = InputDevice.Keypad, Pattern = keypadPattern });
            }
        }

        /// <summary>
        /// Determines whether the hotkey is a default Camera or View hotkey.
        /// </summary>
        private static bool IsCameraOrViewHotkeyDefault(HotkeyModel hotkey)
        {
            // Any name other than the two navigate-by-id names returns false whatever its
            // patterns.
            if (hotkey.Name != HotkeyName.NavigateToCameraById && hotkey.Name != HotkeyName.NavigateToViewById)
            {
                return false;
            }

            // True only for a navigate-by-id entry with no patterns, which is the case
            // SaveStarting leaves out of the stored list.
            return !hotkey.Patterns.Any();
        }
    }
}
