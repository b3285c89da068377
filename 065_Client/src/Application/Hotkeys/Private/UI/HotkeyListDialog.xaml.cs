/*
 * Shows every hotkey binding in a list that is grouped by workspace, sortable by column,
 * searchable, refreshable and printable. Assigning the Hotkeys property runs HotkeysChanged, which
 * wraps the collection in a new ListCollectionView and rebuilds the sorter. It also installs the
 * free-text filter and groups the view by Workspace. Search text changes only refresh that view.
 * Dialog settings are acquired before InitializeComponent, so they are already set when the XAML
 * content is created.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media.Animation;
using Telvonex.Core.Contracts;
using Client.Application.Hotkeys.Private.Data;
using Client.Common.RenderWindow;
using Client.Common.UI.Controls;
using Client.Common.UI.UIHelpers;
using Client.Configuration.Application.Settings.DialogConfiguration;

using Telvonex.DependencyInjection;
using CA.Core.ApplicationSettings;

namespace Client.Application.Hotkeys.Private.UI
{
  public partial class HotkeyListDialog : ChromeWindow
  {
    /// <summary>
    /// Each assignment of a new collection, including the one made by Refresh, runs HotkeysChanged
    /// and replaces the whole view rather than updating it.
    /// </summary>
    public static readonly DependencyProperty HotkeysProperty = DependencyProperty.Register("Hotkeys", typeof (ObservableCollection<HotkeyDisplayDO>), typeof (HotkeyListDialog),
      new PropertyMetadata(HotkeysChanged));

    /// <summary>
    /// Registered as dependency properties, the view and settings can be reached by binding even
    /// though their wrappers are private.
    /// </summary>
    private static readonly DependencyProperty HotkeysViewProperty = DependencyProperty.Register("HotkeysView", typeof (ListCollectionView), typeof (HotkeyListDialog));
    private static readonly DependencyProperty SettingsProperty = DependencyProperty.Register("Settings", typeof (IDialogSettings), typeof (HotkeyListDialog));

    /// <summary>
    /// Recreated on every Hotkeys change, always bound to the current view.
    /// </summary>
    private GridViewSorter sorter;

    public ObservableCollection<HotkeyDisplayDO> Hotkeys
    {
      get { return (ObservableCollection<HotkeyDisplayDO>)GetValue(HotkeysProperty); }
      set { SetValue(HotkeysProperty, value); }
    }

    private ListCollectionView HotkeysView
    {
      get { return (ListCollectionView)GetValue(HotkeysViewProperty); }
      set { SetValue(HotkeysViewProperty, value); }
    }

    private IDialogSettings Settings
    {
      get { return (IDialogSettings)GetValue(SettingsProperty); }
      set { SetValue(SettingsProperty, value); }
    }

    public HotkeyListDialog()
    {
      // The lambda supplies defaults for the five list columns, keyed by name with their default
      // widths.
      Settings = DialogSettingsFactory.Acquire<HotkeyListDialog>(() =>
      {
        var settings = new DialogSettings();
        settings.Register("ActionDescription", DefaultColumnWidths.ActionName, true);
        settings.Register("KeyboardBinding", DefaultColumnWidths.KeyboardBinding, true);
        settings.Register("JoystickBinding", DefaultColumnWidths.JoystickBinding, true);
        settings.Register("KeypadBinding", DefaultColumnWidths.KeypadBinding, true);
        settings.Register("JogShuttleBinding", DefaultColumnWidths.JogShuttleBinding, true);
        return settings;
      });
      InitializeComponent();
    }
    
    private static void HotkeysChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      var dialog = (HotkeyListDialog) d;
      // The new value must be a non-null collection, because the ListCollectionView constructor
      // requires one.
      dialog.HotkeysView = new ListCollectionView(((ObservableCollection<HotkeyDisplayDO>) e.NewValue));
      // Builds the sorter on the new view and applies the initial Workspace/Action sort before
      // filtering and grouping are set.
      dialog.SetSorter();
      // The filter reads the search text each time it runs, so refreshing the view re-applies the
      // current text. Only action, joystick and keyboard text are searched. Keypad and jog shuttle
      // bindings are not.
      dialog.HotkeysView.Filter = o =>
      {
        var x = o as HotkeyDisplayDO;
        return x != null
          && SearchControl.FreeTextSearch(dialog.SearchControl.Text, x.Action, x.JoystickHotkey, x.KeyboardHotkey);
      };
      // Clearing first leaves exactly one grouping level, by Workspace.
      dialog.HotkeysView.GroupDescriptions.Clear();
      dialog.HotkeysView.GroupDescriptions.Add(new PropertyGroupDescription("Workspace"));
    }

    private void OnColumnHeaderClicked(object sender, RoutedEventArgs e)
    {
      // OriginalSource may be a child element rather than a header. In that case the cast yields
      // null.
      this.sorter.PerformSort(this, e.OriginalSource as GridViewColumnHeader);
    }

    private void SearchControl_TextChanged(object sender, Common.UI.Controls.TextEventArgs e)
    {
      // Refresh re-runs the filter lambda, which now sees the new text.
      this.HotkeysView.Refresh();
    }

    private void CloseButton_Click(object sender, RoutedEventArgs e)
    {
      Close();
    }

    private void RefreshButton_Click(object sender, RoutedEventArgs e)
    {
      // Replaces the collection, which rebuilds view, sort and grouping through HotkeysChanged.
      // The current search text still applies because the filter reads the control directly.
      this.Hotkeys = HotkeysCommands.CreateHotkeyDisplayCollection();
    }

    private void PrintButton_Click(object sender, RoutedEventArgs e)
    {
      var productInformation = ServiceResolver.Resolve<IProductInformation>();
      // The title combines the resource format, the product name and a two-part entry assembly
      // version, for example 2.5 from version 2.5.1.0.
      string format = string.Format(System.Globalization.CultureInfo.CurrentCulture, Properties.Resources.Hotkeys_PrintDialog_Title,
        productInformation.ProductName, System.Reflection.Assembly.GetEntryAssembly().GetName().Version.ToString(2));
      // The printer takes its document templates from the grid's resources.
      var printer = new HotkeyPrinter(this.grid.Resources);
      printer.Print(format, this.Hotkeys);
    }

    private void SetSorter()
    {
      this.sorter =
        new GridViewSorter
        {
          CollectionView = this.HotkeysView,
        };
      this.sorter.RegisterSortCombination(ActionColumn, "Action");
      this.sorter.RegisterSortCombination(KeyboardColumn, "KeyboardHotkey");
      this.sorter.RegisterSortCombination(JoystickColumn, "JoystickHotkey");
      this.sorter.RegisterSortCombination(KeypadColumn, "KeypadHotkey");
      this.sorter.RegisterSortCombination(JogShuttleColumn, "JogShuttleHotkey");
      // The primary sort by Workspace matches the grouping. Action is the secondary key and the
      // starting sort column.
      this.sorter.PrimaryProperty = "Workspace";
      this.sorter.SetSecondaryItem(this.ActionColumn);
      this.sorter.PerformSort(this, this.ActionColumn);
    }
  }
}
