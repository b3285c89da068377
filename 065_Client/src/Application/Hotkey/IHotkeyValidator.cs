using Telvonex.UI.Mvvm.ConcurrentCollection;
using Client.Application.Hotkey.HotkeyTab;
using Client.Application.Hotkey.Settings;

namespace Client.Application.Hotkey
{
    /// <summary>
    /// Interface for HotkeyValidator.
    /// </summary>
    public interface IHotkeyValidator
    {
        /// <summary>
        /// Returns true if <paramref name="pattern"/> is unique and not already defined in
        /// <paramref name="hotkeyList"/>.
        /// </summary>
        /// <param name="pattern">Pattern element to be checked.</param>
        /// <param name="device">Device hotkey belongs to.</param>
        /// <param name="hotkeyModel">Hotkey model to be checked.</param>
        /// <param name="hotkeyList">Hotkey list to be compared with.</param>
        /// <returns>True if <paramref name="pattern"/> is unique.</returns>
        bool IsPatternUnique(string pattern, InputDevice device, HotkeyModel hotkeyModel, ConcurrentObservableCollection<HotkeyViewModel> hotkeyList);

        /// <summary>
        /// Returns Hotkey that is equal of already stored. 
        /// </summary>
        /// <param name="pattern">Pattern element to be checked.</param>
        /// <param name="device">Device hotkey belongs to.</param>
        /// <param name="hotkeyModel">Hotkey model to be checked.</param>
        /// <param name="hotkeyList">Hotkey list to be compared with.</param>
        /// <returns>Returns hotkey that pattern is already used. Returns null if it doesnt exist.</returns>
        HotkeyModel GetConflictedHotkey(string pattern, InputDevice device, HotkeyModel hotkeyModel, ConcurrentObservableCollection<HotkeyViewModel> hotkeyList = null);
    }
}
