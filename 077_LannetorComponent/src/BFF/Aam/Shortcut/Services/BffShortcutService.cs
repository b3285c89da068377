/*
 * Adapts the core shortcut service for the frontend, scoping reads and removals to a user ID. It
 * turns core shortcut entities into ShortcutModel objects with a readable description. Adding runs
 * the other way: ToShortcut picks a concrete entity class from the model's Type and requires the
 * fields that type needs. Descriptions resolve audio files, zones and devices through their
 * services, choosing zone or device lookup by an ID prefix. The public methods log errors instead
 * of throwing, also send non-CoreException errors to telemetry, and answer with an empty list or
 * false.
 */
using Lannetor.Component.BFF.Aam.Shortcut.Exceptions;
using Lannetor.Component.BFF.Aam.Shortcut.Models;
using Lannetor.Component.Core.AudioFiles.Services;
using Lannetor.Component.Core.Device;
using Lannetor.Component.Core.Shared.Exceptions;
using Lannetor.Component.Core.Shortcuts.Entities;
using Lannetor.Component.Core.Shortcuts.Exceptions;
using Lannetor.Component.Core.Shortcuts.Services;
using Lannetor.Component.Core.Zone.Services;
using Lannetor.Component.Telemetry;
using Microsoft.Extensions.Logging;

namespace Lannetor.Component.BFF.Aam.Shortcut.Services;

public class BffShortcutService(
    IShortcutService shortcutService,
    IAudioFilesService audioFilesService,
    IZoneService zoneService,
    IDeviceService deviceService,
    ITelemetryService telemetryService,
    ILogger<BffShortcutService> logger) : IBffShortcutService
{
    private IShortcutService _shortcutService = shortcutService;
    private IAudioFilesService _audioFilesService = audioFilesService;
    private IZoneService _zoneService = zoneService;
    private IDeviceService _deviceService = deviceService;
    private ITelemetryService _telemetryService = telemetryService;
    private ILogger<BffShortcutService> _logger = logger;

    public List<ShortcutModel> GetShortcuts(string userId)
    {
        try
        {
            // Syncs and loads all shortcuts, then keeps only the caller's. If converting any one
            // of them throws, the exception leaves the whole pipeline and the caller gets an empty
            // list rather than a partial one.
            return _shortcutService
                .SyncAndGetShortcuts()
                .Where(shortcut => shortcut.UserId == userId)
                .Select(shortcut => ToShortcutModel(shortcut))
                .ToList();
        }
        catch (CoreException e)
        {
            _logger.LogError(e, "Failed to get shortcuts");
            return [];
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Unexpected error when getting shortcuts");
            _telemetryService.SendException(TelemetryCategory.FrontEnd, e);
            return [];
        }
    }

    public bool AddShortcut(AddShortcutModel shortcut, string userId)
    {
        try
        {
            // ToShortcut throws ShortcutException when a field the chosen type needs is null, so a
            // malformed request ends as false.
            var shortcutEntity = ToShortcut(shortcut, userId);
            return _shortcutService.AddShortcut(shortcutEntity);
        }
        catch (CoreException e)
        {
            _logger.LogError(e, "Failed to add shortcut");
            return false;
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Unexpected error when adding shortcut");
            _telemetryService.SendException(TelemetryCategory.FrontEnd, e);
            return false;
        }
    }

    public bool RemoveShortcut(string shortcutId, string userId)
    {
        try
        {
            // Removal goes ahead only when a shortcut with this ID belongs to this user. An
            // unknown ID, or one owned by another user, returns false without calling
            // RemoveShortcut.
            if (!_shortcutService.SyncAndGetShortcuts().Any(shortcut => shortcut.Id == shortcutId && shortcut.UserId == userId)) return false;
            return _shortcutService.RemoveShortcut(shortcutId);
        }
        catch (CoreException e)
        {
            _logger.LogError(e, "Failed to remove shortcut");
            return false;
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Unexpected error when removing shortcut");
            _telemetryService.SendException(TelemetryCategory.FrontEnd, e);
            return false;
        }
    }

    /// <summary>
    /// GetDescription runs inside the initializer, before the type branches. So for an audio-file
    /// shortcut whose file is missing, GetDescription's exception is the one that escapes.
    /// </summary>
    public ShortcutModel ToShortcutModel(BaseShortcut shortcut)
    {
        var model = new ShortcutModel
        {
            Id = shortcut.Id,
            NiceName = shortcut.NiceName,
            Type = shortcut.Type,
            Description = GetDescription(shortcut),
        };

        // Note: Since shortcuts may be created in a different format than expected by frontend (old / future versions of the application) we want to log error if we find bad shortcuts.
        if (shortcut is PlayAudioFileShortcut playAudioFileShortcut)
        {
            model.AudioFileId = playAudioFileShortcut.AudioFileId;

            if (!_audioFilesService.TryGetAudioFile(playAudioFileShortcut.AudioFileId, out var audioFile))
            {
                throw new ShortcutBffException($"No audio file {playAudioFileShortcut}found");
            }

            // Duration comes from the file's Length; the null-forgiving operator relies on
            // TryGetAudioFile having returned true.
            model.AudioFileDuration = audioFile!.Length;
            model.TargetIds = playAudioFileShortcut.TargetIds;
        }
        else if (shortcut is SpeakShortcut speakShortcut)
        {
            model.TargetIds = speakShortcut.TargetIds;
        }
        else if (shortcut is CallShortcut callShortcut)
        {
            model.DeviceId = callShortcut.DeviceId;
        }
        else
        {
            throw new ShortcutBffException($"Unknown shortcut type {shortcut.Type}");
        }

        return model;
    }

    /// <summary>
    /// Builds text such as "Play Alarm on Hall, Lobby" for audio files, "Speak to ..." for speak
    /// and "Call to ..." for calls.
    /// </summary>
    private string GetDescription(BaseShortcut shortcut)
    {
        if (shortcut is PlayAudioFileShortcut playAudioFileShortcut)
        {
            _audioFilesService.TryGetAudioFile(playAudioFileShortcut.AudioFileId, out var audioFile);
            // A missing audio file makes the whole shortcut unconvertible rather than giving a
            // partial description.
            if (audioFile == null) throw new ShortcutBffException("Unable to find audio file for shortcut " + shortcut.Id);
            return $"Play {audioFile.Name} on {GetTargetsDescription(playAudioFileShortcut.TargetIds)}";
        }
        else if (shortcut is SpeakShortcut speakShortcut)
        {
            return $"Speak to {GetTargetsDescription(speakShortcut.TargetIds)}";
        }
        else if (shortcut is CallShortcut callShortcut)
        {
            return $"Call to {GetTargetDescription(callShortcut.DeviceId)}";
        }

        throw new ShortcutBffException($"Unknown shortcut type {shortcut.Type}");
    }

    private string GetTargetsDescription(List<string> targetIds)
    {
        // Each target becomes its display name, joined with ", ". An unresolved target adds an
        // empty string, so ["zon_a", "dev_b"] with only the zone found yields "Hall, ".
        return string.Join(", ", targetIds.Select(targetId => GetTargetDescription(targetId)));
    }

    /// <summary>
    /// Routes by prefix: "zon_" IDs go to the zone service and "dev_" IDs to the device service.
    /// Any other ID, or a failed lookup, is logged and yields an empty name.
    /// </summary>
    private string GetTargetDescription(string targetId)
    {
        if (targetId.StartsWith("zon_"))
        {
            if (_zoneService.TryGetZone(targetId, out var zoneTree))
            {
                return zoneTree.NiceName;
            }

            _logger.LogError("Could not find target zone {TargetId}", targetId);                
        }
        else if (targetId.StartsWith("dev_"))
        {
            if (_deviceService.TryGetDevice(targetId, out var device))
            {
                return device.NiceName;
            }

            _logger.LogError("Could not find target device {TargetId}", targetId);
        }
        else
        {
            _logger.LogError("Unknown target type for target {TargetId}", targetId);
        }

        // Returning an empty name instead of throwing keeps one unresolved target from failing the
        // whole listing.
        return "";
    }

    /// <summary>
    /// Static and makes no service calls. It only checks that the fields the Type needs are present
    /// and throws ShortcutException otherwise. Fields belonging to other types are dropped, so a
    /// Call request's TargetIds are ignored.
    /// </summary>
    private static BaseShortcut ToShortcut(AddShortcutModel shortcut, string userId)
    {
        var type = shortcut.Type;
        BaseShortcut result;

        switch (type)
        {
            case Core.Shortcuts.Enums.ShortcutType.PlayAudioFile:
                result = new PlayAudioFileShortcut
                {
                    Id = shortcut.Id,
                    NiceName = shortcut.NiceName,
                    UserId = userId,
                    AudioFileId = shortcut.AudioFileId ?? throw new ShortcutException("Missing audio file ID"),
                    TargetIds = shortcut.TargetIds ?? throw new ShortcutException("Missing target IDs")
                };
                break;
            case Core.Shortcuts.Enums.ShortcutType.Speak:
                result = new SpeakShortcut
                {
                    Id = shortcut.Id,
                    NiceName = shortcut.NiceName,
                    UserId = userId,
                    TargetIds = shortcut.TargetIds ?? throw new ShortcutException("Missing target IDs")
                };
                break;
            case Core.Shortcuts.Enums.ShortcutType.Call:
                result = new CallShortcut
                {
                    Id = shortcut.Id,
                    NiceName = shortcut.NiceName,
                    UserId = userId,
                    DeviceId = shortcut.DeviceId ?? throw new ShortcutException("Missing device ID")
                };
                break;
            default:
                // A Type outside the three handled cases, such as an undefined integer cast to
                // ShortcutType, ends here.
                throw new ShortcutException($"Unknown shortcut type {type}");
        }

        return result;
    }
}
