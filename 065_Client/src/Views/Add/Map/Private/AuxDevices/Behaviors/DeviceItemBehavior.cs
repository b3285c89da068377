/*
 * Keeps a device item's server name current: when the element loads, changes visibility, or the
 * server information service adds or removes a server, it asks the element's DeviceItemModel data
 * context to refresh the name, but only while the element is both loaded and visible.
 */
using System.Windows;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Mvvm;
using Client.Common.UI.UIHelpers;
using Telvonex.DependencyInjection;


namespace Client.Views.Add.Map.Private.AuxDevices.Behaviors
{
	public class DeviceItemBehavior : BehaviorBase<FrameworkElement>
	{	
		/// <summary>
		/// Resolved from the service locator in the constructor because the behavior is created
		/// without arguments.
		/// </summary>
		private readonly IServerInformationService serverInformationService;


		public DeviceItemBehavior()
		{
			serverInformationService = ServiceResolver.Resolve<IServerInformationService>();
		}

		/// <inheritdoc />
		protected override void Initialize()
		{
			base.Initialize();
			AssociatedObject.Loaded += OnLoaded;
			AssociatedObject.IsVisibleChanged += OnIsVisibleChanged;
			serverInformationService.ServerAdded += ServerChanged;
			serverInformationService.ServerRemoved += ServerChanged;

			// Loaded will not fire for an element that is already loaded, so the handler is called
			// directly to give the item its first refresh.
			if (AssociatedObject.IsLoaded)
			{
				OnLoaded(this, new RoutedEventArgs());
			}
		}


		/// <inheritdoc />
		protected override void Uninitialize()
		{
			base.Uninitialize();
			AssociatedObject.Loaded -= OnLoaded;
			AssociatedObject.IsVisibleChanged -= OnIsVisibleChanged;
			// The service's events keep this behavior referenced until these handlers are removed.
			serverInformationService.ServerAdded -= ServerChanged;
			serverInformationService.ServerRemoved -= ServerChanged;
		}


		private void RefreshServername()
		{
			// Unloaded or hidden items are skipped; a later visibility change calls back here and
			// refreshes them.
			if (!AssociatedObject.IsLoaded || !AssociatedObject.IsVisible)
			{
				return;
			}

			(AssociatedObject.DataContext as DeviceItemModel)?.RefreshServerName();
		}


		private void ServerChanged(object sender, ServersChangedEventArgs e)
		{
			RefreshServername();
		}


		private void OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			RefreshServername();
		}


		private void OnLoaded(object sender, RoutedEventArgs e)
		{
			RefreshServername();
		}
	}
}
