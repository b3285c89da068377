using System;
using System.Collections.Generic;
using MediaServer.Server;
using Server.Common.AppSettings;
using Server.Common.Transactions;
using Telvonex.DependencyInjection;
using Xunit;

namespace MediaServer.Tests
{
    /// <summary>
    /// How long a prepared stream waits for its client: the server's StreamConnectionTimeoutInTicks setting, or
    /// 10 s when it is not set or not positive.
    /// </summary>
    public class MediaRequestServerTests
    {
        [Theory]
        [InlineData(300000000L, 30)]
        [InlineData(0L, 10)]
        public void ResourceTimeoutComesFromTheStoredSetting(long storedTicks, int expectedSeconds)
        {
            var builder = new ContainerBuilder();
            builder.RegisterAllTypesInAssemblyOf<IMediaRequestServer>();
            builder.RegisterAsSingleInstance<IDatabase>(new Database(new Dictionary<string, object> { { "StreamConnectionTimeoutInTicks", storedTicks } }));
            var server = builder.Build().Resolve<IMediaRequestServer>();

            Assert.Equal(TimeSpan.FromSeconds(expectedSeconds), server.ResourceTimeout);
        }

        private sealed class Database : IDatabase, IMainDatabase, IAppSettingsRepository
        {
            private readonly IDictionary<string, object> settings;

            public Database(IDictionary<string, object> settings)
            {
                this.settings = settings;
            }

            public ILegacyDatabase Legacy => null;

            public IMainDatabase Main => this;

            public TResult ReadSession<TRepository, TResult>(Func<TRepository, TResult> read) => read((TRepository)(object)this);

            public T GetOrDefault<T>(string key) => settings.TryGetValue(key, out var value) ? (T)value : default(T);
        }
    }
}
