using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Client.Application.Workspace;
using Client.LiveView.Views.UI;
using Client.LiveView.WorkspaceLiveView.Private;

namespace Client.LiveView.WorkspaceLiveView
{
	/// <summary>
	/// Public construct for the Live View workspace.
	/// </summary>
	public class LiveViewWorkspace : ILiveViewWorkspace
	{
		private readonly ILiveViewControlViewModel liveViewControlViewModel;

		/// <summary>
		/// Initializes a new instance of the <see cref="LiveViewWorkspace"/> class.
		/// </summary>
		public LiveViewWorkspace(Func<Properties.Settings, ILiveViewControlViewModel> liveViewControlViewModelProvider)
		{
			// The view model is created once, with the default settings, and shared by the content
			// control and the navigation methods below.
			liveViewControlViewModel = liveViewControlViewModelProvider.Invoke(Properties.Settings.Default);
			Content = new LiveViewControl { DataContext = liveViewControlViewModel };
			ToolBars = new List<ToolBar>();
			// No workspace-specific menu; StatusBar is likewise left null.
			Menu = null;
		}

		/// <summary>
		/// Gets the name.
		/// </summary>
		public static string Name => Properties.Resources.Workspace_LiveView;

		/// <summary>
		/// Gets the tool tip.
		/// </summary>
		public string ToolTip => Properties.Resources.Workspace_NavigateToLiveView;

		/// <summary>
		/// Gets the header.
		/// </summary>
		public string Header => Properties.Resources.WorkspaceHeader_LiveView;

		/// <summary>
		/// Gets the content.
		/// </summary>
		public FrameworkElement Content { get; protected set; }

		/// <summary>
		/// Not applicable for Live View.
		/// </summary>
		public bool IsContentMaximized => false;

		/// <summary>
		/// Gets a collection of toolbars that will be available in the application window while this workspace is being displayed to the user.
		/// </summary>
		public IList<ToolBar> ToolBars { get; protected set; }

		/// <summary>
		/// Gets the <see cref="StatusBar"/> instance that should be used while this workspace is active, or null if there is no workspace-specific status bar.
		/// [Not yet implemented]
		/// </summary>
		public StatusBar StatusBar { get; protected set; }

		/// <summary>
		/// Gets the <see cref="Menu" /> to use while this workspace is active, or
		/// null if there is no workspace-specific menu.
		/// [Not yet implemented]
		/// </summary>
		public Menu Menu { get; protected set; }

		/// <summary>
		/// Gets the live view control.
		/// </summary>
		public LiveViewControl LiveViewControl => (LiveViewControl)Content;

		/// <summary>
		/// Gets the active view page view model.
		/// </summary>
		public IViewPageViewModel ActiveViewPageViewModel => LiveViewControl.ActiveViewPageViewModel;

		/// <summary>
		/// Navigate back.
		/// </summary>
		public bool NavigateBack()
		{
			// Same back and forward logic as LiveViewControlViewModel, delegated to the shared
			// frame controller; returns false without navigating when there is no history in that
			// direction.
			if (liveViewControlViewModel.FrameController.CanGoBack())
			{
				liveViewControlViewModel.FrameController.GoBack();
				return true;
			}

			return false;
		}

		/// <summary>
		/// Navigate forward.
		/// </summary>
		public bool NavigateForward()
		{
			if (liveViewControlViewModel.FrameController.CanGoForward())
			{
				liveViewControlViewModel.FrameController.GoForward();
				return true;
			}

			return false;
		}
	}
}
