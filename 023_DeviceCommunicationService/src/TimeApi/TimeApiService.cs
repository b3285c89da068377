/*
 * Calls the device's time API, one CGI endpoint that takes JSON commands by POST, to read date and
 * time info, set the clock, or set the POSIX time zone. Each public method builds its request
 * object, sends it through the device communicator, and turns the outcome into a ResponseInfo
 * subclass instead of throwing. A non-2xx status, including the 406 the communicator returns on
 * transport failure, yields an invalid result without parsing. Otherwise the body is deserialized,
 * and the result is valid only when the reply has data and no error. JSON and unsupported-type
 * failures are logged with the device address and also yield an invalid result.
 */
using System;
using System.Net.Http.Json;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using DeviceCommunication.DeviceInteraction;
using DeviceCommunication.Service.TimeApi.RequestResponse;

namespace DeviceCommunication.Service.TimeApi
{
    [SingleInstance]
    public class TimeApiService : ITimeApiService
    {
        /// <summary>
        /// Every method posts to this one path; the method field in the JSON body selects the
        /// operation.
        /// </summary>
        private const string UrlPath = "/telvonex-cgi/time.cgi";  
        private readonly IDeviceCommunicator deviceCommunicator;

        public TimeApiService(IDeviceCommunicator deviceCommunicator)
        {
            this.deviceCommunicator = deviceCommunicator;
        }

        /// <summary>
        /// Reads the device's clock and zone settings. A reply body of literal null, or one without
        /// data, keeps its success status but gives IsValid false with default values.
        /// </summary>
        public async Task<GetDateTimeInfoResponse> GetDateTimeInfoAsync(DeviceConnectInfo deviceConnectInfo, CancellationToken ct)
        {
            // The JsonPropertyName attributes fix the wire keys regardless of the naming policy
            // JsonContent applies.
            var requestJson = JsonContent.Create(new GetDateTimeInfoRequestJson());

            // On transport failure the communicator returns 406 with a null Body, and the status
            // check below catches that before Body is read.
            DeviceResponse? response = await deviceCommunicator.PostAsync(deviceConnectInfo, UrlPath, requestJson, ct);

            // Returns before parsing, so a failed response's Body, which may be null or an error
            // page, is never deserialized.
            if (!response.HttpResponseMessage.IsSuccessStatusCode)
                return new GetDateTimeInfoResponse(response.HttpResponseMessage, false);

            try
            {
                // No options are passed, so key matching is case-sensitive. An empty or malformed
                // body throws JsonException, which is handled below.
                var responseJson = System.Text.Json.JsonSerializer.Deserialize<GetDateTimeInfoResponseJson>(response.Body);
                // Validity needs data present and error absent; e.g. a reply with both data and an
                // error object is still invalid. Fields missing from data fall back to defaults.
                return new GetDateTimeInfoResponse(
                    response.HttpResponseMessage,
                    (responseJson?.Data != null && responseJson.Error == null),
                    responseJson?.Data?.DateTime ?? default(DateTime),
                    responseJson?.Data?.LocalDateTime ?? default(DateTimeOffset),
                    responseJson?.Data?.TimeZone,
                    responseJson?.Data?.PosixTimeZone,
                    responseJson?.Data?.DstEnabled ?? false);
            }
            catch (NotSupportedException exception)
            {
                // NotSupportedException comes from the serializer when it cannot handle the target
                // type; it gets the same log entry and invalid result as malformed JSON.
                Log.Error("Exception when using getDateTimeInfo in Time API " +
                          $"for device at {deviceConnectInfo.Address}\r\n{exception}");
                return new GetDateTimeInfoResponse(response.HttpResponseMessage, false);
            }
            catch (System.Text.Json.JsonException exception)
            {
                Log.Error("Exception when using getDateTimeInfo in Time API " +
                          $"for device at {deviceConnectInfo.Address}\r\n{exception}");
                return new GetDateTimeInfoResponse(response.HttpResponseMessage, false);
            }
        }

        /// <summary>
        /// Sends the given time and returns the time the device reports back; validity follows the
        /// same rule of data present and no error.
        /// </summary>
        public async Task<SetDateTimeResponse> SetDateTimeAsync(DeviceConnectInfo deviceConnectInfo, DateTime dateTime, CancellationToken ct)
        {
            // Pass a UTC value: the formatter uses the DateTime fields as they are and ignores
            // Kind, so any value is sent with a Z suffix unchanged.
            var requestJson = JsonContent.Create(new SetDateTimeRequestJson(GetIso8601UtcDateTimeString(dateTime)));

            DeviceResponse? response = await deviceCommunicator.PostAsync(deviceConnectInfo, UrlPath, requestJson, ct);

            if (!response.HttpResponseMessage.IsSuccessStatusCode)
                return new SetDateTimeResponse(response.HttpResponseMessage, false);

            try
            {
                var responseJson = System.Text.Json.JsonSerializer.Deserialize<SetDateTimeResponseJson>(response.Body);
                return new SetDateTimeResponse(
                    response.HttpResponseMessage,
                    (responseJson?.Data != null && responseJson.Error == null),
                    responseJson?.Data?.DateTime ?? default(DateTime));
            }
            catch (NotSupportedException exception)
            {
                Log.Error("Exception when using setDateTime in Time API " +
                          $"for device at {deviceConnectInfo.Address}\r\n{exception}");
                return new SetDateTimeResponse(response.HttpResponseMessage, false);
            }
            catch (System.Text.Json.JsonException exception)
            {
                Log.Error("Exception when using setDateTime in Time API " +
                          $"for device at {deviceConnectInfo.Address}\r\n{exception}");
                return new SetDateTimeResponse(response.HttpResponseMessage, false);
            }
        }

        /// <summary>
        /// Sends the zone string and daylight-saving flag and returns what the device echoes. The
        /// zone is not checked here, so the device decides whether to accept it.
        /// </summary>
        public async Task<SetPosixTimeZoneResponse> SetPosixTimeZoneAsync(DeviceConnectInfo deviceConnectInfo,
            string posixTimeZone, bool enableDaylightSavingTime, CancellationToken ct)
        {
            var requestJson = JsonContent.Create(new SetPosixTimeZoneRequestJson(posixTimeZone, enableDaylightSavingTime));

            DeviceResponse? response = await deviceCommunicator.PostAsync(deviceConnectInfo, UrlPath, requestJson, ct);

            if (!response.HttpResponseMessage.IsSuccessStatusCode)
                return new SetPosixTimeZoneResponse(response.HttpResponseMessage, false);

            try
            {
                var responseJson = System.Text.Json.JsonSerializer.Deserialize<SetPosixTimeZoneResponseJson>(response.Body);
                return new SetPosixTimeZoneResponse(
                    response.HttpResponseMessage,
                    (responseJson?.Data != null && responseJson.Error == null),
                    responseJson?.Data?.PosixTimeZone,
                    responseJson?.Data?.EnableDaylightSavingTime ?? false);
            }
            catch (NotSupportedException exception)
            {
                Log.Error("Exception when using setPosixTimeZone in Time API " +
                          $"for device at {deviceConnectInfo.Address}\r\n{exception}");
                return new SetPosixTimeZoneResponse(response.HttpResponseMessage, false);
            }
            catch (System.Text.Json.JsonException exception)
            {
                Log.Error("Exception when using setPosixTimeZone in Time API " +
                          $"for device at {deviceConnectInfo.Address}\r\n{exception}");
                return new SetPosixTimeZoneResponse(response.HttpResponseMessage, false);
            }
        }

        /// <summary>
        /// Produces yyyy-MM-ddTHH:mm:ssZ with fixed widths and drops fractional seconds; e.g. hour
        /// 9, minute 4 and second 2.7 become 09:04:02.
        /// </summary>
        private static string GetIso8601UtcDateTimeString(DateTime d)
        {
            return $"{d.Year:D4}-{d.Month:D2}-{d.Day:D2}T{d.Hour:D2}:{d.Minute:D2}:{d.Second:D2}Z";
        }
    }
}
