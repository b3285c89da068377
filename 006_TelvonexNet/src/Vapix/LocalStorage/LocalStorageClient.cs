using System.Xml;

namespace Telvonex.Net.Vapix.LocalStorage
{
    /// <summary>
    /// Event arguments for a asynchronous operation that returns a string
    /// </summary>
    public class RequestStringCompletedEventArgs : AsyncCompletedEventArgs<string>
    {
        /// <summary>
        /// Event arguments for a asynchronous operation that returns a string
        /// </summary>
        /// <param name="response">The operation result</param>
        /// <param name="error">Any error that occured during the operation</param>
        /// <param name="canceled">Whether the operation was canceled or not</param>
        /// <param name="userState">The state object passed to the operation</param>
        public RequestStringCompletedEventArgs(string response, System.Exception error, bool canceled, object userState)
            : base(response, error, canceled, userState)
        {
        }
    }


    /// <summary>
    /// Event arguments for a asynchronous operation that returns binary data as a byte array
    /// </summary>
    public class RequestBinaryCompletedEventArgs : AsyncCompletedEventArgs<byte[]>
    {
        /// <summary>
        /// Event arguments for a asynchronous operation that returns binary data as a byte array
        /// </summary>
        /// <param name="response">The operation result</param>
        /// <param name="error">Any error that occured during the operation</param>
        /// <param name="canceled">Whether the operation was canceled or not</param>
        /// <param name="userState">The state object passed to the operation</param>
        public RequestBinaryCompletedEventArgs(byte[] response, System.Exception error, bool canceled, object userState)
            : base(response, error, canceled, userState)
        {
        }
    }


    /// <summary>
    /// Event arguments for a asynchronous operation that returns a stream of data
    /// </summary>
    public class RequestStreamCompletedEventArgs : AsyncCompletedEventArgs<System.IO.Stream>
    {
        /// <summary>
        /// Event arguments for a asynchronous operation that returns a steam of data
        /// </summary>
        /// <param name="response">The operation result</param>
        /// <param name="error">Any error that occured during the operation</param>
        /// <param name="canceled">Whether the operation was canceled or not</param>
        /// <param name="userState">The state object passed to the operation</param>
        public RequestStreamCompletedEventArgs(System.IO.Stream response, System.Exception error, bool canceled, object userState)
            : base(response, error, canceled, userState)
        {
        }
    }


    /// <summary>
    /// Represents a local storage recording
    /// </summary>
    public class LocalStorageRecording
    {
        /// <summary>Recording ID </summary>
        public string RecordingId { get; set; }

        /// <summary> Disk ID </summary>
        public string DiskId { get; set; }

        /// <summary> Start time of the recording in UTC </summary>
        public System.DateTime? StartTime { get; set; }

        /// <summary> Stop time of the recording in UTC </summary>
        public System.DateTime? StopTime { get; set; }

        /// <summary> Start time of the recording in local time </summary>
        public System.DateTime? StartTimeLocal { get; set; }

        /// <summary> Stop time of the recording in local time </summary>
        public System.DateTime? StopTimeLocal { get; set; }

        /// <summary> Recording type </summary>
        public string RecordingType { get; set; }

        /// <summary> Status of the recording </summary>
        public RecordingStatus Status { get; set; }

        /// <summary> Whether the recording is locked on not </summary>
        public bool Locked { get; set; }
    }


    /// <summary>
    /// Event arguments for the ListRecordings operation
    /// </summary>
    public class ListLocalStorageRecordingsEventArgs : AsyncCompletedEventArgs<System.Collections.Generic.IEnumerable<LocalStorageRecording>>
    {
        /// <summary>Constructor</summary>
        /// <param name="recordings">The search results</param>
        /// <param name="error">Any error that occured during the operation</param>
        /// <param name="canceled">Whether the operation was canceled or not</param>
        /// <param name="userState">The state object passed to the operation</param>
        public ListLocalStorageRecordingsEventArgs(System.Collections.Generic.IEnumerable<LocalStorageRecording> recordings, System.Exception error, bool canceled, object userState)
            : base(recordings, error, canceled, userState)
        {
        }
    }


    /// <summary>
    /// Event arguments for the ListDisks operation
    /// </summary>
    public class ListLocalStorageDisksEventArgs : AsyncCompletedEventArgs<System.Collections.Generic.IEnumerable<LocalStorageDisk>>
    {
        /// <summary>Constructor</summary>
        /// <param name="disks">The disks</param>
        /// <param name="error">Any error that occured during the operation</param>
        /// <param name="canceled">Whether the operation was canceled or not</param>
        /// <param name="userState">The state object passed to the operation</param>
        public ListLocalStorageDisksEventArgs(System.Collections.Generic.IEnumerable<LocalStorageDisk> disks, System.Exception error, bool canceled, object userState)
            : base(disks, error, canceled, userState)
        {
        }
    }


    /// <summary>
    /// Implements the LocalStorage client
    /// </summary>
    public class LocalStorageClient : ILocalStorageClient
    {
        /// <summary>
        /// All local storage calls go through this client and block on its tasks.
        /// </summary>
        private readonly Telvonex.Vapix.Cgi.ICgiClient cgiClient;


        /// <summary>Creates an instance of this class</summary>
        /// <param name="client">Http client</param>
        public LocalStorageClient(Telvonex.Vapix.Cgi.ICgiClient client)
        {
            // The client is not checked for null here.
            this.cgiClient = client;
        }


        /// <summary>Stops the specified recording on the camera. Releases storage so it can be used for new recordings.</summary>
        /// <param name="device">Device object representing the product</param>
        /// <param name="recordingId">Recording ID</param>
        /// <param name="ct">The cancellation token for the request</param>
        public void StopLocalStorageRecording(Telvonex.Vapix.VapixDevice device, string recordingId, System.Threading.CancellationToken ct)
        { 
            // The recording id is sent as given, with no check for null or empty.
            System.Collections.Specialized.NameValueCollection cgiParam = MakeCgiParameters(LocalStorageClient.RecordingIdParam, recordingId);
            // This throws VapixException if the device reply does not report OK.
            LocalStorageRequest(device, LocalStorageClient.StopLocalStorageCgiPath, cgiParam, ct);
        }


        /// <summary>Deletes the specified recoring from the disc on the camera.</summary>
        /// <param name="device">Device object representing the product</param>
        /// <param name="recordingId">Recording ID</param>
        /// <param name="ct">The cancellation token for the request</param>
        public void DeleteLocalStorageRecording(Telvonex.Vapix.VapixDevice device, string recordingId, System.Threading.CancellationToken ct)
        {
            System.Collections.Specialized.NameValueCollection cgiParam = MakeCgiParameters(LocalStorageClient.RecordingIdParam, recordingId);
            // This goes through the same OK check as stopping a recording.
            LocalStorageRequest(device, LocalStorageClient.DeleteLocalStorageCgiPath, cgiParam, ct);
        }


        /// <summary>Lists all disks in the camera</summary>
        /// <param name="device">Device object representing the product</param>
        /// <param name="ct">The cancellation token for the request</param>
        /// <returns>Collection of objects representing all disc storages on the device</returns>
        public System.Collections.Generic.IReadOnlyList<LocalStorageDisk> ListLocalStorageDisks(Telvonex.Vapix.VapixDevice device, System.Threading.CancellationToken ct)
        {
            // Passing null selects "all" disks.
            return ListLocalStorageDisks(device, null, ct);
        }


        /// <summary>Lists all disks in the camera</summary>
        /// <param name="device">Device object representing the product</param>
        /// <param name="diskIds">(Optional) Enumerates the ids of the disks to list. If null all disks will be returned</param>
        /// <param name="ct">The cancellation token for the request</param>
        /// <returns>Collection of objects representing all disc storages on the device</returns>
        public System.Collections.Generic.IReadOnlyList<LocalStorageDisk> ListLocalStorageDisks(Telvonex.Vapix.VapixDevice device, System.Collections.Generic.IEnumerable<string> diskIds, System.Threading.CancellationToken ct)
        {
            Telvonex.Core.Contracts.Parameter.RequiresNotNull(device);

            System.Collections.Specialized.NameValueCollection cgiParam;
            if (diskIds == null)
            {
                // With no id list, the literal "all" asks the device for every disk.
                cgiParam = LocalStorageClient.MakeCgiParameters(LocalStorageClient.DiskIdParam, "all");
            }
            else
            {
                // The ids are joined with commas, so {"a","b"} becomes "a,b". An empty sequence
                // makes Aggregate throw InvalidOperationException, which is not an
                // AggregateException and is not unwrapped below.
                string idList = System.Linq.Enumerable.Aggregate(diskIds, (string item, string next) => item + "," + next);
                cgiParam = LocalStorageClient.MakeCgiParameters(LocalStorageClient.DiskIdParam, idList);
            }

            string response;
            try
            {
                // .Result blocks the calling thread until the request finishes. Failures and
                // cancellation come out wrapped in an AggregateException.
                response = cgiClient.GetStringAsync(device, LocalStorageClient.ListLocalStorageDisksCgiPath, cgiParam, ct).Result;
            }
            catch (System.AggregateException ex)
            {
                // The inner exception is rethrown so callers see the real failure, not the
                // wrapper.
                throw CA.Core.Threading.ExceptionHelper.PreserveStackTrace(ex.InnerException);
            }
            // Parsing happens outside the try block, so parser exceptions are not unwrapped, and
            // malformed XML gives an empty list instead of an error.
            return LocalStorageClient.ParseDisksXml(response);
        }


        /// <summary>Retrieves a list of all recordings on local storage</summary>
        /// <param name="device">Device object representing the product</param>
        /// <param name="ct">The cancellation token for the request</param>
        /// <returns>Collection of objects representing all recordings on the device</returns>
        public System.Collections.Generic.IReadOnlyList<LocalStorageRecording> ListLocalStorageRecordings(Telvonex.Vapix.VapixDevice device, System.Threading.CancellationToken ct)
        {
            Telvonex.Core.Contracts.Parameter.RequiresNotNull(device);

            // The literal "all" selects every recording.
            System.Collections.Specialized.NameValueCollection cgiParam = LocalStorageClient.MakeCgiParameters(LocalStorageClient.RecordingIdParam, "all");
            try
            {
                string response = cgiClient.GetStringAsync(device, LocalStorageClient.ListLocalStorageRecordingCgiPath, cgiParam, ct).Result;
                // A VapixException from date parsing is thrown directly here and is not caught by
                // the AggregateException handler.
                return LocalStorageClient.ParseRecordingsXml(response);
            }
            catch (System.AggregateException ex)
            {
                throw CA.Core.Threading.ExceptionHelper.PreserveStackTrace(ex.InnerException);
            }
        }


        private static System.Collections.Specialized.NameValueCollection MakeCgiParameters(string command, string value)
        {
            // Unlike the PTZ client, this adds no camera parameter.
            var cgiParam = new System.Collections.Specialized.NameValueCollection()
            {
                { command, value }
            };
            return cgiParam;
        }


        private static System.Collections.Generic.IReadOnlyList<LocalStorageRecording> ParseRecordingsXml(string xml)
        {
            var result = new System.Collections.Generic.List<LocalStorageRecording>();
            var doc = new XmlDocument();

            try
            {
                // Only XmlException is caught here. A missing attribute throws
                // NullReferenceException, and a bad date throws VapixException. Both abort the
                // whole list rather than skipping one entry.
                doc.LoadXml(xml);

                foreach (XmlNode node in doc.GetElementsByTagName("recording"))
                {
                    var info = new LocalStorageRecording
                    {
                        RecordingId = node.Attributes["recordingid"].InnerText,
                        DiskId = node.Attributes["diskid"].InnerText,
                        StartTime = ParseUtcDateTime(node.Attributes["starttime"].InnerText, xml),
                        StartTimeLocal = ParseLocalDateTime(node.Attributes["starttimelocal"].InnerText, xml),
                        StopTime = ParseUtcDateTime(node.Attributes["stoptime"].InnerText, xml),
                        StopTimeLocal = ParseLocalDateTime(node.Attributes["stoptimelocal"].InnerText, xml),
                        RecordingType = node.Attributes["recordingtype"].InnerText,
                        Status = ParseRecordingStatus(node.Attributes["recordingstatus"].InnerText),
                        Locked = ParseYesNo(node.Attributes["locked"].InnerText)
                    };
                    // Recordings are kept in document order.
                    result.Add(info);
                }
            }
            catch (XmlException ex)
            {
                Telvonex.Core.Logging.Log.Warn("Failed to parse list recordings response: " + ex.Message);
            }

            return result;
        }


        private static System.Collections.Generic.IReadOnlyList<LocalStorageDisk> ParseDisksXml(string xml)
        {
            var result = new System.Collections.Generic.List<LocalStorageDisk>();
            var doc = new XmlDocument();
            try
            {
                doc.LoadXml(xml);
                // Each disk is parsed in its own try block, so a size that is not a number skips
                // only that disk.
                foreach (XmlNode node in doc.GetElementsByTagName("disk"))
                {
                    try
                    {
                        var info = new LocalStorageDisk
                        {
                            Id = node.Attributes["diskid"].InnerText,
                            TotalSize = System.Int32.Parse(node.Attributes["totalsize"].InnerText, System.Globalization.CultureInfo.InvariantCulture),
                            FreeSize = System.Int32.Parse(node.Attributes["freesize"].InnerText, System.Globalization.CultureInfo.InvariantCulture),
                            Status = ParseLocalDiskConnectionStatus(node.Attributes["status"].InnerText),
                            DiskFull = ParseYesNo(node.Attributes["full"].InnerText),
                            Locked = ParseYesNo(node.Attributes["locked"].InnerText),
                            Group = node.Attributes["group"].InnerText
                        };
                        result.Add(info);
                    }
                    catch (System.FormatException ex)
                    {
                        Telvonex.Core.Logging.Log.Warn("Failed to parse disk XML: " + ex.Message);
                    }
                    catch (System.OverflowException ex)
                    {
                        Telvonex.Core.Logging.Log.Warn("Failed to parse disk XML: " + ex.Message);
                    }
                }
            }
            catch (XmlException ex)
            {
                // A document that is not valid XML gives an empty list, not an error.
                Telvonex.Core.Logging.Log.Warn("Failed to parse list disks response: " + ex.Message);
            }

            return result;
        }


        private static bool ParseYesNo(string yesOrNo)
        {
            // Anything other than "yes", in any letter case, counts as false, including an empty
            // string.
            return (yesOrNo.ToUpperInvariant() == "YES");
        }


        private static RecordingStatus ParseRecordingStatus(string status)
        {
            // Unrecognized statuses map to Unknown rather than throwing.
            switch (status.ToUpperInvariant())
            {
                case "COMPLETED":
                    return RecordingStatus.Completed;
                case "RECORDING":
                    return RecordingStatus.Recording;
                case "INITIATED":
                    return RecordingStatus.Initiated;
                case "UNKNOWN":
                    return RecordingStatus.Unknown;
                default:
                    return RecordingStatus.Unknown;
            }
        }


        private static LocalDiskConnectionStatus ParseLocalDiskConnectionStatus(string status)
        {
            switch (status.ToUpperInvariant())
            {
                case "OK":
                    return LocalDiskConnectionStatus.Ok;
                case "CONNECTED":
                    return LocalDiskConnectionStatus.Connected;
                case "DISCONNECTED":
                    return LocalDiskConnectionStatus.Disconnected;
                case "FAILED":
                    return LocalDiskConnectionStatus.Failed;
                default:
                    // Unrecognized disk statuses map to Unknown.
                    return LocalDiskConnectionStatus.Unknown;
            }
        }


        private static System.DateTime? ParseUtcDateTime(string text, string vapixResponse)
        {
            // An empty or missing time value becomes null. This is typical of a recording that has
            // not stopped yet.
            if (string.IsNullOrEmpty(text))
            {
                return null;
            }
            // AdjustToUniversal converts a time that has an offset to UTC. For example,
            // "10:00+02:00" becomes 08:00 UTC.
            return ParseDateTime(text, vapixResponse, System.Globalization.DateTimeStyles.AdjustToUniversal);
        }


        private static System.DateTime? ParseLocalDateTime(string text, string vapixResponse)
        {
            if (string.IsNullOrEmpty(text))
            {
                return null;
            }

            // Everything from the first '+' or '-' after the time starts is dropped so the time is
            // kept as written, not shifted. For example, "2020-01-01T10:00+02:00" is parsed as 10:00.
            // A negative offset such as "-05:00" is removed the same way.
            int timeStart = text.IndexOf(':');
            int index = timeStart < 0 ? text.IndexOf("+", System.StringComparison.Ordinal) : text.IndexOfAny(new[] { '+', '-' }, timeStart);
            string extractedLocalTime = index < 0 ? text : text.Substring(0, index);

            return ParseDateTime(extractedLocalTime, vapixResponse, System.Globalization.DateTimeStyles.None);
        }


        private static System.DateTime ParseDateTime(string text, string vapixResponse, System.Globalization.DateTimeStyles dateTimeStyles)
        {
            if (!System.DateTime.TryParse(text, System.Globalization.CultureInfo.InvariantCulture, dateTimeStyles, out System.DateTime dateTime))
            {
                // The full response is included in the message to help diagnose formats the parser
                // does not handle.
                throw new Telvonex.Vapix.VapixException(string.Format(System.Globalization.CultureInfo.InvariantCulture, "\"{0}\" is not a valid date time.\nResponse {1}", text, vapixResponse));
            }
            return dateTime;
        }


        private void LocalStorageRequest(Telvonex.Vapix.VapixDevice device, string cgiPath, System.Collections.Specialized.NameValueCollection cgiParam, System.Threading.CancellationToken ct)
        {
            Telvonex.Core.Contracts.Parameter.RequiresNotNull(device);
            try
            {
                // .Result blocks the thread. Request failures arrive wrapped in an
                // AggregateException and are unwrapped below.
                string response = cgiClient.GetStringAsync(device, cgiPath, cgiParam, ct).Result;

                // Validation runs inside the try block, but the VapixException it throws is not an
                // AggregateException, so it reaches the caller unchanged.
                LocalStorageClient.ValidateCommandResponse(device, response);
            }
            catch (System.AggregateException ex)
            {
                throw CA.Core.Threading.ExceptionHelper.PreserveStackTrace(ex.InnerException);
            }
        }


        private static void ValidateCommandResponse(Telvonex.Vapix.VapixDevice device, string response)
        {
            var doc = new XmlDocument();
            try
            {
                doc.LoadXml(response);
                // This reads the result attribute of the first child of root. If the node is
                // missing, SelectSingleNode returns null and this throws NullReferenceException,
                // not VapixException.
                string result = doc.SelectSingleNode("/root/*/@result").InnerText;
                // The comparison is case-sensitive, so "ok" counts as a failure.
                if (result != ResultOkString)
                {
                    throw new Telvonex.Vapix.VapixException(string.Format(
                            System.Globalization.CultureInfo.InvariantCulture,
                            "LocalStorage error for {0}:\n{1}",
                            device, response));
                }
            }
            catch (XmlException ex)
            {
                // An unparsable reply is logged, then reported as the same error as a non-OK
                // result.
                Telvonex.Core.Logging.Log.Warn("Failed to parse response: " + ex.Message);

                throw new Telvonex.Vapix.VapixException(string.Format(
                        System.Globalization.CultureInfo.InvariantCulture,
                        "LocalStorage error for {0}:\n{1}",
                        device, response));
            }
        }


        /// <summary> CGI path to stop a local storage recording </summary>
        public static readonly string StopLocalStorageCgiPath = "telvonex-cgi/record/stop.cgi";
        /// <summary> CGI path to delete a local storage recording</summary>
        public static readonly string DeleteLocalStorageCgiPath = "telvonex-cgi/record/remove.cgi";
        /// <summary> CGI path to the Local storage recording list</summary>
        public static readonly string ListLocalStorageRecordingCgiPath = "telvonex-cgi/record/list.cgi";
        /// <summary> CGI path to list the local storage disks</summary>
        public static readonly string ListLocalStorageDisksCgiPath = "telvonex-cgi/disks/list.cgi";

        /// <summary> CGI parameter for recording id</summary>
        public static readonly string RecordingIdParam = "recordingid";
        /// <summary> CGI parameter for disk id</summary>
        public static readonly string DiskIdParam = "diskid";

        /// <summary> Result message in case or success</summary>
        public static readonly string ResultOkString = "OK";
    }
}
