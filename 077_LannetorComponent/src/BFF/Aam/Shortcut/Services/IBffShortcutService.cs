using Lannetor.Component.BFF.Aam.Shortcut.Models;
using Lannetor.Component.Core.Shortcuts.Entities;

namespace Lannetor.Component.BFF.Aam.Shortcut.Services;

/// <summary>
/// Shortcuts are looked up per user id here, while removal takes only the shortcut id.
/// </summary>
public interface IBffShortcutService
{
    List<ShortcutModel> GetShortcuts(string userId);
    bool AddShortcut(AddShortcutModel shortcut, string userId);
    bool RemoveShortcut(string shortcutId);
    ShortcutModel ToShortcutModel(BaseShortcut shortcut);
}
