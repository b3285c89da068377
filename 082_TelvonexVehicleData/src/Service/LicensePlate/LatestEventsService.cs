/*
 * Keeps the newest event occurrence time seen for each device, loaded from a JSON file when the
 * service is built and written back only when SaveLatestEventsToFile is called. UpdateLatestEvents
 * merges batches of license plate readings into the in-memory model, and GetLatestEventFromDevice
 * reads from it. The service also listens for system locale changes to clear cached culture data,
 * and Dispose detaches that listener.
 */
using Telvonex.Vehicle.Data.Common;
using Telvonex.Vehicle.Data.Service.LicensePlate.Model;
using Microsoft.Win32;

namespace Telvonex.Vehicle.Data.Service.LicensePlate;

public class LatestEventsService : ILatestEventsService, IDisposable
{
    private const string LatestEventFileName = "latestevents.json";
    private readonly LatestEventsModel              latestEventsModel;
    private readonly IFileService                   fileService;
    private readonly string                         latestEventFilePath;
    private          bool                           isDisposed;

    public LatestEventsService(IFileService fileService)
    {
        this.fileService = fileService;
        // Uses the database data folder when it exists, otherwise the process's current directory.
        latestEventFilePath = Directory.Exists(StringConstants.DatabaseDataPath)
                                  ? Path.Combine(StringConstants.DatabaseDataPath, LatestEventFileName)
                                  : Path.Combine(Directory.GetCurrentDirectory(), LatestEventFileName);

        latestEventsModel = this.fileService.ReadFromFile<LatestEventsModel>(latestEventFilePath);
        // The static event holds a reference to this instance until Dispose unsubscribes it.
        SystemEvents.UserPreferenceChanged += SystemEvents_UserPreferenceChanged;
    }

    public void UpdateLatestEvents(IList<LicensePlateData> licensePlateDatalist)
    {
        if(licensePlateDatalist == null)
        {
            return;
        }

        // Readings for one device at 09:50, 10:05 and 10:00 collapse to a single entry of 10:05.
        // Grouping uses the raw DeviceId, so two raw ids that map to the same number give two
        // groups, and the loop keeps the later time.
        var groupedEvents = licensePlateDatalist.GroupBy(x => x.DeviceId)
                                                .Select(
                                                    group => new
                                                    {
                                                        DeviceId            = group.Key.GetDeviceIdNumber('#', 1),
                                                        LatestOccurrenceTime = group.Max(e => e.OccurrenceTime)
                                                    });

        // Update the latest events model
        foreach(var group in groupedEvents)
        {
            // Stored times only move forward, so an older batch never overwrites a newer time.
            if(!latestEventsModel.LatestEvents.ContainsKey(group.DeviceId)
               || group.LatestOccurrenceTime > latestEventsModel.LatestEvents[group.DeviceId])
            {
                latestEventsModel.LatestEvents[group.DeviceId] = group.LatestOccurrenceTime;
            }
        }
    }

    public DateTime? GetLatestEventFromDevice(string deviceId)
    {
        if(string.IsNullOrEmpty(deviceId))
        {
            return null;
        }

        // The key is derived here with '_' and 0, but in UpdateLatestEvents with '#' and 1, so
        // both forms must produce the same key for a lookup to hit.
        var deviceIdNumber = deviceId.GetDeviceIdNumber('_', 0);
        if(latestEventsModel.LatestEvents.TryGetValue(deviceIdNumber, out var latestEvent))
        {
            return latestEvent;
        }

        return null;
    }

    public void SaveLatestEventsToFile()
    {
        // Updates exist only in memory until this call.
        fileService.SaveToFile(latestEventsModel, latestEventFilePath);
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
        // The flag makes repeated Dispose calls do nothing.
        if(!isDisposed)
        {
            if(disposing)
            {
                // Unsubscribe from the event when the object is disposed
                SystemEvents.UserPreferenceChanged -= SystemEvents_UserPreferenceChanged;
            }

            isDisposed = true;
        }
    }

    private void SystemEvents_UserPreferenceChanged(object sender, UserPreferenceChangedEventArgs e)
    {
        // Other preference categories are ignored.
        if(e.Category == UserPreferenceCategory.Locale)
        {
            // Invalidate cached culture data if the locale changed
            System.Globalization.CultureInfo.CurrentCulture.ClearCachedData();
        }
    }
}
