/*
 * Fetches the motion detection version configuration for a camera on a server while a progress
 * dialog owned by the given window is shown. Both dependencies and the owner window are checked
 * for null.
 */
using System;
using System.Threading.Tasks;
using System.Windows;

using Telvonex.Core.Contracts;
using Telvonex.UI.Controls.Progress;

using Client.Properties;

using WindowsClientApi.Video.MotionDetection;

namespace Client.Configuration.Cameras.MotionDetection.Private
{
	public class VmdVersionService : IVmdVersionService
	{
		private readonly IVmdVersionFacade vmdVersionFacade;
		private readonly IProgressService progressService;

		public VmdVersionService(IVmdVersionFacade vmdVersionFacade, IProgressService progressService)
		{
			Parameter.RequiresNotNull(progressService);
			Parameter.RequiresNotNull(vmdVersionFacade);

			this.vmdVersionFacade = vmdVersionFacade;
			this.progressService = progressService;
		}

		public Task<VmdVersionConfigurationDto> GetVmdVersionConfigurationAsync(Window owner, int? cameraId, Telvonex.ClientCommunication.Servers.ServerId serverId)
		{
			Parameter.RequiresNotNull(owner);

			// The progress service supplies the model and a cancellation token. The returned task
			// comes straight from it.
			return progressService.ShowProgressAsync(owner, (model, ct) =>
			{
				model.Title = Resources.MotionDetection_Title;
				model.Message = Resources.MotionDetection_GetConfiguration;

				// Registered for Exception, the base type, so a failure of the configuration fetch
				// is matched to this message.
				model.AddErrorMessage<Exception>(Resources.MotionDetection_Failed_GetConfiguration);

				// cameraId may be null and is passed through unchanged.
				return vmdVersionFacade.GetConfigurationAsync(serverId, cameraId);
			});
		}
	}
}
