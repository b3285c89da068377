/*
 * Holds the fields every on-screen control parameter kind shares: name, display and default
 * values, the ParameterType that DtoDoConverter dispatches on, and the JSON key, value and format.
 */
using WindowsClientApi.Services.OnScreenControl;
using Client.Views.OnScreenControl;

namespace Client.LiveView.OnScreenControl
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
