using Lannetor.Component.Core.AamConnection.Services;
using Lannetor.Component.Core.Settings.Dto;
using Lannetor.Component.Core.Settings.Services;
using Lannetor.Component.Core.Shared.Exceptions;
using Microsoft.Extensions.Logging;

namespace Lannetor.Component.BFF.Aam.Settings.Services;

public interface IBffSettingsService
{
    AamSettingsDto GetAamSettings();

    Task<bool> AddAamSettingsAsync(AamSettingsDto settings, string userToken, CancellationToken ct = default);
}
