/*
 * View model for one hotkey row. It shows group and action names and one pattern per input device
 * (keyboard, joystick, keypad, jog) taken from a HotkeyModel. Setting a pattern property writes
 * through to the model's Patterns in SavePattern. That method first takes the same pattern away
 * from ConflictedHotkey, then updates, adds or removes the model's entry for that device. Going
 * the other way, pattern deletions raised by the model clear the matching property, and cache
 * flushes or server removals refresh camera or view action names. Subscribe and Unsubscribe are
 * called by the owner as a pair.
 */
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using Telvonex.ClientCommunication.Servers;
using Client.Application.Hotkey.Settings;
using Client.Common.Cache;
using Client.Common.Cache.Cameras;
using Client.Common.Cache.Views;
using Telvonex.UI.Mvvm;

namespace Client.Application.Hotkey.HotkeyTab
{
    public class HotkeyViewModel : ViewModelBase, IHotkeyViewModel, IFilterable
    {
        private readonly ICameraCacheService cameraCacheService;
        private readonly IViewCacheService viewCacheService;
        private readonly IServerInformationService serverInformationService;
        private readonly IHotkeyNameService hotkeyNameService;

        /// <summary>
        /// Names are set before patterns. SetPatterns writes the backing values directly, so
        /// loading never calls SavePattern, and all four validity flags start true.
        /// </summary>
        public HotkeyViewModel(HotkeyModel hotkeyModel, ICameraCacheService cameraCacheService, IViewCacheService viewCacheService, IServerInformationService serverInformationService, IHotkeyNameService hotkeyNameService)
        {
            this.cameraCacheService = cameraCacheService;
            this.viewCacheService = viewCacheService;
            this.serverInformationService = serverInformationService;
            this.hotkeyNameService = hotkeyNameService;

            Hotkey = hotkeyModel;

            SetGroupName();
            SetActionName();
            SetPatterns();
            IsKeyboardPatternValid = true;
            IsJoystickPatternValid = true;
            IsKeypadPatternValid = true;
            IsJogPatternValid = true;
        }

        public HotkeyModel Hotkey { get; }

        /// <summary>
        /// Set by the jog behavior when a chosen pattern is already used. It is consumed and
        /// cleared by the next non-empty SavePattern.
        /// </summary>
        public HotkeyModel ConflictedHotkey { get; set; }

        public string ActionName
        {
            get => Get<string>();
            set => Set(value);
        }

        /// <summary>
        /// GroupName goes first so rows sort by group before action. For example, GroupName
        /// "Cameras" and ActionName "Next" give "CamerasNext", and a null part formats as empty.
        /// </summary>
        public string SortableActionName => string.Format(CultureInfo.InvariantCulture, "{0}{1}", GroupName, ActionName);

        public string GroupName
        {
            get => Get<string>();
            set => Set(value);
        }

        public string KeyboardPattern
        {
            get => Get<string>();
            set
            {
                Set(value);
                // SavePattern runs on every set, including the null set made when the model
                // reports a deletion.
                SavePattern(InputDevice.Keyboard, value);
            }
        }

        public string SortableKeyboardPattern => string.Format(CultureInfo.InvariantCulture, "{0}{1}", GroupName, KeyboardPattern);

        public string JoystickPattern
        {
            get => Get<string>();
            set
            {
                Set(value);
                SavePattern(InputDevice.Joystick, value);
            }
        }

        public string SortableJoystickPattern => string.Format(CultureInfo.InvariantCulture, "{0}{1}", GroupName, JoystickPattern);

        public string KeypadPattern
        {
            get => Get<string>();
            set
            {
                Set(value);
                SavePattern(InputDevice.Keypad, value);
            }
        }

        public string SortableKeypadPattern => string.Format(CultureInfo.InvariantCulture, "{0}{1}", GroupName, KeypadPattern);

        public string JogPattern
        {
            get => Get<string>();
            set
            {
                Set(value);
                SavePattern(InputDevice.Jog, value);
            }
        }

        public string SortableJogPattern => string.Format(CultureInfo.InvariantCulture, "{0}{1}", GroupName, JogPattern);

        public bool IsKeyboardPatternValid
        {
            get => Get<bool>();
            set => Set(value);
        }

        public bool IsKeypadPatternValid
        {
            get => Get<bool>();
            set => Set(value);
        }

        public bool IsJoystickPatternValid
        {
            get => Get<bool>();
            set => Set(value);
        }

        public bool IsJogPatternValid
        {
            get => Get<bool>();
            set => Set(value);
        }

        public void Subscribe()
        {
            Hotkey.PropertyChanged += OnHotkeyPropertyChanged;

            // Only the navigate-by-id hotkeys listen, since only their action names depend on the
            // camera or view caches.
            if (Hotkey.Name == HotkeyName.NavigateToCameraById)
            {
                cameraCacheService.FlushPerformed += OnCameraCacheFlushed;
                serverInformationService.ServerRemoved += OnServerRemoved;
            }
            else if (Hotkey.Name == HotkeyName.NavigateToViewById)
            {
                viewCacheService.FlushPerformed += OnViewCacheFlushed;
            }
        }

        public void Unsubscribe()
        {
            // Every handler is detached whatever Subscribe attached; removing a handler that was
            // never added has no effect on a C# event.
            Hotkey.PropertyChanged -= OnHotkeyPropertyChanged;
            cameraCacheService.FlushPerformed -= OnCameraCacheFlushed;
            serverInformationService.ServerRemoved -= OnServerRemoved;
            viewCacheService.FlushPerformed -= OnViewCacheFlushed;
        }

        public object[] GetFilterableObjects()
        {
            // Null patterns are included as null entries.
            return new object[] { GroupName, ActionName, KeyboardPattern, JoystickPattern, KeypadPattern, JogPattern };
        }

        private void OnHotkeyPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != nameof(Hotkey.Patterns))
            {
                return;
            }

            // Only deletions carrying the device are handled; other changes to Patterns are
            // ignored.
            if (!(e is HotkeyPatternDeletedEventArgs deletedEventArgs))
            {
                return;
            }

            switch (deletedEventArgs.Device)
            {
                case InputDevice.Keyboard:
                    // Through the setter this calls SavePattern with null, which removes the
                    // model's keyboard entry if one remains.
                    KeyboardPattern = null;
                    break;

                case InputDevice.Joystick:
                    JoystickPattern = null;
                    break;

                case InputDevice.Jog:
                    JogPattern = null;
                    break;

                case InputDevice.Keypad:
                    KeypadPattern = null;
                    break;
            }
        }

        private void OnViewCacheFlushed(object sender, FlushPerformedEventArgs e)
        {
            ActionName = hotkeyNameService.GetViewName(Hotkey);
        }

        private void OnCameraCacheFlushed(object sender, FlushPerformedEventArgs e)
        {
            ActionName = hotkeyNameService.GetCameraName(Hotkey);
        }

        /// <summary>
        /// Losing a server can change how a camera resolves to a name, so the action name is looked
        /// up again.
        /// </summary>
        private void OnServerRemoved(object sender, ServersChangedEventArgs e)
        {
            if (Hotkey.Name == HotkeyName.NavigateToCameraById)
            {
                ActionName = hotkeyNameService.GetCameraName(Hotkey);
            }
        }

        private void SetGroupName()
        {
            GroupName = hotkeyNameService.GetGroupName(Hotkey.Name);
        }

        private void SetActionName()
        {
            if (Hotkey == null)
            {
                return;
            }

            ActionName = hotkeyNameService.GetActionName(Hotkey);
        }

        private void SetPatterns()
        {
            if (Hotkey == null)
            {
                return;
            }

            // When several patterns share a device, the last one wins.
            foreach (var pattern in Hotkey.Patterns)
            {
                switch (pattern.InputDevice)
                {
                    case InputDevice.Keyboard:
                        Set(pattern.Pattern, nameof(KeyboardPattern));
                        break;

                    case InputDevice.Joystick:
                        Set(pattern.Pattern, nameof(JoystickPattern));
                        break;

                    case InputDevice.Keypad:
                        Set(pattern.Pattern, nameof(KeypadPattern));
                        break;

                    case InputDevice.Jog:
                        Set(pattern.Pattern, nameof(JogPattern));
                        break;
                }
            }
        }

        private void SavePattern(InputDevice device, string newPattern)
        {
            // Example: jog key 3 belongs to hotkey A and is chosen while editing hotkey B. The
            // behavior sets ConflictedHotkey on B to A; committing calls A.DeletePattern(Jog,
            // "3"), then B takes the pattern. An empty value leaves any conflict in place.
            if (!string.IsNullOrEmpty(newPattern))
            {
                ConflictedHotkey?.DeletePattern(device, newPattern);
                ConflictedHotkey = null;
            }

            // Only the first entry for the device is edited or removed.
            var pattern = Hotkey.Patterns.FirstOrDefault(p => p.InputDevice == device);
            if (pattern != null)
            {
                // A null or empty pattern removes the device's entry instead of storing empty
                // text.
                if (string.IsNullOrEmpty(newPattern))
                {
                    Hotkey.Patterns.Remove(pattern);
                }
                else
                {
                    pattern.Pattern = newPattern;
                }
            }
            else if (!string.IsNullOrEmpty(newPattern))
            {
                var hotkeyPattern = new HotkeyPattern
                {
                    InputDevice = device,
                    Pattern = newPattern
                };
                Hotkey.Patterns.Add(hotkeyPattern);
            }
        }
    }
}
