/*
 * Wraps the shortcut list returned to the frontend.
 */
namespace Lannetor.Component.BFF.Aam.Shortcut.Models;

public class GetShortcutsResponseModel
{
    public required List<ShortcutModel> Shortcuts { get; init; }
}
