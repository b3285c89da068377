/*
 * Holds a key pattern that callers can add keys to per device type, remove the last key from,
 * clear, or set from a string, and raises KeyPatternUpdated. It can also try to execute the
 * pattern, returning a bool, and look up its function name.
 */
namespace Client.Application.Hotkeys.Private
{
    using System;
    using System.Windows;
    using Data;

    public interface IKeyPatternHandler
    {
        event EventHandler<KeyPatternEventArgs> KeyPatternUpdated;

        KeyPatternDO KeyPattern { get; }

        bool IsInExecutionMode { get; set; }

        HotkeyDeviceType DeviceInConfiguration { get; set; }

        bool TryExecuteKeyPattern();

        string GetFunctionName();

        void Clear();

        void AddKey(string newKey, HotkeyDeviceType deviceType, bool patternComplete);

        void AddKey(string newKey, HotkeyDeviceType deviceType, bool patternComplete, bool addSeparator);

        void RemoveLastKey(HotkeyDeviceType deviceType);

        bool Contains(string value);

        void SetKeyPattern(string pattern);
    }
}
