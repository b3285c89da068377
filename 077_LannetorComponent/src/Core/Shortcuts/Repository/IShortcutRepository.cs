/*
 * Contract to list, add and remove BaseShortcut entries, removing by id and returning bool.
 */
using Lannetor.Component.Core.Shortcuts.Entities;

namespace Lannetor.Component.Core.Shortcuts.Repository;

public interface IShortcutRepository
{
    public List<BaseShortcut> GetShortcuts();
    public bool AddShortcut(BaseShortcut shortcut);
    public bool RemoveShortcut(string shortcutId);
}
