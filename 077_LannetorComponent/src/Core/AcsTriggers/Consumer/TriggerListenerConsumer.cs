/*
 * Starts or stops the trigger listener whenever the reported AAM connection status changes.
 */
using Lannetor.Component.Core.AamConnection;
using Lannetor.Component.Core.AcsTriggers.Listener;
using MassTransit;

namespace Lannetor.Component.Core.AcsTriggers.Consumer
{
  public class TriggerListenerConsumer : IConsumer<AamConnectionMessage>
  {
    private readonly IAcsTriggerListener _acsTriggerListener;

    public TriggerListenerConsumer(
      IAcsTriggerListener acsTriggerListener)
    {
      this._acsTriggerListener = acsTriggerListener;
    }

    public async Task Consume(ConsumeContext<AamConnectionMessage> context)
    {
      AamConnectionMessage message = context.Message;
      CancellationToken ct = context.CancellationToken;
        AamConnectionStatus connectionStatus = message.ConnectionStatus;
        AamConnectionStatus? connectionStatusBefore = message.ConnectionStatusBefore;
        // A message whose previous status equals its current one is ignored. A message with no
        // previous status is always acted on.
        if (connectionStatus == connectionStatusBefore.GetValueOrDefault() & connectionStatusBefore.HasValue)
           return;
        // Only Connected starts the listener. Every other status stops it.
        if (message.ConnectionStatus == AamConnectionStatus.Connected)
        await this._acsTriggerListener.StartAsync(ct);
      else
        await this._acsTriggerListener.StopAsync(ct);
    }
  }
}
