/*
 * Shows the Server column of the external events grid only while more than one server is known. On
 * load it subscribes to server added and removed events and sets the column visibility once. On
 * unload it removes both handlers. The loaded flag makes each handler do its work only when the
 * state actually changes.
 */
namespace Client.Recordings.ExternalEvents.Private
{
	using Client.Common.UI.UIHelpers.ListViewOrder;
	using System.Windows;
	using System.Windows.Controls;

	using Telvonex.ClientCommunication.Servers;
	using Telvonex.DependencyInjection;
	using Telvonex.Themes;


	using Microsoft.Win32;

	/// <summary>
	/// Interaction logic for ExternalEventsSideBar.xaml
	/// </summary>
	public partial class ExternalEventsSideBar : UserControl
	{
		private readonly IServerInformationService serverInformationService;
		/// <summary>
		/// Loaded and Unloaded can be raised more than once. Without this flag the handlers would
		/// be subscribed twice, or removed when they were never added.
		/// </summary>
		private bool loaded;

		public ExternalEventsSideBar()
		{
			this.InitializeComponent();

			this.serverInformationService = ServiceResolver.Resolve<IServerInformationService>();
		}

		private void HandleNumberOfServersChanged(object sender, ServersChangedEventArgs e)
		{
			var servers = this.serverInformationService.HasMoreThanOneServer;

			// Both the add and remove events land here. The visibility is taken again from the
			// service rather than from the event arguments.
			GridViewColumnBehaviors.SetIsVisible(this.ServerColumn, servers);
			// After a change the behavior is told to show or hide the column now. OnLoaded only
			// sets the flag and does not make this call.
			this.DynamicColumnsBehavior.ShowHideColumn(this.ServerColumn);
		}

		private void OnLoaded(object sender, RoutedEventArgs e)
		{
			if (this.loaded)
			{
				return;
			}

			this.loaded = true;
			this.serverInformationService.ServerAdded += this.HandleNumberOfServersChanged;
			this.serverInformationService.ServerRemoved += this.HandleNumberOfServersChanged;

			var hasMoreThanOneServer = this.serverInformationService.HasMoreThanOneServer;
			GridViewColumnBehaviors.SetIsVisible(this.ServerColumn, hasMoreThanOneServer);
		}

		private void OnUnloaded(object sender, RoutedEventArgs e)
		{
			if (!this.loaded)
			{
				return;
			}

			this.loaded = false;
			this.serverInformationService.ServerAdded -= this.HandleNumberOfServersChanged;
			this.serverInformationService.ServerRemoved -= this.HandleNumberOfServersChanged;
		}
	}
}
