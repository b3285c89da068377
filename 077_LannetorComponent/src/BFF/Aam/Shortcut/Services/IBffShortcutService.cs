using Lannetor.Component.BFF.Aam.Shortcut.Models;
using Lannetor.Component.Core.Shortcuts.Entities;

namespace Lannetor.Component.BFF.Aam.Shortcut.Services;

/// <summary>
/// Shortcuts are looked up per user id here, and removal only removes a shortcut of that user.
/// </summary>
public interface IBffShortcutService
{
    List<ShortcutModel> GetShortcuts(string userId);
    bool AddShortcut(AddShortcutModel shortcut, string userId);
    bool RemoveShortcut(string shortcutId, string userId);
    ShortcutModel ToShortcutModel(BaseShortcut shortcut);
}
