/*
 * Describes a move to a stored preset on one camera. The facade receives the preset token and the
 * audit-log flag, while the preset name is kept only for the ToString text.
 */
namespace Client.LiveView.Ptz.Private.Commands
{
    using System;
    using System.Globalization;
    using System.Threading.Tasks;
    using System.Threading;
    using WindowsClientApi.Common;
    using WindowsClientApi.Video.Ptz;

    public class PtzClientGotoPresetCommand : PtzClientCommand
    {
        private readonly IPtzFacade ptzFacade;
        private readonly IdDto cameraIdDto;
        /// <summary>
        /// Never sent by ExecutePtzTaskAsync, so a wrong name changes the description but not which
        /// preset is used.
        /// </summary>
        private readonly string presetName;
        private readonly string presetToken;
        /// <summary>
        /// Given to GotoPresetAsync as its last argument, after CancellationToken.None; this class
        /// does not read it otherwise.
        /// </summary>
        private readonly bool includeAuditLog;

        public PtzClientGotoPresetCommand(IPtzFacade ptzFacade, IdDto cameraIdDto, string presetName, string presetToken, bool includeAuditLog)
        {
            this.ptzFacade = ptzFacade;
            this.cameraIdDto = cameraIdDto;
            this.presetName = presetName;
            this.presetToken = presetToken;
            this.includeAuditLog = includeAuditLog;
        }

        public override string ToString() =>
            string.Format(CultureInfo.InvariantCulture, "Goto preset, presetName={0}, presetToken={1} cameraId={2}", this.presetName, this.presetToken, this.cameraIdDto.Id);

        protected override async Task ExecutePtzTaskAsync() => await this.ptzFacade.GotoPresetAsync(this.cameraIdDto, this.presetToken, CancellationToken.None, this.includeAuditLog);
    }
}
