/*
 * Builds the right-click menu for the tray icon: an open entry, start, stop and restart entries
 * for the service, and an exit entry, split into three groups by separators. Each service entry
 * wraps its own command object, built in the constructor from the same injected collaborators.
 * Every click except exit first asks the command's CanExecute and calls Execute only if it agrees,
 * so a refused click does nothing. The menu is assembled once, during construction, by Initialize.
 * The three service items are exposed as properties so other code can reach them afterwards. When
 * the process lacks admin privileges, those items show the system shield image.
 */
namespace ServiceControl.UI
{
    using System;
    using System.Drawing;
    using System.Globalization;
    using System.Windows.Forms;
    using System.Windows.Input;
    using Telvonex.UI.Modules.Uac;
    using Telvonex.UI.Mvvm;
    using Telvonex.UI.UIDispatcher;
    using Data;
    using Process;

    internal class ServiceControlTrayBarIconContextMenu : ContextMenuStrip
    {
        /// <summary>
        /// Supplied by the caller; the open item invokes it only when CanExecute(null) returns
        /// true.
        /// </summary>
        private readonly ICommand openServiceControlCommand;
        private readonly Commands.StartAcsServiceCommand startAcsServiceCommand;
        private readonly Commands.StopAcsServiceCommand stopAcsServiceCommand;
        private readonly Commands.RestartAcsServiceCommand restartAcsServiceCommand;
        /// <summary>
        /// Called by the exit item with no CanExecute-style check in between.
        /// </summary>
        private readonly Action shutdownApplication;

        internal ServiceControlTrayBarIconContextMenu(
            ICommand openServiceControlCommand,
            Action shutdownApplication,
            IServiceControlConfiguration serviceControlConfiguration,
            IAcsServiceCommands acsServiceCommands,
            IAcsServiceStatus acsServiceStatus,
            IDispatcherService dispatcherService,
            IViewService viewService)
        {
            this.openServiceControlCommand = openServiceControlCommand;
            this.shutdownApplication = shutdownApplication;
            // All three service commands receive identical constructor arguments and differ only
            // in their type.
            this.startAcsServiceCommand = new Commands.StartAcsServiceCommand(acsServiceCommands, acsServiceStatus, serviceControlConfiguration, dispatcherService, viewService);
            this.stopAcsServiceCommand = new Commands.StopAcsServiceCommand(acsServiceCommands, acsServiceStatus, serviceControlConfiguration, dispatcherService, viewService);
            this.restartAcsServiceCommand = new Commands.RestartAcsServiceCommand(acsServiceCommands, acsServiceStatus, serviceControlConfiguration, dispatcherService, viewService);

            // The configuration is used by Initialize only for the open item's title; the click
            // lambdas read the command fields when clicked, not when attached.
            Initialize(serviceControlConfiguration);
        }

        /// <summary>
        /// Assigned once by Initialize; the private setter stops outside code from swapping the
        /// item, but its Image and other properties can still be changed.
        /// </summary>
        internal ToolStripMenuItem StartService { get; private set; }

        internal ToolStripMenuItem StopService { get; private set; }

        internal ToolStripMenuItem RestartService { get; private set; }

        private void Initialize(IServiceControlConfiguration serviceControlConfiguration)
        {
            // Menu_Open is a format string whose placeholder receives the configured application
            // title, formatted with the current culture.
            var openServicePulseBarIconContextMenuItem = new ToolStripMenuItem
                                                           {
                                                               Text = string.Format(CultureInfo.CurrentCulture, Properties.Resources.Menu_Open, serviceControlConfiguration.ApplicationTitle)
                                                           };

            openServicePulseBarIconContextMenuItem.Click += (sender, e) =>
                                                           {
                                                               // Null is passed as the command parameter to both
                                                               // CanExecute and Execute, here and in the service
                                                               // handlers below.
                                                               if (this.openServiceControlCommand.CanExecute(null))
                                                               {
                                                                   this.openServiceControlCommand.Execute(null);
                                                               }
                                                           };

            var separatorMenuItem1 = new ToolStripSeparator();

            this.StartService = new ToolStripMenuItem
            {
                Text = Properties.Resources.Menu_Start,
            };
            this.StartService.Click += (sender, e) =>
            {
                if (this.startAcsServiceCommand.CanExecute(null))
                {
                    this.startAcsServiceCommand.Execute(null);
                }
            };

            this.StopService = new ToolStripMenuItem
            {
                Text = Properties.Resources.Menu_Stop,
            };
            this.StopService.Click += (sender, e) =>
            {
                if (this.stopAcsServiceCommand.CanExecute(null))
                {
                    this.stopAcsServiceCommand.Execute(null);
                }
            };

            this.RestartService = new ToolStripMenuItem
            {
                Text = Properties.Resources.Menu_Restart,
            };
            this.RestartService.Click += (sender, e) =>
            {
                if (this.restartAcsServiceCommand.CanExecute(null))
                {
                    this.restartAcsServiceCommand.Execute(null);
                }
            };

            var separatorMenuItem2 = new ToolStripSeparator();

            var closeServicePulseBarIconContextMenuItem = new ToolStripMenuItem
                                                         {
                                                             Text = Properties.Resources.Menu_Exit
                                                         };

            closeServicePulseBarIconContextMenuItem.Click += (sender, e) =>
                                                            {
                                                                // Runs the supplied shutdown delegate directly;
                                                                // whatever it does is up to the caller.
                                                                this.shutdownApplication();
                                                            };

            // The array order is the on-screen order from top to bottom: open, separator, start,
            // stop, restart, separator, exit.
            this.Items.AddRange(new ToolStripItem[] { openServicePulseBarIconContextMenuItem, separatorMenuItem1, this.StartService, this.StopService, this.RestartService, separatorMenuItem2, closeServicePulseBarIconContextMenuItem });

            // The privilege check runs once, at construction; the images are not revisited later.
            if (!UacUtilities.HasAdminPrivileges())
            {
                // A single bitmap instance is shared by all three service items.
                var shieldBitmap = SystemIcons.Shield.ToBitmap();
                this.StartService.Image = shieldBitmap;
                this.StopService.Image = shieldBitmap;
                this.RestartService.Image = shieldBitmap;
            }
        }
    }
}
