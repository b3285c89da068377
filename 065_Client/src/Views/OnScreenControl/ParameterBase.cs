/*
 * Common data for one on-screen-control input. ParameterName is the key under which a selected
 * value is collected, NiceName is for display, and the other members hold the type and JSON
 * mapping details.
 */
using WindowsClientApi.Services.OnScreenControl;

namespace Client.Views.OnScreenControl
{
    public abstract class ParameterBase
    {
        public string ParameterName { get; set; }

        public string NiceName { get; set; }

        public string DefaultValue { get; set; }

        public ParameterType ParameterType { get; set; }

        public string JsonKey { get; set; }

        public string JsonValue { get; set; }

        public JsonVariableFormatDto JsonVariableFormat { get; set; }
    }
}
