/*
 * Builds the client's list of hotkey functions and default hotkeys from six workspace providers
 * and reconciles the hotkeys stored in client settings with that list. Init walks the providers in
 * a fixed order. For each provider, its functions are appended and their details are copied onto
 * matching stored hotkeys. Its defaults are then appended and, depending on two settings flags,
 * added to the stored hotkeys. Only after every provider is merged are stored hotkeys whose
 * function no provider offers removed, so that removal sees the full function list.
 * HotkeyFunctions, DefaultHotkeys and hotkeyClientSettings.Hotkeys are the shared state that every
 * step writes.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Client.Application.Hotkeys.Settings;
using Client.Configuration.Workspace;
using Client.LiveView.WorkspaceLiveView;
using Client.Logs.WorkspaceLog;
using Client.Management.WorkspaceCameraManagement;
using Client.Recording.WorkspaceRecordings;

namespace Client.Application.Hotkeys.Private
{
    /// <summary>
    /// Service for all Hotkey functions service.
    /// </summary>
    [SingleInstance]
    public class HotkeyFunctionsService : IHotkeyFunctionsService
    {
        private readonly IApplicationHotkeysFunctions applicationFunctions;
        private readonly IHotkeyClientSettings hotkeyClientSettings;
        private readonly ILiveViewHotkeysFunctions liveViewFunctions;
        private readonly IRecordingsHotkeyFunctions recordingsFunctions;
        private readonly ILogHotkeysFunctions logFunctions;
        private readonly ICameraManagementHotkeysFunctions cameraManagementFunctions;
        private readonly IConfigurationHotkeysFunctions configurationFunctions;

        /// <summary> Constructor sets the settings values </summary>
        public HotkeyFunctionsService(IApplicationHotkeysFunctions applicationFunctions, IHotkeyClientSettings hotkeyClientSettings, ILiveViewHotkeysFunctions liveViewFunctions, IRecordingsHotkeyFunctions recordingsFunctions, ILogHotkeysFunctions logFunctions, ICameraManagementHotkeysFunctions cameraManagementFunctions, IConfigurationHotkeysFunctions configurationFunctions)
        {
            this.applicationFunctions = applicationFunctions;
            this.hotkeyClientSettings = hotkeyClientSettings;
            this.liveViewFunctions = liveViewFunctions;
            this.recordingsFunctions = recordingsFunctions;
            this.logFunctions = logFunctions;
            this.cameraManagementFunctions = cameraManagementFunctions;
            this.configurationFunctions = configurationFunctions;

            // Both collections start empty and are filled only by Init; a second Init call would
            // append every function and default again.
            HotkeyFunctions = new Collection<HotkeyFunctionDO>();
            DefaultHotkeys = new Collection<HotkeyDO>();
        }

        /// <summary>
        /// Gets all the available hotkey functions
        /// </summary>
        public Collection<HotkeyFunctionDO> HotkeyFunctions { get; private set; }

        /// <summary>
        /// Gets all the available default hotkeys
        /// </summary>
        public Collection<HotkeyDO> DefaultHotkeys { get; private set; }

        /// <summary>
        /// Initialize the hotkey functions availible to our client
        /// </summary>
        public void Init()
        {
            // The call order here fixes the order of entries in HotkeyFunctions and
            // DefaultHotkeys.
            AddWorkspaceHotkeys(applicationFunctions);
            AddWorkspaceHotkeys(liveViewFunctions);
            AddWorkspaceHotkeys(recordingsFunctions);
            AddWorkspaceHotkeys(logFunctions);
            AddWorkspaceHotkeys(cameraManagementFunctions);
            AddWorkspaceHotkeys(configurationFunctions);
            // This must run last, because a stored hotkey is kept only if some function from any
            // of the six providers matches it; running it earlier would drop hotkeys of providers
            // not yet merged.
            RemoveObsoleteHotkeys();
        }

        /// <summary>Adds the hotkey functions and default hotkeys of a workspace</summary>
        private void AddWorkspaceHotkeys(IHotkeysFunctions hotkeysFunctions)
        {
            // Merging functions first also refreshes the function details of already stored
            // hotkeys before this provider's defaults are considered.
            MergeHotkeyFunctions(hotkeysFunctions.GetHotkeyFunctions());
            var defaultHotkeys = hotkeysFunctions.GetDefaultHotkeys();
            MergeDefaultHotkeys(defaultHotkeys);
            // Load adds every default that has a key pattern whenever ShouldLoadDefaultHotkeys is
            // set, and Upgrade adds only unassigned ones when ShouldUpgradeHotkeys is set. If both
            // flags are set, Upgrade sees the defaults just loaded as assigned and skips them.
            LoadDefaultHotkeys(defaultHotkeys);
            UpgradeHotkeys(defaultHotkeys);
        }

        private void MergeHotkeyFunctions(IList<HotkeyFunctionDO> hotkeys)
        {
            foreach (HotkeyFunctionDO hotkey in hotkeys)
            {
                HotkeyFunctions.Add(hotkey);
            }

            FillClientSettingsInformation(hotkeys);
        }

        private void MergeDefaultHotkeys(IEnumerable<HotkeyDO> hotkeys)
        {
            foreach (HotkeyDO hotkey in hotkeys)
            {
                DefaultHotkeys.Add(hotkey);
            }
        }

        private void LoadDefaultHotkeys(IEnumerable<HotkeyDO> hotkeys)
        {
            if (!hotkeyClientSettings.ShouldLoadDefaultHotkeys)
            {
                return;
            }

            foreach (HotkeyDO hotkey in hotkeys.Where(hotkey => hotkey.KeyPattern != null))
            {
                // The stored map is keyed by pattern id, the same value later used for lookup and
                // removal.
                hotkeyClientSettings.Hotkeys.Add(hotkey.KeyPattern.PatternId, hotkey);
            }
        }

        private void UpgradeHotkeys(IEnumerable<HotkeyDO> hotkeys)
        {
            if (!hotkeyClientSettings.ShouldUpgradeHotkeys)
            {
                return;
            }

            // Defaults with a null KeyPattern are skipped here, as in LoadDefaultHotkeys.
            foreach (HotkeyDO hotkey in hotkeys.Where(hotkey => hotkey.KeyPattern != null && !IsHotkeyAssigned(hotkey)))
            {
                // A default is added only when its pattern id is free and no stored hotkey already
                // covers the same function, workspace and device type. For example, if a LiveView
                // keyboard function was moved to another key, its default key is not brought back.
                hotkeyClientSettings.Hotkeys.Add(hotkey.KeyPattern.PatternId, hotkey);
            }
        }

        private void RemoveObsoleteHotkeys()
        {
            if (!hotkeyClientSettings.ShouldUpgradeHotkeys)
            {
                return;
            }

            // Ids are collected first and removed after the loop, because removing from the map
            // while enumerating it would break the enumeration.
            var hotkeysToBeRemoved = new List<string>();
            foreach (KeyValuePair<string, HotkeyDO> hotkey in hotkeyClientSettings.Hotkeys)
            {
                // A match needs both workspace and function id; the same function id under another
                // workspace does not count.
                bool functionExists = HotkeyFunctions.Any(hotkeyFunction => hotkeyFunction.Workspace == hotkey.Value.HotkeyFunction.Workspace && hotkeyFunction.FunctionId == hotkey.Value.HotkeyFunction.FunctionId);
                if (!functionExists)
                {
                    // Removal uses the KeyPattern's PatternId, which is the value this class uses
                    // as the map key when adding hotkeys.
                    hotkeysToBeRemoved.Add(hotkey.Value.KeyPattern.PatternId);
                }
            }

            foreach (string hotkeyToBeRemoved in hotkeysToBeRemoved)
            {
                hotkeyClientSettings.Hotkeys.Remove(hotkeyToBeRemoved);
            }
        }

        private bool IsHotkeyAssigned(HotkeyDO hotkey)
        {
            //Hotkeys per device id and per functionality
            IEnumerable<HotkeyDO> settings = hotkeyClientSettings.Hotkeys.Values;

            // The hotkey counts as assigned when any stored hotkey has the same function id,
            // workspace and device type, whatever keys it uses.
            bool haveSameFunction = settings.Where(assignedHotkey => hotkey.HotkeyFunction.FunctionId == assignedHotkey.HotkeyFunction.FunctionId)
                                            .Where(assignedHotkey => hotkey.HotkeyFunction.Workspace == assignedHotkey.HotkeyFunction.Workspace)
                                            .Where(assignedHotkey => hotkey.DeviceType == assignedHotkey.DeviceType)
                                            .Any();
            // The pattern-id check keeps Add in UpgradeHotkeys from meeting an id that is already
            // in the map.
            return hotkeyClientSettings.Hotkeys.Keys.Contains(hotkey.KeyPattern.PatternId) || haveSameFunction;
        }

        /// <summary>Fills the function information of the hotkeys stored in the client settings from the available hotkey functions.</summary>
        private void FillClientSettingsInformation(IEnumerable<HotkeyFunctionDO> hotkeys)
        {
            // With no stored map, only a warning is logged and no function details are copied.
            if (hotkeyClientSettings.Hotkeys == null)
            {
                Log.Warn("ClientSettings for HotKeys is not initialized!!!");
                return;
            }

            foreach (HotkeyFunctionDO hotkey in hotkeys)
            {
                foreach (HotkeyDO value in hotkeyClientSettings.Hotkeys.Values)
                {
                    // On a match by function id and workspace, the stored hotkey's parameters,
                    // function and name are overwritten with what the provider supplies now.
                    if (value.HotkeyFunction.FunctionId == hotkey.FunctionId && value.HotkeyFunction.Workspace == hotkey.Workspace)
                    {
                        value.HotkeyFunction.AvailableParameters = hotkey.AvailableParameters;
                        value.HotkeyFunction.Function = hotkey.Function;
                        value.HotkeyFunction.FunctionName = hotkey.FunctionName;
                        value.HotkeyFunction.Workspace = hotkey.Workspace;
                    }
                }
            }
        }
    }
}
