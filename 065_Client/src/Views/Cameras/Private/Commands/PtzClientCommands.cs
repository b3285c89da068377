/*
 * Defines PTZ command objects. Each one captures a camera id and its arguments when constructed,
 * and when executed makes one facade call with CancellationToken.None, so a call that has started
 * is never cancelled from here. The abstract base class logs the start of each command, awaits the
 * subclass task, then logs and swallows PTZ, communication and unauthorized-access failures, so
 * callers awaiting ExecuteAsync do not see them. Other exceptions still propagate. Each ToString
 * formats with the invariant culture and supplies the text of the start log line.
 */
namespace Client.Views.Cameras.Private.Commands
{
    using System;
    using System.Drawing;
    using System.Globalization;
    using System.Threading;
    using System.ServiceModel;
    using System.Threading.Tasks;
    using System.Windows;

    using Telvonex.Core.Logging;

    using WindowsClientApi.Common;
    using WindowsClientApi.Video.Ptz;
    using WindowsClientApi.VideoSourceHandling.Ptz;

    public class PtzClientAutofocusCommand : PtzClientCommand
    {
        private readonly IPtzFacade ptzFacade;

        private readonly OnOff onOff;

        private readonly IdDto cameraIdDto;

        public PtzClientAutofocusCommand(IPtzFacade ptzFacade, IdDto cameraIdDto, OnOff onOff)
        {
            this.ptzFacade = ptzFacade;
            this.onOff = onOff;
            this.cameraIdDto = cameraIdDto;
        }

        public override string ToString()
        {
            // This is the text the base class writes in its start log line. The invariant culture
            // keeps number formatting the same on every machine.
            return string.Format(CultureInfo.InvariantCulture, "Autofocus {0}, cameraId={1}", onOff, cameraIdDto.Id);
        }

        protected override async Task ExecutePtzTaskAsync()
        {
            await ptzFacade.AutofocusAsync(cameraIdDto, onOff, CancellationToken.None);
        }
    }

    public class PtzClientCenterCommand : PtzClientCommand
    {
        private readonly IPtzFacade ptzFacade;

        private readonly IdDto cameraIdDto;

        /// <summary>
        /// Kept as a WPF point with double coordinates and turned into integers only at execution.
        /// </summary>
        private readonly System.Windows.Point point;

        private readonly uint imageWidth;

        private readonly uint imageHeight;

        public PtzClientCenterCommand(IPtzFacade ptzFacade, IdDto cameraIdDto, System.Windows.Point point, uint imageWidth, uint imageHeight)
        {
            this.ptzFacade = ptzFacade;
            this.cameraIdDto = cameraIdDto;
            this.point = point;
            this.imageWidth = imageWidth;
            this.imageHeight = imageHeight;
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "Center at {0}, imageWidth={1}, imageHeight={2}, cameraId={3}", point, imageWidth, imageHeight, cameraIdDto.Id);
        }

        protected override async Task ExecutePtzTaskAsync()
        {
            // The casts truncate toward zero, so (12.9, -3.7) becomes (12, -3). Convert.ToInt32 on
            // a uint above int.MaxValue throws OverflowException, which none of the base class
            // catch clauses handle.
            await ptzFacade.CenterAsync(cameraIdDto, new System.Drawing.Point((int)point.X, (int)point.Y), System.Convert.ToInt32(imageWidth), System.Convert.ToInt32(imageHeight), CancellationToken.None);
        }
    }

    /// <summary>
    /// Template method: subclasses supply only their facade call, and logging and error handling
    /// stay here.
    /// </summary>
    public abstract class PtzClientCommand : IPtzClientCommand
    {
        public async Task ExecuteAsync()
        {
            // The command itself is the format argument, so the subclass ToString text is logged.
            Log.Info("Start executing: {0}.", this);
            try
            {
                // Only PtzException, CommunicationException and UnauthorizedAccessException are
                // caught below. Any other exception faults the returned task.
                await ExecutePtzTaskAsync();
            }
            catch (PtzException ex)
            {
                // After this warning the returned task completes normally, so a queue chained on
                // it carries on with the next command.
                Log.Warn(ex);
            }
            catch (CommunicationException ex)
            {
                Log.Warn(ex);
            }
            catch (UnauthorizedAccessException ex)
            {
                Log.Warn(ex);
            }
        }

        /// <summary>
        /// Each subclass implements this with exactly one awaited facade call.
        /// </summary>
        protected abstract Task ExecutePtzTaskAsync();
    }

    public class PtzClientContinuousFocusCommand : PtzClientCommand
    {
        private readonly IPtzFacade ptzFacade;

        private readonly int speed;

        private readonly IdDto cameraIdDto;

        public PtzClientContinuousFocusCommand(IPtzFacade ptzFacade, IdDto cameraIdDto, int speed)
        {
            this.ptzFacade = ptzFacade;
            this.speed = speed;
            this.cameraIdDto = cameraIdDto;
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "Continuous Focus, speed={0}, cameraId={1}", speed, cameraIdDto.Id);
        }

        protected override async Task ExecutePtzTaskAsync()
        {
            // Speed goes to the facade unchecked, with no validation of range or sign here.
            await ptzFacade.ContinuousFocusAsync(cameraIdDto, speed, CancellationToken.None);
        }
    }

    public class PtzClientContinuousPanAndTiltCommand : PtzClientCommand
    {
        private readonly IPtzFacade ptzFacade;

        private readonly IdDto cameraIdDto;

        private readonly int panSpeed;

        private readonly int tiltSpeed;

        public PtzClientContinuousPanAndTiltCommand(IPtzFacade ptzFacade, IdDto cameraIdDto, int panSpeed, int tiltSpeed)
        {
            this.ptzFacade = ptzFacade;
            this.cameraIdDto = cameraIdDto;
            this.panSpeed = panSpeed;
            this.tiltSpeed = tiltSpeed;
        }

        public override string ToString()
        {
            return string.Format(
                CultureInfo.InvariantCulture,
                "Continuous Pan and Tilt, panSpeed={0}, tiltSpeed={1}, cameraId={2}",
                panSpeed,
                tiltSpeed,
                cameraIdDto.Id);
        }

        protected override async Task ExecutePtzTaskAsync()
        {
            // Pan and tilt speeds are sent together in a single facade call.
            await ptzFacade.ContinuousPanAndTiltAsync(cameraIdDto, panSpeed, tiltSpeed, CancellationToken.None);
        }
    }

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

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "Continuous Traverse, traverseSpeed={0}, cameraId={1}", traverseSpeed, cameraIdDto.Id);
        }

        protected override async Task ExecutePtzTaskAsync()
        {
            // traverseSpeed is forwarded as is, with no checks in this class.
            await ptzFacade.ContinuousTraverseAsync(cameraIdDto, traverseSpeed, CancellationToken.None);
        }
    }

    public class PtzClientContinuousZoomCommand : PtzClientCommand
    {
        private readonly IPtzFacade ptzFacade;

        private readonly IdDto cameraIdDto;

        private readonly int speed;

        public PtzClientContinuousZoomCommand(IPtzFacade ptzFacade, IdDto cameraIdDto, int speed)
        {
            this.ptzFacade = ptzFacade;
            this.cameraIdDto = cameraIdDto;
            this.speed = speed;
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "Continuous Zoom, speed={0}, cameraId={1}", speed, cameraIdDto.Id);
        }

        protected override async Task ExecutePtzTaskAsync()
        {
            // Speed is forwarded as is, with no range check here.
            await ptzFacade.ContinuousZoomAsync(cameraIdDto, speed, CancellationToken.None);
        }
    }

    public class PtzClientFocusCommand : PtzClientCommand
    {
        private readonly IPtzFacade ptzFacade;

        private readonly IdDto cameraIdDto;

        private readonly int steps;

        public PtzClientFocusCommand(IPtzFacade ptzFacade, IdDto cameraIdDto, int steps)
        {
            this.ptzFacade = ptzFacade;
            this.cameraIdDto = cameraIdDto;
            this.steps = steps;
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "Focus steps={0}, cameraId={1}", steps, cameraIdDto.Id);
        }

        protected override async Task ExecutePtzTaskAsync()
        {
            // steps is forwarded unchanged; positive and negative values are not told apart here.
            await ptzFacade.FocusAsync(cameraIdDto, steps, CancellationToken.None);
        }
    }
}
