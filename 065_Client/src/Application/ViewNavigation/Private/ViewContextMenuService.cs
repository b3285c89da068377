/*
 * Builds the context-menu entries for a view layout item or for a single camera: show-on-screen
 * entries for other monitors and decoders, plus edit and add-view entries when the user may edit
 * views. Each CreateMenuItems overload stores its target in layoutItem or currentCamera and clears
 * the other. The command callbacks ExecuteShowOnScreen and OpenOnDecoder read those fields when an
 * item is invoked, so items from an earlier menu act on whatever target the latest call stored.
 * Screen and decoder entries appear inline when their total is at most ShowOnScreenSubMenuLimit,
 * and in one submenu above it. Edit and add-view commands come from injected factories that take
 * the caller's CommandOptions.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using Telvonex.Core.Contracts;
using Telvonex.Core.Threading.CrashOnFaulted;
using Client.LiveView.WorkspaceLiveView.Monitor;
using Client.Common.Cameras.Data;
using Client.Common.RubicDecoder;
using Client.Common.UI;
using Client.Common.UI.Controls.CustomToolTip;
using Client.Configuration.Server.UserPermission;
using Client.Tabs.FullScreen;
using Client.LiveView.Views.Data;
using Client.LiveView.Views.UI;
using Client.Properties;
using Client.Application.ViewNavigation.Commands;
using Client.Themes;
using WindowsClientApi.DeviceHandling.Devices;
using Telvonex.UI.Mvvm;
using CA.Core.Properties;
using Screen = Client.Common.UI.Screen;
using MenuItemViewModel = Client.LiveView.Views.UI.MenuItemViewModel;

namespace Client.Application.ViewNavigation.Private
{
    using IFullScreenService = Client.LiveView.FullScreen.Private.IFullScreenService;
	public class ViewContextMenuService : IViewContextMenuService
	{
		/// <summary>
		/// Upper bound on screens plus decoders listed inline; with more, they move into one
		/// submenu. The count includes the application's own screen, which never gets an entry.
		/// </summary>
		private const int ShowOnScreenSubMenuLimit = 3;
		private readonly IMonitorService monitorService;
		private readonly IFullScreenService fullScreenService;
		private readonly IScreenService screenService;
		private readonly IViewNavigationService viewNavigationService;
		private readonly IDecoderService decoderService;
		private readonly Func<CommandOptions, EditViewCommand> editViewCommandProvider;
		private readonly Func<CommandOptions, RemoveViewCommand> removeViewCommandProvider;
		private readonly Func<CommandOptions, EditCameraNameCommand> editCameraNameCommandProvider;
		private readonly Func<CommandOptions, AddCameraViewCommand> addCameraViewCommandProvider;
		private readonly Func<CommandOptions, AddGridViewCommand> addGridViewCommandProvider;
		private readonly Func<CommandOptions, AddSalvoViewCommand> addSalvoViewCommandProvider;
		private readonly Func<CommandOptions, AddMapViewCommand> addMapViewCommandProvider;
		private readonly Func<CommandOptions, AddWebpageViewCommand> addWebpageViewCommandProvider;
		private readonly Func<CommandOptions, AddGroupViewCommand> addGroupViewCommandProvider;
		private readonly bool canEditViews;
		private LayoutItem layoutItem;
		private CameraModel currentCamera;

		public ViewContextMenuService(
			IMonitorService monitorService,
			IFullScreenService fullScreenService,
			IScreenService screenService,
			IUserPermissionService userPermissionService,
			IViewNavigationService viewNavigationService,
			IDecoderService decoderService,
			Func<CommandOptions, EditViewCommand> editViewCommandProvider,
			Func<CommandOptions, RemoveViewCommand> removeViewCommandProvider,
			Func<CommandOptions, EditCameraNameCommand> editCameraNameCommandProvider,
			Func<CommandOptions, AddCameraViewCommand> addCameraViewCommandProvider,
			Func<CommandOptions, AddGridViewCommand> addGridViewCommandProvider,
			Func<CommandOptions, AddSalvoViewCommand> addSalvoViewCommandProvider,
			Func<CommandOptions, AddMapViewCommand> addMapViewCommandProvider,
			Func<CommandOptions, AddWebpageViewCommand> addWebpageViewCommandProvider,
			Func<CommandOptions, AddGroupViewCommand> addGroupViewCommandProvider)
		{
			this.monitorService = monitorService;
			this.fullScreenService = fullScreenService;
			this.screenService = screenService;
			this.viewNavigationService = viewNavigationService;
			this.decoderService = decoderService;
			this.editViewCommandProvider = editViewCommandProvider;
			this.removeViewCommandProvider = removeViewCommandProvider;
			this.editCameraNameCommandProvider = editCameraNameCommandProvider;
			this.addCameraViewCommandProvider = addCameraViewCommandProvider;
			this.addGridViewCommandProvider = addGridViewCommandProvider;
			this.addSalvoViewCommandProvider = addSalvoViewCommandProvider;
			this.addMapViewCommandProvider = addMapViewCommandProvider;
			this.addWebpageViewCommandProvider = addWebpageViewCommandProvider;
			this.addGroupViewCommandProvider = addGroupViewCommandProvider;
			// Permission is read once here by blocking on the async call, so later permission
			// changes are not seen by this instance.
			this.canEditViews = userPermissionService.CanEditViewsAsync().Result;
		}

		/// <summary>
		/// Editing entries are hidden in full-screen mode, even for users with the permission.
		/// </summary>
		private bool IsEditViewsAllowed
		{
			get
			{
				return !this.fullScreenService.IsFullScreenMode && this.canEditViews;
			}
		}

		public IEnumerable<MenuItemViewModelBase> CreateMenuItems(LayoutItem layoutItem, CommandOptions commandOptions)
		{
			Parameter.RequiresNotNull(layoutItem);

			// Stored for the command callbacks. Clearing currentCamera makes ExecuteShowOnScreen
			// and OpenOnDecoder act on this view rather than on a camera from an earlier call.
			this.layoutItem = layoutItem;
			this.currentCamera = null;

			List<MenuItemViewModelBase> items = new List<MenuItemViewModelBase>();
			// Group views get no show-on-screen entries, only the add-view entries below.
			var isGroupView = layoutItem.ViewFrame as GroupViewFrame;

			if (isGroupView == null)
			{
				List<DecoderModel> decoders = new List<DecoderModel>();
				// Decoders are offered only when the view can be decoded; otherwise the count uses
				// screens alone.
				if (decoderService.IsViewDecodable(ToDecoderViewFrame(layoutItem.ViewFrame)))
				{
					decoders.AddRange(decoderService.GetDecoders(new[] { layoutItem.ServerId }));
				}

				// Example: two screens and no decoders give 2, so entries are inline (just one,
				// since the application's screen is skipped). Two screens and two decoders give 4,
				// so a submenu. One screen and no decoders give 1 and no entries.
				int displays = screenService.Screens.Count + decoders.Count;

				if (displays > 1 && displays <= ShowOnScreenSubMenuLimit)
				{
					items.AddRange(CreateShowOnScreenItems(decoders));
				}
				else if (displays > ShowOnScreenSubMenuLimit)
				{
					items.Add(CreateShowOnScreenSubMenuItem(decoders));
				}
			}

			if (IsEditViewsAllowed)
			{
				// The separator follows only the show-on-screen entries of non-group views, and it
				// is judged by screen count alone.
				if (this.screenService.Screens.Count > 1 && isGroupView == null)
				{
					items.Add(new SeparatorViewModel());
				}

				// For group views the add-view entries come first, split from edit and delete by a
				// separator.
				if(isGroupView != null)
				{
					items.Add(CreateGridViewMenuItem(commandOptions));
					items.Add(CreateSequenceViewMenuItem(commandOptions));
					items.Add(CreateCameraViewMenuItem(commandOptions));
					items.Add(CreateMapViewMenuItem(commandOptions));
					items.Add(CreateWebPageViewMenuItem(commandOptions));
					items.Add(CreateGroupViewMenuItem(commandOptions));
					items.Add(new SeparatorViewModel());
				}

				items.Add(CreateEditViewMenuItem(commandOptions));
				items.Add(CreateDeleteViewMenuItem(commandOptions));
			}

			return items;
		}

        public IEnumerable<MenuItemViewModelBase> CreateMenuItems(CameraModel camera, CommandOptions commandOptions)
        {
            Parameter.RequiresNotNull(camera);

			// Mirrors the view overload: the camera becomes the target of the callbacks and the
			// previous layout item is cleared.
			this.currentCamera = camera;
			this.layoutItem = null;

            List<MenuItemViewModelBase> items = new List<MenuItemViewModelBase>();

            // Unlike the view overload, decoders are fetched for the camera's server without a
            // decodability check.
            IEnumerable<DecoderModel> decoders = this.decoderService.GetDecoders(new[] { camera.ServerId });

            // Inline entries need a second screen or at least one decoder, and a total of at most
            // the limit. For example, one screen plus one decoder gives 2, which lists the decoder
            // inline.
            if (screenService.Screens.Count > 1 || decoders.Any())
            {
                int displays = screenService.Screens.Count + decoders.Count();

                if (displays <= ShowOnScreenSubMenuLimit)
                {
                    items.AddRange(CreateShowCameraOnScreenItems(decoders));
                }
            }

			// Above the limit the same entries go into a submenu, built in camera mode so that
			// decoders are enabled by their own status.
			if (screenService.Screens.Count + decoders.Count() > ShowOnScreenSubMenuLimit)
			{
				items.Add(CreateShowOnScreenSubMenuItem(decoders, true));
			}

			if (IsEditViewsAllowed)
            {
                if (this.screenService.Screens.Count > 1)
                {
                    items.Add(new SeparatorViewModel());
                }
				items.Add(CreateEditCameraNameCommand(camera, commandOptions));

				// The new camera view's target frame is a delegate that reads the navigation
				// service's root view frame when the command asks for it, not the frame that hosts
				// the menu.
				var viewCommandOptions = new CommandOptions(commandOptions.Owner, commandOptions.HostViewModel, () => viewNavigationService.RootViewFrame);
				// Passing the camera as parameter also switches the entry to its camera-specific
				// header.
				items.Add(CreateCameraViewMenuItem(viewCommandOptions, camera));
			}

			return items;			
        }

        private IEnumerable<MenuItemViewModelBase> CreateShowOnScreenItems(IEnumerable<DecoderModel> decoders)
		{
			// Entries leave out the screen holding the application window. When that screen is
			// unknown, no entries are built, decoders included.
			Screen applicationScreen = this.screenService.FromApplicationWindow();
			if (applicationScreen == null)
			{
				return new List<MenuItemViewModelBase>();
			}

			var items = new List<MenuItemViewModelBase>();

			// Headers are 1-based, so screen Index 1 is shown as 2. Each item carries its Screen
			// as the command parameter for ExecuteShowOnScreen.
			items.AddRange(this.screenService.Screens.Where(screen => screen.Index != applicationScreen.Index)
				.Select(screen => new CameraMenuItemViewModel(
					Resources.ViewGroupsControl_ShowOn.FormatUI(screen.Index + 1),
					new RelayCommand(ExecuteShowOnScreen), screen)));	
			
			items.AddRange(GetDecoderMenuItems(decoders));
			return items;	
		}

		/// <summary>
		/// Makes one entry per decoder, each passing its DecoderModel to OpenOnDecoder. Tooltips
		/// and the view-mode enable rule read the shared layoutItem field, so CreateMenuItems must
		/// set it first; in camera mode it is null and an empty frame list is passed.
		/// </summary>
		private IEnumerable<MenuItemViewModelBase> GetDecoderMenuItems(IEnumerable<DecoderModel> decoders, bool isCamera = false)
        {
            List<MenuItemViewModelBase> items = new List<MenuItemViewModelBase>();

            foreach (DecoderModel decoder in decoders)
            {
                // In camera mode an entry is enabled only when both network and maintenance status
                // are Ok; for views the decoder service decides from the view's frames.
                items.Add(new CameraMenuItemViewModel(Resources.Decoder_ShowOn.FormatUI(decoder.Name),
                    new RelayCommand(OpenOnDecoder), decoder)
                {
                    ToolTip = this.decoderService.GetDecoderTooltip(decoder, ToDecoderViewFrames(layoutItem?.ViewFrame)),
                    IsEnabled = isCamera ? decoder.NetworkStatus == NetworkStatus.Ok && decoder.MaintenanceStatus == MaintenanceStatus.Ok : decoderService.OkToDecodeViews(decoder, ToDecoderViewFrames(layoutItem?.ViewFrame))
                });
            }

            return items;
        }

        /// <summary>
        /// The decoder service takes the Views.Data frames: the same view (id and server) from the view cache; null when
        /// the view is not there.
        /// </summary>
        private static Client.Views.Data.ViewFrame ToDecoderViewFrame(ViewFrame viewFrame)
        {
            // A null frame or Id yields null without a lookup.
            return viewFrame?.Id == null ? null : Client.Views.ViewFrameCreator.TryCreateViewLayoutItem(viewFrame.ServerId, viewFrame.Id.Value)?.ViewFrame;
        }

        /// <summary>
        /// Wraps the result in a sequence of zero or one frames, so callers never pass null to the
        /// decoder service.
        /// </summary>
        private static IEnumerable<Client.Views.Data.ViewFrame> ToDecoderViewFrames(ViewFrame viewFrame)
        {
            var decoderViewFrame = ToDecoderViewFrame(viewFrame);
            return decoderViewFrame == null ? Enumerable.Empty<Client.Views.Data.ViewFrame>() : new[] { decoderViewFrame };
        }

        /// <summary>
        /// Runs when a decoder entry is invoked, with its DecoderModel as parameter. A stored view
        /// is sent as its decoder-side frame; a stored camera is wrapped in a new camera view frame
        /// on the camera's server, named after the camera. The returned task is not awaited but
        /// handed to CrashOnFaulted.
        /// </summary>
        private void OpenOnDecoder(object parameter)
        {
            DecoderModel decoder = (DecoderModel)parameter;
			if (layoutItem?.ViewFrame != null)
			{
				this.decoderService.PresentViewFramesAsync(decoder, ToDecoderViewFrames(layoutItem.ViewFrame)).CrashOnFaulted();
			}
			else if (currentCamera != null)
			{
				this.decoderService.PresentViewFramesAsync(decoder, new[] { new Client.Views.Data.CameraViewFrame(currentCamera.ServerId) { Camera = currentCamera, Name = currentCamera.Name } }).CrashOnFaulted();
			}
        }

		/// <summary>
		/// Camera variant of CreateShowOnScreenItems: screen entries also get a ScreenToolTip, and
		/// decoder entries use the camera enable rule.
		/// </summary>
		private IEnumerable<MenuItemViewModelBase> CreateShowCameraOnScreenItems(IEnumerable<DecoderModel> decoders)
		{
			Screen applicationScreen = screenService.FromApplicationWindow();
			if (applicationScreen == null)
			{
				return new List<MenuItemViewModelBase>();
			}

			var items = screenService.Screens.Where(screen => screen.Index != applicationScreen.Index).Select(screen => new CameraMenuItemViewModel(
				Resources.ViewGroupsControl_ShowOn.FormatUI(screen.Index + 1), new RelayCommand(ExecuteShowOnScreen), screen)
			{
				ToolTip = new ScreenToolTip(screen)
			}).Cast<MenuItemViewModelBase>().ToList();

			items.AddRange(GetDecoderMenuItems(decoders, true));
			return items;	
		}

        /// <summary>
        /// Returns null when the application's screen is unknown. Screen children use the numbered
        /// Views_Screen header formatted with the current culture, and decoder children their bare
        /// name, under the parent's show-on-screen header.
        /// </summary>
        private MenuItemViewModel CreateShowOnScreenSubMenuItem(IEnumerable<DecoderModel> decoders, bool isCamera = false)
		{
			Screen applicationScreen = this.screenService.FromApplicationWindow();
			if (applicationScreen == null)
			{
				return null;
			}

			var items = this.screenService.Screens.Where(screen => screen.Index != applicationScreen.Index)
				.Select(screen => new
				{
					screen,
					header = string.Format(CultureInfo.CurrentCulture, Resources.Views_Screen, screen.Index + 1)
				})
				.Select(a => new CameraMenuItemViewModel(a.header, new RelayCommand(ExecuteShowOnScreen), a.screen)
				{
					ToolTip = new ScreenToolTip(a.screen)
				}).Cast<MenuItemViewModelBase>().ToList();

            // Decoder children follow the same enable rule as GetDecoderMenuItems.
            items.AddRange(decoders.Select(decoder => new CameraMenuItemViewModel(decoder.Name,
                new RelayCommand(this.OpenOnDecoder), decoder) {
                    ToolTip = decoderService.GetDecoderTooltip(decoder, ToDecoderViewFrames(layoutItem?.ViewFrame)),
                    IsEnabled = isCamera ? decoder.NetworkStatus == NetworkStatus.Ok && decoder.MaintenanceStatus == MaintenanceStatus.Ok : decoderService.OkToDecodeViews(decoder, ToDecoderViewFrames(layoutItem?.ViewFrame))
                }));

			return new CameraMenuItemViewModel(Resources.ViewGroupsControl_ShowOnScreen, subMenuItems: items);
		}

        /// <summary>
        /// Shares the edit header with the view entry but runs the camera-name command with the
        /// camera as parameter.
        /// </summary>
        private MenuItemViewModel CreateEditCameraNameCommand(CameraModel camera, CommandOptions commandOptions)
		{
			return new CameraMenuItemViewModel(Resources.Views_Edit_View, this.editCameraNameCommandProvider(commandOptions), camera);
		}

        private MenuItemViewModel CreateEditViewMenuItem(CommandOptions commandOptions)
		{
			return new CameraMenuItemViewModel(Resources.Views_Edit_View, this.editViewCommandProvider(commandOptions), this.layoutItem.ViewFrame);
		}

		private MenuItemViewModel CreateDeleteViewMenuItem(CommandOptions commandOptions)
		{
			// Unlike edit, which gets the view frame, delete gets the whole layout item.
			return new CameraMenuItemViewModel(Resources.Views_Remove_View, this.removeViewCommandProvider(commandOptions), this.layoutItem);
		}

		/// <summary>
		/// Add-view entries carry no command parameter; the fixed AutomationId lets UI automation
		/// locate the item.
		/// </summary>
		private MenuItemViewModelBase CreateGridViewMenuItem(CommandOptions commandOptions)
		{
			ICommand icommand = this.addGridViewCommandProvider(commandOptions);
			return new CameraMenuItemViewModel(new Image
			{
				Source = ThemeImageConstants.AddSplitMenuItem
			}, Resources.AddViewMenuItem_NewGridView, icommand, null)
			{
				AutomationId = "split_view_menuitem"
			};
		}

		private MenuItemViewModelBase CreateSequenceViewMenuItem(CommandOptions commandOptions)
		{
			ICommand icommand = this.addSalvoViewCommandProvider(commandOptions);
			return new CameraMenuItemViewModel(new Image
			{
				Source = ThemeImageConstants.AddSequenceMenuItem
			}, Resources.AddViewMenuItem_NewSequenceView, icommand, null)
			{
				AutomationId = "sequence_menuitem"
			};
		}

		private MenuItemViewModelBase CreateCameraViewMenuItem(CommandOptions commandOptions, object commandParameter = null)
		{
			ICommand icommand = this.addCameraViewCommandProvider(commandOptions);
			string header = Resources.AddViewMenuItem_NewCameraView;
			// With a parameter (the camera from the camera menu) the header changes; group views
			// pass none and keep the new-camera-view header.
			if (commandParameter != null)
			{
				header = Resources.CreateCameraViewMenuItem_NewCameraView;
			}

			return new CameraMenuItemViewModel(new Image
			{
				Source = ThemeImageConstants.AddCameraViewMenuItem
			}, header, icommand, commandParameter)
			{
				AutomationId = "camera_view_menuitem"
			};
		}

		private MenuItemViewModelBase CreateMapViewMenuItem(CommandOptions commandOptions)
		{
			ICommand icommand = this.addMapViewCommandProvider(commandOptions);
			return new CameraMenuItemViewModel(new Image
			{
				Source = ThemeImageConstants.AddMapViewMenuItem
			}, Resources.AddViewMenuItem_NewMapView, icommand, null)
			{
				AutomationId = "map_view_menuitem"
			};
		}

		private MenuItemViewModelBase CreateWebPageViewMenuItem(CommandOptions commandOptions)
		{
			ICommand icommand = this.addWebpageViewCommandProvider(commandOptions);
			return new CameraMenuItemViewModel(new Image
			{
				Source = ThemeImageConstants.AddWebPageMenuItem
			}, Resources.AddViewMenuItem_NewWebPageView, icommand, null)
			{
				AutomationId = "web_page_menuitem"
			};
		}

        private MenuItemViewModelBase CreateGroupViewMenuItem(CommandOptions commandOptions)
        {
            ICommand icommand = this.addGroupViewCommandProvider(commandOptions);
            return new CameraMenuItemViewModel(new Image
            {
                Source = ThemeImageConstants.AddGroupMenuItem
            }, Resources.AddViewMenuItem_NewGroupView, icommand, null)
            {
                AutomationId = "group_view_menuitem"
            };
        }

        /// <summary>
        /// The camera takes precedence here. Each CreateMenuItems call sets one target and clears
        /// the other, so only one is set after any such call.
        /// </summary>
        private void ExecuteShowOnScreen(object parameter)
		{
			Screen screen = (Screen)parameter;
            if (currentCamera != null)
            {
                this.monitorService.NavigateToCamera(currentCamera, screen);
            }
            else
            {
                this.monitorService.Navigate(layoutItem, screen);
            }
		}
	}
}
