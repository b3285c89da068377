/*
 * Exposes hotkey functions and default hotkeys as Collection objects and has a parameterless Init.
 */
namespace Client.Application.Hotkeys.Private
{
    using System.Collections.ObjectModel;

    public interface IHotkeyFunctionsService
    {
        Collection<HotkeyFunctionDO> HotkeyFunctions { get; }

        Collection<HotkeyDO> DefaultHotkeys { get; }

        void Init();
    }
}
