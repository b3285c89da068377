/*
 * Service contract whose read combines syncing with returning shortcuts; add and remove return
 * bool.
 */
using Lannetor.Component.Core.Shortcuts.Entities;

namespace Lannetor.Component.Core.Shortcuts.Services;

public interface IShortcutService
{
    List<BaseShortcut> SyncAndGetShortcuts();
    bool AddShortcut(BaseShortcut shortcut);
    bool RemoveShortcut(string shortcutId);
}
