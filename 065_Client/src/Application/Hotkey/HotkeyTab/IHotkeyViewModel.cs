/*
 * Row view model for one hotkey, showing its editable group, its action and its pattern text for
 * each input device; Unsubscribe ends its subscriptions.
 */
namespace Client.Application.Hotkey.HotkeyTab;

public interface IHotkeyViewModel
{
    string GroupName { get; set; }

    string ActionName { get; }

    string KeyboardPattern { get; }

    string JoystickPattern { get; }

    string KeypadPattern { get; }

    string JogPattern { get; }

    void Unsubscribe();
}
