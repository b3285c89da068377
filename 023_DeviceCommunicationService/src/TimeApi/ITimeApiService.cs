/*
 * Declares reading a device's date and time information and setting its clock and time zone.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using DeviceCommunication.DeviceInteraction;

namespace DeviceCommunication.Service.TimeApi
{
    public interface ITimeApiService
    {
         Task<GetDateTimeInfoResponse> GetDateTimeInfoAsync(DeviceConnectInfo deviceConnectInfo, CancellationToken ct);
         /// <summary>
         /// Takes DateTime rather than DateTimeOffset, so only the value's Kind tells local time
         /// from UTC.
         /// </summary>
         Task<SetDateTimeResponse> SetDateTimeAsync(DeviceConnectInfo deviceConnectInfo, DateTime dateTime,CancellationToken ct);
         /// <summary>
         /// The time zone goes as a string, with daylight saving turned on or off by a separate
         /// flag.
         /// </summary>
         Task<SetPosixTimeZoneResponse> SetPosixTimeZoneAsync(DeviceConnectInfo deviceConnectInfo, string posixTimeZone, bool enableDaylightSavingTime, CancellationToken ct);
    }
}
