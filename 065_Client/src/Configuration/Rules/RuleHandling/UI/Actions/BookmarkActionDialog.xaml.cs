/*
 * Edits a bookmark action by letting the user pick one camera. On load, it builds a view of the
 * cached cameras that belong to this dialog's ServerId and hides those the user has no access to.
 * It also preselects the camera whose id is stored on the model. OK requires a valid title and a
 * selected camera, then writes the camera id to the model and closes the dialog.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Telvonex.ClientCommunication.Prism;
using Telvonex.Core.Logging;
using Telvonex.UI;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Telemetry;
using Client.Common;
using Client.Common.Cache.Cameras;
using Client.Common.Cameras.Data;
using Client.Common.Telemetering;
using Client.Common.UI.UIHelpers;
using Client.Configuration.Rules.RuleHandling.Data.Actions;
using Client.Properties;

namespace Client.Configuration.Rules.RuleHandling.UI.Actions
{
	/// <summary>
	/// Interaction logic for BookmarkActionDialog.xaml
	/// </summary>
	public partial class BookmarkActionDialog : ActionDialog
	{
		/// <summary>
		/// Gets or sets the model
		/// </summary>
		public static readonly DependencyProperty BookmarkActionProperty = DependencyProperty.Register(
			"BookmarkAction", typeof(BookmarkActionModel), typeof(BookmarkActionDialog));

		/// <summary>
		/// Identifies the Cameras dependency property
		/// </summary>
		public static readonly DependencyProperty CameraListProperty = DependencyProperty.Register(
			"Cameras", typeof(ListCollectionView), typeof(BookmarkActionDialog));

		/// <summary>
		/// Identifies the SelectedCamera dependency property
		/// </summary>
		public static readonly DependencyProperty SelectedCameraProperty = DependencyProperty.Register(
			"SelectedCamera", typeof(CameraModel), typeof(BookmarkActionDialog));

		private readonly IViewService viewService;
		private readonly ICameraCacheService cameraCacheService;

		/// <summary>
		/// Constructor
		/// </summary>
		public BookmarkActionDialog()
		{
			cameraCacheService = ServiceLocator.Get<ICameraCacheService>();
			viewService = ServiceLocator.Get<IViewService>();
			InitializeComponent();
		}

		/// <summary>
		/// Gets or sets the action 
		/// </summary>
		public override ActionModel Action
		{
			get { return BookmarkAction; }
			// Anything that is not a BookmarkActionModel becomes null through the as cast. The OK
			// and Loaded handlers read BookmarkAction's members, so they need a real bookmark
			// model here.
			set { BookmarkAction = value as BookmarkActionModel; }
		}

		/// <summary>
		/// Gets or sets the model
		/// </summary>
		public BookmarkActionModel BookmarkAction
		{
			get { return (BookmarkActionModel)GetValue(BookmarkActionProperty); }
			set { SetValue(BookmarkActionProperty, value); }
		}

		/// <summary>
		/// Gets or sets the camera list
		/// </summary>
		public ListCollectionView Cameras
		{
			get { return (ListCollectionView)GetValue(CameraListProperty); }
			set { SetValue(CameraListProperty, value); }
		}

		/// <summary>
		/// Gets or sets selected item
		/// </summary>
		public CameraModel SelectedCamera
		{
			get { return (CameraModel)GetValue(SelectedCameraProperty); }
			set { SetValue(SelectedCameraProperty, value); }
		}

		private void ExecuteOKButton(object sender, RoutedEventArgs e)
		{
			// Commits the title binding first, and invalid input keeps the dialog open.
			if (DataBindingHelper.ValidateAndUpdate(TextBoxTitle))
			{
				Log.Info("ControlEvent - Button OK clicked");
				// Without a selection the user sees an information message, and the dialog does
				// not close.
				if (SelectedCamera == null)
				{
					viewService.ShowMessageBoxWithTelemetry(this,
						Properties.Resources.LiveViewActionDialog_Select_Camera,
						Title,
						MessageBoxButton.OK,
						MessageBoxImage.Information,
						UserInteractionTelemetryResources.SelectACamera);
					return;
				}

				// Only the camera id is stored; on reload it is paired with the model's own
				// ServerId to find the camera again.
				BookmarkAction.CameraId = SelectedCamera != null ? SelectedCamera.Id : (int?)null;
				DialogResult = true;
			}
		}

		#region Event handlers

		private void ActionDialog_Loaded(object sender, RoutedEventArgs e)
		{
			WindowHelper.SetupResizing(this);

			// ToList copies the matching cameras, so cameras added to the cache while the dialog
			// is open do not appear.
			Cameras = new ListCollectionView(
				cameraCacheService.CameraList
					.Where(c => c.ServerId == ServerId)
					.ToList());
			// The filter only hides cameras lacking access from the view; the underlying list
			// still holds every camera on the server.
			Cameras.Filter = o =>
			{
				CameraModel camera = o as CameraModel;
				if (camera != null && camera.UserPrivileges.HasAccess)
				{
					return true;
				}
				return false;
			};

			CameraModel inspectedCamera = null;
			// A model without a camera id, or an id the cache cannot find, leaves no camera
			// selected, and OK will then ask for one.
			if (BookmarkAction.CameraId.HasValue)
				inspectedCamera = cameraCacheService.FindCamera(new CameraId(BookmarkAction.CameraId, BookmarkAction.ServerId));

			if (inspectedCamera != null)
			{
				SelectedCamera = inspectedCamera;
				// The combo box is given the camera directly as well as through the SelectedCamera
				// property.
				ComboBoxCameras.SelectedItem = SelectedCamera;
			}
		}

		#endregion
	}
}
