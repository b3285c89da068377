/*
 * Wraps the event-based Ping.SendAsync in a Task<PingReply>. Each call creates a new Ping, ties
 * the cancellation token to SendAsyncCancel, and lets EventBasedAsyncTask complete the task from
 * PingCompleted. After completion the handler is detached and the Ping and token registration are
 * disposed. A missing buffer or options falls back to lazily created shared defaults.
 */
using System;
using System.Net;
using System.Net.NetworkInformation;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using CA.Core.Threading;
using JetBrains.Annotations;

namespace Telvonex.Net.Ping
{
  public class PingTasks : IPingTasks
  {
    /// <summary>
    /// Milliseconds, as passed to Ping.SendAsync.
    /// </summary>
    private const int DefaultTimeout = 5000;

    private readonly Lazy<byte[]> defaultBuffer;
    private readonly Lazy<PingOptions> defaultOptions;

    public PingTasks()
    {
      defaultBuffer = new Lazy<byte[]>(() => DefaultBuffer);
      defaultOptions = new Lazy<PingOptions>(() => new PingOptions());
    }

    private static byte[] DefaultBuffer
    {
      get
      {
        // Builds 32 bytes that cycle through 23 letters starting at 'a', so index 23 wraps back to
        // 'a'.
        var buffer = new byte[32];
        for (var i = 0; i < 32; i++)
        {
          buffer[i] = (byte)('a' + (i % 23));
        }

        return buffer;
      }
    }

    public Task<PingReply> GetSendTaskAsync([NotNull] IPAddress address, int timeout = DefaultTimeout,
      byte[] buffer = null, PingOptions options = null, CancellationToken cancellationToken = default(CancellationToken), object state = null)
    {
      return GetSendTaskAsync<IPAddress>(address, timeout, buffer, options, cancellationToken, state);
    }

    public Task<PingReply> GetSendTaskAsync([NotNull] string hostNameOrAddress, int timeout = DefaultTimeout,
      byte[] buffer = null, PingOptions options = null, CancellationToken cancellationToken = default(CancellationToken), object state = null)
    {
      return GetSendTaskAsync<string>(hostNameOrAddress, timeout, buffer, options, cancellationToken, state);
    }

    private Task<PingReply> GetSendTaskAsync<TAddress>(TAddress address, int timeout, byte[] buffer,
      PingOptions options, CancellationToken cancellationToken, object state)
    {
      buffer = buffer ?? defaultBuffer.Value;
      options = options ?? defaultOptions.Value;

      var task = new EventBasedAsyncTask<PingReply>(state);
      var ping = new System.Net.NetworkInformation.Ping();
      var ctr = cancellationToken.Register(() => ping.SendAsyncCancel());
      // Assigned null first so the lambda can refer to itself and unsubscribe.
      PingCompletedEventHandler handler = null;
      handler = (sender, e) =>
      {
        task.CompletedEventHandler(e, () => e.Reply, () =>
        {
          ping.PingCompleted -= handler;
          ping.Dispose();
          ctr.Dispose();
        });
      };
      ping.PingCompleted += handler;
      // The handler is attached before the send starts, so the completion event already has a
      // listener.
      Launch(ping, address, timeout, buffer, options, task);
      return task.Task;
    }

    private static void Launch<T>(System.Net.NetworkInformation.Ping ping, T address, int timeout, byte[] buffer, PingOptions options, object userToken)
    {
      // A string goes to the host-name overload; any other address is passed on as an IPAddress.
      if (address is string s)
      {
        ping.SendAsync(s, timeout, buffer, options, userToken);
      }
      else
      {
        ping.SendAsync(address as IPAddress, timeout, buffer, options, userToken);
      }
    }
  }
}
