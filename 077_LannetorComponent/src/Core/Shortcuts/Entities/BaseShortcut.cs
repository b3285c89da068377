/*
 * Common base for stored shortcuts. Each one has an Id under a unique index, a display name, a
 * user id, and a kind fixed by the subclass constructor.
 */
using Lannetor.Component.Core.Shortcuts.Enums;
using Microsoft.EntityFrameworkCore;

namespace Lannetor.Component.Core.Shortcuts.Entities;

[Index(nameof(Id), IsUnique = true)]
public abstract class BaseShortcut
{
    protected BaseShortcut(ShortcutType type)
    {
        Type = type;
    }

    public required string Id { get; set; }

    public required string NiceName { get; set; }

    public ShortcutType Type { get; }

    public required string UserId { get; set; }
}
