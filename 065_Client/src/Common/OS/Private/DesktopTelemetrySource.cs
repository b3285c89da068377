#if !FOG_WINDOWS7
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using CA.Core.Telemetering;
using CA.Core.Telemetering.Models;

namespace Client.Common.OS.Private;

internal class DesktopTelemetrySource : ITelemetrySource
{
    public bool SendTelemetryBeforeClosing => false;

    public Task<IEnumerable<TelemetryRecord>> GetTelemetryAsync(CancellationToken ct)
    {
        var records = new List<TelemetryRecord>();
        records.AddRange(GetResolutionTelemetry());
        return Task.FromResult<IEnumerable<TelemetryRecord>>(records);
    }

    private static IEnumerable<TelemetryRecord> GetResolutionTelemetry()
    {
        var screens = System.Windows.Forms.Screen.AllScreens;
        foreach (var screen in screens)
        {
            yield return new TelemetryRecord
            {
                Label = nameof(TelemetryCategory.MonitorScreen),
                Category = TelemetryCategory.MonitorScreen,
                Properties = new TelemetryProperties
                {
                    { TelemetryProperty.BitsPerPixel, screen.BitsPerPixel.ToString(CultureInfo.InvariantCulture) },
                    { TelemetryProperty.DeviceName, screen.DeviceName },
                    { TelemetryProperty.ResolutionWidth, screen.Bounds.Width.ToString(CultureInfo.InvariantCulture) },
                    { TelemetryProperty.ResolutionHeight, screen.Bounds.Height.ToString(CultureInfo.InvariantCulture) },
                    { TelemetryProperty.WorkingAreaWidth, screen.WorkingArea.Width.ToString(CultureInfo.InvariantCulture) },
                    { TelemetryProperty.WorkingAreaHeight, screen.WorkingArea.Height.ToString(CultureInfo.InvariantCulture) },
                    { TelemetryProperty.IsPrimary, screen.Primary.ToString(CultureInfo.InvariantCulture) },
                },
            };
        }
    }
}
#endif
