/*
 * Stores a camera id and a single traverse speed, then hands both to
 * IPtzFacade.ContinuousTraverseAsync when the PtzClientCommand base runs ExecutePtzTaskAsync.
 */
namespace Client.LiveView.Ptz.Private.Commands
{
    using System;
    using System.Globalization;
    using System.Threading.Tasks;
    using System.Threading;
    using WindowsClientApi.Common;
    using WindowsClientApi.Video.Ptz;

    public class PtzClientContinuousTraverseCommand : PtzClientCommand
    {
        private readonly IPtzFacade ptzFacade;
        private readonly IdDto cameraIdDto;
        private readonly int traverseSpeed;

        public PtzClientContinuousTraverseCommand(IPtzFacade ptzFacade, IdDto cameraIdDto, int traverseSpeed)
        {
            this.ptzFacade = ptzFacade;
            this.cameraIdDto = cameraIdDto;
            this.traverseSpeed = traverseSpeed;
        }

        /// <summary>
        /// Formats with InvariantCulture so the speed reads the same under any locale; needs a
        /// non-null cameraIdDto because its Id is read.
        /// </summary>
        public override string ToString() =>
            string.Format(CultureInfo.InvariantCulture, "Continuous Traverse, traverseSpeed={0}, cameraId={1}", this.traverseSpeed, this.cameraIdDto.Id);

        protected override async Task ExecutePtzTaskAsync() => await this.ptzFacade.ContinuousTraverseAsync(this.cameraIdDto, this.traverseSpeed, CancellationToken.None);
    }
}
