/*
 * Makes a window's close wait until every configuration tab in the window's tab group agrees to be
 * removed. The first close request is always cancelled, and the tabs are checked asynchronously.
 * If every tab agrees, a forced flag is set and Close is called again, so the second pass goes
 * through. Otherwise the in-progress flag is cleared, so a later close can check again.
 */
using System.ComponentModel;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Prism;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading.CrashOnFaulted;
using Client.Configuration.Tab;
using Client.Tabs;
using Client.Tabs.Monitor;
using Microsoft.Xaml.Behaviors;
using System;
using System.Linq;
using System.Windows;

namespace Client.Application.ApplicationWindow.Private.Behaviors
{
    public class TabWindowClosingBehavior : Behavior<Window>
    {
        private readonly ITabService tabService;
        private bool isClosingForced;
        private bool isClosing;

        public TabWindowClosingBehavior() : this(ServiceLocator.Get<ITabService>())
        {
        }

        public TabWindowClosingBehavior(ITabService tabService)
        {
            this.tabService = tabService;
        }

        protected override void OnAttached()
        {
            AssociatedObject.Closing += AssociatedObjectOnClosing;
            base.OnAttached();
        }

        protected override void OnDetaching()
        {
            AssociatedObject.Closing -= AssociatedObjectOnClosing;
            base.OnDetaching();
        }

        private void AssociatedObjectOnClosing(object sender, CancelEventArgs cancelEventArgs)
        {
            // A request that is already cancelled is left alone, and the forced second close
            // passes with no further checks.
            if (cancelEventArgs.Cancel || isClosingForced)
            {
                return;
            }
            // A close request that arrives while a check is still running is cancelled instead of
            // starting a second check.
            if (isClosing)
            {
                cancelEventArgs.Cancel = true;
                return;
            }
            Log.Info("ControlEvent - Tab window closing");

            isClosing = true;
            cancelEventArgs.Cancel = true;

            HandleClosingAsync().CrashOnFaulted();
        }

        private async Task HandleClosingAsync()
        {
            if (await CheckForUnsavedChangesAsync())
            {
                isClosingForced = true;
                // isClosingForced must be set before Close is queued on the dispatcher, so that
                // the re-entered handler lets this close through.
                await AssociatedObject.Dispatcher.InvokeAsync(AssociatedObject.Close);
            }
            else
            {
                isClosing = false;
            }
        }

        private async Task<bool> CheckForUnsavedChangesAsync()
        {
            var tabWindowModel = AssociatedObject.DataContext as TabWindowModel;
            if (tabWindowModel == null)
            {
                // Without a TabWindowModel there are no grouped tabs to ask, so the window closes.
                return true;
            }

            var tabGroupId = tabWindowModel.TabNavigationViewModel.TabGroupId;
            var tabsInWindowGroup = tabService.Tabs.OfType<ConfigurationTabViewModel>()
                .Where(tab => tab.TabGroupId == tabGroupId).ToList();

            foreach (var tab in tabsInWindowGroup)
            {
                // The loop stops at the first tab that refuses, and later tabs in the group are
                // not asked.
                if (!await tab.OnTabRemovingAsync(false))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
