/*
 * Decides when to show the license splash. It keeps the latest LicenseStatus per server in a
 * dictionary guarded by a lock on that dictionary. Subscription stores each incoming status. It
 * can show a splash at once, but only the first time a server's status arrives, and that check
 * counts trial devices. StartNagging starts a single endless loop that, every hour, walks a copy
 * of the stored statuses and shows splashes that count only expired trials. Each splash first
 * waits on the nagging service, which holds it back while non-nagging scopes are open, for up to
 * four hours. A splash is also skipped within a minute of the previous one or when the server is
 * not connected.
 */
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.Core.Threading.CrashOnFaulted;

namespace Client.Common.LicenseHandling.Private
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;

    [SingleInstance]
    internal class LicenseMessageService : ILicenseMessageService, ILicenseStatusSubscriber
    {
        /// <summary>
        /// Interval between nagging rounds. The first round comes one full interval after
        /// StartNagging, not immediately.
        /// </summary>
        private static readonly TimeSpan NaggingTimeSpan = TimeSpan.FromMinutes(60);
        /// <summary>
        /// Minimum gap between two splashes, measured from the time the previous splash started.
        /// </summary>
        private static readonly TimeSpan SplashCooldown = TimeSpan.FromMinutes(1);
        private readonly IServerInformationService serverInformationService;
        private readonly ILicenseNaggingService licenseNaggingService;
        private readonly ISplashService splashService;
        /// <summary>
        /// Latest status per server, keyed by ServerId. Every access locks this dictionary itself.
        /// </summary>
        private readonly IDictionary<ServerId, LicenseStatus> licenseStatuses;

        /// <summary>
        /// Set once under naggingSyncObject, so repeated StartNagging calls start only one loop.
        /// </summary>
        private bool isNaggingStarted;

        private readonly object naggingSyncObject = new object();
        private System.DateTime previousSplashTime = System.DateTime.MinValue;

        public LicenseMessageService(IServerInformationService serverInformationService, ILicenseNaggingService licenseNaggingService, ISplashService splashService)
        {
            this.serverInformationService = serverInformationService;
            this.licenseNaggingService = licenseNaggingService;
            this.splashService = splashService;
            this.licenseStatuses = new Dictionary<ServerId, LicenseStatus>();
        }

        /// <summary>
        /// The flag is checked and set inside the lock, but the loop starts outside it. The
        /// returned task is not awaited; CrashOnFaulted is attached to it.
        /// </summary>
        public void StartNagging()
        {
            bool shouldStartNagging = false;
            lock (this.naggingSyncObject)
            {
                if (!this.isNaggingStarted)
                {
                    this.isNaggingStarted = true;
                    shouldStartNagging = true;
                }
            }

            if (shouldStartNagging)
            {
                this.StartNaggingAsync().CrashOnFaulted();
            }
        }

        /// <summary>
        /// Assumes a non-null status. A repeat status for a known server replaces the stored one
        /// but leaves changed false, so only the first status per server can trigger an immediate
        /// splash.
        /// </summary>
        public void Subscription(LicenseStatus licenseStatus, bool showSplash = false)
        {
            Log.Debug("Subscription result received.");

            bool changed = false;
            lock (this.licenseStatuses)
            {
                if (this.licenseStatuses.ContainsKey(licenseStatus.ServerId))
                {
                    this.licenseStatuses[licenseStatus.ServerId] = licenseStatus;
                }
                else
                {
                    this.licenseStatuses.Add(licenseStatus.ServerId, licenseStatus);
                    changed = true;
                }
            }

            if (showSplash && changed)
            {
                // Passes includeTrial true, so active trial devices alone are enough for this
                // first splash.
                this.ShowAsync(licenseStatus, true).CrashOnFaulted();
            }
        }

        /// <summary>
        /// Removing an unknown server does nothing, and later nagging rounds skip the removed
        /// server.
        /// </summary>
        public void RemovedSubscription(ServerId serverId)
        {
            lock (this.licenseStatuses)
            {
                this.licenseStatuses.Remove(serverId);
            }
        }

        private async Task ShowLicenseInformationAsync()
        {
            // We need to iterate over a cloned collection because the call to
            // ShowAsync can suspend which could result in a new license status being inserted into the list being iterated.
            var clonedStatuses = new List<LicenseStatus>();
            lock (this.licenseStatuses)
            {
                clonedStatuses.AddRange(this.licenseStatuses.Values);
            }

            foreach (var licenseInformation in clonedStatuses)
            {
                // Splashes are shown one after another. Each await can hold the loop for up to
                // four hours while a non-nagging scope is open.
                await this.ShowAsync(licenseInformation, false);
            }
        }

        private async Task StartNaggingAsync()
        {
            while (true)
            {
                await Task.Delay(NaggingTimeSpan);
                await this.ShowLicenseInformationAsync();
            }
        }

        /// <summary>
        /// previousSplashTime is set only after the wait on the nagging service. The cooldown
        /// therefore counts from the actual display, not from the decision to show.
        /// </summary>
        private async Task ShowAsync(LicenseStatus licenseStatus, bool includeTrial)
        {
            if (this.ShouldShowSplash(licenseStatus, includeTrial))
            {
                Log.Info("Starting to show license splash.");
                await this.licenseNaggingService.WaitForNaggingAsync(TimeSpan.FromHours(4));

                this.previousSplashTime = System.DateTime.UtcNow;
                this.splashService.Show(licenseStatus, this.GetServerName(licenseStatus.ServerId));
                Log.Info("Stopped showing license splash.");
            }
        }

        private bool ShouldShowSplash(LicenseStatus licenseStatus, bool includeTrial)
        {
            var currentState = this.serverInformationService.GetConnectionState(licenseStatus.ServerId);

            // All four conditions must hold: the cooldown has passed, the status is unlicensed for
            // the chosen trial mode, the server is currently Connected, and the splash is not
            // already showing this server.
            return System.DateTime.UtcNow - this.previousSplashTime > SplashCooldown &&
                   licenseStatus.IsSystemUnlicensed(includeTrial) &&
                   currentState == ServerConnectionState.Connected &&
                   this.splashService.CurrentDisplayedServer != licenseStatus.ServerId;
        }

        /// <summary>
        /// Returns null when no server information matches the id; that null is passed on to the
        /// splash as the name.
        /// </summary>
        private string GetServerName(ServerId serverId)
        {
            var serverinformation = this.serverInformationService.GetAllServerInformation().FirstOrDefault(s => s.ServerId == serverId);
            return serverinformation?.Name;
        }
    }
}
