/*
 * Maps a key pattern string to a hotkey or to a function name, with a settable execution-mode
 * flag.
 */
namespace Client.Application.Hotkeys.Private
{
    public interface IHotkeyInterpreter
    {
        bool IsInExecutionMode { get; set; }

        HotkeyDO GetExecutionHotkey(string keyPattern);

        string GetFunctionName(string keyPattern);
    }
}
