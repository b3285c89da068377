/*
 * Reads and writes shortcuts through the shared database context. Adding and removing save
 * immediately and report the outcome as a bool. A DbUpdateException raised while saving is sent to
 * telemetry, logged and turned into false. Any other exception propagates to the caller.
 */
using System.Linq;
using Lannetor.Component.Core.Data;
using Lannetor.Component.Core.Shortcuts.Entities;
using Lannetor.Component.Telemetry;
using Microsoft.EntityFrameworkCore;

namespace Lannetor.Component.Core.Shortcuts.Repository;

public class ShortcutRepository : IShortcutRepository
{
    private readonly LanneTorComponentContext uc_Context;
    private readonly ILogger<ShortcutRepository> uc_Logger;
    private readonly ITelemetryService uc_TelemetryService;

    public ShortcutRepository(LanneTorComponentContext context, ILogger<ShortcutRepository> logger, ITelemetryService telemetryService)
    {
        uc_Context = context;
        uc_Logger = logger;
        uc_TelemetryService = telemetryService;
    }

    /// <summary>
    /// Runs the query on every call and returns all stored shortcuts as a new list.
    /// </summary>
    public List<BaseShortcut> GetShortcuts()
    {
        return uc_Context.Shortcuts.ToList();
    }

    public bool AddShortcut(BaseShortcut shortcut)
    {
        uc_Context.Shortcuts.AddRange([shortcut]);
        try
        {
            uc_Context.SaveChanges();
        }
        catch (DbUpdateException ex)
        {
            uc_TelemetryService.SendException(TelemetryCategory.InternalAPI, ex);
            uc_Logger.LogError(ex, "Failed to add new shortcut");
            return false;
        }
        return true;
    }

    public bool RemoveShortcut(string shortcutId)
    {
        // Because Id has a unique index, at most one row can match. A missing id returns false
        // without saving.
        var shortcutToRemove = uc_Context.Shortcuts.FirstOrDefault(shortcut => shortcut.Id.Equals(shortcutId));
        if (shortcutToRemove is null)
        {
            uc_Logger.LogWarning("Cannot remove shortcut because it can not be found");
            return false;
        }

        uc_Context.Shortcuts.Remove(shortcutToRemove);
        try
        {
            uc_Context.SaveChanges();
        }
        catch (DbUpdateException ex)
        {
            uc_TelemetryService.SendException(TelemetryCategory.InternalAPI, ex);
            uc_Logger.LogError(ex, "Failed to remove shortcut");
            return false;
        }

        return true;
    }
}
