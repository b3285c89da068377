using System;
using System.Threading.Tasks;
using Telvonex.UI.Mvvm;
using Client.Application.Help;
using WindowsClientApi.Common;
using WindowsClientApi.Common.UserHandling.PrincipalIdentity;

namespace Client.Configuration.Tab.ConfigurationItems
{
  /// <summary>
  /// This is the base class for all configuration items used in the menu of the configuration tab.
  /// It is also used to store additional properties.
  /// </summary>
  public abstract class ConfigurationItemBase : ViewModelBase, IConfigurationItem
  {
    /// <param name="title">Title of the configuration item</param>
    /// /// <param name="toolTip">ToolTip of the configuration item</param>
    /// <param name="productionStatus">Production status of the configuration item</param>
    protected ConfigurationItemBase(
      string title,
      string toolTip,
      ProductionStatus productionStatus)
    {
      Title = title;
      ToolTip = toolTip;
      ProductionStatus = productionStatus;
    }

    public string Title
    {
      get => Get<string>();
      protected set => Set(value);
    }

    /// <summary>
    /// Set true by OnNavigatedTo and false by OnNavigatedFrom. Overrides of those methods must call
    /// the base to keep it in step.
    /// </summary>
    public virtual bool IsNavigatedTo
    {
      get => Get<bool>();
      private set => Set(value);
    }

    public ProductionStatus ProductionStatus
    {
      get => Get<ProductionStatus>();
      protected set => Set(value);
    }

    public abstract string HelpTopic { get; }

    public abstract string AutomationId { get; }

    public abstract string TelemetryName { get; }

    public abstract string Group { get; }

    public abstract string IconTemplateKey { get; }

    public abstract ConfigureItemId NavigationId { get; }

    public virtual Guid TabId { get; set; }

    public string ToolTip
    {
      get => Get<string>();
      protected set => Set(value);
    }

    public abstract int WebPageOrderId { get; }

    public virtual bool IsActive { get; set; }

    /// <summary>
    /// The values the menu filter matches against. By default these are the title and the group.
    /// </summary>
    public virtual object[] GetFilterableObjects()
    {
      return new object[] { Title, Group };
    }

    public virtual void OnNavigatedTo(bool initial)
    {
      IsNavigatedTo = true;
    }

    /// <summary>
    /// Returning false keeps the user on the page. This base never blocks leaving the page, nor
    /// closing the tab.
    /// </summary>
    public virtual Task<bool> OnNavigatingFromAsync(bool isForced = false)
    {
      return Task.FromResult(true);
    }

    public virtual void OnNavigatedFrom(bool initial)
    {
      IsNavigatedTo = false;
    }

    public virtual Task<bool> OnTabRemovingAsync(bool isForced = false)
    {
      return Task.FromResult(true);
    }

    /// <summary>
    /// Is called when the configuration item is removed either by being closed or by the whole tab being closed.
    /// Resets the data <see cref="OnTabRemovingAsync"/> was called.
    /// </summary>
    public virtual void OnTabRemoved()
    {
    }

    public abstract bool HasAccess(TotalUserPermissionsDto permissions);
  }
}
