using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentObservableCollection;
using Client.Common.Cache;
using Client.Common.Cache.Views;
using Client.Properties;
using Client.Views.Data;
using Client.Views.Navigation;
using Client.Views.Navigation.Tree;


namespace Client.Views.Add.Plugin.Private
{
	/// <summary>
	/// Sidebar tab listing plugin web pages, optionally limited to one server, and raising
	/// DoubleClick to open them.
	/// </summary>
	public class PluginNavigationViewModel : ViewModelBase, IPluginNavigationViewModel
	{
		private readonly IViewCacheService viewCacheService;
		public event EventHandler<DoubleClickEventArgs> DoubleClick;

		public PluginNavigationViewModel(IViewCacheService viewCacheService)
		{
			this.viewCacheService = viewCacheService;
			PluginWebViews = new ConcurrentObservableCollection<WebpageViewFrame>();
			SelectedItems = new ObservableCollection<object>();
			Name = Resources.PluginNavigationViewModel_PluginViews;
		}

		#region ISidebarNavigationTab Properties
		/// <summary>
		/// Changing the server filter rebuilds the list at once.
		/// </summary>
		public ServerId? FilterOnServerId
		{
			get => Get<ServerId?>();
			set
			{
				Set(value);
				PopulatePluginList();
			}
		}

		public bool IsVisible
		{
			get => Get<bool>();
			set
			{
				// Set only on a real change so repeated rebuilds with the same result raise no
				// change notifications.
				if (IsVisible != value)
				{
					Set(value);
				}
			}
		}

		public string Name
		{
			get => Get<string>();
			set => Set(value);
		}

		public string Filter
		{
			get => Get<string>();
			set => Set(value);
		}

		public string AutomationId => "plugin";

		/// <summary>
		/// Shown as a beta tab.
		/// </summary>
		public bool IsBeta => true;
		#endregion
		
		public IConcurrentObservableCollection<WebpageViewFrame> PluginWebViews
		{
			get => Get<IConcurrentObservableCollection<WebpageViewFrame>>();
			set => Set<IConcurrentObservableCollection<WebpageViewFrame>>(value);
		}

		public ObservableCollection<object> SelectedItems
		{
			get => Get<ObservableCollection<object>>();
			set => Set(value);
		}

		/// <summary>
		/// Call UnRegister to match, otherwise the cache service keeps this instance alive through
		/// the handler.
		/// </summary>
		public void Register()
		{
			PopulatePluginList();
			viewCacheService.FlushPerformed += OnViewCacheUpdated;
		}

		public void UnRegister()
		{
			viewCacheService.FlushPerformed -= OnViewCacheUpdated;
		}
		
		internal void OnDoubleClick(IEnumerable<ViewFrame> items)
		{
			DoubleClick?.Invoke(this, new DoubleClickEventArgs(items));
		}

		private void OnViewCacheUpdated(object sender, FlushPerformedEventArgs e)
		{
			PopulatePluginList();
		}

		/// <summary>
		/// Runs on every filter change and on every view cache flush.
		/// </summary>
		private void PopulatePluginList()
		{
			// Only show plugins for given server.
			if (FilterOnServerId.HasValue)
			{
				var serverId = FilterOnServerId.Value;
				// GetServerRoot may return null; AddPluginViews skips null roots, leaving the list
				// empty.
				AddPluginViews(new List<RootViewFrame> { this.viewCacheService.GetServerRoot(serverId) });
				
			}
			else
			{
				// Show all plugin views for all servers.
				AddPluginViews(this.viewCacheService.Roots);
			}

			// We need to trigger visibility here on the model, because we are using ConcurrentObservableCollection. It does not trigger a refresh in the like the ObservableCollection does.
			// This could also be solved in the viewmodel, but for now it´s enough to use it here then everything is working fine.
			IsVisible = PluginWebViews.Any();
		}

		/// <summary>
		/// Replaces the whole list; only web page views with a WebPageId count as plugin views.
		/// </summary>
		private void AddPluginViews(IEnumerable<RootViewFrame> roots)
		{
			PluginWebViews.Clear();
			foreach (var rootViewFrame in roots)
			{
				if (rootViewFrame != null)
				{
					PluginWebViews.AddRange(rootViewFrame.FindViews<WebpageViewFrame>().Where(v => v.WebPageId.HasValue));
				}
			}
		}
	}
}
