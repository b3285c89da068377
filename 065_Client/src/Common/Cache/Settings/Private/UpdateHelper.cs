/*
 * Copies a server's incident report DTO and category list into the client's
 * IncidentReportSettingsModel one property at a time, so every value goes through the model's
 * setters.
 */
using System.Collections.Generic;
using WindowsClientApi.Services.IncidentReport;

namespace Client.Common.Cache.Settings.Private
{
    internal static class UpdateHelper
    {
        public static void UpdateIncidentSettings(IncidentReportSettingsModel settings, IncidentReportSettingsDto? incidentReportDto, IReadOnlyList<string> categories)
        {
            // With no DTO nothing is written, and the model keeps all previous values, including
            // Categories, even when a category list was supplied.
            if (incidentReportDto is null)
                return;

            settings.IsServerPathSelected = incidentReportDto.IsServerPathSelected;
            settings.ServerDirectoryPath = incidentReportDto.ServerDirectoryPath;
            settings.NetworkDirectoryPath = incidentReportDto.NetworkDirectoryPath;
            settings.IsNetworkCredentialsUsed = incidentReportDto.IsNetworkCredentialsUsed;
            settings.NetworkUsername = incidentReportDto.NetworkUsername;
            settings.NetworkPassword = incidentReportDto.NetworkPassword;
            // A null category list becomes an empty list, so the model's Categories stays
            // non-null.
            settings.Categories = categories ?? new List<string>();
            settings.DescriptionTemplate = incidentReportDto.DescriptionTemplate;
            settings.MediaContainerFormat = Recordings.Export.Converter.ToMediaContainerFormat(incidentReportDto.MediaContainerFormat);
            settings.IsDigitalSignatureUsed = incidentReportDto.IsDigitalSignatureUsed;
            settings.DigitalSignaturePassword = incidentReportDto.DigitalSignaturePassword;
        }
    }
}
