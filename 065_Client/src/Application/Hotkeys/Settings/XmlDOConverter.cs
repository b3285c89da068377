/*
 * Converts hotkeys between the in-memory dictionary keyed by pattern id and the flat list of
 * HotkeysXml that the settings file serializes. The function parameter is the only part that
 * changes shape. A view item, a camera or a plain integer preset number each become one
 * FunctionParameterXml tagged with a function id. When reading back, the name and that tag decide
 * which object is rebuilt. Key patterns pass through unchanged in both directions.
 */
using System.Collections.Generic;
using System.Linq;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Client.Common.Cameras.Data;
using Client.LiveView.Views.Data;
using Client.Configuration.Application.Settings.Acs;

namespace Client.Application.Hotkeys.Settings
{
    /// <summary>
    ///     This class is used to convert between DataObjects ('DO's) and XML-objects (where we need non-DO XML-datatypes).
    /// </summary>
    internal static class XmlDOConverter
    {
        /// <summary>
        /// These values are written as FunctionId: GotoView is 0, GotoPreset is 1 and GotoCamera is
        /// 2. Reordering the members would change how saved files are read.
        /// </summary>
        private enum HotkeyFunctionId
        {
            GotoView,
            GotoPreset,
            GotoCamera
        }

        /// <summary>
        /// Null in gives null out. Dictionary keys are not written, because each key pattern
        /// carries its own id.
        /// </summary>
        internal static List<HotkeysXml> ConvertToHotkeysList(Dictionary<string, HotkeyDO> hotkeys)
        {
            if (hotkeys == null)
            {
                return null;
            }

            var result = from hotkey in hotkeys
                select new HotkeysXml
                {
                    DeviceType       = hotkey.Value.DeviceType,
                    DisplayName      = hotkey.Value.DisplayName,
                    FunctionParameter = ConvertToFunctionParameter(hotkey.Value.FunctionParameter),
                    HotkeyFunction   = ConvertToHotkeyFunctionXml(hotkey.Value.HotkeyFunction),
                    KeyPattern       = hotkey.Value.KeyPattern
                };

            // ToList runs the query once here, so the returned list holds finished objects.
            return result.ToList();
        }

        internal static Dictionary<string, HotkeyDO> ConvertToHotkeysDictionary(List<HotkeysXml> xml)
        {
            // The result is never null: a missing list yields an empty dictionary.
            var result = new Dictionary<string, HotkeyDO>();

            if (xml == null)
            {
                return result;
            }

            foreach (var p in xml)
            {
                // HotkeyFunction is read without a null check, so every stored entry needs one.
                var hotkey = new HotkeyDO
                {
                    DeviceType       = p.DeviceType,
                    DisplayName      = p.DisplayName,
                    FunctionParameter = ConvertToFunctionParameter(p.FunctionParameter),
                    HotkeyFunction   = new HotkeyFunctionDO { FunctionId = p.HotkeyFunction.Id, Workspace = p.HotkeyFunction.Workspace },
                    KeyPattern       = p.KeyPattern
                };

            // The first entry for a pattern id wins. Later duplicates, and entries with no pattern
            // or no id, are skipped with a warning.
            if ((hotkey.KeyPattern != null) && (hotkey.KeyPattern.PatternId != null) && !result.ContainsKey(hotkey.KeyPattern.PatternId))
                {
                result.Add(hotkey.KeyPattern.PatternId, hotkey);
            }
            else
            {
                    Log.Warn("The Hotkey pattern probably already exists in the dictionary.");
                }
            }

            return result;
        }

        private static FunctionParameterXml ConvertToFunctionParameter(object parameter)
        {
            if (parameter == null)
            {
                return null;
            }

            // This is an exact type match, so a subclass of ViewGroupItem falls through to the
            // later checks.
            if (parameter.GetType() == typeof(ViewGroupItem))
            {
                var viewItem = parameter as ViewGroupItem;
                return new FunctionParameterXml {Id = viewItem.Id, Name = viewItem.Name, FunctionId = (int)HotkeyFunctionId.GotoView};
            }
            
            if (parameter.GetType() == typeof(CameraModel))
            {
                var cameraModel = parameter as CameraModel;
                // The server id is stored as a string, which the reverse conversion parses back as
                // a GUID.
                return new FunctionParameterXml {Id = cameraModel.Id.Value, 
                                                 Name = cameraModel.Name, 
                                                 ServerId = cameraModel.ServerId.ToString(), 
                                                 FunctionId = (int)HotkeyFunctionId.GotoCamera};
            }
            
            // Anything else is treated as a boxed int preset number. Any other type throws
            // InvalidCastException here.
            return
                new FunctionParameterXml() {Id = ((int)parameter), FunctionId = (int)HotkeyFunctionId.GotoPreset};
        }

        private static object ConvertToFunctionParameter(FunctionParameterXml parameter)
        {
            if (parameter == null)
            {
                return null;
            }

            // An empty name marks a preset, so the bare Id comes back; for example, Id 3 with no
            // name returns int 3. A view or camera saved with an empty name also returns only its
            // id.
            if (string.IsNullOrEmpty(parameter.Name))
            {
                return parameter.Id;
            }

            // Any named parameter that is not a view is rebuilt as a camera.
            if (parameter.FunctionId == (int)HotkeyFunctionId.GotoView)
            {
                return new ViewGroupItem {Id = parameter.Id, Name = parameter.Name};
            }
            
            // With no stored server id the camera gets ServerId.Empty. A stored id that is not a
            // GUID makes Guid.Parse throw.
            var serverId = ServerId.Empty;
            if (parameter.ServerId != null)
            {
                serverId = new ServerId(System.Guid.Parse(parameter.ServerId));
            }

            // Only the id, name and server id are restored; the second constructor argument is
            // null.
            return new CameraModel(parameter.Id, null, serverId) 
            { 
                Name = parameter.Name 
            };
        }

        /// <summary>
        /// The function must not be null, since its fields are read directly.
        /// </summary>
        private static HotkeyFunctionXml ConvertToHotkeyFunctionXml(HotkeyFunctionDO function)
        {
            return new HotkeyFunctionXml
            {
                Id = function.FunctionId,
                Workspace = function.Workspace
            };
        }
    }
}
