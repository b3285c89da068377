/*
 * Lists the hotkeys of one device type in a grouped, searchable, sortable view and runs add, edit,
 * remove and restore-default commands on them. Assigning Hotkeys, or calling RefreshHotkeys,
 * rebuilds the view from a snapshot of the collection and attaches a new sorter. Because the
 * snapshot does not follow later changes, each command that changes the collection rebuilds the
 * view afterwards. DeviceType sets the window title, and command availability depends on how many
 * rows are selected.
 */
namespace Client.Application.Hotkeys.Private.UI
{
	#region Using Directives

	using Client.Application.Hotkeys.Private.Data;
	using Client.Common.RenderWindow;
	using Client.Common.UI.Controls;
	using Client.Common.UI.UIHelpers;
	using Client.Configuration.Application.Settings.DialogConfiguration;
	using Telvonex.DependencyInjection;
	using Telvonex.UI.Mvvm;
	using Client.Application.Hotkeys.Settings;
	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.ComponentModel;
	using System.Linq;
	using System.Text.RegularExpressions;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Controls.Primitives;
	using System.Windows.Data;
	using System.Windows.Input;

	#endregion Using Directives

	public partial class HotkeyConfigurationDialog
	{
		#region Constants and Fields

		/// <summary>
		/// Defaults to Any, so DeviceTypeChanged runs only when a different value is set. Setting
		/// Any back after another value throws in the callback.
		/// </summary>
		public static readonly DependencyProperty DeviceTypeProperty = DependencyProperty.Register("DeviceType", typeof(HotkeyDeviceType), typeof(HotkeyConfigurationDialog), new PropertyMetadata(HotkeyDeviceType.Any, DeviceTypeChanged));

		/// <summary>
		/// The callback fires only when a different collection instance is assigned; RefreshHotkeys
		/// calls it directly for in-place changes.
		/// </summary>
		public static readonly DependencyProperty HotkeysProperty = DependencyProperty.Register("Hotkeys", typeof(ObservableCollection<HotkeyDO>), typeof(HotkeyConfigurationDialog), new PropertyMetadata(HotkeysChanged));

		/// <summary>
		/// Holds the view rebuilt by HotkeysChanged; the search filter and the sorter both act on
		/// it.
		/// </summary>
		private static readonly DependencyProperty HotkeysViewProperty = DependencyProperty.Register("HotkeysView", typeof(ListCollectionView), typeof(HotkeyConfigurationDialog));

		private static readonly DependencyProperty SettingsProperty = DependencyProperty.Register("Settings", typeof(IDialogSettings), typeof(HotkeyConfigurationDialog));

		private readonly IViewService viewService;
		private readonly IHotkeyClientSettings hotkeyClientSettings;

		/// <summary>
		/// Replaced on every rebuild, because each sorter is tied to one collection view.
		/// </summary>
		private GridViewSorter sorter;

		#endregion Constants and Fields

		#region Constructors and Destructors

		/// <summary>
		/// Acquire is given a factory that registers the Action and Hotkey columns with default
		/// widths. Services are resolved before InitializeComponent so that they exist when the
		/// XAML handlers run.
		/// </summary>
		public HotkeyConfigurationDialog()
		{
			Settings = DialogSettingsFactory.Acquire<HotkeyConfigurationDialog>(() =>
			{
				var settings = new DialogSettings();
				settings.Register("Action", DefaultColumnWidths.ActionName, true);
				settings.Register("Hotkey", DefaultColumnWidths.Hotkey, true);
				return settings;
			});

			viewService = ServiceResolver.Resolve<IViewService>();
			hotkeyClientSettings = ServiceResolver.Resolve<IHotkeyClientSettings>();

			this.InitializeComponent();
		}

		private static void DeviceTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var instance = (HotkeyConfigurationDialog)d;
			var newDeviceType = (HotkeyDeviceType)e.NewValue;

			switch (newDeviceType)
			{
				case HotkeyDeviceType.Joystick:
					instance.Title = Properties.Resources.Hotkeys_Joystick_Configuration_Title;
					break;

				case HotkeyDeviceType.Keyboard:
					instance.Title = Properties.Resources.Hotkeys_Keyboard_Configuration_Title;
					break;

				case HotkeyDeviceType.Keypad:
					instance.Title = Properties.Resources.Hotkeys_Keypad_Configuration_Title;
					break;

				case HotkeyDeviceType.JogShuttle:
					instance.Title = Properties.Resources.Hotkeys_JogShuttle_Configuration_Title;
					break;

				default:
					throw new NotSupportedException("The selected device is not supported.");
			}
		}

		/// <summary>
		/// ToList takes a snapshot, so hotkeys with a null or empty DisplayName never appear. For
		/// example, of "Zoom in" and "", only "Zoom in" is listed. The filter reads the search text
		/// each time it runs, so Refresh reapplies it without rebuilding.
		/// </summary>
		private static void HotkeysChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var sender = (HotkeyConfigurationDialog)d;
			List<HotkeyDO> hotkeysWithDisplayName = ((ObservableCollection<HotkeyDO>)e.NewValue).Where(hotkey => !string.IsNullOrEmpty(hotkey.DisplayName)).ToList();
			sender.HotkeysView = new ListCollectionView(hotkeysWithDisplayName);
			sender.HotkeysView.GroupDescriptions.Add(new PropertyGroupDescription("HotkeyFunction.Workspace"));
			sender.HotkeysView.Filter = o =>
			{
				var hotkey = o as HotkeyDO;
				return hotkey != null && SearchControl.FreeTextSearch(sender.SearchControl.Text, hotkey.DisplayName, hotkey.KeyPattern.Pattern);
			};

			// The new view needs a new sorter; the old one still points at the replaced view.
			sender.SetSorter();
		}

		#endregion Constructors and Destructors

		#region Public Properties

		public HotkeyDeviceType DeviceType
		{
			get
			{
				return (HotkeyDeviceType)GetValue(DeviceTypeProperty);
			}

			set
			{
				SetValue(DeviceTypeProperty, value);
			}
		}

		public ObservableCollection<HotkeyDO> Hotkeys
		{
			get
			{
				return (ObservableCollection<HotkeyDO>)GetValue(HotkeysProperty);
			}

			set
			{
				SetValue(HotkeysProperty, value);
			}
		}

		private ListCollectionView HotkeysView
		{
			get
			{
				return (ListCollectionView)GetValue(HotkeysViewProperty);
			}

			set
			{
				SetValue(HotkeysViewProperty, value);
			}
		}

		private IDialogSettings Settings
		{
			get
			{
				return (IDialogSettings)GetValue(SettingsProperty);
			}

			set
			{
				SetValue(SettingsProperty, value);
			}
		}

		#endregion Public Properties

		#region Methods

		/// <summary>
		/// Clearing the selection leaves the edit and remove commands disabled until the user picks
		/// a row.
		/// </summary>
		private void OnLoaded(object sender, RoutedEventArgs e)
		{
			this.HotkeysListView.SelectedItem = null;
		}

		/// <summary>
		/// Mirrors CanExecuteEditHotkey by acting only when exactly one row is selected, and passes
		/// null event args.
		/// </summary>
		private void DoubleClickEdit(object sender, MouseButtonEventArgs e)
		{
			if (this.HotkeysListView.SelectedItems.Count == 1)
			{
				this.ExecuteEditHotkey(sender, null);
			}
		}

		private void OnColumnHeaderClicked(object sender, RoutedEventArgs e)
		{
			this.sorter.PerformSort(this, e.OriginalSource as GridViewColumnHeader);
		}

		/// <summary>
		/// Scrolls to the top so the first matches stay visible after the list shrinks.
		/// </summary>
		private void SearchControl_TextChanged(object sender, TextEventArgs e)
		{
			this.HotkeysView.Refresh();
			CommonGuiMethods.ScrollToTop(this.HotkeysListView);
		}

		/// <summary>
		/// Rebuilds the view because the child dialog may have added to the collection.
		/// </summary>
		private void ExecuteAddHotkey(object sender, ExecutedRoutedEventArgs e)
		{
			HotkeysCommands.ShowAddHotkeyDialog(this, this.DeviceType, this.Hotkeys);
			this.RefreshHotkeys();
		}

		private void ExecuteEditHotkey(object sender, ExecutedRoutedEventArgs e)
		{
			HotkeysCommands.ShowEditHotkeyDialog(this, (HotkeyDO)this.HotkeysListView.SelectedItem, this.Hotkeys);
			this.RefreshHotkeys();
		}

		/// <summary>
		/// Asks for confirmation, and anything other than Yes leaves the collection unchanged.
		/// </summary>
		private void ExecuteRemoveHotkeys(object sender, ExecutedRoutedEventArgs e)
		{
			MessageBoxResult result = this.viewService.ShowMessageBox(this, Properties.Resources.Hotkeys_Remove, Properties.Resources.Hotkeys_Remove_Title, MessageBoxButton.YesNo, MessageBoxImage.Question);

			if (result != MessageBoxResult.Yes)
			{
				return;
			}

			// The selection is copied first because each RefreshHotkeys call below replaces the
			// view the selection belongs to.
			var selectedHotkeys = this.HotkeysListView.SelectedItems.Cast<HotkeyDO>().ToList();
			foreach (var hotkey in selectedHotkeys)
			{
				this.Hotkeys.Remove(hotkey);
				this.RefreshHotkeys();
			}

			// If we delete any hotkey, we don't want to load the default ones.
			hotkeyClientSettings.ShouldLoadDefaultHotkeys = false;
		}

		/// <summary>
		/// Runs the same callback that an assignment would, with the current collection as the new
		/// value.
		/// </summary>
		private void RefreshHotkeys()
		{
			HotkeysChanged(this, new DependencyPropertyChangedEventArgs(HotkeysProperty, null, this.Hotkeys));
		}

		/// <summary>
		/// An empty list is restored without asking. Assigning a new collection triggers
		/// HotkeysChanged, which rebuilds the view.
		/// </summary>
		private void ExecuteRestoreDefaults(object sender, ExecutedRoutedEventArgs e)
		{
			if (!this.Hotkeys.Any())
			{
				this.Hotkeys = HotkeysCommands.RestoreToDefaultHotkeys(this.DeviceType);
			}
			else
			{
				// Regex.Unescape turns escape sequences stored in the resource text, such as \n,
				// into real characters.
				MessageBoxResult result = this.viewService.ShowMessageBox(this, Regex.Unescape(Properties.Resources.Hotkeys_RestoreDefaults), Properties.Resources.Hotkeys_RestoreDefaults_Title, MessageBoxButton.YesNo, MessageBoxImage.Question);

				if (result == MessageBoxResult.Yes)
				{
					this.Hotkeys = HotkeysCommands.RestoreToDefaultHotkeys(this.DeviceType);
				}
			}
		}

		private void CanExecuteEditHotkey(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = this.HotkeysListView.SelectedItems.Count == 1;
		}

		private void CanExecuteRemoveHotkeys(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = this.HotkeysListView.SelectedItems.Count > 0;
		}

		/// <summary>
		/// Marks the event handled so the routed query stops here.
		/// </summary>
		private void CanExecuteAlways(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = true;
			e.Handled = true;
		}

		/// <summary>
		/// The workspace is the primary sort property, keeping the groups intact while a column
		/// sorts within them. The list starts sorted by action name.
		/// </summary>
		private void SetSorter()
		{
			this.sorter = new GridViewSorter();
			this.sorter.CollectionView = this.HotkeysView;
			this.sorter.RegisterSortCombination(this.HotkeyColumn, "KeyPattern.Pattern");
			this.sorter.RegisterSortCombination(this.ActionColumn, "DisplayName");
			this.sorter.PrimaryProperty = "HotkeyFunction.Workspace";

			this.sorter.PerformSort(this, this.ActionColumn);
		}

		#endregion Methods
	}
}
