using System.Globalization;
using System.Windows;
using CA.Core.Telemetering;

namespace Client.Common.Telemetering.Private
{
    /// <summary>
    /// Sends the client's system figures (working area, language) tied to the batch id.
    /// </summary>
    internal class TelemetrySystemService : ITelemetrySystemService
    {
        public void SendSystemTelemetry(string parsedId)
        {
            Telemetry.Event(TelemetryCategory.Client, "System", new TelemetryProperties
            {
                { TelemetryProperty.WorkingAreaWidth, SystemParameters.WorkArea.Width },
                { TelemetryProperty.WorkingAreaHeight, SystemParameters.WorkArea.Height },
                { TelemetryProperty.Language, CultureInfo.CurrentUICulture.Name },
                { TelemetryProperty.TelemetryRelation, parsedId }
            });
        }
    }
}
