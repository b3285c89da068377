/*
 * Defines the queued PTZ commands. An abstract base class's ExecuteAsync logs the command, runs
 * the subclass's single facade call and absorbs the expected failure types. Each concrete command
 * stores its arguments at construction and forwards them to one facade method. ToString supplies
 * the start log line, so each command describes its own arguments and camera id.
 */
using System;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Telvonex.Core.Logging;
using WindowsClientApi.Common;
using WindowsClientApi.Video.Ptz;
using PtzException = WindowsClientApi.VideoSourceHandling.Ptz.PtzException;

namespace Client.LiveView.Ptz.Private.Commands
{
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
      return string.Format(CultureInfo.InvariantCulture, "Autofocus {0}, cameraId={1}", this.onOff, this.cameraIdDto.Id);
    }

    protected override async Task ExecutePtzTaskAsync()
    {
      // CancellationToken.None means a started call runs until the facade returns; none of these
      // commands can be cancelled once running.
      await this.ptzFacade.AutofocusAsync(this.cameraIdDto, this.onOff, CancellationToken.None);
    }
  }

  public class PtzClientCenterCommand : PtzClientCommand
  {
    private readonly IPtzFacade ptzFacade;
    private readonly IdDto cameraIdDto;
    private readonly Point point;
    private readonly uint imageWidth;
    private readonly uint imageHeight;

    public PtzClientCenterCommand(IPtzFacade ptzFacade, IdDto cameraIdDto, Point point, uint imageWidth, uint imageHeight)
    {
      this.ptzFacade = ptzFacade;
      this.cameraIdDto = cameraIdDto;
      this.point = point;
      this.imageWidth = imageWidth;
      this.imageHeight = imageHeight;
    }

    public override string ToString()
    {
      return string.Format(CultureInfo.InvariantCulture, "Center at {0}, imageWidth={1}, imageHeight={2}, cameraId={3}", this.point, this.imageWidth, this.imageHeight, this.cameraIdDto.Id);
    }

    protected override async Task ExecutePtzTaskAsync()
    {
      // The cast truncates the WPF point's doubles, so (12.7, 40.2) becomes (12, 40);
      // Convert.ToInt32 on the uint sizes throws OverflowException above int.MaxValue, and the
      // base class does not catch that type.
      await this.ptzFacade.CenterAsync(this.cameraIdDto, new System.Drawing.Point((int)this.point.X, (int)this.point.Y), Convert.ToInt32(this.imageWidth), Convert.ToInt32(this.imageHeight), CancellationToken.None);
    }
  }

  /// <summary>
  /// ExecuteAsync is a template method; subclasses only supply ExecutePtzTaskAsync.
  /// </summary>
  public abstract class PtzClientCommand : IPtzClientCommand
  {
    public async Task ExecuteAsync()
    {
      Log.Info("Start executing: {0}.", this);

      // PTZ, WCF communication and access-denied failures are logged as warnings and swallowed, so
      // the awaiting queue carries on; any other exception type still propagates to the caller.
      try
      {
        await this.ExecutePtzTaskAsync();
      }
      catch (PtzException exception)
      {
        Log.Warn(exception);
      }
      catch (System.ServiceModel.CommunicationException exception)
      {
        Log.Warn(exception);
      }
      catch (UnauthorizedAccessException exception)
      {
        Log.Warn(exception);
      }
    }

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
      return string.Format(CultureInfo.InvariantCulture, "Continuous Focus, speed={0}, cameraId={1}", this.speed, this.cameraIdDto.Id);
    }

    protected override async Task ExecutePtzTaskAsync()
    {
      await this.ptzFacade.ContinuousFocusAsync(this.cameraIdDto, this.speed, CancellationToken.None);
    }
  }
}
