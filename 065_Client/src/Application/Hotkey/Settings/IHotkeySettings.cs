/*
 * Stores hotkeys as a full list, a default collection and a separate working set, and raises
 * events when hotkeys are added or deleted. ResetToDefault restores the defaults.
 */
using System.Collections.ObjectModel;
namespace Client.Application.Hotkey.Settings;

public interface IHotkeySettings
{
	event EventHandler<HotkeyAddedEventArgs> HotkeyAddedEvent;

	event EventHandler<HotkeyDeletedEventArgs> HotkeyDeletedEvent;

	List<HotkeyModel> Hotkeys { get; set; }

	/// <summary>
	/// This interface has no setter for the working set; it changes only through AddWorkingHotkey
	/// and RemoveWorkingHotkey.
	/// </summary>
	IEnumerable<HotkeyModel> WorkingHotkeys { get; }

	Collection<HotkeyModel> DefaultHotkeys { get; set; }

	void ResetToDefault();

	void SendHotkeysAddedEvent(IEnumerable<HotkeyModel> addedHotkeys);

	void SendHotkeysDeletedEvent(IEnumerable<HotkeyModel> hotkeysDeleted);

	void AddWorkingHotkey(HotkeyModel hotkey);

	void RemoveWorkingHotkey(HotkeyModel hotkey);
}
