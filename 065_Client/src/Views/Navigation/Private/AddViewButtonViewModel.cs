/*
 * Backs an add-view button with a drop-down menu of commands that create new views. The
 * constructor builds the menu once: it calls each command factory with the same CommandOptions and
 * wraps the command's Execute and CanExecute in a MenuItemViewModel. The button is enabled only
 * when the IsEnabled flag is set and the user's cached permissions allow editing views. Change
 * notices for that derived value come from the IsEnabled setter and from the permission cache's
 * change event. The view model listens to that event only between OnLoaded and OnUnloaded.
 */
namespace Client.Views.Navigation.Private
{
  using System;
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.Windows.Input;

  using Client.Views.Navigation.Commands;
  using Client.Common.Cache.Permission;
  using Client.Common.UI;
  using Client.Themes.Svg;
  using Client.Properties;

  using Telvonex.UI.Mvvm;

  public class AddViewButtonViewModel : ViewModelBase
  {
    /// <summary>
    /// Supplies CanEditViews for IsAddButtonEnabled and the event that forces it to be re-read.
    /// </summary>
    private readonly IUserPermissionsCacheService permissionsCacheService;

    /// <summary>
    /// Each factory is called once, in CreateMenuItems, to build the command behind one menu item.
    /// </summary>
    private readonly Func<CommandOptions, AddCameraViewCommand> addCameraViewCommandProvider;
    private readonly Func<CommandOptions, AddGridViewCommand> addGridViewCommandProvider;
    private readonly Func<CommandOptions, AddGroupViewCommand> addGroupViewCommandProvider;
    private readonly Func<CommandOptions, AddMapViewCommand> addMapViewCommandProvider;
    private readonly Func<CommandOptions, AddSequenceViewCommand> addSequenceViewCommandProvider;
    private readonly Func<CommandOptions, AddWebpageViewCommand> addWebpageViewCommandProvider;

    public AddViewButtonViewModel(IUserPermissionsCacheService permissionsCacheService, Func<CommandOptions, AddCameraViewCommand> addCameraViewCommandProvider, Func<CommandOptions, AddGridViewCommand> addGridViewCommandProvider, Func<CommandOptions, AddGroupViewCommand> addGroupViewCommandProvider, Func<CommandOptions, AddSequenceViewCommand> addSequenceViewCommandProvider, Func<CommandOptions, AddWebpageViewCommand> addWebpageViewCommandProvider, CommandOptions commandOptions, Func<CommandOptions, AddMapViewCommand> addMapViewCommandProvider)
    {
      this.permissionsCacheService = permissionsCacheService;
      this.addCameraViewCommandProvider = addCameraViewCommandProvider;
      this.addGridViewCommandProvider = addGridViewCommandProvider;
      this.addGroupViewCommandProvider = addGroupViewCommandProvider;
      this.addSequenceViewCommandProvider = addSequenceViewCommandProvider;
      this.addWebpageViewCommandProvider = addWebpageViewCommandProvider;
      this.addMapViewCommandProvider = addMapViewCommandProvider;

      // Items must exist before CreateMenuItems runs, because that method only appends to it.
      this.Items = new List<MenuItemViewModel>();
      this.CreateMenuItems(commandOptions);

      this.IsOpen = false;
      // Assigning through the setter also raises the IsAddButtonEnabled notification.
      this.IsEnabled = true;
    }

    public bool IsOpen
    {
      get { return Get<bool>(); }
      set { Set(value); }
    }

    public bool IsAddButtonEnabled
    {
      // Computed on each read with no stored value, so bindings update only through the explicit
      // notices. A null cache or null TotalPermissions gives false.
      get { return this.IsEnabled && (this.permissionsCacheService?.TotalPermissions?.CanEditViews ?? false); }
    }
	  
    public bool IsEnabled
    {
      get { return Get<bool>(); }
      set
      {
        Set(value);
        // Without this, bindings to the derived IsAddButtonEnabled would keep the old value.
        this.OnPropertyChanged(new PropertyChangedEventArgs("IsAddButtonEnabled"));
      }
    }

    public System.Collections.Generic.IList<MenuItemViewModel> Items
    {
      get { return Get<IList<MenuItemViewModel>>(); }
      set { Set(value); }
    }

    /// <summary>
    /// Appends seven items in a fixed order: grid, sequence, camera, map, web page, an item built
    /// with no arguments, then group. The method is public, and calling it again appends a second
    /// copy of all seven.
    /// </summary>
    public void CreateMenuItems(CommandOptions commandOptions)
    {
      this.Items.Add(this.CreateGridViewMenuItem(commandOptions));
      this.Items.Add(this.CreateSequenceViewMenuItem(commandOptions));
      this.Items.Add(this.CreateCameraViewMenuItem(commandOptions));
      this.Items.Add(this.CreateMapViewMenuItem(commandOptions));
      this.Items.Add(this.CreateWebPageViewMenuItem(commandOptions));

      this.Items.Add(new MenuItemViewModel());

      this.Items.Add(this.CreateGroupViewMenuItem(commandOptions));
    }

    public override void OnLoaded()
    {
      base.OnLoaded();
      // Pairs with the removal in OnUnloaded, so permission changes reach this view model only
      // while it is loaded.
      this.permissionsCacheService.TotalPermissionsChanged += this.OnTotalPermissionsChanged;
    }

    public override void OnUnloaded()
    {
      base.OnUnloaded();
      this.permissionsCacheService.TotalPermissionsChanged -= this.OnTotalPermissionsChanged;
    }

    private MenuItemViewModel CreateGridViewMenuItem(CommandOptions commandOptions)
    {
      ICommand command = this.addGridViewCommandProvider(commandOptions);
      // The menu item keeps the command only through its Execute and CanExecute delegates, along
      // with a label resource, an icon template key and a fixed identifier string.
      return new MenuItemViewModel(Resources.AddViewMenuItem_NewGridView, command.Execute, command.CanExecute, IconKeys.AddSplitViewIconTemplate, "split_view_menuitem");
    }

    private MenuItemViewModel CreateSequenceViewMenuItem(CommandOptions commandOptions)
    {
      ICommand command = this.addSequenceViewCommandProvider(commandOptions);
      return new MenuItemViewModel(Resources.AddViewMenuItem_NewSequenceView, command.Execute, command.CanExecute, IconKeys.AddSequenceViewIconTemplate, "sequence_menuitem");
    }

    private MenuItemViewModel CreateCameraViewMenuItem(CommandOptions commandOptions)
    {
      ICommand command = this.addCameraViewCommandProvider(commandOptions);
      return new MenuItemViewModel(Resources.AddViewMenuItem_NewCameraView, command.Execute, command.CanExecute, IconKeys.AddCameraViewIconTemplate, "camera_view_menuitem");
    }

    private MenuItemViewModel CreateMapViewMenuItem(CommandOptions commandOptions)
    {
      ICommand command = this.addMapViewCommandProvider(commandOptions);
      return new MenuItemViewModel(Resources.AddViewMenuItem_NewMapView, command.Execute, command.CanExecute, IconKeys.AddMapViewIconTemplate, "map_view_menuitem");
    }

    private MenuItemViewModel CreateWebPageViewMenuItem(CommandOptions commandOptions)
    {
      ICommand command = this.addWebpageViewCommandProvider(commandOptions);
      return new MenuItemViewModel(Resources.AddViewMenuItem_NewWebPageView, command.Execute, command.CanExecute, IconKeys.AddWebViewIconTemplate, "web_page_menuitem");
    }

    private MenuItemViewModel CreateGroupViewMenuItem(CommandOptions commandOptions)
    {
      ICommand command = this.addGroupViewCommandProvider(commandOptions);
      return new MenuItemViewModel(Resources.AddViewMenuItem_NewGroupView, command.Execute, command.CanExecute, IconKeys.AddFolderIconTemplate, "group_view_menuitem");
    }

    private void OnTotalPermissionsChanged(object sender, EventArgs e)
    {
      // Makes bindings re-read IsAddButtonEnabled against the new permissions.
      this.OnPropertyChanged(new PropertyChangedEventArgs("IsAddButtonEnabled"));
    }
  }
}
