using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.UI.Controls.Progress;
using Xunit;

namespace Telvonex.UI.Tests
{
    public class ProgressServiceTests
    {
        /// <summary>
        /// The service with its two views (the progress window and the error box) recorded instead
        /// of shown.
        /// </summary>
        private sealed class RecordingProgressService : ProgressService
        {
            public RecordingProgressService(IProgressErrorMessageService errorMessages)
                : base(null, errorMessages)
            {
            }

            public List<string> Errors { get; } = new List<string>();

            public int WindowsShown { get; private set; }

            protected override Action ShowWindow(ProgressViewModel model, CancellationTokenSource cancellation, object owner)
            {
                this.WindowsShown++;
                return () => { };
            }

            protected override void ShowError(object owner, string message, string title)
            {
                this.Errors.Add(title + ": " + message);
            }
        }

        private sealed class ServerUnreachableException : Exception
        {
        }

        [Fact]
        public async Task Failure_ShowsTheMostFittingMessage_AndGivesDefault()
        {
            var global = new ProgressErrorMessageService();
            global.AddErrorMessage<ServerUnreachableException>("Lost contact with the server");
            global.AddErrorMessage<TimeoutException>("The server did not answer");
            var service = new RecordingProgressService(global);

            var result = await service.ShowProgressAsync<int?>(null, async (model, ct) =>
            {
                model.Title = "Import";
                model.AddErrorMessage<Exception>("Import failed");
                await Task.Yield();
                throw new InvalidOperationException();
            });

            await service.ShowProgressAsync(TimeSpan.Zero, (model, ct) =>
            {
                model.Title = "Save";
                throw new ServerUnreachableException();
            });

            Assert.Null(result);
            Assert.Equal(new[] { "Import: Import failed", "Save: Lost contact with the server" }, service.Errors);
        }

        [Fact]
        public async Task Rethrow_AndDisabledHandling_PassTheFailureOn()
        {
            var service = new RecordingProgressService(new ProgressErrorMessageService());

            await Assert.ThrowsAsync<TimeoutException>(() => service.ShowProgressAsync((model, ct) =>
            {
                model.Title = "Check";
                model.RethrowExceptions = true;
                throw new TimeoutException("slow");
            }));

            await Assert.ThrowsAsync<TimeoutException>(() => service.ShowProgressAsync((model, ct) =>
            {
                model.EnableExceptionHandling = false;
                throw new TimeoutException("own handling");
            }));

            Assert.Equal(new[] { "Check: slow" }, service.Errors);
        }

        [Fact]
        public async Task SlowWork_IsShown_QuickOrHiddenWorkIsNot()
        {
            var service = new RecordingProgressService(new ProgressErrorMessageService());

            Assert.Equal(7, await service.ShowProgressAsync(TimeSpan.FromSeconds(5), (model, ct) => Task.FromResult(7)));
            await service.ShowProgressAsync(TimeSpan.FromMilliseconds(10), async (model, ct) =>
            {
                model.Hide();
                await Task.Delay(100);
            });
            Assert.Equal(0, service.WindowsShown);

            await service.ShowProgressAsync(TimeSpan.FromMilliseconds(10), (model, ct) => Task.Delay(100));
            Assert.Equal(1, service.WindowsShown);
        }
    }
}
