/*
 * Moves user settings and hotkeys between the objects the client works with and the shapes that
 * XML serialization stores. User settings are copied field by field, and both directions share the
 * same dictionary instances. Hotkeys change from a dictionary keyed by pattern id into a list and
 * back. Each hotkey's parameter is a view, a camera or a bare preset number, and it is stored as a
 * FunctionParameterXml whose FunctionId tag records which of the three it was.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;

using Client.Application.Hotkeys;
using Client.Application.LogOn;
using Client.Common.Cameras.Data;
using Client.LiveView.Views.Data;
using Client.Recording.WorkspaceRecordings.Playback;

namespace Client.Configuration.Application.Settings.Acs
{
    /// <summary>
    /// Converts objects of type <see cref="UserSettingsXml"/> and <see cref="UserSettings"/> between each other.
    /// </summary>
    internal static class XmlDOConverter
    {
        /// <summary>
        /// Hotkey function ids of different objects, camera, view and preset 
        /// </summary>
        private enum HotkeyFunctionId
        {
            /// <summary>
            /// These numbers are written into files as FunctionParameterXml.FunctionId, so changing
            /// them changes how stored hotkeys read back.
            /// </summary>
            GotoView = 0,
            GotoPreset = 1,
            GotoCamera = 2
        }

        /// <summary>
        /// Converts the specified UserSettingsXml to a UserSettings
        /// </summary>
        /// <param name="xml">
        /// The user settings xml.
        /// </param>
        internal static UserSettings ConvertToUserSettings(UserSettingsXml xml)
        {
            if (xml == null)
            {
                throw new ArgumentNullException("xml");
            }

            // Dictionaries and the group id list are assigned by reference, so the result and xml
            // share them. Only the last two values fall back to new empty objects when null, which
            // covers a fresh UserSettingsXml whose constructor leaves them unset.
            return new UserSettings
            {
                FilePath = xml.FilePath,
                Version = xml.Version,
                LiveViewVolume = xml.LiveViewVolume,
                LiveViewIsMuted = xml.LiveViewIsMuted,
                RecordingsVolume = xml.RecordingsVolume,
                ExpandedViewGroupIds = xml.ExpandedViewGroupIds,
                SmartSearchParameters = xml.SmartSearchParameters,
                SalvoBarVisibility = xml.SalvoBarParameters ?? new SerializableDictionary<int, bool>(),
                ExpandablesSettings = xml.ExpandablesSettings ?? new ExpandablesSettingsData() 
            };
        }

        /// <summary>
        /// Converts the specified UserSettings to a UserSettingsXml
        /// </summary>
        /// <param name="userSettings">
        /// The user settings.
        /// </param>
        internal static UserSettingsXml ConvertToUserSettingsXml(UserSettings userSettings)
        {
            // The group id list is copied into a new List<int> because the XML type needs the
            // concrete list. The other collections are passed by reference, so the saved object
            // and the live settings share them.
            return new UserSettingsXml
            {
                FilePath = userSettings.FilePath,
                Version = userSettings.Version,
                LiveViewVolume = userSettings.LiveViewVolume,
                LiveViewIsMuted = userSettings.LiveViewIsMuted,
                RecordingsVolume = userSettings.RecordingsVolume,
                ExpandedViewGroupIds = new List<int>(userSettings.ExpandedViewGroupIds),
                SmartSearchParameters = userSettings.SmartSearchParameters,
                SalvoBarParameters = userSettings.SalvoBarVisibility,
                ExpandablesSettings = userSettings.ExpandablesSettings
            };
        }

        /// <summary>
        /// Converts the specified hotkeys dictionary to a hotkey list
        /// </summary>
        /// <param name="hotkeys">
        /// The hotkeys.
        /// </param>
        /// <param name="loadDefault">
        /// Ignore hotkeys if loadDefault is true
        /// </param>
        internal static List<HotkeysXml> ConvertToHotkeysList(Dictionary<string, HotkeyDO> hotkeys, bool loadDefault)
        {
            // Null input gives null, not an empty list; when loadDefault is set, any stored
            // hotkeys are dropped and an empty list is returned.
            if (hotkeys == null)
            {
                return null;
            }

            if (loadDefault)
            {
                return new List<HotkeysXml>();
            }

            // Only the values are converted. The keys are not written, because
            // ConvertToHotkeysDictionary rebuilds them from each KeyPattern.PatternId.
            var xml = hotkeys.Select(hotkey => new HotkeysXml 
            { 
                DeviceType = hotkey.Value.DeviceType, 
                DisplayName = hotkey.Value.DisplayName,  
                FunctionParameter = ConvertToFunctionParameter(hotkey.Value.FunctionParameter), 
                HotkeyFunction = ConvertToHotkeyFunctionXml(hotkey.Value.HotkeyFunction), 
                KeyPattern = hotkey.Value.KeyPattern 
            });

            // ToList runs the lazy Select now, so every parameter conversion, and any exception it
            // throws, happens inside this call.
            return xml.ToList();
        }

        /// <summary>
        /// Converts the specified hotkeys list to a hotkeys dictionary
        /// </summary>
        /// <param name="xml">
        /// The hotkeys list.
        /// </param>
        internal static Dictionary<string, HotkeyDO> ConvertToHotkeysDictionary(List<HotkeysXml> xml)
        {
            // A null list yields an empty dictionary, unlike ConvertToHotkeysList, which returns
            // null for null input.
            var hotkeys = new Dictionary<string, HotkeyDO>();
            if (xml == null)
            {
                return hotkeys;
            }

            foreach (var hotkey in xml)
            {
                HotkeyDO item = new HotkeyDO
                                {
                                    DeviceType = hotkey.DeviceType,
                                    DisplayName = hotkey.DisplayName,
                                    FunctionParameter = ConvertToFunctionParameter(hotkey.FunctionParameter),
                                    HotkeyFunction = new HotkeyFunctionDO
                                    {
                                        FunctionId = hotkey.HotkeyFunction.Id,
                                        Workspace = hotkey.HotkeyFunction.Workspace
                                    },
                                    KeyPattern = hotkey.KeyPattern
                                };

                // Entries without a pattern id cannot be keyed and are skipped. When a pattern id
                // repeats, only the first entry in the list is kept. Both cases only log a
                // warning.
                if (item.KeyPattern != null && 
                    item.KeyPattern.PatternId != null && 
                    !hotkeys.ContainsKey(item.KeyPattern.PatternId))
                {
                    hotkeys.Add(item.KeyPattern.PatternId, item);
                }
                else
                {
                    Log.Warn("The Hotkey pattern probably already exists in the dictionary.");
                }
            }

            return hotkeys;
        }

        /// <summary>
        /// Converts a hotkey parameter (View, camera, preset) to a FunctionParameterXml
        /// </summary>
        /// <param name="parameter">
        /// The parameter.
        /// </param>
        private static FunctionParameterXml ConvertToFunctionParameter(object parameter)
        {
            if (parameter == null) 
            { 
                return null;
            }

            // Matches exact runtime types, so a subclass of ViewGroupItem or CameraDO is not
            // recognized here and falls through to the int cast at the end.
            if (parameter.GetType() == typeof(ViewGroupItem))
            {
                var view = parameter as ViewGroupItem;
                return new FunctionParameterXml
                       {  
                           Id = view.Id,  
                           Name = view.Name, 
                           FunctionId = (int)HotkeyFunctionId.GotoView
                       };
            }

            if (parameter.GetType() == typeof(CameraDO))
            {
                var camera = parameter as CameraDO;
                // CameraDO.Id is nullable and its Value is read here; FunctionId 2 marks the entry
                // as a camera.
                return new FunctionParameterXml
                       { 
                           Id = camera.Id.Value, 
                           Name = camera.Name, 
                           FunctionId = (int)HotkeyFunctionId.GotoCamera 
                       };
            }

            // Anything else is unboxed as an int preset number, and the cast throws for other
            // types. No Name is stored, and the reverse conversion uses that missing name to
            // recognize a preset.
            return new FunctionParameterXml 
                   { 
                       Id = (int)parameter, 
                       FunctionId = (int)HotkeyFunctionId.GotoPreset 
                   };
        }

        /// <summary>
        /// Converts a FunctionParameterXml to a ViewGroupItem, CameraDO or Preset Id
        /// </summary>
        /// <param name="parameter">
        /// The parameter as FunctionParameterXml.
        /// </param>
        private static object ConvertToFunctionParameter(FunctionParameterXml parameter)
        {
            if (parameter == null) 
            { 
                return null; 
            }

            // Any entry without a name returns its bare Id, whatever its FunctionId; for example,
            // {Id 5, FunctionId 1, Name null} comes back as the int 5.
            if (string.IsNullOrEmpty(parameter.Name))
            {
                return parameter.Id;
            }

            if (parameter.FunctionId == (int)HotkeyFunctionId.GotoView)
            {
                return new ViewGroupItem { Id = parameter.Id, Name = parameter.Name };
            }

            // Every named entry not tagged as a view becomes a camera that holds only its id and
            // name, built with a null second argument and ServerId.Empty.
            return new CameraDO(parameter.Id, null, ServerId.Empty) { Name = parameter.Name };
        }

        /// <summary>
        /// Converts a HotkeyFunctionDO to a HotkeyFunctionXml
        /// </summary>
        /// <param name="function">
        /// The function.
        /// </param>
        private static HotkeyFunctionXml ConvertToHotkeyFunctionXml(HotkeyFunctionDO function)
        {
            // Copies FunctionId and Workspace only; ConvertToHotkeysDictionary builds the reverse
            // object inline instead of through a helper.
            return new HotkeyFunctionXml { Id = function.FunctionId, Workspace = function.Workspace };
        }
    }
}
