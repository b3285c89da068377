using System.Collections.Generic;

namespace CA.Core.Telemetering
{
    /// <summary>Telemetry values kept in the registry of the server or the client.</summary>
    public interface ITelemetryRegistryIO
    {
        bool GetBooleanValue(string valueName, bool defaultValue = false);
        IDictionary<string, object> GetPersistentValues(TelvonexProductType productType);
        string GetUserId();
        int? GetUserIdGeneration();
        string GetTrialUserId();
        int? GetChangeCountTrialUserId();
        int? GetChangeCountHardwareHashes();
        string[] GetHardwareHashes();
        bool GetTelemetryEnabled();
        void SetValue(string valueName, bool value);
        void SetPersistentValues(TelvonexProductType productType, IDictionary<string, object> values);
        void SetUserId(string value);
        void SetUserIdGeneration(int value);
        void SetTrialUserId(string value);
        void SetChangeCountTrialUserId(int value);
        void SetChangeCountHardwareHashes(int value);
        void SetHardwareHashes(IEnumerable<string> values);
        void SetTelemetryEnabled(bool value);
    }
}
