/*
 * Registers devices with a remote warranty service and writes the returned warranty details back
 * onto the same DeviceData objects. TrySynchronizeDevicesAsync splits the list into batches and
 * has DeviceSynchronizeBodyEncoder build a JSON body for each. It posts each body through
 * TrySynchronizeAtServerAsync, which maps exceptions, the HTTP status and the decoded result field
 * to a DeviceSynchronizeResult. After each successful batch, UpdateDeviceDataWithResponseData
 * adjusts that batch's pending prediction and copies warranty fields onto matched devices. The
 * first failing batch ends the run and its result is returned, while batches already done keep
 * their updates.
 */
using Telvonex.Core.Logging;

using CA.Core.Telemetring;

using Client.Management.DeviceWarranty.Private.Data;

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;

namespace Client.Management.DeviceWarranty.Private.ServerDeviceSynchronize
{
  // This class handles Warranty server communication.

  /// <summary>
  /// Handles sending packages to server to register camera serial numbers.
  /// </summary>
  class DeviceSynchronizeClient : IDeviceSynchronizeClient
  {
    /// <summary>
    /// Upper bound on devices per POST; 600 devices are sent as index ranges [0,250), [250,500) and
    /// [500,600).
    /// </summary>
    private const int MaxDeviceCountPerRequest = 250;
    private const string Authorization = "Bearer <api-access-token>";

    /// <summary>
    /// Pairs a result code with decoded response data; only the success path supplies data, every
    /// failure leaves it null.
    /// </summary>
    private class SynchronizationData
    {
      public SynchronizationData(DeviceSynchronizeResult result, DeviceSynchronizeResponseData responseData = null)
      {
        Result = result;
        ResponseData = responseData;
      }

      public DeviceSynchronizeResult Result { get; }
      public DeviceSynchronizeResponseData ResponseData { get; }
    }

    private readonly ITelemetryContextSpy telemetryContextSpy;
    /// <summary>
    /// Applied to each HttpClient; expiry surfaces as an OperationCanceledException and so maps to
    /// Canceled below.
    /// </summary>
    private readonly TimeSpan httpClientTimeout = TimeSpan.FromSeconds(30);

    private readonly Uri urlPath = new Uri("https://gateway.api.vendor.example/info-ext/aewa/v1/device");

    public DeviceSynchronizeClient(ITelemetryContextSpy telemetryContextSpy)
    {
      this.telemetryContextSpy = telemetryContextSpy;
    }

    /// <summary>
    /// Null or empty input is reported as CouldNotReachServerOrOtherError rather than Success, so
    /// callers cannot mistake "nothing sent" for a completed sync.
    /// </summary>
    public async Task<DeviceSynchronizeResult> TrySynchronizeDevicesAsync(IList<DeviceData> devices, string accessToken, bool allowDevicesToBePending, CancellationToken cancellationToken)
    {
      if (devices == null)
      {
        Log.Error("Parameter is null");
        return DeviceSynchronizeResult.CouldNotReachServerOrOtherError;
      }

      if (devices.Count == 0)
      {
        Log.Error("Parameter is empty");
        return DeviceSynchronizeResult.CouldNotReachServerOrOtherError;
      }

      // The distinct, non-empty, sorted server track ids of the whole list go into every batch
      // body, not just the ids of that batch.
      var serverTrackIds = devices.Select(x => x.TelemetryServerTrackId).Where(x => !string.IsNullOrEmpty(x)).Distinct().ToList();
      serverTrackIds.Sort();
      var clientTrackId = telemetryContextSpy.TrackId;

      // The loop has no increment clause; deviceIndexStart advances to deviceIndexUntil only after
      // a batch succeeds.
      for (var deviceIndexStart = 0; deviceIndexStart < devices.Count; )
      {
        var deviceIndexUntil = Math.Min(devices.Count, deviceIndexStart + MaxDeviceCountPerRequest);
        // One timestamp per batch is used both in the request body and as WarrantyLastSync and the
        // base of the pending prediction.
        var utcNow = DateTime.UtcNow;
        var requestBody = DeviceSynchronizeBodyEncoder.TryEncodeRequestBody(devices, accessToken, utcNow, CA.Core.Environments.TelvonexEnvironment.FileVersion, deviceIndexStart, deviceIndexUntil, clientTrackId, serverTrackIds);

        var synchronizationData = await TrySynchronizeAtServerAsync(requestBody, cancellationToken);
        if (synchronizationData.Result != DeviceSynchronizeResult.Success)
        {
          // Stops immediately, so later batches are not sent and earlier batches stay updated.
          return synchronizationData.Result;
        }

        UpdateDeviceDataWithResponseData(devices, synchronizationData.ResponseData, utcNow, allowDevicesToBePending, deviceIndexStart, deviceIndexUntil);

        deviceIndexStart = deviceIndexUntil;
      }

      return DeviceSynchronizeResult.Success;
    }

    
    /// <summary>
    /// Posts one request body and reduces every outcome to a SynchronizationData; checks run from
    /// transport errors to HTTP status to the body's own result field.
    /// </summary>
    private async Task<SynchronizationData> TrySynchronizeAtServerAsync(string requestBody, CancellationToken cancellationToken)
    {
      DeviceSynchronizeResponseData responseData = null;
      HttpStatusCode? httpStatusCode = null;
      try
      {
        var content = new StringContent(requestBody, Encoding.UTF8, "application/json");

        using (var httpClient = new HttpClient())
        {
          httpClient.Timeout = httpClientTimeout;

          httpClient.DefaultRequestHeaders.Add("Accept", "application/json");
          httpClient.DefaultRequestHeaders.Add("Authorization", Authorization);

          Log.Debug("Device warranty request body length {0}", requestBody.Length);

          var response = await httpClient.PostAsync(urlPath, content, cancellationToken);
          // The body is read for every status so it can be logged; it is decoded only on HTTP 200.
          var result = await response.Content.ReadAsStringAsync();

          if (response.StatusCode != HttpStatusCode.OK)
            Log.Warn("Device warranty response status code: {0}", response.StatusCode);
          else
            Log.Info("Device warranty response status code: {0}", response.StatusCode);

          Log.Debug("Device warranty response body {0}", JsonUtility.GetPrintFormatted(result, "  ", "\r\n"));

          httpStatusCode = response.StatusCode;

          if (httpStatusCode == HttpStatusCode.OK)
          {
            responseData = DeviceSynchronizeBodyDecoder.TryDecodeResponseBody(result);
          }
        }
      }
      catch (OperationCanceledException e)
      {
        // Can not use CancellationToken to distinguish, since it could be asked for registration as soon as the token is set
        Log.Info("OperationCanceledException at trying to register devices: {0}", e);
        // Timeouts and caller cancellation both land here and are reported as Canceled, not as a
        // server error.
        SendTelemetryForServerSynchronizeFailure("OperationCanceledException", e.ToString(), requestBody);
        return new SynchronizationData(DeviceSynchronizeResult.Canceled);
      }
      catch (SocketException e)
      {
        Log.Warn("SocketException at trying to register devices: {0}", e);
        SendTelemetryForServerSynchronizeFailure("SocketException", e.ToString(), requestBody);
        return new SynchronizationData(DeviceSynchronizeResult.CouldNotReachServerOrOtherError);
      }
      catch (InvalidOperationException e)
      {
        Log.Warn("InvalidOperationException at trying to register devices: {0}", e);
        SendTelemetryForServerSynchronizeFailure("InvalidOperationException", e.ToString(), requestBody);
        return new SynchronizationData(DeviceSynchronizeResult.CouldNotReachServerOrOtherError);
      }
      catch (HttpRequestException e)
      {
        Log.Warn("HttpRequestException at trying to register devices: {0}", e);
        SendTelemetryForServerSynchronizeFailure("HttpRequestException", e.ToString(), requestBody);
        return new SynchronizationData(DeviceSynchronizeResult.CouldNotReachServerOrOtherError);
      }
      catch (Exception e) when (e.IsNotFatal())
      {
        // Catch-all for non-fatal exceptions not matched above, including failures inside the
        // response decoder.
        Log.Warn("Exception at trying to register devices: {0}", e);
        SendTelemetryForServerSynchronizeFailure("NotFatalException", e.ToString(), requestBody);
        return new SynchronizationData(DeviceSynchronizeResult.CouldNotReachServerOrOtherError);
      }

      // A non-200 HTTP status is an error even though the body was read, and no decoding was
      // attempted.
      if ((httpStatusCode.HasValue) && (httpStatusCode != HttpStatusCode.OK))
      {
        Log.Warn("Http response status code not ok: {0}", httpStatusCode);
        SendTelemetryForServerSynchronizeFailure("httpStatusCode_not_ok", httpStatusCode?.ToString(), requestBody);
        return new SynchronizationData(DeviceSynchronizeResult.CouldNotReachServerOrOtherError);
      }

      // Reached when the decoder returned null for a 200 response.
      if (responseData == null)
      {
        Log.Error("responseData is null");
        SendTelemetryForServerSynchronizeFailure("responseData is null", "responseData == null", requestBody);
        return new SynchronizationData(DeviceSynchronizeResult.CouldNotReachServerOrOtherError);
      }

      // HttpResult comes from the decoded body, not the HTTP status; 0 is treated as the field
      // being absent.
      if (responseData.HttpResult == 0)
      {
        Log.Error("responseData result is not set");
        SendTelemetryForServerSynchronizeFailure("responseData result is not set", "responseData.HttpResult == 0", requestBody);
        return new SynchronizationData(DeviceSynchronizeResult.CouldNotReachServerOrOtherError);
      }

      // Only this body result maps to InvalidAccessToken, letting callers tell a rejected token
      // apart from other failures.
      if (responseData.HttpResult == 403)
      {
        Log.Info("Invalid access token");
        SendTelemetryForServerSynchronizeFailure("Invalid access token", "responseData.HttpResult == 403", requestBody);
        return new SynchronizationData(DeviceSynchronizeResult.InvalidAccessToken);
      }

      // Any body result other than 0, 403 or 200 (for example 500) is a generic error.
      if (responseData.HttpResult != 200)
      {
        Log.Warn("responseData result set to unsupported value {0}", responseData.HttpResult);
        SendTelemetryForServerSynchronizeFailure("responseData result set to unsupported value", "responseData.HttpResult == " + responseData.HttpResult.ToString(CultureInfo.InvariantCulture), requestBody);
        return new SynchronizationData(DeviceSynchronizeResult.CouldNotReachServerOrOtherError);
      }

      return new SynchronizationData(DeviceSynchronizeResult.Success, responseData);
    }

    /// <summary>
    /// Sends the failure kind, a detail text and only the request body's length, so the body's
    /// contents stay out of telemetry.
    /// </summary>
    private void SendTelemetryForServerSynchronizeFailure(string failureTypeText, string failureInfoText, string requestBody)
    {
      var info = new Dictionary<string, string>()
      {
        { "failure", failureTypeText },
        { "text", failureInfoText },
        { "requestBodyLength", requestBody.Length.ToString(CultureInfo.InvariantCulture) }
      };
      Telemetry.EventDynamicKey(TelemetryCategory.AcpCam, "ApiServer", info);
    }
    
    /// <summary>
    /// Applies one batch's response to devices[deviceIndexStart..deviceIndexUntil), mutating the
    /// caller's DeviceData objects in place.
    /// </summary>
    private static void UpdateDeviceDataWithResponseData(IList<DeviceData> devices, DeviceSynchronizeResponseData responseData, DateTime utcNow, bool allowDevicesToBePending, int deviceIndexStart, int deviceIndexUntil)
    {
      if (responseData == null)
      {
        return;
      }

      // The prediction is first set or cleared for the whole batch; matched devices then get it
      // reset to null below, so with pending allowed only unmatched devices keep utcNow plus the
      // server's estimated time.
      if (allowDevicesToBePending)
      {
        SetWarrantyPendingReadyPrediction(devices, utcNow + responseData.EstimatedTimeUntilRegistrationIsReady, deviceIndexStart, deviceIndexUntil);
      }
      else
      {
        ClearWarrantyPendingReadyPrediction(devices, deviceIndexStart, deviceIndexUntil);
      }

      // With no per-device entries, the pending prediction is the only change in this batch.
      if ((responseData.DevicesData?.Count ?? 0) == 0)
      {
        return;
      }

      var devicesUpdateList = new List<DeviceData>();
      for (var indexDevice = deviceIndexStart; indexDevice < deviceIndexUntil; indexDevice++)
      {
        devicesUpdateList.Add(devices[indexDevice]);
      }

      // Both sides are sorted by the upper-cased identifier so they can be walked together in one
      // pass instead of a nested search.
      devicesUpdateList = devicesUpdateList.OrderBy(x => x.MacAddress.ToUpper(CultureInfo.InvariantCulture)).ToList();
      var result = responseData.DevicesData.OrderBy(x => x.Serial.ToUpper(CultureInfo.InvariantCulture)).ToList();

      // Merge walk in which a smaller device key skips the device and a smaller result key skips
      // the entry. For example, devices AA, BB, CC against results BB, DD: AA is skipped, BB
      // matches, CC is skipped, and the loop ends when devices run out. Equal keys pair one to
      // one, so a duplicate is matched only once per counterpart.
      for (int indexDevice = 0, indexResult = 0; indexDevice < devicesUpdateList.Count && indexResult < result.Count;)
      {
        // The device's MacAddress is compared with the response Serial, both trimmed and
        // upper-cased, using ordinal comparison.
        var cmpResult = string.CompareOrdinal(devicesUpdateList[indexDevice].MacAddress.ToUpper(CultureInfo.InvariantCulture).Trim(), result[indexResult].Serial.ToUpper(CultureInfo.InvariantCulture).Trim());
        if (cmpResult == 0)
        {
          // When WarrantyNoInfo is set, the dates become null, the flags false and the years 0, so
          // values from an earlier sync are cleared rather than kept.
          devicesUpdateList[indexDevice].WarrantyStartDate = result[indexResult].WarrantyNoInfo ? null : result[indexResult].WarrantyStartDate;
          devicesUpdateList[indexDevice].WarrantyExpireDate = result[indexResult].WarrantyNoInfo ? null : result[indexResult].WarrantyExpireDate;
          devicesUpdateList[indexDevice].WarrantyExtended = result[indexResult].WarrantyNoInfo ? false : result[indexResult].WarrantyExtended;
          devicesUpdateList[indexDevice].WarrantyLastSync = utcNow;
          // A matched device has a definite answer, so any pending prediction set above is
          // removed.
          devicesUpdateList[indexDevice].WarrantyPendingReadyPrediction = null;
          devicesUpdateList[indexDevice].WarrantyYears = result[indexResult].WarrantyNoInfo ? 0 : result[indexResult].WarrantyYears;
          devicesUpdateList[indexDevice].WarrantyRmaReplacement = result[indexResult].WarrantyNoInfo ? false : result[indexResult].WarrantyRmaReplacement;
          devicesUpdateList[indexDevice].WarrantyNoInfo = result[indexResult].WarrantyNoInfo;
          indexDevice++;
          indexResult++;
        }
        else if (cmpResult < 0)
        {
          indexDevice++;
        }
        else
        {
          indexResult++;
        }
      }
    }

    /// <summary>
    /// Gives every device in the batch range the same predicted ready time.
    /// </summary>
    private static void SetWarrantyPendingReadyPrediction(IList<DeviceData> devices, DateTime pendingReadyPrediction, int deviceIndexStart, int deviceIndexUntil)
    {
      for (var indexDevice = deviceIndexStart; indexDevice < deviceIndexUntil; indexDevice++)
      {
        devices[indexDevice].WarrantyPendingReadyPrediction = pendingReadyPrediction;
      }
    }

    /// <summary>
    /// Removes the ready-time prediction from every device in the batch range, used when pending
    /// devices are not allowed.
    /// </summary>
    private static void ClearWarrantyPendingReadyPrediction(IList<DeviceData> devices, int deviceIndexStart, int deviceIndexUntil)
    {
      for (var indexDevice = deviceIndexStart; indexDevice < deviceIndexUntil; indexDevice++)
      {
        devices[indexDevice].WarrantyPendingReadyPrediction = null;
      }
    }

  }
}
