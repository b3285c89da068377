/*
 * Disposable web server that can be started and stopped, with page contents added or replaced by
 * path.
 */
using System;
using JetBrains.Annotations;

namespace Telvonex.Net.Web
{
    public interface ISimpleWebServer : IDisposable
    {
        [PublicAPI]
        void Start();

        [PublicAPI]
        void Stop();

        [PublicAPI]
        void AddOrUpdatePage([NotNull] string path, [NotNull] string contents);
    }
}
