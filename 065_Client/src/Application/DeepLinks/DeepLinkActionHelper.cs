/*
 * Validates deep link query parameters, held as a string-to-string dictionary, and turns them into
 * typed values or client objects: servers, devices, cameras, views, times, playback speed, flags,
 * export notes and a whitelisted hotkey. Each Try method writes its result to an out parameter and
 * returns false when the value is missing or invalid. Most of them record the parameter name in
 * the ParametersSucceeded or ParametersFailed list of a DeepLinkTelemetry passed by reference, so
 * a caller can run several of them against one link and build a single report. IDs may carry a
 * server suffix after an underscore. TryGetServerId takes the server from the first parameter that
 * has one, while TryGetId and TryGetIds split the number from the suffix.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Web;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Client.Application.DeepLinks.Private;
using Client.Application.Hotkey.Settings;
using Client.Common;
using Client.Common.Cache.Cameras;
using Client.Common.Cache.Views;
using Client.Common.Cameras.Data;
using Client.Common.UI.Controls.TimeLine.Private;
using Client.Management.Common.Devices;
using Client.Recordings.Data.Private;
using Client.Views.Data;
using JetBrains.Annotations;

namespace Client.Application.DeepLinks
{
	/// <summary>
	/// All members are static and the class holds no mutable state, so the helpers can be called in
	/// any order; only the telemetry argument carries results between calls.
	/// </summary>
	internal class DeepLinkActionHelper
	{
		/// <summary>
		/// Upper bound on stop minus start for the export tab range, used only by
		/// VerifyDurationLimit. A range of exactly one day passes; one day and one tick fails.
		/// </summary>
		private static readonly TimeSpan MaxExportDuration = TimeSpan.FromDays(1);

		/// <summary>
		/// Exact layout every timestamp parameter must match: four-digit year, then month and day
		/// separated by hyphens, a hyphen, six digits for hours, minutes and seconds, a hyphen,
		/// seven fractional-second digits and a trailing Z. TryParseDateTime appends or upper-cases
		/// the Z before parsing, so links may omit it or send it lower case.
		/// </summary>
		public const string DateFormat = "yyyy-MM-dd-HHmmss-fffffffZ";

		/// <summary>
		/// Parses deviceId through TryGetId, which drops any underscore suffix, then finds a device
		/// whose Id and ServerId both match. The serverId argument is compared exactly as given. A
		/// null device list yields no match and therefore a failure.
		/// </summary>
		public static bool TryValidateAndGetDeviceModel(IDictionary<string, string> deepLinkParameters, ServerId serverId, IEnumerable<DeviceModel> deviceList, ref DeepLinkTelemetry telemetry, out DeviceModel requestedDeviceModel)
		{
			if (!TryGetId(deepLinkParameters, "deviceId", ref telemetry, out int? deviceId))
			{
				requestedDeviceModel = null;
				return false;
			}

			requestedDeviceModel = deviceList?.FirstOrDefault(c => c.Id == deviceId && c.ServerId == serverId);
			if (requestedDeviceModel == null)
			{
				Log.Warn(FormattableStringFactory.Create("Failed to find device for deep link navigation with device ID: {0} and server ID: {1}", deviceId, serverId));
				telemetry.ParametersFailed.Add("deviceId");
				return false;
			}

			telemetry.ParametersSucceeded.Add("deviceId");

			return true;
		}

		/// <summary>
		/// Same flow as the device lookup, but for cameraId against the camera list. A value like
		/// 42_srvA matches a camera with Id 42 on the given serverId, whatever the suffix says.
		/// </summary>
		public static bool TryValidateAndGetCameraModel(IDictionary<string, string> deepLinkParameters, ServerId serverId, IEnumerable<CameraModel> cameraList, ref DeepLinkTelemetry telemetry, out CameraModel requestedCameraModel)
		{
			if (!TryGetId(deepLinkParameters, "cameraId", ref telemetry, out int? cameraId))
			{
				requestedCameraModel = null;
				return false;
			}

			requestedCameraModel = cameraList?.FirstOrDefault(c => c.Id == cameraId && c.ServerId == serverId);
			if (requestedCameraModel == null)
			{
				Log.Warn(FormattableStringFactory.Create("Failed to find camera for deep link navigation with camera ID: {0} and server ID: {1}", cameraId, serverId));
				telemetry.ParametersFailed.Add("cameraId");
				return false;
			}

			telemetry.ParametersSucceeded.Add("cameraId");

			return true;
		}

		/// <summary>
		/// Resolves the target server in two steps. TryGetServerId extracts a server string from
		/// whichever parameter carries one, and that string is then matched against ToString of
		/// each connected server. Telemetry uses the alias that supplied the value, so a link
		/// resolved from systemId records systemId rather than serverId.
		/// </summary>
		public static bool TryValidateAndGetServerId(IDictionary<string, string> deepLinkParameters, IEnumerable<ServerId> allConnectedServerIds, ref DeepLinkTelemetry telemetry, out ServerId requestedServerId)
		{
			requestedServerId = ServerId.Empty;
			string aliasUsed = "serverId";
			// This null check comes before TryGetServerId because that method calls TryGetValue on
			// the dictionary unguarded. The failure is recorded under the default alias serverId.
			if (deepLinkParameters == null || allConnectedServerIds == null)
			{
				Log.Warn("Failed to find server for deep link");
				telemetry.ParametersFailed.Add(aliasUsed);
				return false;
			}
			if (!TryGetServerId(deepLinkParameters, out string serverId, out aliasUsed))
			{
				Log.Warn("Failed to find server ID in deep link");
				telemetry.ParametersFailed.Add(aliasUsed);
				return false;
			}

			// Matching is exact, case-sensitive string equality with each server's ToString form.
			// A miss is detected by comparing the result with ServerId.Empty.
			requestedServerId = allConnectedServerIds.FirstOrDefault(x => x.ToString() == serverId);
			if (requestedServerId == ServerId.Empty)
			{
				Log.Warn(FormattableStringFactory.Create("Failed to resolve a connected server from ID {0} from deep link", serverId));
				telemetry.ParametersFailed.Add(aliasUsed);
				return false;
			}

			telemetry.ParametersSucceeded.Add(aliasUsed);

			return true;
		}

		/// <summary>
		/// Overload without telemetry, used by the split-view helpers for per-entry suffixes. It
		/// applies the same ToString comparison and returns false when nothing matches.
		/// </summary>
		public static bool TryValidateAndGetServerId(string serverId, IEnumerable<ServerId> allConnectedServerIds, out ServerId requestedServerId)
		{
			requestedServerId = ServerId.Empty;
			requestedServerId = allConnectedServerIds.FirstOrDefault(x => x.ToString() == serverId);
			if (requestedServerId == ServerId.Empty)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Scans parameters in a fixed priority order and returns the first server string found.
		/// viewId, cameraId, deviceId and webPageId count only when they contain an underscore, and
		/// then the text after the last underscore is used: viewId 12_srvA gives srvA, and 7_a_b
		/// gives b. systemId and serverId are taken whole. For cameraIds and viewIds, the suffix
		/// comes from the first comma-separated entry that has one.
		/// </summary>
		public static bool TryGetServerId(IDictionary<string, string> deepLinkParameters, out string serverId, out string aliasUsed)
		{
			serverId = string.Empty;
			// Default alias for telemetry; only the systemId branch changes it.
			aliasUsed = "serverId";

			// An earlier key wins even when a later one would also match. A viewId without an
			// underscore is skipped, so a lower-priority key can supply the server.
			if (deepLinkParameters.TryGetValue("viewId", out var viewId) &&
				viewId.Contains('_', StringComparison.Ordinal))
			{
				serverId = viewId
					.Split('_')
					.LastOrDefault();
			}
			else if (deepLinkParameters.TryGetValue("cameraId", out var cameraId) &&
				cameraId.Contains('_', StringComparison.Ordinal))
			{
				serverId = cameraId
					.Split('_')
					.LastOrDefault();
			}
			else if (deepLinkParameters.TryGetValue("deviceId", out var deviceId) &&
				deviceId.Contains('_', StringComparison.Ordinal))
			{
				serverId = deviceId
					.Split('_')
					.LastOrDefault();
			}
			else if(deepLinkParameters.TryGetValue("webPageId", out var webPageId) &&
					webPageId.Contains('_', StringComparison.Ordinal))
			{
				serverId = webPageId
					.Split('_')
					.LastOrDefault();
			}
			else if (deepLinkParameters.TryGetValue("systemId", out var systemId))
			{
				serverId = systemId;
				aliasUsed = "systemId";
			}
			else if (deepLinkParameters.TryGetValue("serverId", out var serverIdTemp))
			{
				serverId = serverIdTemp;
			}
			else if (deepLinkParameters.TryGetValue("cameraIds", out var cameraIds) &&
				cameraIds.Contains('_', StringComparison.Ordinal))
			{
				// For cameraIds 5, 9_srvB, 11_srvC, the first entry has no underscore, so 9_srvB
				// is chosen and srvB is returned; the servers of later entries are not examined
				// here.
				var firstPair = cameraIds.Split(',')
					.Select(value => value.Trim())
					.FirstOrDefault(value => value.Contains('_', StringComparison.Ordinal));
				if (!string.IsNullOrEmpty(firstPair))
				{
					serverId = firstPair.Split('_').LastOrDefault();
				}
			}
			else if (deepLinkParameters.TryGetValue("viewIds", out var viewIds) &&
				viewIds.Contains('_', StringComparison.Ordinal))
			{
				var firstPair = viewIds.Split(',')
					.Select(value => value.Trim())
					.FirstOrDefault(value => value.Contains('_', StringComparison.Ordinal));
				if (!string.IsNullOrEmpty(firstPair))
				{
					serverId = firstPair.Split('_').LastOrDefault();
				}
			}

			// A trailing underscore, as in 12_, leaves an empty suffix, so this returns false.
			return !string.IsNullOrEmpty(serverId);
		}

		/// <summary>
		/// Optional parameter: if timestamp is absent, this returns false without adding telemetry.
		/// A present value that fails to parse or lies outside the timeline is recorded as failed
		/// inside TryValidateAndGetTime.
		/// </summary>
		public static bool TryValidateAndGetTimestamp(IDictionary<string, string> deepLinkParameters, ref DeepLinkTelemetry telemetry, out DateTime? time)
		{
			if (!TryValidateAndGetTime(deepLinkParameters, "timestamp", true, ref telemetry, out time))
			{
				return false;
			}

			telemetry.ParametersSucceeded.Add("timestamp");

			return true;
		}

		/// <summary>
		/// Parsing uses invariant culture, so a dot is the decimal separator, and
		/// NumberStyles.Float allows signs and exponents. An absent parameter is optional and
		/// leaves telemetry untouched.
		/// </summary>
		public static bool TryValidateAndGetPlaybackSpeed(IDictionary<string, string> deepLinkParameters, ref DeepLinkTelemetry telemetry, out double? playbackSpeed)
		{
			playbackSpeed = null;
			if (deepLinkParameters == null || !deepLinkParameters.TryGetValue("playbackSpeed", out var parameterValue))
			{
				return false;
			}
			if (!double.TryParse(parameterValue, NumberStyles.Float, CultureInfo.InvariantCulture, out var parsed))
			{
				Log.Warn("Recording tab deep link contained a playback speed that could not be parsed");
				telemetry.ParametersFailed.Add("playbackSpeed");
				return false;
			}

			// Clamps into the range 0.1 to 64: 128 becomes 64, 0 and -2 become 0.1, and 1.5 stays
			// 1.5.
			playbackSpeed = Math.Max(0.1, Math.Min(parsed, 64.0));
			telemetry.ParametersSucceeded.Add("playbackSpeed");
			return true;
		}

		/// <summary>
		/// Optional boolean flag. bool.TryParse accepts true or false in any letter case, so values
		/// such as yes or 1 are recorded as failed. TryGetSilentExport and TryGetReuseTab follow
		/// the same pattern.
		/// </summary>
		public static bool TryGetAutoPlay(IDictionary<string, string> deepLinkParameters, ref DeepLinkTelemetry telemetry, out bool autoPlay)
		{
			autoPlay = false;
			if (deepLinkParameters == null || !deepLinkParameters.TryGetValue("autoPlay", out var parameterValue))
			{
				return false;
			}

			if (string.IsNullOrEmpty(parameterValue) || !bool.TryParse(parameterValue, out autoPlay))
			{
				telemetry.ParametersFailed.Add("autoPlay");
				return false;
			}

			telemetry.ParametersSucceeded.Add("autoPlay");

			return true;
		}

		/// <summary>
		/// Records success under the function key; every failure path was already recorded by
		/// TryValidateAndGetHotkeyInternal.
		/// </summary>
		public static bool TryValidateAndGetHotkey(IDictionary<string, string> deepLinkParameters, ref DeepLinkTelemetry telemetry, out HotkeyName? hotkeyName)
		{
			if (!TryValidateAndGetHotkeyInternal(deepLinkParameters, ref telemetry, out hotkeyName))
			{
				return false;
			}

			telemetry.ParametersSucceeded.Add("function");

			return true;
		}

		/// <summary>
		/// The markers are optional: if either is absent, the method returns false without
		/// telemetry. Because the first call short-circuits, a missing start means the stop marker
		/// is never read. When both are present, they must be ordered and inside the timeline;
		/// otherwise only the offending side is recorded as failed.
		/// </summary>
		public static bool TryValidateAndGetExportMarkerStartAndStop(IDictionary<string, string> deepLinkParameters, ref DeepLinkTelemetry telemetry, out DateTime? exportMarkerStart, out DateTime? exportMarkerStop)
		{
			exportMarkerStart = null;
			exportMarkerStop = null;

			if (!TryValidateAndGetTime(deepLinkParameters, "exportMarkerStart", true, ref telemetry, out var exportMarkerStartTemp) ||
				!TryValidateAndGetTime(deepLinkParameters, "exportMarkerStop", true, ref telemetry, out var exportMarkerStopTemp))
			{
				return false;
			}

			// startTimeFailed chooses which key is blamed; an equal or inverted pair blames the
			// start.
			if (!VerifyStartAndStopTime(exportMarkerStartTemp, exportMarkerStopTemp, out var startTimeFailed))
			{
				Log.Warn("Recording tab deep link contained export markers invalid to the timeline");
				telemetry.ParametersFailed.Add(startTimeFailed ? "exportMarkerStart" : "exportMarkerStop");
				return false;
			}

			exportMarkerStart = exportMarkerStartTemp;
			exportMarkerStop = exportMarkerStopTemp;
			telemetry.ParametersSucceeded.Add("exportMarkerStart");
			telemetry.ParametersSucceeded.Add("exportMarkerStop");

			return true;
		}

		/// <summary>
		/// Unlike the markers, exportStart and exportStop are required, so a missing one is logged
		/// and recorded as failed. The pair must then be strictly ordered, inside the timeline, and
		/// no more than MaxExportDuration apart; a range that is too long blames both keys. The
		/// ContractAnnotation tells analyzers that both outputs are non-null exactly when the
		/// method returns true.
		/// </summary>
		[ContractAnnotation("=> true, exportStart: notnull, exportStop: notnull; => false, exportStart: null, exportStop: null")]
		public static bool TryValidateAndGetExportStartAndStop(IDictionary<string, string> deepLinkParameters, ref DeepLinkTelemetry telemetry, out DateTime? exportStart, out DateTime? exportStop)
		{
			exportStart = null;
			exportStop = null;

			if (!TryValidateAndGetTime(deepLinkParameters, "exportStart", false, ref telemetry, out var exportStartTemp) ||
				!TryValidateAndGetTime(deepLinkParameters, "exportStop", false, ref telemetry, out var exportStopTemp))
			{
				return false;
			}

			if (!VerifyStartAndStopTime(exportStartTemp, exportStopTemp, out var startTimeFailed))
			{
				Log.Warn("Export tab deep link contained export times invalid to the timeline");
				telemetry.ParametersFailed.Add(startTimeFailed ? "exportStart" : "exportStop");
				return false;
			}

			if (!VerifyDurationLimit(exportStartTemp, exportStopTemp))
			{
				Log.Warn("Export tab deep link duration was too large");
				telemetry.ParametersFailed.Add("exportStart");
				telemetry.ParametersFailed.Add("exportStop");
				return false;
			}

			exportStart = exportStartTemp;
			exportStop = exportStopTemp;
			telemetry.ParametersSucceeded.Add("exportStart");
			telemetry.ParametersSucceeded.Add("exportStop");

			return true;
		}

		/// <summary>
		/// Notes arrive URL-encoded; decoding and cropping happen in TryDecodeAndCropExportNotes. A
		/// value that decodes to an empty string is recorded as failed rather than treated as
		/// absent.
		/// </summary>
		public static bool TryGetExportNotes(IDictionary<string, string> deepLinkParameters, ref DeepLinkTelemetry telemetry, out string exportNotes)
		{
			exportNotes = null;
			if (deepLinkParameters == null || !deepLinkParameters.TryGetValue("exportNotes", out var urlEncodedNotes))
			{
				// Note: Notes are optional
				return false;
			}

			if (!TryDecodeAndCropExportNotes(urlEncodedNotes, out var decodedNotes))
			{
				Log.Warn(FormattableStringFactory.Create("Failed to decode and crop export notes from deep link"));
				telemetry.ParametersFailed.Add("exportNotes");
				return false;
			}

			telemetry.ParametersSucceeded.Add("exportNotes");
			exportNotes = decodedNotes;

			return true;
		}

		public static bool TryGetSilentExport(IDictionary<string, string> deepLinkParameters, ref DeepLinkTelemetry telemetry, out bool silentExport)
		{
			silentExport = false;
			if (deepLinkParameters == null || !deepLinkParameters.TryGetValue("silentExport", out var parameterValue))
			{
				return false;
			}

			if (string.IsNullOrEmpty(parameterValue) || !bool.TryParse(parameterValue, out silentExport))
			{
				telemetry.ParametersFailed.Add("silentExport");
				return false;
			}

			telemetry.ParametersSucceeded.Add("silentExport");

			return true;
		}

		/// <summary>
		/// Looks the view up by numeric ID inside the given root frame. A null root is logged but
		/// not recorded in telemetry. A missing item, or an item without a ViewFrame, is recorded
		/// as a viewId failure.
		/// </summary>
		public static bool TryValidateAndGetLayoutItem(int viewId, RootViewFrame rootViewFrame, ref DeepLinkTelemetry telemetry, out LayoutItem layoutItem)
		{
			layoutItem = null;

			if (rootViewFrame == null)
			{
				Log.Warn("Failed to find view for deep link navigation");
				return false;
			}

			layoutItem = rootViewFrame.FindFolderLayoutItemByViewFrameId(viewId);
			if (layoutItem?.ViewFrame == null)
			{
				telemetry.ParametersFailed.Add("viewId");
				return false;
			}

			telemetry.ParametersSucceeded.Add("viewId");

			return true;
		}

		/// <summary>
		/// Reads one integer ID and drops any server suffix. 42_srvA and 42 both yield 42, while
		/// abc and _srvA fail because the text before the first underscore is not an integer.
		/// Success is not recorded here; the device and camera lookups record it only after the
		/// object is found.
		/// </summary>
		public static bool TryGetId(IDictionary<string, string> deepLinkParameters, string parameterType, ref DeepLinkTelemetry telemetry, out int? id)
		{
			id = null;
			if (deepLinkParameters != null && deepLinkParameters.TryGetValue(parameterType, out var parameterValue) && parameterValue != null)
			{
				if (parameterValue.Contains('_', StringComparison.Ordinal))
				{
					parameterValue = parameterValue.Split('_').FirstOrDefault();
				}
				if (!int.TryParse(parameterValue, out var tempId))
				{
					Log.Warn(FormattableStringFactory.Create("Failed to parse {0} (value: {1}) in deep link", parameterType, parameterValue));
					telemetry.ParametersFailed.Add(parameterType);
					return false;
				}
				id = tempId;
				return true;
			}

			Log.Warn(FormattableStringFactory.Create("Failed to find {0} in deep link", parameterType));
			telemetry.ParametersFailed.Add(parameterType);
			return false;
		}

		/// <summary>
		/// Parses a comma-separated list into pairs of a numeric ID and an optional server suffix.
		/// For 3_srvA, 5 the result is (3, srvA) and (5, null); for 3_x_y the number is 3 and the
		/// suffix is y. Any entry that fails to parse fails the whole list, including an empty
		/// entry from a trailing comma. Success is left for the caller to record.
		/// </summary>
		public static bool TryGetIds(IDictionary<string, string> deepLinkParameters, string parameterType, ref DeepLinkTelemetry telemetry, out IReadOnlyList<(int serverClientId, string serverId)> ids)
		{
			ids = null;
			if (deepLinkParameters == null || !deepLinkParameters.TryGetValue(parameterType, out var parameterValue) || string.IsNullOrEmpty(parameterValue))
			{
				Log.Warn(FormattableStringFactory.Create("Failed to find {0} in deep link", parameterType));
				telemetry.ParametersFailed.Add(parameterType);
				return false;
			}

			var tempIds = new List<(int serverClientId, string serverId)>();
			foreach (var singleValue in parameterValue.Split(','))
			{
				var value = singleValue.Trim();
				string clientId = null;
				if (value.Contains('_', StringComparison.Ordinal))
				{
					// The first piece is the numeric ID and the last is the server string, which
					// goes into the tuple's serverId slot; clientId is only the local name for it.
					var pieces = value.Split('_');
					value = pieces.FirstOrDefault();
					clientId = pieces.LastOrDefault();
				}
				if (!int.TryParse(value, out var id))
				{
					Log.Warn(FormattableStringFactory.Create("Failed to parse {0} (value: {1}) in deep link", parameterType, singleValue.Trim()));
					telemetry.ParametersFailed.Add(parameterType);
					return false;
				}

				tempIds.Add((id, clientId));
			}

			if (!tempIds.Any())
			{
				Log.Warn(FormattableStringFactory.Create("No valid IDs found for {0} in deep link", parameterType));
				telemetry.ParametersFailed.Add(parameterType);
				return false;
			}

			ids = tempIds;
			return true;
		}

		public static bool TryGetReuseTab(IDictionary<string, string> deepLinkParameters, ref DeepLinkTelemetry telemetry, out bool reuseTab)
		{
			reuseTab = false;
			if (deepLinkParameters == null || !deepLinkParameters.TryGetValue("reuseTab", out var parameterValue))
			{
				return false;
			}

			if (string.IsNullOrEmpty(parameterValue) || !bool.TryParse(parameterValue, out reuseTab))
			{
				telemetry.ParametersFailed.Add("reuseTab");
				return false;
			}

			telemetry.ParametersSucceeded.Add("reuseTab");

			return true;
		}

		/// <summary>
		/// Checks only whether the keys are present; values are not validated, so a cameraId with
		/// an empty value still counts.
		/// </summary>
		public static bool HasNavigationParameter(IDictionary<string, string> parameters)
		{
			return parameters.ContainsKey("cameraId") ||
				parameters.ContainsKey("cameraIds") ||
				parameters.ContainsKey("deviceId") ||
				parameters.ContainsKey("viewId") ||
				parameters.ContainsKey("viewIds") ||
				parameters.ContainsKey("webPageId") ||
				parameters.ContainsKey("serverId") ||
				parameters.ContainsKey("systemId");
		}

		/// <summary>
		/// Builds one camera frame per cameraIds entry for a split view. If an entry's suffix names
		/// a connected server, that server overrides primaryServerId; an unknown or missing suffix
		/// falls back to the primary server. Cameras not in the cache are logged and skipped, so
		/// the method fails only when none resolve.
		/// </summary>
		public static bool TryGetCameraViewFrames(IDictionary<string, string> deepLinkParameters, ServerId primaryServerId, IServerInformationService serverInformationService, ICameraCacheService cameraCacheService, out IReadOnlyList<ViewFrame> viewFrames, ref DeepLinkTelemetry telemetry)
		{
			viewFrames = null;
			// This presence check keeps an absent cameraIds out of telemetry; TryGetIds alone
			// would log it and record it as failed.
			if (!deepLinkParameters.ContainsKey("cameraIds"))
			{
				return false;
			}

			if (!TryGetIds(deepLinkParameters, "cameraIds", ref telemetry, out var requestedCameraIds))
			{
				return false;
			}

			var tempViewFrames = new List<ViewFrame>();
			foreach (var requestedCameraId in requestedCameraIds)
			{
				var server = primaryServerId;
				// GetAllServerIds is queried once per entry that carries a suffix.
				if ((requestedCameraId.serverId != null && TryValidateAndGetServerId(requestedCameraId.serverId, serverInformationService.GetAllServerIds(), out var temp)) )
				{
					server = temp;
				}

				var cameraModel = cameraCacheService.FindCamera(new CameraId(requestedCameraId.serverClientId, server));
				if (cameraModel != null)
				{
					tempViewFrames.Add(new CameraViewFrame(server){Camera = cameraModel});
				}
				else
				{
					Log.Warn(FormattableStringFactory.Create("Camera with ID {0} not found for split view deep link", requestedCameraId.serverClientId));
				}
			}

			if (tempViewFrames.Count > 0)
			{
				viewFrames = tempViewFrames;
				telemetry.ParametersSucceeded.Add("cameraIds");
				return true;
			}

			telemetry.ParametersFailed.Add("cameraIds");
			return false;
		}

		/// <summary>
		/// Same pattern as TryGetCameraViewFrames, applied to viewIds. Each entry's server comes
		/// from its suffix or the primary server, that server's root frame is fetched from the view
		/// cache, and the view is found by number inside it. Entries whose root or view is missing
		/// are logged and skipped.
		/// </summary>
		public static bool TryGetViewFramesFromViewIds(IDictionary<string, string> deepLinkParameters, ServerId primaryServerId, IServerInformationService serverInformationService, IViewCacheService viewCacheService, out IReadOnlyList<ViewFrame> viewFrames, ref DeepLinkTelemetry telemetry)
		{
			viewFrames = null;
			if (!deepLinkParameters.ContainsKey("viewIds"))
			{
				return false;
			}

			if (!TryGetIds(deepLinkParameters, "viewIds", ref telemetry, out var requestedViewIds))
			{
				return false;
			}

			var tempViewFrames = new List<ViewFrame>();
			foreach (var requestedViewId in requestedViewIds)
			{
				var server = primaryServerId;
				if ((requestedViewId.serverId != null && TryValidateAndGetServerId(requestedViewId.serverId, serverInformationService.GetAllServerIds(), out var temp)) )
				{
					server = temp;
				}

				var rootViewFrame = viewCacheService.GetServerRoot(server);
				if (rootViewFrame == null)
				{
					Log.Warn(FormattableStringFactory.Create("Server with ID {0} not found for split view deep link", server));
					continue;
				}

				var viewModel = rootViewFrame.FindFolderLayoutItemByViewFrameId(requestedViewId.serverClientId);
				if (viewModel?.ViewFrame != null)
				{
					tempViewFrames.Add(viewModel.ViewFrame);
				}
				else
				{
					Log.Warn(FormattableStringFactory.Create("View with ID {0} not found for split view deep link", requestedViewId.serverClientId));
				}
			}

			if (tempViewFrames.Count > 0)
			{
				viewFrames = tempViewFrames;
				telemetry.ParametersSucceeded.Add("viewIds");
				return true;
			}

			telemetry.ParametersFailed.Add("viewIds");
			return false;
		}

		/// <summary>
		/// UrlDecode with UTF-8 turns both %20 and a plus sign into spaces. Text longer than
		/// EditExportNotesViewModel.MaxLength is cut to exactly that many characters and still
		/// succeeds; only an empty decoded result fails.
		/// </summary>
		private static bool TryDecodeAndCropExportNotes(string urlEncodedNotes, out string decodedNotes)
		{
			decodedNotes = HttpUtility.UrlDecode(urlEncodedNotes, Encoding.UTF8);
			if (string.IsNullOrEmpty(decodedNotes))
			{
				return false;
			}

			if (decodedNotes.Length > EditExportNotesViewModel.MaxLength)
			{
				decodedNotes = decodedNotes.Substring(0, EditExportNotesViewModel.MaxLength);
				Log.Debug(FormattableStringFactory.Create("Export notes cropped, exceeded limit of {0} characters", EditExportNotesViewModel.MaxLength));
			}

			return true;
		}

		/// <summary>
		/// Shared time reader. optionalParameter matters only when the key is absent: a missing
		/// optional key returns false silently, while a missing required key is logged and
		/// recorded. A present value is always parsed and checked against the timeline, and a bad
		/// value is recorded as failed either way. Success is left to the caller.
		/// </summary>
		private static bool TryValidateAndGetTime(IDictionary<string, string> deepLinkParameters, string parameterType, bool optionalParameter, ref DeepLinkTelemetry telemetry, out DateTime? time)
		{
			time = null;
			if (deepLinkParameters == null ||
				!deepLinkParameters.TryGetValue(parameterType, out var parameterValue))
			{
				if (!optionalParameter)
				{
					Log.Warn(FormattableStringFactory.Create("Failed to find required {0} for deep link", parameterType));
					telemetry.ParametersFailed.Add(parameterType);
				}
				return false;
			}

			if (!TryParseDateTime(parameterValue, out var timeTemp) || !ValidInTimeline(timeTemp))
			{
				Log.Warn(FormattableStringFactory.Create("Failed to validate {0} (value: {1}) from deep link", parameterType, parameterValue));
				telemetry.ParametersFailed.Add(parameterType);
				return false;
			}

			time = timeTemp;
			return true;
		}

		/// <summary>
		/// Parsing is case-insensitive, and the resulting name must also appear in
		/// DeepLinkHotkeyWhitelist.HotkeyWhitelist. Enum.TryParse also accepts numeric strings, so
		/// the whitelist check is what limits a link to the permitted hotkeys.
		/// </summary>
		private static bool TryValidateAndGetHotkeyInternal(IDictionary<string, string> deepLinkParameters, ref DeepLinkTelemetry telemetry, out HotkeyName? hotkeyNameOrNull)
		{
			hotkeyNameOrNull = null;

			if (deepLinkParameters == null ||
				!deepLinkParameters.TryGetValue("function", out var parameterValue))
			{
				Log.Warn(FormattableStringFactory.Create("Failed to find required {0} for deep link", "function"));
				telemetry.ParametersFailed.Add("function");
				return false;
			}

			if (!Enum.TryParse<HotkeyName>(parameterValue, ignoreCase: true, out var hotkeyName))
			{
				Log.Warn(FormattableStringFactory.Create("Failed to validate {0} (value: {1}) from deep link", "function", parameterValue));
				telemetry.ParametersFailed.Add("function");
				return false;
			}

			if (!DeepLinkHotkeyWhitelist.HotkeyWhitelist.Contains(hotkeyName))
			{
				Log.Warn(FormattableStringFactory.Create("Hotkey not in whitelist {0} (value: {1}) from deep link", "function", parameterValue));
				telemetry.ParametersFailed.Add("function");
				return false;
			}

			hotkeyNameOrNull = hotkeyName;
			return true;
		}

		/// <summary>
		/// Both values must exist, and stop minus start must not exceed MaxExportDuration; a
		/// negative difference passes this check on its own.
		/// </summary>
		private static bool VerifyDurationLimit(DateTime? exportStart, DateTime? exportStop)
		{
			if (exportStart.HasValue && exportStop.HasValue)
			{
				return exportStop.Value.Subtract(exportStart.Value) <= MaxExportDuration;
			}

			return false;
		}

		/// <summary>
		/// Normalizes the ending for DateFormat's literal Z. A timestamp ending in z or Z is
		/// upper-cased as a whole; anything else gets Z appended, so a value ending in another zone
		/// marker then fails the exact parse.
		/// </summary>
		private static string VerifyTimeStampContainsZ(string timeStamp)
		{
			if (timeStamp.EndsWith("z", StringComparison.InvariantCultureIgnoreCase))
			{
				return timeStamp.ToUpper(CultureInfo.InvariantCulture);
			}

			return timeStamp + "Z";
		}

		/// <summary>
		/// Reports through startTimeFailed which side to blame. A missing start blames the start
		/// and a missing stop blames the stop. An equal or inverted pair blames the start, because
		/// the range must be non-empty. Otherwise the start is blamed only when it lies outside the
		/// timeline.
		/// </summary>
		private static bool VerifyStartAndStopTime(DateTime? startTime, DateTime? stopTime, out bool startTimeFailed)
		{
			if (!startTime.HasValue || !stopTime.HasValue)
			{
				startTimeFailed = !startTime.HasValue;
				return false;
			}

			if (DateTime.Compare(startTime.Value, stopTime.Value) >= 0)
			{
				startTimeFailed = true;
				return false;
			}

			startTimeFailed = !ValidInTimeline(startTime);
			return !startTimeFailed && ValidInTimeline(stopTime);
		}

		/// <summary>
		/// Inclusive range check against TimelineHelper's bounds; the lifted comparison makes a
		/// null time return false.
		/// </summary>
		private static bool ValidInTimeline(DateTime? time)
		{
			return time >= TimelineHelper.StartDate && time <= TimelineHelper.EndDate;
		}

		/// <summary>
		/// Null or empty input fails before normalization. Otherwise, the Z-normalized text must
		/// match DateFormat exactly under invariant culture, with AdjustToUniversal passed as the
		/// style.
		/// </summary>
		private static bool TryParseDateTime(string timeStamp, out DateTime? time)
		{
			time = null;
			if (string.IsNullOrEmpty(timeStamp))
			{
				return false;
			}

			timeStamp = VerifyTimeStampContainsZ(timeStamp);
			if (DateTime.TryParseExact(timeStamp, DateFormat, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal, out var time2))
			{
				time = time2;
			}

			return time.HasValue;
		}
	}
}
