using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.Core.Logging.Private;
using Telvonex.Core.Text;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Telemetry;
using Telvonex.UI.UIDispatcher;
using CA.Core.Properties;
using CA.Core.Telemetering;
using Client.Application.Help;
using Client.Application.Settings;
using Client.Common;
using Client.Common.Cache.Permission;
using Client.Common.Cache.Views;
using Client.Common.FileTransferring;
using Client.Common.Telemetering;
using Client.Common.UI.Customization;
using Client.Common.UI.ValidationRules;
using Client.Configuration.Rules.ButtonHandling;
using Client.Configuration.Rules.RuleHandling.Data;
using Client.Management.Common;
using Client.Properties;
using Client.Tabs;
using Client.Tabs.Settings;
using Client.Themes.Svg;
using Client.Views.Add.Map.Private.Overview;
using Client.Views.Data;
using Client.Views.Map;
using Client.Views.Map.AuxDevices;
using Client.Views.Map.Buttons;
using Client.Views.Map.Cameras;
using Client.Views.Map.Label;
using Client.Views.Map.Status;
using Client.Views.Map.Web;
using Client.Views.Tab;
using Client.Views.Tab.Hotkey;
using Client.Views.Tab.Navigation;
using Client.Views.Tab.Playback;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using WindowsClientApi.Common;
using WindowsClientApi.Services.Views;
using WindowsClientApi.Services.Views.ViewFrame;
using MapImageConfigurationDto = WindowsClientApi.Video.LiveViewLayout.MapImageConfigurationDto;

namespace Client.Views.Add.Map.Private {
	internal class AddMapTabViewModel : NavigationTabViewModelBase, IAddMapTabViewModel {
		private const int MaxFileSize = 20;
		private readonly IViewService viewService;
		private readonly IServerInformationService serverInformationService;
		private readonly ITabService tabService;
		private readonly IViewFacade viewFacade;
		private readonly IProgressService progressService;
		private readonly IFileTransfer fileTransfer;
		private readonly IViewCacheService viewCacheService;
		private readonly IDispatcherService dispatcherService;
		private readonly IViewModelService viewModelService;
		private readonly IButtonConfigurationService buttonConfigurationService;
		private readonly IGeneralUserSettings generalUserSettings;
		private readonly FolderViewFrame parent;
		private readonly LayoutItem itemToEdit;
		private readonly ICustomizationClientSettings customizationClientSettings;

		private bool isLoaded;
		private bool isAdding;
		private readonly object selectedChildLock = new();
		private string newMapImageFilePath;

		public AddMapTabViewModel(ICameraNavigationGroupPlugin cameraNavigationGroupPlugin, IViewNavigationGroupPlugin viewNavigationGroupPlugin,
			IOtherDeviceGroupPlugin otherDeviceGroupPlugin, Client.Views.Add.Private.IComponentWebViewNavigationGroupPlugin componentWebViewNavigationGroupPlugin,
			IViewService viewService, IServerInformationService serverInformationService, ITabService tabService, IViewFacade viewFacade, IProgressService progressService,
			IFileTransfer fileTransfer, IUserPermissionsCacheService userPermissionsCacheService, IAggregatedTimelineViewModel aggregatedTimelineViewModel,
			IViewCacheService viewCacheService, IDispatcherService dispatcherService, INavigationHotkeyService navigationHotkeyService, IViewModelService viewModelService,
			INavigationViewModel navigationViewModel, IButtonConfigurationService buttonConfigurationService, IBreadcrumbBarViewModel breadcrumbBarViewModel,
			IGeneralUserSettings generalUserSettings, FolderViewFrame parent, LayoutItem itemToEdit, ITelemetryConfigurationService telemetryConfigurationService, ICustomizationClientSettings customizationClientSettings)
			: base(navigationHotkeyService, aggregatedTimelineViewModel, dispatcherService, userPermissionsCacheService, viewModelService, breadcrumbBarViewModel,
				generalUserSettings, navigationViewModel, telemetryConfigurationService, customizationClientSettings) {
			this.viewService = viewService;
			this.serverInformationService = serverInformationService;
			this.tabService = tabService;
			this.viewFacade = viewFacade;
			this.progressService = progressService;
			this.fileTransfer = fileTransfer;
			this.viewCacheService = viewCacheService;
			this.dispatcherService = dispatcherService;
			this.viewModelService = viewModelService;
			this.buttonConfigurationService = buttonConfigurationService;
			this.generalUserSettings = generalUserSettings;
			this.parent = parent ?? (FolderViewFrame)itemToEdit.Parent;
			this.itemToEdit = itemToEdit;
			this.customizationClientSettings = customizationClientSettings;

			IconTemplateKey = IconKeys.AddMapViewIconTemplate;

			NavigationConfiguration.IsPlaybackNavigationEnabled = false;
			NavigationConfiguration.IsHotspotNavigationEnabled = false;
			NavigationConfiguration.IsDropReplaceEnabled = false;
			NavigationConfiguration.IsDoubleClickOnViewNavigationEnabled = false;
			NavigationConfiguration.IsViewContextMenuEnabled = false;
			NavigationConfiguration.IsNavigatedToEnabled = false;

			NavigationConfiguration.InitialGroupToExpand = new Tuple<ServerId, INavigationGroupPlugin>(parent?.ServerId ?? itemToEdit.ServerId, cameraNavigationGroupPlugin);


			ApplyCommand = new RelayCommandAsync(ApplyAsync, CanApply);
			DeleteCommand = new RelayCommand(DeleteSelectedViews, IsAnyViewSelected);
			CloseCommand = new RelayCommandAsync(() => this.tabService.RemoveTabAsync(this, false));
			AddMapImageCommand = new RelayCommand(ImportMap);
			AddLabelCommand = new RelayCommandAsync(AddLabelAsync, () => HasMapImage);

			componentWebViewNavigationGroupPlugin.FilterOnServerId = this.parent.ServerId;

			UpdateTabName();

			RegisterValidators(() => ViewName, new NotEmptyOrNullStringValidationRule(Resources.ValidationRuleMessage_EnterNameForTheMap));

			OverviewItemViewModel = new OverviewItemViewModel(customizationClientSettings, null);

			// Navigation groups
			SetNavigationPlugins(viewNavigationGroupPlugin, otherDeviceGroupPlugin, cameraNavigationGroupPlugin, componentWebViewNavigationGroupPlugin);

			SelectedItemsTitle = Resources.Views_SelectItemToConfigure;
			SelectedItemsTitleToolTip = Resources.Views_SelectItemToConfigure;
		}

		public override string HelpTopic => "map";
		public override TabIdentifier Identifier => TabIdentifier.Ignore;
		public override string TelemetryName => UserInteractionTelemetryResources.NewMapView;
		public override string AutomationId => "map_view";
		public ICommand ApplyCommand { get; }
		public ICommand CloseCommand { get; }
		public ICommand DeleteCommand { get; }
		public ICommand AddLabelCommand { get; }
		public ICommand AddMapImageCommand { get; }

		public string ViewName {
			get => NavigatedView?.ViewFrame?.Name ?? string.Empty;
			set {
				if (NavigatedView?.ViewFrame?.Name is not null) {
					NavigatedView.ViewFrame.Name = value;
				}
				Set(value, nameof(ViewName));
			}
		}

		public bool IsItemsSelected {
			get => Get<bool>();
			set => Set(value);
		}

		public string SelectedItemsTitle {
			get => Get<string>();
			set => Set(value);
		}

		public string SelectedItemsTitleToolTip {
			get => Get<string>();
			set => Set(value);
		}

		public OverviewItemViewModel OverviewItemViewModel {
			get => Get<OverviewItemViewModel>();
			set => Set(value);
		}

		public override ViewBase NavigatedView {
			get => base.NavigatedView;
			set {
				// disable the view so it will not have mouse interaction like the icon would have jumped while editing
				if (value is not null) {
					value.IsInteractionDisabled = true;
				}
				base.NavigatedView = value;
			}
		}

		public LabelMapItemViewModel AddedLabel {
			get => Get<LabelMapItemViewModel>();
			set => Set(value);
		}

		public bool IsShowingDragDropText => (NavigatedView as ContainerViewBase)?.Children.Any() != true && (NavigatedView as MapViewModel)?.Buttons.Any() != true && HasMapImage;

		public bool HasMapImage => (NavigatedView as MapViewModel)?.MapImageSource is not null || (NavigatedView as MapViewModel)?.ViewFrame?.MapImage is not null;

		public override bool IsLoadingInitialView {
			get => base.IsLoadingInitialView;
			set {
				base.IsLoadingInitialView = value;
				OnPropertyChanged(new PropertyChangedEventArgs(nameof(HasMapImage)));
			}
		}

		public override async Task OnTabAddedAsync() {
			await base.OnTabAddedAsync();

			if (NavigatedView is not null) {
				return;
			}

			await QueueNavigationAsync(async () => {
				var map = await viewModelService.ProvideAsync(new ViewGroupLayoutItem(MapHelper.CreateMap(parent, itemToEdit), 0), null, TabId, false);
				map.IsEditMode = true;
				Navigate(map, false);
			}, true);

			await dispatcherService.DispatchOnUIThreadAsync(() => {
				if (NavigatedView is MapViewModel map && isLoaded) {
					map.Children.CollectionChanged += ChildrenOnCollectionChanged;
					map.Buttons.CollectionChanged += ButtonOnCollectionChanged;
					map.SelectedChildren.CollectionChanged += OnSelectedChildrenChanged;
					if (map.SelectedChildren.Count > 0) {
						var overviewItem = GetOverviewItem(map.SelectedChildren.Cast<MapItemViewBase>());
						lock (selectedChildLock) {
							OverviewItemViewModel = overviewItem;
						}
					}
				}

				OnPropertyChanged(new PropertyChangedEventArgs(nameof(HasMapImage)));
				OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsShowingDragDropText)));
				CommandManager.InvalidateRequerySuggested();
			});
		}

		public override bool OnTabRemoving(bool isForced = false) {
			if (isForced || NavigatedView is not MapViewModel map) {
				return base.OnTabRemoving(isForced);
			}

			//Close tab with editing if nothing is changed
			if (itemToEdit is null) {
				if (map.Children.All(c => c.ViewFrame is null) && map.MapImageSource is null) {
					return base.OnTabRemoving();
				}
			}
			else if (itemToEdit.ViewFrame is MapViewFrame mapViewFrame) {
				var buttonBindings = buttonConfigurationService.GetMapBindings(mapViewFrame.Id.Value, mapViewFrame.ServerId).ToList();
				if (!MapHelper.IsChanged(mapViewFrame, map, buttonBindings)) {
					return base.OnTabRemoving();
				}
			}

			if (CanApply()) {
				switch (viewService.ShowMessageBoxWithTelemetry(this, Resources.Tab_Closing_UnsavedChanges_Question, Name, MessageBoxButton.YesNoCancel, MessageBoxImage.Warning, UserInteractionTelemetryResources.SaveChangesBeforeLeaving)) {
					case MessageBoxResult.Yes:
						ApplyAsync().CrashOnFaulted();
						return false;
					case MessageBoxResult.No:
						return true;
					case MessageBoxResult.Cancel:
						return false;
				}
			}

			return viewService.ShowMessageBoxWithTelemetry(this, Resources.Tab_Closing_UnsavedChanges_Warning, Name, MessageBoxButton.OKCancel, MessageBoxImage.Warning, UserInteractionTelemetryResources.ClosingThisTabWillDiscardChanges) == MessageBoxResult.OK;
		}

		public override void OnLoaded() {
			base.OnLoaded();
			isLoaded = true;
			UpdateTreeViewMode(true, false);
			serverInformationService.ServerAdded += OnServersChanged;
			serverInformationService.ServerRemoved += OnServersChanged;
			if (NavigatedView is MapViewModel map) {
				map.Children.CollectionChanged += ChildrenOnCollectionChanged;
				map.Buttons.CollectionChanged += ButtonOnCollectionChanged;
				map.SelectedChildren.CollectionChanged += OnSelectedChildrenChanged;
				if (map.SelectedChildren.Count > 0) {
					var overviewItem = GetOverviewItem(map.SelectedChildren.Cast<MapItemViewBase>());
					lock (selectedChildLock) {
						OverviewItemViewModel = overviewItem;
					}
				}
			}

			OnPropertyChanged(new PropertyChangedEventArgs(nameof(HasMapImage)));
			OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsShowingDragDropText)));
			CommandManager.InvalidateRequerySuggested();
			UpdateTabName();
		}

		public override void OnUnloaded() {
			base.OnUnloaded();
			isLoaded = false;
			serverInformationService.ServerAdded -= OnServersChanged;
			serverInformationService.ServerRemoved -= OnServersChanged;
			if (NavigatedView is MapViewModel map) {
				map.Children.CollectionChanged -= ChildrenOnCollectionChanged;
				map.Buttons.CollectionChanged -= ButtonOnCollectionChanged;
				map.SelectedChildren.CollectionChanged -= OnSelectedChildrenChanged;
			}

			UnsubscribePropertyChanged();
		}

		public void AddItems(IEnumerable<object> items, double? posX = null, double? posY = null, bool isDragging = false) {
			if (items is null || isAdding || !HasMapImage) {
				return;
			}

			isAdding = true;
			QueueNavigationAsync(() => AddItemsAsync(items, posX, posY, isDragging)).CrashOnFaulted();
		}

		public bool DisplayAlreadyAddedMessageBox(string name) {
			if (viewService.ShowMessageBoxWithTelemetry(this, string.Format(CultureInfo.InvariantCulture, Resources.MapView_AlreadyPresent, name), name,
					MessageBoxButton.YesNo, MessageBoxImage.Warning, UserInteractionTelemetryResources.MapAlreadyPresent) == MessageBoxResult.Yes) {
				// Tell user that the view is already used
				// Ask if the user really want to continue, since adding the same view is possible
				return true;
			}

			return false;
		}

		protected override bool OnNavigatingToView(ViewBase view) => NavigatedView is null;

		protected override void ResetSelection() { }

		protected override void OnDoubleClick(object sender, DoubleClickEventArgs e) => AddItems(e.Items);

		private async Task AddItemsAsync(IEnumerable<object> items, double? posX = null, double? posY = null, bool isDragging = false) {
			if (items is null || !items.Any() || NavigatedView is not MapViewModel map) {
				isAdding = false;
				return;
			}

			var alreadyAdded = new List<ViewFrame>();
			var addedFrames = new List<ViewBase>();
			foreach (var item in items) {
				var frame = MapHelper.GetViewFrame(item, map, alreadyAdded);
				if (frame is not null) {
					var viewModel = await AddFrameAsync(frame, map, posX, posY, isDragging);
					addedFrames.Add(viewModel);
				}
			}

			foreach (var viewFrame in alreadyAdded) {
				var viewModel = await AddFrameAsync(viewFrame, map, posX, posY, isDragging, true);
				addedFrames.Add(viewModel);
			}

			isAdding = false;
			await dispatcherService.DispatchOnUIThreadAsync(() => {
				// Remove selection of previously selected frames
				if (addedFrames.Any(f => f != null)) {
					map.SelectedChildren.Clear();
				}

				foreach (var viewModel in addedFrames.Where(f => f != null)) {
					map.SelectedChildren.Add(viewModel);
				}
			});
		}

		private async Task<ViewBase> AddFrameAsync(ViewFrame frame, MapViewModel map, double? posX, double? posY, bool isDragging = false, bool isAlreadyAdded = false) {
			if (frame is null) {
				return null;
			}

			if (!isDragging && isAlreadyAdded && !DisplayAlreadyAddedMessageBox(frame.Name)) {
				return null;
			}

			var item = new MapLayoutItem(frame, posX ?? 0.5, posY ?? 0.5, isDragging, isAlreadyAdded);
			MapHelper.InitializeMapLayoutItem(item);

			var view = await viewModelService.ProvideAsync(item, map, TabId, false);
			if (view is null) {
				return null;
			}

			await dispatcherService.DispatchOnUIThreadAsync(() => {
				map.Children.Add(view);
				map.ViewFrame.LayoutItems.Add(view.LayoutItem);
			});

			return view;
		}

		private void ImportMap() {
			Log.Info("ControlEvent - Clicked Import map");

			OpenFileDialogSettings dialogSettings = new OpenFileDialogSettings {
				InitialDirectory = generalUserSettings.MapPath,
				RestoreDirectory = true,
				Filter = Resources.MapViewFrameDialog_SupportedFileTypes
			};

			var result = viewService.ShowOpenFileDialog(this, dialogSettings);
			if (result == true && ValidateFileSize(dialogSettings.FileName)) {
				var filePath = dialogSettings.FileName;
				if (NavigatedView is MapViewModel map) {
					dispatcherService.BeginDispatchOnUIThread(() => {
						try {
							map.MapImageSource = new BitmapImage(new Uri(filePath));
							newMapImageFilePath = filePath;
							OnPropertyChanged(new PropertyChangedEventArgs(nameof(HasMapImage)));
							OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsShowingDragDropText)));
							CommandManager.InvalidateRequerySuggested();
						}
						catch (Exception e) {
							Log.Warn(Txt.I($"Failed to load image {filePath}: {e}"));
							viewService.ShowMessageBoxWithTelemetry(this, Resources.AddMapTabViewModel_LoadImageErrorMessage.FormatUI(filePath), Name,
								MessageBoxButton.OK, MessageBoxImage.Error, UserInteractionTelemetryResources.LoadImageError);
						}
					});
				}

				generalUserSettings.MapPath = Path.GetDirectoryName(filePath);
			}

			OnPropertyChanged(new PropertyChangedEventArgs(nameof(HasMapImage)));
			OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsShowingDragDropText)));
			CommandManager.InvalidateRequerySuggested();
		}

		private async Task AddLabelAsync() {
			if (NavigatedView is not MapViewModel map) {
				return;
			}

			// make sure map view frame is copied so we do not edit the reference in the ViewLoader
			MapViewFrame dataParent = (MapViewFrame)NavigatedView.ViewFrame.Clone();

			MapLayoutItem item = new(new LabelViewFrame(null, null, parent.ServerId) { Name = dataParent.GetUniqueViewFrameName(Resources.AddMapTabViewModel_New_label) }, 0.5, 0.5, false, false) { LabelParameters = LabelParameters.DefaultLabelParameters };

			var view = await viewModelService.ProvideAsync(item, map, TabId, false);

			if (view is not LabelMapItemViewModel labelView) {
				return;
			}

			await dispatcherService.DispatchOnUIThreadAsync(() => {
				map.Children.Add(labelView);
				map.ViewFrame.LayoutItems.Add(labelView.LayoutItem);
				map.SelectedChildren.Clear();
				map.SelectedChildren.Add(labelView);

				AddedLabel = labelView;
			});
		}

		private bool ValidateFileSize(string fileName) {
			ValidationResult validationResult = new FileSizeValidationRule { FileDoesNotExistMessage = Resources.ValidationRuleMessage_FileDoesNotExist, FileTooBigMessage = Resources.ValidationRuleMessage_FileTooBig.FormatUI(MaxFileSize), MaxFileSize = MaxFileSize }.Validate(fileName, CultureInfo.CurrentCulture);

			if (validationResult == ValidationResult.ValidResult) {
				return true;
			}

			viewService.ShowMessageBoxWithTelemetry(this, validationResult.ErrorContent.ToString(), Name, MessageBoxButton.OK, MessageBoxImage.Error, UserInteractionTelemetryResources.Error);

			return false;
		}

		private void DeleteSelectedViews() {
			if (NavigatedView is not MapViewModel map) {
				return;
			}

			foreach (var view in map.Children.Where(c => c.IsSelected).ToList()) {
				map.Children.Remove(view);
				map.ViewFrame.LayoutItems.Remove(view.LayoutItem);
			}

			map.SelectedChildren.Clear();
		}

		private bool IsAnyViewSelected() {
			if (NavigatedView is not MapViewModel map) {
				return false;
			}

			return map.Children.Any(c => c is { IsSelected: true });
		}

		private bool CanApply() => Validate() && parent?.Id is not null && NavigatedView is MapViewModel map && map.MapImageSource is not null;

		private async Task ApplyAsync() {
			if (itemToEdit?.ViewFrame.HasEditAccess == false) {
				viewService.ShowMessageBoxWithTelemetry(this, Resources.NoPermissionToEditView, Name, MessageBoxButton.OK, MessageBoxImage.Error, UserInteractionTelemetryResources.NoPermissionToEditView);
				await tabService.RemoveTabAsync(this, true);
				return;
			}

			if (!Validate()) {
				viewService.ShowMessageBoxWithTelemetry(this, Resources.ValidationRuleMessage_EnterNameForTheMap, Name, MessageBoxButton.OK, MessageBoxImage.Warning, UserInteractionTelemetryResources.EnterNameForTheMap);
				return;
			}

			var result = itemToEdit is not null ? await EditAsync() : await AddAsync();
			if (result) {
				await tabService.RemoveTabAsync(this, true);
			}
		}

		private async Task<bool> EditAsync() {
			if (NavigatedView is not MapViewModel map) {
				return false;
			}

			//Update frame with data in the viewmodel
			MapViewFrame frame = (MapViewFrame)NavigatedView.ViewFrame.Clone();
			frame.LayoutItems.Clear();
			var index = 0;
			foreach (var view in map.Children) {
				var statusMapItem = view as StatusMapItemViewModel;
				if (view.LayoutItem is MapLayoutItem mapLayouItem) {
					if ((mapLayouItem.ViewFrame is null || mapLayouItem.LabelParameters is null || !string.IsNullOrWhiteSpace(mapLayouItem.ViewFrame.Name)) && (statusMapItem?.CompositeStatus == CompositeStatus.UnavailableServer || mapLayouItem.ViewFrame is not null || mapLayouItem.HasRemoteViewFrame)) {
						view.LayoutItem.LayoutIndex = index;
						frame.LayoutItems.Add(view.LayoutItem);
						index++;
					}
				}
			}

			// we are navigating to the latest version, so we need to update the version number here in order to not think that the latest version has outdated map buttons
			var cachedView = viewCacheService.FindView(new ViewId((int)frame.Id, frame.ServerId));
			frame.Version = cachedView?.Version ?? frame.Version;

			return await progressService.ShowProgressWithTelemetryAsync(this, async (model, ct) => {
				model.Title = Name;
				model.Message = Resources.Views_UpdatingMap;
				model.AddErrorMessage<Exception>(Resources.Views_EditView_Failed);
				Log.Info("Editing view {0}", frame.Name);

				var viewFrameDto = DtoConverter.Convert(frame);

				UpdateMapImageConfiguration((MapViewFrameDto)viewFrameDto);
				await buttonConfigurationService.UpdateMapPositionsAsync(new ButtonMapBindingUpdate(itemToEdit.ViewFrame.Id.Value, map.Buttons.Select(b => new ButtonMapBinding(b.Configuration.Id.Value, frame.Id.Value, b.PosX, b.PosY))), itemToEdit.ServerId);
				await UploadMapImageAsync(viewFrameDto, ct);
				await viewFacade.EditAsync(viewFrameDto, ct);

				return true;
			}, UserInteractionTelemetryResources.UpdatingMap);
		}

		private async Task<bool> AddAsync() {
			MapViewFrame frame = (MapViewFrame)NavigatedView.ViewFrame.Clone();
			frame.LayoutItems.Clear();
			var index = 0;
			foreach (var view in ((MapViewModel)NavigatedView).Children) {
				if (view.LayoutItem.ViewFrame is not null && (view.LayoutItem is not MapLayoutItem mapLayouItem || mapLayouItem.LabelParameters is null || !string.IsNullOrWhiteSpace(mapLayouItem.ViewFrame.Name))) {
					view.LayoutItem.LayoutIndex = index;
					frame.LayoutItems.Add(view.LayoutItem);
					index++;
				}
			}


			frame.HasEditAccess = true;

			return await progressService.ShowProgressWithTelemetryAsync(this, async (model, ct) => {
				model.Title = Name;
				model.Message = Resources.Views_AddingView;
				model.AddErrorMessage<Exception>(Resources.Views_AddView_Failed);
				Log.Info("Adding view {0}", frame.Name);

				var viewFrameDto = DtoConverter.Convert(frame);

				UpdateMapImageConfiguration((MapViewFrameDto)viewFrameDto);
				// First upload the map image so it is installed when we add the view.
				await UploadMapImageAsync(viewFrameDto, ct);
				await viewFacade.AddToFolderAsync(viewFrameDto, parent.Id.Value, ct);

				return true;
			}, UserInteractionTelemetryResources.CreatingNewView);
		}

		private void UpdateMapImageConfiguration(MapViewFrameDto dto ) {
			if (string.IsNullOrEmpty(newMapImageFilePath)) {
				return;
			}

			dto.MapImageConfiguration = new MapImageConfigurationDto(parent.ServerId, Guid.NewGuid(), null) { FilePath = this.newMapImageFilePath };
			dto.FileName = null;
			dto.Checksum = null;
		}

		private void UpdateTabName() => Name = itemToEdit is not null ? (serverInformationService.HasMoreThanOneServer ? Resources.AddEditView_Edit_MultiServer.FormatUI(itemToEdit.ViewFrame.Name, serverInformationService.TryGetServerInformation(parent.ServerId)?.Name) : Resources.AddEditView_Edit.FormatUI(itemToEdit.ViewFrame.Name)) : (serverInformationService.HasMoreThanOneServer ? Resources.AddMapTabViewModel_New_MultiServer.FormatUI(serverInformationService.TryGetServerInformation(parent.ServerId)?.Name) : Resources.AddMapTabViewModel_New);

		private void OnServersChanged(object sender, ServersChangedEventArgs e) => UpdateTabName();

		private void UpdateSelectedItemsTitle(IList<MapItemViewBase> selectedItems) {
			if (selectedItems is null || !selectedItems.Any()) {
				SelectedItemsTitle = Resources.Views_SelectItemToConfigure;
				SelectedItemsTitleToolTip = Resources.Views_SelectItemToConfigure;
				return;
			}

			List<string> names = selectedItems.Select(GetDisplayName).Where(n => !string.IsNullOrWhiteSpace(n)).ToList();
			if (!names.Any()) {
				SelectedItemsTitle = Resources.Views_SelectItemToConfigure;
				SelectedItemsTitleToolTip = Resources.Views_SelectItemToConfigure;
				return;
			}

			SelectedItemsTitle = string.Join(", ", names);
			SelectedItemsTitleToolTip = string.Join(", \n", names);
		}

		private static string GetDisplayName(MapItemViewBase view) {
			if (view is null) {
				return null;
			}

			// Get the ViewFrame from the LayoutItem (where it's stored when loaded from config)
			ViewFrame frame = view.LayoutItem?.ViewFrame;
			if (frame is not null && !string.IsNullOrWhiteSpace(frame.Name)) {
				return frame.Name;
			}

			// Fall back to view.ViewFrame for new items or label items
			return view.ViewFrame is not null && !string.IsNullOrWhiteSpace(view.ViewFrame.Name) ? view.ViewFrame.Name : null;
		}

		private void OnSelectedChildrenChanged(object sender, NotifyCollectionChangedEventArgs e) {
			if (NavigatedView is not MapViewModel map) {
				return;
			}
			var selectedItems = map.SelectedChildren.Cast<MapItemViewBase>().ToList();
			IsItemsSelected = selectedItems.Any();
			var overviewItem = GetOverviewItem(selectedItems);
			lock (selectedChildLock) {
				OverviewItemViewModel = overviewItem;
			}

			UpdateSelectedItemsTitle(selectedItems);
		}

		private void ChildrenOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
			if (NavigatedView is not MapViewModel map) {
				return;
			}

			IsItemsSelected = map.SelectedChildren.Any();
			var overviewItem = GetOverviewItem(map.SelectedChildren.Cast<MapItemViewBase>());
			lock (selectedChildLock) {
				OverviewItemViewModel = overviewItem;
			}

			OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsShowingDragDropText)));
		}

		private void ButtonOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
			if (NavigatedView is not MapViewModel) {
				return;
			}

			OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsShowingDragDropText)));
		}

		private void OnLabelViewFrameParametersChanged(object sender, PropertyChangedEventArgs e) {
			if (e.PropertyName != "Name" || NavigatedView is not MapViewModel map) {
				return;
			}

			lock (selectedChildLock) {
				if (OverviewItemViewModel?.MapLayoutItem?.ViewFrame is null) {
					return;
				}

				var name = OverviewItemViewModel.MapLayoutItem.ViewFrame.Name;

				//find all selected labels and update their parameter
				map.SelectedChildren.Where(c => c is LabelMapItemViewModel).Cast<LabelMapItemViewModel>()
					.Select(c => c.LayoutItem?.ViewFrame as LabelViewFrame).Where(l => l is not null).ToList().ForEach(l => l.Name = name);
			}
		}

		private void OnLabelParametersChanged(object sender, PropertyChangedEventArgs e) {
			if (NavigatedView is not MapViewModel map) {
				return;
			}

			lock (selectedChildLock) {
				if (OverviewItemViewModel?.MapLayoutItem?.LabelParameters is null) {
					return;
				}

				object newValue = typeof(LabelParameters).GetProperty(e.PropertyName)?.GetValue(OverviewItemViewModel.MapLayoutItem.LabelParameters, null);
				if (newValue is null) {
					return;
				}

				//update label parameters for all selected labels
				foreach (var labelParameter in map.SelectedChildren.Cast<MapItemViewBase>().Select(c => (c.LayoutItem as MapLayoutItem)?.LabelParameters).Where(l => l is not null)) {
					typeof(LabelParameters).GetProperty(e.PropertyName)?.SetValue(labelParameter, newValue);
				}
			}
		}

		private void OnIconParametersChanged(object sender, PropertyChangedEventArgs e) {
			if (NavigatedView is not MapViewModel map) {
				return;
			}

			lock (selectedChildLock) {
				if (OverviewItemViewModel?.MapLayoutItem?.IconParameters is null) {
					return;
				}

				object newValue = typeof(IconParameters).GetProperty(e.PropertyName)?.GetValue(OverviewItemViewModel.MapLayoutItem.IconParameters, null);
				if (newValue is null) {
					return;
				}

				//update icon parameters for all selected icons
				foreach (var iconParameter in map.SelectedChildren.Cast<MapItemViewBase>().Where(c => c is CameraMapItemViewModel or AuxDeviceMapItemViewModel or WebMapItemViewModel { ViewFrame: WebpageViewFrame { IsComponentWebView: true } }
					|| e.PropertyName != nameof(IconParameters.ShowCoverageArea) && e.PropertyName != nameof(IconParameters.ShowDirectionArrow)
					&& e.PropertyName != nameof(IconParameters.CoverageAreaFlashOnActivity) && e.PropertyName != nameof(IconParameters.CoverageAreaColor)
					&& e.PropertyName != nameof(IconParameters.CoverageAreaRange) && e.PropertyName != nameof(IconParameters.CoverageAreaRotation)
					&& e.PropertyName != nameof(IconParameters.CoverageAreaWidth)).Select(c => (c.LayoutItem as MapLayoutItem)?.IconParameters).Where(l => l is not null)) {
					typeof(IconParameters).GetProperty(e.PropertyName)?.SetValue(iconParameter, newValue);
				}
			}
		}

		private void UnsubscribePropertyChanged() {
			lock (selectedChildLock) {
				if (OverviewItemViewModel?.MapLayoutItem?.IconParameters is not null) {
					OverviewItemViewModel.MapLayoutItem.IconParameters.PropertyChanged -= OnIconParametersChanged;
				}

				if (OverviewItemViewModel?.MapLayoutItem?.LabelParameters is not null) {
					OverviewItemViewModel.MapLayoutItem.LabelParameters.PropertyChanged -= OnLabelParametersChanged;
				}

				if (OverviewItemViewModel?.MapLayoutItem?.ViewFrame is LabelViewFrame viewFrame) {
					viewFrame.PropertyChanged -= OnLabelViewFrameParametersChanged;
				}
			}
		}

		private OverviewItemViewModel GetOverviewItem(IEnumerable<MapItemViewBase> mapItems) {
			UnsubscribePropertyChanged();
			OverviewItemViewModel item = MapHelper.GetOverviewItemInternal(customizationClientSettings, mapItems);

			if (item?.MapLayoutItem?.IconParameters is not null) {
				item.MapLayoutItem.IconParameters.PropertyChanged += OnIconParametersChanged;
			}

			if (item?.MapLayoutItem?.LabelParameters is not null) {
				item.MapLayoutItem.LabelParameters.PropertyChanged += OnLabelParametersChanged;
			}

			if (item?.MapLayoutItem?.ViewFrame is LabelViewFrame labelViewFrame) {
				labelViewFrame.PropertyChanged += OnLabelViewFrameParametersChanged;
			}

			OnPropertyChanged(new PropertyChangedEventArgs(nameof(HasMapImage)));
			OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsShowingDragDropText)));
			CommandManager.InvalidateRequerySuggested();

			return item;
		}

		// This must be called before the actual add/edit call so the map is present on the server when it is installed.
		private async Task UploadMapImageAsync(ViewFrameDto viewFrame, CancellationToken ct) {
			if (viewFrame is not MapViewFrameDto mapDto || mapDto.FileName is not null) {
				return;
			}

			if (mapDto.MapImageConfiguration?.FilePath is not null) {
				MapImageConfigurationDto mapImageConfigurationDto = null;
				using (FileStream fs = new FileStream(mapDto.MapImageConfiguration.FilePath, FileMode.Open, FileAccess.Read)) {
					var server = (ServerId)mapDto.ServerId;
					var fileCenterUploadId = await fileTransfer.UploadFileAsync(server, fs, null, null, ct);
					mapImageConfigurationDto = new MapImageConfigurationDto(server, fileCenterUploadId, Path.GetFileName(mapDto.MapImageConfiguration.FilePath));
				}

				mapDto.MapImageConfiguration = mapImageConfigurationDto;
			}
		}
	}
}
