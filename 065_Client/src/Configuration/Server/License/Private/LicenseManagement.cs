/*
 * Runs licensing operations against a server behind a progress dialog owned by a given window.
 * Each public method rejects a null owner and passes a lambda to the progress service. The lambda
 * sets the dialog's title and message, then calls the matching licensing facade method, usually
 * with the dialog's cancellation token. The methods handle failure in three ways.
 * Outcome-returning calls turn cancellation into UserCancelled and turn other exceptions into a
 * logged Failed, proxy and personal-info lookups yield null, and the demo end date and support
 * lookups register an error message and leave exceptions to the progress service.
 */
using System.Threading.Tasks;
using System.Windows;
using System;
using System.Text.RegularExpressions;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.UI.Controls.Progress;
using WindowsClientApi.Video.Licensing;
using Client.Properties;

namespace Client.Configuration.Server.License.Private
{
    public class LicenseManagement : ILicenseManagement
    {
        /// <summary>
        /// The only state is these two injected services, so one instance can serve every server
        /// and window; each call is identified by its ServerId argument.
        /// </summary>
        private readonly ILicensingFacade licensingFacade;
        private readonly IProgressService progressService;

        public LicenseManagement(ILicensingFacade licensingFacade, IProgressService progressService)
        {
            this.licensingFacade = licensingFacade;
            this.progressService = progressService;
        }

        /// <summary>Starts the demo trial</summary>
        public Task<KeyLicenseOperationOutcomeDto> StartDemoModeAsync(Window owner, ServerId serverId)
        {
            Parameter.RequiresNotNull(owner);
            // The progress service supplies the model that drives the dialog text and the token
            // `ct` that the facade call observes, so cancelling surfaces here as
            // OperationCanceledException.
            return progressService.ShowProgressAsync(owner, async (model, ct) =>
            {
                model.Title = Resources.License_Title;
                model.Message = Resources.License_StartDemoMode;
                try
                {
                    return await licensingFacade.StartDemoModeAsync(serverId, ct);
                }
                catch (OperationCanceledException)
                {
                    return KeyLicenseOperationOutcomeDto.UserCancelled;
                }
                catch (Exception err)
                {
                    Log.Warn("Task error: {0}", err);
                    return KeyLicenseOperationOutcomeDto.Failed;
                }
            });
        }

        /// <summary>
        /// Follows the same pattern as StartDemoModeAsync, differing only in the message shown and
        /// the facade method called.
        /// </summary>
        public Task<KeyLicenseOperationOutcomeDto> StartOneModeAsync(Window owner, ServerId serverId)
        {
            Parameter.RequiresNotNull(owner);
            return progressService.ShowProgressAsync(owner, async (model, ct) =>
            {
                model.Title = Resources.License_Title;
                model.Message = Resources.License_StartOneMode;
                try
                {
                    return await licensingFacade.StartOneModeAsync(serverId, ct);
                }
                catch (OperationCanceledException)
                {
                    return KeyLicenseOperationOutcomeDto.UserCancelled;
                }
                catch (Exception err)
                {
                    Log.Warn("Task error: {0}", err);
                    return KeyLicenseOperationOutcomeDto.Failed;
                }
            });
        }

        /// <summary>A new license is added to the server.</summary>
        public Task<KeyLicenseOperationOutcomeDto> AddLicenseAsync(Window owner, ServerId serverId, string licenseKey,
            LicenseFormInfoDto formInfoDto, ProxyConfigurationDto proxyUri)
        {
            Parameter.RequiresNotNull(owner);
            return progressService.ShowProgressAsync(owner, async (model, ct) =>
            {
                // This method and AddGraceLicenseAsync take the dialog title from the owner window
                // instead of the license title resource.
                model.Title = owner.Title;
                model.Message = Resources.License_Add;
                try
                {
                    // No cancellation token is passed to this facade call, so the
                    // OperationCanceledException branch runs only if the facade throws one on its
                    // own.
                    return await licensingFacade.AddLicenseAsync(serverId, licenseKey,
                            formInfoDto, proxyUri);
                }
                catch (OperationCanceledException)
                {
                    return KeyLicenseOperationOutcomeDto.UserCancelled;
                }
                catch (Exception err)
                {
                    Log.Warn(err);
                    return KeyLicenseOperationOutcomeDto.Failed;
                }
            });
        }

        /// <summary>A new license is added to the server.</summary>
        public Task<AddGraceLicenseResultDto> AddGraceLicenseAsync(Window owner, ServerId serverId, string licenseKey)
        {
            Parameter.RequiresNotNull(owner);
            return progressService.ShowProgressAsync(owner, async (model, ct) =>
            {
                model.Title = owner.Title;
                model.Message = Resources.License_AddGrace;
                try
                {
                    return await licensingFacade.AddGraceLicenseAsync(serverId, licenseKey, ct);
                }
                catch (OperationCanceledException)
                {
                    // The grace result type wraps an outcome plus the server id as text, so
                    // callers get a result object even on cancellation or failure, never a bare
                    // enum.
                    return new AddGraceLicenseResultDto(KeyLicenseOperationOutcomeDto.UserCancelled,
                        serverId.ToString());
                }
                catch (Exception err)
                {
                    Log.Warn(err);
                    return new AddGraceLicenseResultDto(KeyLicenseOperationOutcomeDto.Failed,
                        serverId.ToString());
                }
            });
        }

        /// <summary>A new license is added and used to convert a grace license.</summary>
        public Task<KeyLicenseOperationOutcomeDto> ConvertGraceToLicensedAsync(Window owner, ServerId serverId,
            string licenseKey, string accessCode)
        {
            Parameter.RequiresNotNull(owner);
            return progressService.ShowProgressAsync(owner, async (model, ct) =>
            {
                model.Title = Resources.License_Title;
                model.Message = Resources.License_ConvertGraceToLicensed;
                try
                {
                    return await licensingFacade.ConvertGraceToLicensedAsync(serverId, licenseKey, accessCode, ct);
                }
                catch (OperationCanceledException)
                {
                    return KeyLicenseOperationOutcomeDto.UserCancelled;
                }
                catch (Exception err)
                {
                    Log.Warn(err);
                    return KeyLicenseOperationOutcomeDto.Failed;
                }
            });
        }

        /// <summary>Fetch the demo trial end date</summary>
        public Task<DateTime> GetDemoEndDateUtcAsync(Window owner, ServerId serverId)
        {
            Parameter.RequiresNotNull(owner);
            return progressService.ShowProgressAsync(owner, (model, ct) =>
            {
                model.Title = Resources.License_Title;
                model.Message = Resources.License_DemoEndDate;
                // Nothing is caught here: the message is registered on the model against
                // Exception, and any failure of the facade call is left to the progress service
                // with that message attached.
                model.AddErrorMessage<Exception>(Resources.License_DemoEndDateFailed);
                return licensingFacade.GetDemoEndDateUtcAsync(serverId, ct);    
            });
        }

        /// <summary>
        /// Get the Person information
        /// </summary>
        /// <returns>LicenseFormInfoDto</returns>
        public Task<LicenseFormInfoDto> PersonalInfoFormAsync(Window owner, ServerId serverId)
        {
            Parameter.RequiresNotNull(owner);
            return progressService.ShowProgressAsync(owner, (model, ct) =>
            {
                model.Title = Resources.License_Title;
                model.Message = Resources.License_GetPersonalInfoForm;
                try
                {
                    // The lambda returns the facade's task without awaiting it, so this catch
                    // covers only exceptions thrown while the call starts; a task that faults
                    // later reaches the progress service unchanged.
                    return licensingFacade.GetPersonalInfoFormAsync(serverId, ct);
                }
                catch (Exception)
                {
                    // A null task is handed back in that case, not a task whose result is null.
                    return null;
                }
            });
        }

        public Task<LicenseSupportDto> GetLicenseSupportAsync(Window owner, ServerId serverId)
        {
            Parameter.RequiresNotNull(owner);
            // Besides the owner check, this method also requires a non-empty server id before any
            // dialog is shown.
            Parameter.Requires(serverId != ServerId.Empty);

            return progressService.ShowProgressAsync(owner, (model, ct) =>
            {
                model.Title = Resources.License_Title;
                model.Message = Resources.License_SupportInformation;
                // Regex.Unescape turns escape sequences stored in the resource text, such as \n,
                // into the actual characters before the message is registered.
                model.AddErrorMessage<Exception>(Regex.Unescape(Resources.License_SupportInformationFailed));
                return licensingFacade.GetLicenseSupportAsync(serverId, ct);
            });
        }

        public Task<ProxyConfigurationDto> ServerProxyAsync(Window owner, ServerId serverId)
        {
            Parameter.RequiresNotNull(owner);
            return progressService.ShowProgressAsync(owner, async (model, ct) =>
            {
                model.Title = Resources.License_Title;
                model.Message = Resources.License_ServerProxy;
                try
                {
                    // Because this call is awaited, both cancellation and any other failure land
                    // in the catch below, and none of them is logged.
                    return await licensingFacade.GetServerProxyAsync(serverId, ct);
                }
                catch (Exception)
                {
                    // Callers receive null for a failed or cancelled lookup and must treat it as
                    // "no proxy information", distinct from a returned configuration.
                    return null;
                }
            });
        }
    }
}
