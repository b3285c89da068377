/*
 * Keeps a camera id and a Direction value, then issues a single IPtzFacade.MoveAsync call for them
 * when the PtzClientCommand base runs ExecutePtzTaskAsync.
 */
namespace Client.LiveView.Ptz.Private.Commands
{
    using System;
    using System.Globalization;
    using System.Threading.Tasks;
    using System.Threading;
    using WindowsClientApi.Common;
    using WindowsClientApi.Video.Ptz;

    public class PtzClientMoveCommand : PtzClientCommand
    {
        private readonly IPtzFacade ptzFacade;
        private readonly IdDto cameraIdDto;
        private readonly Direction direction;

        public PtzClientMoveCommand(IPtzFacade ptzFacade, IdDto cameraIdDto, Direction direction)
        {
            this.ptzFacade = ptzFacade;
            this.cameraIdDto = cameraIdDto;
            this.direction = direction;
        }

        /// <summary>
        /// The direction appears through {0} as its enum name, or as its number if the value is
        /// undefined; cameraIdDto must be non-null because its Id is read.
        /// </summary>
        public override string ToString() =>
            string.Format(CultureInfo.InvariantCulture, "Move {0}, cameraId={1}", this.direction, this.cameraIdDto.Id);

        protected override async Task ExecutePtzTaskAsync() => await this.ptzFacade.MoveAsync(this.cameraIdDto, this.direction, CancellationToken.None);
    }
}
