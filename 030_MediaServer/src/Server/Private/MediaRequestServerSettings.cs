/*
 * Reads the stream connection timeout from the app settings repository, where it is stored as
 * ticks under "StreamConnectionTimeoutInTicks". Each call opens a fresh read session.
 */
using System;
using Telvonex.Core.DependencyInjection;
using MediaServer.MediaStreaming;
using Server.Common.AppSettings;

namespace MediaServer.Server.Private
{
    internal class MediaRequestServerSettings : IMediaRequestServerSettings
    {
        private const int DefaultStreamConnectionTimeoutInSeconds = 10;
        private readonly global::Server.Common.Transactions.IDatabase database;

        public MediaRequestServerSettings(global::Server.Common.Transactions.IDatabase database)
        {
            this.database = database;
        }

        public TimeSpan GetStreamConnectionTimeout()
        {
            var streamConnectionTimeout =
                TimeSpan.FromTicks(database.Main.ReadSession((IAppSettingsRepository repository) => {
                    return repository.GetOrDefault<long>
                        ("StreamConnectionTimeoutInTicks");

                }));

            // For example, 50,000,000 stored ticks gives 5 seconds. Zero or any negative value
            // falls back to the 10-second default.
            if (streamConnectionTimeout.Ticks <= 0)
            {
                streamConnectionTimeout = TimeSpan.FromSeconds(
                    DefaultStreamConnectionTimeoutInSeconds);
            }

            return streamConnectionTimeout;
        }
    }
}
