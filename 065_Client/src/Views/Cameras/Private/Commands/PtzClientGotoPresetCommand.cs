/*
 * A PTZ command that sends a camera to a stored preset through the PTZ facade; ToString describes
 * the preset and camera.
 */
using System;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Servers;
using WindowsClientApi.Common;
using WindowsClientApi.Video.Ptz;

namespace Client.Views.Cameras.Private.Commands
{
    public class PtzClientGotoPresetCommand : PtzClientCommand
    {
		private readonly IPtzFacade ptzFacade;
		private readonly IdDto cameraIdDto;
		private readonly string presetName;
		private readonly string presetToken;
		private readonly bool includeAuditLog;

		public PtzClientGotoPresetCommand(IPtzFacade ptzFacade, IdDto cameraIdDto, string presetName, string presetToken, bool includeAuditLog)
		{
			this.ptzFacade = ptzFacade;
			this.cameraIdDto = cameraIdDto;
			this.presetName = presetName;
			this.presetToken = presetToken;
			this.includeAuditLog = includeAuditLog;
		}

		public override string ToString()
		{
			return String.Format(CultureInfo.InvariantCulture, "Goto preset, presetName={0}, presetToken={1} cameraId={2}", presetName, presetToken, cameraIdDto.Id);
		}

        /// <summary>
        /// Only the token is sent to the facade; the name appears only in ToString. includeAuditLog
        /// is passed through, and the call cannot be cancelled.
        /// </summary>
        protected override async Task ExecutePtzTaskAsync()
        {
            await ptzFacade.GotoPresetAsync(cameraIdDto, presetToken, CancellationToken.None, includeAuditLog);
        }
	}
}
