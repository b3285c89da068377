/*
 * Wraps the event-based System.Net.NetworkInformation.Ping in tasks, for either an IPAddress or a
 * host name string. Each call creates its own Ping, fills in a default 32-byte payload and default
 * options when none are given, and registers the cancellation token to cancel the send. Completion
 * goes to an EventBasedAsyncTask, together with a cleanup action that unhooks the handler and
 * disposes the Ping and the token registration.
 */
using System;
using System.Net;
using System.Net.NetworkInformation;
using System.Threading;
using System.Threading.Tasks;
using CA.Core.Threading;

namespace Telvonex.Net
{
    public class PingTasks : IPingTasks
    {
        private const int DefaultTimeout = 5000;
        /// <summary>
        /// Lazy, so the default payload and options are built on first use and then shared by every
        /// send from this instance.
        /// </summary>
        private readonly Lazy<byte[]> defaultBuffer;
        private readonly Lazy<PingOptions> defaultOptions;

        public PingTasks()
        {
            defaultBuffer = new Lazy<byte[]>(() => DefaultBuffer);
            // TTL 128, with fragmentation allowed.
            defaultOptions = new Lazy<PingOptions>(() => new PingOptions(128, false));
        }

        public Task<PingReply> GetSendTaskAsync(
            IPAddress address,
            int timeout = DefaultTimeout,
            byte[] buffer = null,
            PingOptions options = null,
            CancellationToken cancellationToken = default,
            object state = null)
        {
            return GetSendTask(address, timeout, buffer, options, cancellationToken, state);
        }

        public Task<PingReply> GetSendTaskAsync(
            string hostNameOrAddress,
            int timeout = DefaultTimeout,
            byte[] buffer = null,
            PingOptions options = null,
            CancellationToken cancellationToken = default,
            object state = null)
        {
            return GetSendTask(hostNameOrAddress, timeout, buffer, options, cancellationToken, state);
        }

        private Task<PingReply> GetSendTask<TAddress>(
            TAddress address,
            int timeout,
            byte[] buffer,
            PingOptions options,
            CancellationToken cancellationToken,
            object state)
        {
            // Only null arguments fall back to the shared defaults; an empty array passed by the
            // caller is kept.
            buffer = buffer ?? defaultBuffer.Value;
            options = options ?? defaultOptions.Value;

            var task = new EventBasedAsyncTask<PingReply>(state);

            var ping = new System.Net.NetworkInformation.Ping();
            // Cancelling the token calls SendAsyncCancel on this call's Ping only.
            var ctr = cancellationToken.Register(() => ping.SendAsyncCancel());

            // Declared as null first so the lambda can refer to itself when it unsubscribes.
            PingCompletedEventHandler handler = null;
            handler =
                (sender, e) =>
                    task.CompletedEventHandler(
                        e,
                        () => e.Reply,
                        () =>
                        {
                            ping.PingCompleted -= handler;
                            ping.Dispose();
                            ctr.Dispose();
                        });
            ping.PingCompleted += handler;

            // The task object is passed as the user token of the send.
            SendAsync(ping, address, timeout, buffer, options, task);

            return task.Task;
        }

        private static void SendAsync<T>(System.Net.NetworkInformation.Ping ping, T address, int timeout, byte[] buffer, PingOptions options, object userToken)
        {
            // This implementation is ugly but solves the missing overloads for generic pinging
            // Instead of having separate methods for IPAddress and string
            // we could make the generic parameter ICanBePinged allowing T to be IPAddress, string, Uri.
            // That's overkill at this point and we would need special handling for string and Uri
            // so we are OK with the generic function ugliness at the moment.
            if (address is string)
            {
                // The cast through object is how a generic T becomes a string once the type test
                // has passed.
                ping.SendAsync((string)(object)address, timeout, buffer, options, userToken);
            }
            else
            {
                // Any address that is not a string goes through the IPAddress overload.
                ping.SendAsync(address as IPAddress, timeout, buffer, options, userToken);
            }
        }

        private static byte[] DefaultBuffer
        {
            get
            {
                // Builds a new array on each read. The letters run from 'a' to 'w' and then
                // repeat, so index 23 wraps back to 'a'.
                var buffer = new byte[32];
                for (var index = 0; index < 32; index++)
                {
                    buffer[index] = (byte)('a' + (index % 23));
                }

                return buffer;
            }
        }
    }
}
