using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;

namespace Telvonex.UI.Controls.Progress
{
    public class ProgressService : IProgressService
    {
        private static readonly TimeSpan DefaultDelay = TimeSpan.FromMilliseconds(500);

        private readonly IViewService viewService;

        private readonly IProgressErrorMessageService progressErrorMessageService;

        public ProgressService(IViewService viewService, IProgressErrorMessageService progressErrorMessageService)
        {
            this.viewService = viewService;
            this.progressErrorMessageService = progressErrorMessageService;
        }

        public Task ShowProgressAsync(Func<IProgressViewModel, CancellationToken, Task> work)
        {
            return this.ShowProgressAsync(null, DefaultDelay, work);
        }

        public Task ShowProgressAsync(TimeSpan delay, Func<IProgressViewModel, CancellationToken, Task> work)
        {
            return this.ShowProgressAsync(null, delay, work);
        }

        public Task<T> ShowProgressAsync<T>(Func<IProgressViewModel, CancellationToken, Task<T>> work)
        {
            return this.ShowProgressAsync(null, DefaultDelay, work);
        }

        public Task<T> ShowProgressAsync<T>(TimeSpan delay, Func<IProgressViewModel, CancellationToken, Task<T>> work)
        {
            return this.ShowProgressAsync(null, delay, work);
        }

        public Task ShowProgressAsync(object owner, Func<IProgressViewModel, CancellationToken, Task> work)
        {
            return this.ShowProgressAsync(owner, DefaultDelay, work);
        }

        public Task ShowProgressAsync(object owner, TimeSpan delay, Func<IProgressViewModel, CancellationToken, Task> work)
        {
            return this.ShowProgressAsync<object>(owner, delay, async (model, ct) =>
            {
                await work(model, ct);
                return null;
            });
        }

        public Task<T> ShowProgressAsync<T>(object owner, Func<IProgressViewModel, CancellationToken, Task<T>> work)
        {
            return this.ShowProgressAsync(owner, DefaultDelay, work);
        }

        public async Task<T> ShowProgressAsync<T>(object owner, TimeSpan delay, Func<IProgressViewModel, CancellationToken, Task<T>> work)
        {
            var model = new ProgressViewModel();
            Action closeWindow = null;

            using (var cancellation = new CancellationTokenSource())
            {
                var running = work(model, cancellation.Token);

                try
                {
                    if (await Task.WhenAny(running, Task.Delay(delay)) != running && !model.IsHidden)
                    {
                        closeWindow = this.ShowWindow(model, cancellation, owner);
                    }

                    return await running;
                }
                catch (OperationCanceledException) when (cancellation.IsCancellationRequested)
                {
                    Log.Info($"Cancelled: {model.Title}");
                    return default(T);
                }
                catch (Exception exception) when (model.EnableExceptionHandling)
                {
                    Log.Error(exception, $"Failed: {model.Title}");
                    var message = model.FindErrorMessage(exception) ?? this.progressErrorMessageService.FindErrorMessage(exception) ?? exception.Message;
                    closeWindow?.Invoke();
                    closeWindow = null;
                    this.ShowError(owner, message, model.Title);

                    if (model.RethrowExceptions)
                    {
                        throw;
                    }

                    return default(T);
                }
                finally
                {
                    closeWindow?.Invoke();
                }
            }
        }

        /// <summary>
        /// The progress window over the owner; the action closes it.
        /// </summary>
        protected virtual Action ShowWindow(ProgressViewModel model, CancellationTokenSource cancellation, object owner)
        {
            var window = new ProgressWindow(model, cancellation, this.viewService.FindOwnerWindow(owner));
            window.Show();
            return window.Close;
        }

        protected virtual void ShowError(object owner, string message, string title)
        {
            this.viewService.ShowMessageBox(owner, message, title, MessageBoxButton.OK, MessageBoxImage.Error);
        }
    }
}
