using System;
using System.Windows.Threading;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Client.Common.Settings;

namespace Client.Application.Settings.Private
{
    /// <summary>
    /// Saves the settings every five minutes on the thread that started it (the UI thread), and once more when
    /// stopped.
    /// </summary>
    [SingleInstance]
    internal class PeriodicSaveSettingsService : IPeriodicSaveSettingsService
    {
        private static readonly TimeSpan SavePeriod = TimeSpan.FromMinutes(5);

        private readonly ISettingsService settingsService;
        private DispatcherTimer timer;

        public PeriodicSaveSettingsService(ISettingsService settingsService)
        {
            this.settingsService = settingsService;
        }

        public void Start(IWindowViewModelBase mainWindowViewModel)
        {
            if (timer != null)
            {
                return;
            }

            timer = new DispatcherTimer { Interval = SavePeriod };
            timer.Tick += (sender, e) => Save();
            timer.Start();
        }

        public void Stop()
        {
            if (timer == null)
            {
                return;
            }

            timer.Stop();
            timer = null;
            Save();
        }

        private void Save()
        {
            try
            {
                settingsService.Save();
            }
            catch (Exception exception) when (exception.IsNotFatal())
            {
                Log.Warn("Could not save the settings: {0}", exception);
            }
        }
    }
}
