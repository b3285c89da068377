/*
 * Defines the serializable hotkey model. A hotkey is identified by name, an optional server id and
 * a numeric id, and it holds input patterns, one per input device as looked up here. Properties
 * store their values through the Notifier Get/Set helpers. HotkeyPattern parses a keyboard pattern
 * string into modifiers and keys whenever Pattern is assigned. DeletePattern raises a
 * property-changed event that carries the affected device.
 */
using Telvonex.UI.Mvvm;
using Client.Application.Hotkey.Private;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;
using System.Xml.Serialization;
using System.Linq;

namespace Client.Application.Hotkey.Settings
{
    [Serializable]
    public class HotkeyModel : Notifier, ICloneable
    {
        /// <summary>
        /// XmlSerializer needs this public parameterless constructor; it starts Patterns as an
        /// empty list so that callers can add patterns straight away.
        /// </summary>
        public HotkeyModel()
        {
            Patterns = new List<HotkeyPattern>();
        }

        public HotkeyModel(HotkeyName name) : this()
        {
            Name = name;
        }

        [XmlElement("Name")]
        public HotkeyName Name { get => Get<HotkeyName>(); set => Set(value); }

        [XmlElement("ServerId")]
        public Guid? ServerId { get => Get<Guid?>(); set => Set(value); }

        [XmlElement("Id")]
        public int Id { get => Get<int>(); set => Set(value); }

        [XmlArray("Patterns")]
        [XmlArrayItem("Pattern")]
        public List<HotkeyPattern> Patterns { get => Get<List<HotkeyPattern>>(); set => Set(value); }

        /// <summary>
        /// Runtime state only; it is not serialized, so loaded hotkeys start as connected.
        /// </summary>
        [XmlIgnore]
        public bool IsServerDisconnected { get; set; } = false;

        /// <summary>
        /// Identity ignores patterns: the same name, id and server id (null equals null) count as
        /// the same hotkey.
        /// </summary>
        public bool IsSame(HotkeyModel hotkeyModel)
        {
            return Name == hotkeyModel.Name && Id == hotkeyModel.Id && ServerId == hotkeyModel.ServerId;
        }

        /// <summary>
        /// True when the identities match, the pattern counts are equal, and each own pattern finds
        /// a pattern for the same device with equal text. Only the first pattern per device on the
        /// other side is compared.
        /// </summary>
        public bool IsIdentical(HotkeyModel hotkeyModel)
        {
            if (!IsSame(hotkeyModel))
            {
                return false;
            }
            if (Patterns.Count != hotkeyModel.Patterns.Count)
            {
                return false;
            }
            foreach (var pattern in Patterns)
            {
                var destPattern = hotkeyModel.Patterns.FirstOrDefault((HotkeyPattern p) => p.InputDevice == pattern.InputDevice);
                if (destPattern == null)
                {
                    return false;
                }
                if (destPattern.Pattern != pattern.Pattern)
                {
                    return false;
                }
            }
            return true;
        }

        public void DeletePattern(InputDevice device, string pattern)
        {
            HotkeyPattern foundPattern = Patterns.FirstOrDefault((HotkeyPattern p) => p.InputDevice == device);
            // Nothing happens unless the device's first pattern has exactly this text under an
            // ordinal, case-sensitive comparison.
            if (foundPattern == null || !string.Equals(foundPattern.Pattern, pattern, StringComparison.Ordinal))
            {
                return;
            }
            Patterns.Remove(foundPattern);
            OnPropertyChanged(new HotkeyPatternDeletedEventArgs("Patterns", device));
        }

        /// <summary>
        /// A deep copy: new HotkeyPattern objects are built, and IsServerDisconnected is not
        /// copied, so it is false on the clone.
        /// </summary>
        public object Clone()
        {
            HotkeyModel hotkeyModel = new HotkeyModel(Name)
            {
                ServerId = ServerId,
                Id = Id
            };

            foreach (var pattern in Patterns)
            {
                hotkeyModel.Patterns.Add(new HotkeyPattern()
                {
                    InputDevice = pattern.InputDevice,
                    Pattern = pattern.Pattern
                });
            }

            return hotkeyModel;
        }
    }

    public class HotkeyPattern : Notifier
    {
        public InputDevice InputDevice { get => Get<InputDevice>(); set => Set(value); }

        public string Pattern
        {
            get => Get<string>();
            set
            {
                Set(value);
                // Runs after Set, so the derived ModifierKeys and Keys always follow the newly
                // stored pattern.
                this.Refresh();
            }
        }

        [XmlIgnore]
        public ModifierKeys ModifierKeys { get => Get<ModifierKeys>(); set => Set(value); }

        [XmlIgnore]
        public IList<Key> Keys { get => Get<IList<Key>>(); set => Set(value); }

        /// <summary>
        /// Non-keyboard patterns are not parsed. For "Ctrl+Shift+A,B", the parts before the last
        /// '+' give the modifiers (Ctrl, Shift) and the last part, split on commas, gives the keys
        /// (A and B). An empty or null split resets both fields.
        /// </summary>
        private void Refresh()
        {
            if (this.InputDevice != InputDevice.Keyboard)
                return;
            List<string> list = KeyboardHelper.PatternSplit(this.Pattern, '+')?.ToList<string>();
            if (list == null || !list.Any<string>())
            {
                this.Keys = new List<Key>();
                this.ModifierKeys = ModifierKeys.None;
            }
            else
            {
                this.ModifierKeys = KeyboardHelper.ExtractModifiers(list.Take<string>(list.Count - 1).ToList<string>());
                this.Keys = KeyboardHelper.ExtractKeys(list.Last<string>().Split(','));
            }
        }
    }

    /// <summary>
    /// PropertyChangedEventArgs for "Patterns" that also carries which device's pattern was
    /// deleted.
    /// </summary>
    internal class HotkeyPatternDeletedEventArgs : PropertyChangedEventArgs
    {
        public HotkeyPatternDeletedEventArgs(string patternProperty, InputDevice device)
            : base(patternProperty)
        {
            this.Device = device;
        }

        public InputDevice Device { get; }
    }
}
