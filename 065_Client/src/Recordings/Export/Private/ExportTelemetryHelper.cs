using System;
using System.Collections.Generic;
using System.Globalization;
using CA.Core.Telemetering;
using WindowsClientApi.Streaming.MediaStreaming;
using WindowsClientApi.Video.Recording;

namespace Client.Recordings.Export.Private
{
    /// <summary>
    /// Sends one telemetry event per exported clip, naming the export's choices and its result.
    /// </summary>
    internal static class ExportTelemetryHelper
    {
        public static void SendExportClipTelemetry(
            string exportFolderName,
            string exportFolderPath,
            bool includedLegalConsent,
            bool includedPlayer,
            bool exportedToZipFormat,
            bool includedZipPassword,
            bool includedSignature,
            bool createdPlaylist,
            bool includedNotes,
            bool hasAudio,
            TimeSpan clipLength,
            QualityLevel? qualityLevel,
            bool hasRedactedVideo,
            int backgroundMaskingEffect,
            IEnumerable<int> boundingBoxesMaskingEffects,
            string transcodingVideoEncodingFormat,
            string audioTranscodingEncodingFormat,
            string mediaContainerFormat,
            ExportResult result)
        {
            Telemetry.Event(TelemetryCategory.UserInteraction, "ExportClip", new TelemetryProperties
            {
                { TelemetryProperty.ExportFolderName, exportFolderName },
                { TelemetryProperty.ExportFolderPath, exportFolderPath },
                { TelemetryProperty.IncludedLegalConsent, includedLegalConsent },
                { TelemetryProperty.IncludedPlayer, includedPlayer },
                { TelemetryProperty.ExportedToZipFormat, exportedToZipFormat },
                { TelemetryProperty.IncludedZipPassword, includedZipPassword },
                { TelemetryProperty.IncludedSignature, includedSignature },
                { TelemetryProperty.CreatedPlaylist, createdPlaylist },
                { TelemetryProperty.IncludedNotes, includedNotes },
                { TelemetryProperty.HasAudio, hasAudio },
                { TelemetryProperty.ClipLength, clipLength.TotalSeconds.ToString(CultureInfo.InvariantCulture) },
                { TelemetryProperty.QualityLevel, qualityLevel?.ToString() },
                { TelemetryProperty.HasRedactedVideo, hasRedactedVideo },
                { TelemetryProperty.BackgroundMaskingEffect, backgroundMaskingEffect },
                { TelemetryProperty.BoundingBoxesMaskingEffects, string.Join(",", boundingBoxesMaskingEffects) },
                { TelemetryProperty.TranscodingVideoEncodingFormat, transcodingVideoEncodingFormat },
                { TelemetryProperty.AudioTranscodingEncodingFormat, audioTranscodingEncodingFormat },
                { TelemetryProperty.MediaContainerFormat, mediaContainerFormat },
                { TelemetryProperty.ExportResult, result.ToString() }
            });
        }
    }
}
