/*
 * Declares an asynchronous check of AAM settings that returns a validation response and takes a
 * cancellation token; verbose is false unless passed.
 */
using Lannetor.Component.BFF.Shared.Models;
using Lannetor.Component.Core.Settings.Dto;

namespace Lannetor.Component.Core.AamConnection.Services;

public interface IValidateAamSettingsService
{
    public Task<ValidateResponseModel> ValidateAamSettings(AamSettingsDto settings, CancellationToken ct, bool verbose = false);
}
