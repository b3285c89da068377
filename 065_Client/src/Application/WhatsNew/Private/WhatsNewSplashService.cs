/*
 * Shows the what's-new splash as a dialog owned by the main window, taking a fresh view model from
 * the factory for each showing. A lock-guarded flag lets only one showing run at a time. A
 * background visibility token is held for as long as the dialog call lasts and is released when it
 * returns.
 */
using System;
using Telvonex.Core.DependencyInjection;
using Telvonex.UI.Mvvm;
using Client.Application.ApplicationWindow;
using Client.Application.TelvonexBackground;

namespace Client.Application.WhatsNew.Private {
	[SingleInstance]
	internal class WhatsNewSplashService : IWhatsNewSplashService {
		private readonly IMainWindowViewModel acsMainWindowViewModel;
		private readonly IViewService viewService;
		private readonly ITelvonexBackgroundService telvonexBackgroundService;
		private readonly Func<IWhatIsNewSplashViewModel> whatIsNewSplashViewModel;
		private readonly object isOpenLock;

		public WhatsNewSplashService(IMainWindowViewModel acsMainWindowViewModel, IViewService viewService, ITelvonexBackgroundService telvonexBackgroundService,
				Func<IWhatIsNewSplashViewModel> whatIsNewSplashViewModel) {
			this.acsMainWindowViewModel = acsMainWindowViewModel;
			this.viewService = viewService;
			this.telvonexBackgroundService = telvonexBackgroundService;
			this.whatIsNewSplashViewModel = whatIsNewSplashViewModel;
			isOpenLock = new object();
		}

		public bool IsSplashOpen { get; private set; }

		public void Show() {
			// Check and set happen under one lock, so a concurrent caller returns at once instead
			// of opening a second splash.
			lock (isOpenLock) {
				if (IsSplashOpen) {
					return;
				}

				IsSplashOpen = true;
			}

			// The dialog is shown outside the lock so other callers are not blocked while the call
			// runs.
			try {
				using (telvonexBackgroundService.CreateBackgroundVisibilityToken()) {
					viewService.ShowDialog<WhatIsNewSplashWindow>(acsMainWindowViewModel, whatIsNewSplashViewModel());
				}
			} finally {
				lock (isOpenLock) {
					IsSplashOpen = false;
				}
			}
		}
	}
}
