/*
 * Coordinates shortcut storage with the audio file, zone and device services. SyncAndGetShortcuts
 * loads every stored shortcut and checks that everything it refers to still exists. It returns the
 * valid ones and deletes the rest through the repository. Adding and removing go straight to the
 * repository. The typed getters filter the stored list by subclass without validating it.
 */
using Lannetor.Component.Core.AudioFiles.Services;
using Lannetor.Component.Core.Device;
using Lannetor.Component.Core.Shortcuts.Entities;
using Lannetor.Component.Core.Shortcuts.Repository;
using Lannetor.Component.Core.Zone.Services;

namespace Lannetor.Component.Core.Shortcuts.Services;

public class ShortcutService : IShortcutService
{
    private readonly IShortcutRepository uc_ShortcutRepository;
    private readonly IAudioFilesService uc_AudioFilesService;
    private readonly IZoneService uc_ZoneService;
    private readonly IDeviceService uc_DeviceService;
    private readonly ILogger<ShortcutService> uc_Logger;

    public ShortcutService(IShortcutRepository shortcutRepository, IAudioFilesService audioFilesService, IZoneService zoneService, IDeviceService deviceService, ILogger<ShortcutService> logger)
    {
        uc_ShortcutRepository = shortcutRepository;
        uc_AudioFilesService = audioFilesService;
        uc_ZoneService = zoneService;
        uc_DeviceService = deviceService;
        uc_Logger = logger;
    }

    public bool AddShortcut(BaseShortcut shortcut)
    {
        return uc_ShortcutRepository.AddShortcut(shortcut);
    }

    /// <summary>
    /// Example: stored shortcut A is valid and stored shortcut B's audio file is no longer found,
    /// so the call returns [A] and deletes B. An invalid shortcut is left out of the result even if
    /// its removal fails; in that case two warnings are logged, one in RemoveShortcut and one here.
    /// </summary>
    public List<BaseShortcut> SyncAndGetShortcuts()
    {
        var shortcuts = uc_ShortcutRepository.GetShortcuts();
        var synchedShortcuts = new List<BaseShortcut>();

        foreach (var shortcut in shortcuts)
        {
            if (ValidateShortcut(shortcut))
            {
                synchedShortcuts.Add(shortcut);
            }
            else
            {
                if (!RemoveShortcut(shortcut.Id))
                    uc_Logger.LogWarning("Shortcut with id {ShortcutId} was found to be invalid but was unable to be removed", shortcut.Id);
            }
        }

        return synchedShortcuts;
    }

    public bool RemoveShortcut(string shortcutId)
    {
        if (!uc_ShortcutRepository.RemoveShortcut(shortcutId))
        {
            uc_Logger.LogWarning("Could not remove shortcut with ID {ShortcutId}.", shortcutId);
            return false;
        }
        return true;
    }

    /// <summary>
    /// A subclass not listed here counts as invalid, so the sync removes it. A PlayAudioFile
    /// shortcut passes only if both its audio file and every one of its targets resolve.
    /// </summary>
    private bool ValidateShortcut(BaseShortcut shortcut) => shortcut switch
    {
        PlayAudioFileShortcut audioFileShortcut => uc_AudioFilesService.TryGetAudioFile(audioFileShortcut.AudioFileId, out _) && ValidateTargets(audioFileShortcut.TargetIds),
        SpeakShortcut speakShortcut => ValidateTargets(speakShortcut.TargetIds),
        CallShortcut callShortcut => ValidateTarget(callShortcut.DeviceId),
        _ => false
    };

    /// <summary>
    /// An empty target list passes, because All returns true for an empty sequence.
    /// </summary>
    private bool ValidateTargets(List<string> targetIds) => targetIds.All(ValidateTarget);

    /// <summary>
    /// Only ids starting with "zon" or "dev" are looked up. "zon7" fails when TryGetZone finds
    /// nothing for it, while "abc" always passes. A CallShortcut's DeviceId follows the same prefix
    /// rules.
    /// </summary>
    private bool ValidateTarget(string targetId)
    {
        if (targetId.StartsWith("zon") && !uc_ZoneService.TryGetZone(targetId, out _))
            return false;

        if (targetId.StartsWith("dev") && !uc_DeviceService.TryGetDevice(targetId, out _))
            return false;

        return true;
    }

    /// <summary>
    /// Re-reads all shortcuts and keeps those of this subclass. The null-forgiving operator holds
    /// because the type test removes every element the cast could turn into null; the two getters
    /// below work the same way.
    /// </summary>
    public List<PlayAudioFileShortcut> GetAllPlayAudioFileShortcuts()
    {
        return uc_ShortcutRepository.GetShortcuts().Where(shortcut => shortcut is PlayAudioFileShortcut).Select(audioFileShortcut => audioFileShortcut as PlayAudioFileShortcut)
            .ToList()!;
    }

    public List<SpeakShortcut> GetAllSpeakShortcuts()
    {
        return uc_ShortcutRepository.GetShortcuts().Where(shortcut => shortcut is SpeakShortcut).Select(speakShortCut => speakShortCut as SpeakShortcut).ToList()!;
    }

    public List<CallShortcut> GetAllCallShortcuts()
    {
        return uc_ShortcutRepository.GetShortcuts().Where(shortcut => shortcut is CallShortcut).Select(callShortcut => callShortcut as CallShortcut).ToList()!;
    }
}
