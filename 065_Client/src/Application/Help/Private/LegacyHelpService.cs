/*
 * Shows help pages in one help dialog, which is created on first use and reused after that. Show
 * works out a help keyword from the sender by trying these in order: the sender as IHelpSource,
 * its DataContext as IHelpSource, a TextBlock's Name, the type of a Window or StatusBarItem, and
 * finally the sender's parent window. FindHelpKeyword maps a type through helpSettings.Files or a
 * string through helpSettings.Links. OpenPage joins the result with HelpPath and falls back to
 * DefaultPage when it is blank. SaveSettings writes the dialog's zoom and navigation width back to
 * settings; before any page has been opened it does nothing.
 */
namespace Client.Application.Help.Private
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Controls.Primitives;
	using System.Windows.Input;
	using Telvonex.Core.DependencyInjection;
	using Telvonex.Core.Logging;
	using Telvonex.UI;
	using Telvonex.UI.Controls.HelpViewer;
    using Client.Application.Settings;
    using Client.Common.UI;
    using Client.Common.UI.UIHelpers;
    using Client.Properties;
    using Client.Tabs;
    using Telvonex.ClientCommunication.Servers;
    using CA.Core.Telemetering;

    [SingleInstance]
	internal class LegacyHelpService : ILegacyHelpService
	{
		private readonly IGeneralClientSettings generalClientSettings;
		private readonly IHelpSettings helpSettings;
		private readonly IHelpViewService helpViewService;
        private readonly Func<HelpDialogParameters, IHelpDialogViewModel> helpDialogProvider;
        /// <summary>
        /// Null until the first OpenPage call; after that, every later page reactivates and reloads
        /// this same dialog view model.
        /// </summary>
        private IHelpDialogViewModel helpDialogViewModel;

        public LegacyHelpService(
            IGeneralClientSettings generalClientSettings,
            IHelpSettings helpSettings,
			IHelpViewService helpViewService,
            Func<HelpDialogParameters, IHelpDialogViewModel> helpDialogProvider)
		{
			this.generalClientSettings = generalClientSettings;
			this.helpSettings = helpSettings;
            this.helpViewService = helpViewService;
            this.helpDialogProvider = helpDialogProvider;
		}

		public void SaveSettings()
		{
		    if (helpDialogViewModel == null)
		    {
                return;
		    }

			this.generalClientSettings.HelpZoomLevel = this.helpDialogViewModel.ZoomLevel;
			Settings.Default.HelpViewerNavigationWidth = this.helpDialogViewModel.NavigationWidth.Value;
		}

		public void Show(object sender)
		{
			// This is checked first, so a sender's own HelpIdentifier wins over its DataContext
			// and over every type-based lookup.
			var senderAsIHelpSource = sender as IHelpSource;
			if (senderAsIHelpSource != null)
			{
				this.OpenPage(this.FindHelpKeyword(senderAsIHelpSource.HelpIdentifier));
				return;
			}

			var senderDataContextAsIHelpSource = (sender as FrameworkElement)?.DataContext as IHelpSource;
			if (senderDataContextAsIHelpSource != null)
			{
				this.OpenPage(this.FindHelpKeyword(senderDataContextAsIHelpSource.HelpIdentifier));
				return;
			}

			var textBlock = sender as TextBlock;
			if (textBlock != null)
			{
				// The Name goes through FindHelpKeyword as a string, so it is mapped through
				// Links, or used as the page path itself when no link exists.
				OpenPage(FindHelpKeyword(textBlock.Name));
				return;
			}

			var window = sender as Window;
			if (window != null || sender is StatusBarItem)
			{
				var windowKeyword = FindHelpKeyword(sender);
				if (String.IsNullOrWhiteSpace(windowKeyword))
				{
					// no window help page found so show the page for the current workspace
					var tabNavigationViewModel = DataBindingHelper.FindDataContextChild<ITabNavigationViewModel>((DependencyObject)sender);
					// The selected tab's HelpIdentifier is used directly as a path, not through
					// FindHelpKeyword. A missing tab navigation view model yields null and
					// therefore the default page.
					this.OpenPage(tabNavigationViewModel != null ? ((IHelpSource)tabNavigationViewModel.SelectedTab)?.HelpIdentifier : null);
					return;
				}

				this.OpenPage(windowKeyword);
				return;
			}

			var dependencyObject = sender as DependencyObject;
			// A non-visual sender that matched none of the cases above returns here without
			// opening any page.
			if (dependencyObject == null)
			{
				Log.Warn("Window element not found. Opening help page for current workspace instead.");
				return;
			}

			var parentWindow = Window.GetWindow(dependencyObject);
			if (parentWindow != null)
			{
				// Re-enters Show with the window, which the Window branch always handles, so the
				// recursion goes only one level deep.
				this.Show(parentWindow);
				return;
			}

			// open main help page
			Log.Info("ControlEvent - Display introduction help page");
			// Null makes OpenPage use DefaultPage.
			this.OpenPage(null);
		}

		private void OpenPage(String helpPagePath)
		{
			// For example, HelpPath "Help" and page "alarms.htm" give "Help\alarms.htm", while a
			// null or whitespace page gives Help plus DefaultPage. new Uri rejects relative
			// strings, so HelpPath must yield an absolute path.
			var helpFile = String.IsNullOrWhiteSpace(helpPagePath)
				? Path.Combine(this.helpSettings.HelpPath, this.helpSettings.DefaultPage)
				: Path.Combine(this.helpSettings.HelpPath, helpPagePath);

			var parameters = new HelpDialogParameters(
				new Uri(helpFile),
				this.helpSettings.HelpPath,
				Path.Combine(this.helpSettings.CommonResourcesPath, this.helpSettings.ContentsFileName),
				this.helpSettings.HelpTitle,
				false,
				Settings.Default.HelpViewerNavigationWidth);

			if (this.helpDialogViewModel == null)
		    {
                // Zoom is taken from settings only when the dialog is created, so later pages keep
                // whatever zoom the user has set.
                this.helpDialogViewModel =  this.helpDialogProvider(parameters);

				// when opening - set zoom level from settings
				this.helpDialogViewModel.ZoomLevel = this.generalClientSettings.HelpZoomLevel;

                // show help in separate window on own thread
                helpViewService.ShowOnOwnThread<HelpDialog>(helpDialogViewModel);
		    }
		    else
		    {
		        // An existing dialog is brought forward and loaded with the new parameters instead
		        // of opening a second window.
		        helpViewService.ActivateOnOwnThread(helpDialogViewModel);
                helpDialogViewModel.Load(parameters);
		    }

            TrackHelpOpen(helpPagePath);
		}

		private String FindHelpKeyword(Object sender)
		{
			if (sender == null)
			{
				return null;
			}

			// The type lookup runs before the string case, so even a string sender is first looked
			// up by its type in Files.
			if (this.helpSettings.Files.ContainsKey(sender.GetType()))
			{
				return this.helpSettings.Files[sender.GetType()];
			}

			var senderAsString = sender as String;
			if (senderAsString != null)
			{
				if (!this.helpSettings.Links.ContainsKey(senderAsString))
				{
					// An unmapped string such as "overview.htm" is returned unchanged and used as
					// a page path.
					return senderAsString;
				}

				return this.helpSettings.Links[senderAsString];
			}

			// Any other object without a Files entry yields null, which leads to the default page.
			return null;
		}

		private void ExecuteShowHelp(object sender, ExecutedRoutedEventArgs e)
		{
			this.Show(sender);
		}

		private static void TrackHelpOpen(String helpPagePath)
		{
            // When telemetry is disabled, nothing is built or sent.
            if(!Telemetry.IsEnabled)
            {
                return;
            }

            var properties = new Dictionary<TelemetryProperty, string>()
            {
                {TelemetryProperty.HelpPagePath, helpPagePath},
            };
            Telemetry.Event(TelemetryCategory.Help, "HelpOpen", properties);
        }
    }
}
