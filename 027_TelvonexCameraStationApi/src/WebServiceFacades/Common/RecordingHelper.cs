/*
 * Converts a stored recording sequence into the recording information, attribute and block objects
 * that the web service facade returns. The three internal converters each check their argument,
 * assert that a database transaction is open and build their result under one of two static locks.
 * All three read the sequence's value object. The information and block converters also read its
 * available recording blocks. Attribute building is shared through ToAttribute, which looks up the
 * referenced record action and maps the stored audio and video formats to service encodings.
 */
namespace Telvonex.CameraStationApi.WebServiceFacades.Common {
	using System;
	using System.Globalization;
	using System.Linq;
	using Telvonex.CameraStationApi.Storage;
	using Telvonex.CameraStationApi.WebServiceFacades.Error;
	using Telvonex.Core.Contracts;
	using Castle.ActiveRecord;
	using NHibernate.Linq;
	using Server;
	using Server.Common.DatabaseHandling;
	using Server.Services.RuleHandling.Private.Adapters.Persistence.Actions;
	using Server.Streaming.MediaStreamingClient.Private.Adapters.Persistence;
	using Server.Video.Recording;
	using Server.Video.Recording.Private.Adapters.Persistence;
	using VideoFormat =
		Server.Streaming.MediaStreamingClient.Private.Adapters.Persistence.
			VideoFormat;

	internal class RecordingHelper {
		#region private static methods
		/// <summary>
		/// SyncRootRecording serializes ToRecordingInformation and ToRecordingAttribute against
		/// each other. Block conversion uses SyncRootBlock instead, so it can run at the same time
		/// as either of them.
		/// </summary>
		private static readonly object SyncRootRecording = new object();
		private static readonly object SyncRootBlock = new object();

		[Obsolete("Please do not use since the calculation of NumberLocks is done with an obsolete" +
			"method. This method is kept solely for the SDK.")]
		internal static RecordingInformation ToRecordingInformation(
			Server.Video.Recording.Private.Adapters.Persistence.IRecordingDeletionLockService recordingDeletionLockService,
			SequenceDescription sequenceDescription) {
			lock (SyncRootRecording) {
				if (sequenceDescription == null) {
					throw new ArgumentException("recording sequence is missing");
				}

				// Callers must already hold a transaction; this is checked before the sequence's
				// value object or blocks are read.
				DBTransaction.AssertHasTransaction();

				var sequenceVO = sequenceDescription.Sequence.GetValueObject();
				var recordingBlocks = sequenceDescription.GetAvailableRecordingBlocks();
				// Only a null block array is a fault; an empty array passes and yields
				// NumberRecordingBlocks of 0.
				if (recordingBlocks == null) {
					throw CameraStationFaultException.InternalDeviceError(
						"recording sequence contain no recordings: " + sequenceVO.Id);
				}

				// NumberLocks is 1 when the deletion lock service reports a lock for the sequence
				// and 0 otherwise, so it never exceeds one.
				var detail = new RecordingInformation {
					RecordingToken =
						sequenceVO.Id.ToString(CultureInfo.InvariantCulture),
					RecordingStatus = sequenceDescription.IsOngoing ?
						RecordingStatus.Ongoing : RecordingStatus.Stopped,
					Attributes = ToAttribute(sequenceVO),
					NumberRecordingBlocks = recordingBlocks.Length,
					NumberLocks =
						recordingDeletionLockService.HasDeletionLock(sequenceVO) ? 1 : 0,

					// do not include this detail since the corresponding SOAP data type is of an
					// unsigned long. However, the value must be 2^64 for an unspecified size.
					// Use -1 (which maps to 2^64) instead.
					Size = -1
				};
				return detail;
			}
		}

		internal static RecordingAttributes ToRecordingAttribute(
			SequenceDescription sequenceDescription) {
			lock (SyncRootRecording) {
				if (sequenceDescription == null) {
					throw new ArgumentException("recording sequence is missing");
				}

				DBTransaction.AssertHasTransaction();

				var sequenceVO = sequenceDescription.Sequence.GetValueObject();
				// A missing value object yields null attributes rather than a fault.
				if (sequenceVO == null) {
					return null;
				}
				return ToAttribute(sequenceVO);
			}
		}

		internal static RecordingBlockInformation[] ToRecordingBlockInformation(
			SequenceDescription sequenceDescription) {
			{
				Parameter.RequiresNotNull(sequenceDescription);
			}

			// Unlike the other two converters, the argument check and transaction assertion here
			// run outside the lock.
			DBTransaction.AssertHasTransaction();

			lock (SyncRootBlock) {

				var sequenceVO = sequenceDescription.Sequence.GetValueObject();
				var recordingBlocks = sequenceDescription.GetAvailableRecordingBlocks();
				if (recordingBlocks == null) {
					throw CameraStationFaultException.InternalDeviceError(
						"recording sequence contain no recordings: " + sequenceVO.Id);
				}

				// One entry per available block, in the order the blocks are returned; every entry
				// carries the same sequence id as its token.
				var blocks = new RecordingBlockInformation[recordingBlocks.Length];
				var index = 0;
				foreach (var recordingBlock in recordingBlocks) {
					var blockInformation = new RecordingBlockInformation();
					blockInformation.RecordingToken =
						sequenceVO.Id.ToString(CultureInfo.InvariantCulture);
					blockInformation.StartTime = recordingBlock.StartTime;
					blockInformation.StopTime = recordingBlock.StopTime;

					// do not include this detail since the corresponding SOAP data type is of an
					// unsigned long. However, the value must be 2^64 for an unspecified size.
					// Use -1 (which maps to 2^64) instead.
					blockInformation.Size = -1;
					blocks[index++] = blockInformation;
				}
				return blocks;
			}
		}
		#endregion private static methods

		#region private methods

		private static RecordingAttributes ToAttribute(SequenceVO sequenceVO) {
			var attributes = new RecordingAttributes();
			attributes.SourceToken = sequenceVO.Camera.Id.ToString(CultureInfo.InvariantCulture);
			attributes.StartTime = sequenceVO.StartTime;
			attributes.StopTime = sequenceVO.StopTime;

			// Content comes from the rule name when no action is referenced. Otherwise it is
			// "Failover" for a failover record action, or else the type of the action rule's first
			// predefined recording rule. It falls back to "Unknown" with a debug log, which also
			// covers an action that Find does not return.
			if (sequenceVO.ActionRef == null) {
				attributes.Content = sequenceVO.RuleName;
			} else {
				var action =
					RecordActionVO.Find(sequenceVO.ActionRef);
				if (action?.IsFailoverRecording == true) {
					attributes.Content = "Failover";
				} else if (action?.RuleVO?.PredefinedRecordingRules?.Any() == true) {
					attributes.Content = action.RuleVO.PredefinedRecordingRules.First().RuleType
						.ToString();
				} else {
					Telvonex.Core.Logging.Log.Debug(Telvonex.Core.Text.Txt.I(
						$"Unable to find recording information for sequence {sequenceVO.Id} ",
						$"referencing action {sequenceVO.ActionRef}"));
					attributes.Content = "Unknown";
				}
			}
			// Quality is 100 minus the compression, floored at zero. For example, compression 30
			// gives 70, while compression 120 gives -20, which becomes 0.
			var videoQuality =
				100 - sequenceVO.RecordedMediaConfiguration.VideoCompression;
			attributes.VideoAttributes = new VideoAttributes {
				Framerate = sequenceVO.RecordedMediaConfiguration.TargetFrameRate,
				Quality = Convert.ToSingle(videoQuality < 0 ? 0 : videoQuality),
				Encoding = VideoEncodingMapping(sequenceVO.RecordedMediaConfiguration.VideoFormat)
			};
			attributes.AudioAttributes = new AudioAttributes {
				Encoding = AudioEncodingMapping(sequenceVO.RecordedMediaConfiguration.AudioFormat)
			};
			return attributes;
		}

		/// <summary>
		/// Undefined and NoAudio both map to AudioEncoding.Undefined. Any format value not listed
		/// throws, which aborts the whole attribute conversion.
		/// </summary>
		private static AudioEncoding AudioEncodingMapping(AudioFormat audioFormat) {
			switch (audioFormat) {
				case AudioFormat.Undefined:
					return AudioEncoding.Undefined;
				case AudioFormat.NoAudio:
					return AudioEncoding.Undefined;
				case AudioFormat.PCM_WAVE:
					return AudioEncoding.PCMWave;
				case AudioFormat.G726:
					return AudioEncoding.G726;
				case AudioFormat.G711:
					return AudioEncoding.G711;
				default:
					throw new InvalidOperationException(
						"invalid audio format: " + audioFormat);
			}
		}

		/// <summary>
		/// Undefined and NoVideo both map to VideoEncoding.Undefined. Any other unlisted format
		/// throws rather than defaulting.
		/// </summary>
		private static VideoEncoding VideoEncodingMapping(VideoFormat videoFormat) {
			switch (videoFormat) {
				case VideoFormat.Undefined:
					return VideoEncoding.Undefined;
				case VideoFormat.NoVideo:
					return VideoEncoding.Undefined;
				case VideoFormat.JPEG:
					return VideoEncoding.JPEG;
				case VideoFormat.MPEG4:
					return VideoEncoding.MPEG4;
				case VideoFormat.H264:
					return VideoEncoding.H264;
				default:
					throw new InvalidOperationException(
						"invalid video format: " + videoFormat);
			}
		}
		#endregion private methods
	}
}
