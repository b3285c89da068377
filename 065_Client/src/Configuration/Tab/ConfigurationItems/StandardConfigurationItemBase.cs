using System;
using System.Threading.Tasks;
using Telvonex.UI.Mvvm;
using Client.Application.Help;
using Client.Common.Telemetering;
using Telvonex.UI.Telemetry;
using WindowsClientApi.Common;
using WindowsClientApi.Common.UserHandling.PrincipalIdentity;

namespace Client.Configuration.Tab.ConfigurationItems
{
  using System.Windows;

  /// <summary>
  /// Base for settings pages that warn about unsaved changes before the user leaves the page or
  /// closes the tab. Subclasses report changes through HasUnsavedChanges and provide ApplyCommand.
  /// </summary>
  public abstract class StandardConfigurationItemBase : ViewModelBase,
    IStandardConfigurationItem
  {
    protected StandardConfigurationItemBase(IViewService viewService)
    {
      this.viewService = viewService;
    }

    public virtual ProductionStatus ProductionStatus => ProductionStatus.Undefined;

    public virtual bool IsNavigatedTo
    {
      get => Get<bool>();
      private set => Set(value);
    }

    public System.Windows.Input.ICommand ApplyCommand { get; set; }

    /// <summary>
    /// Defaults to false, so no prompt is ever shown unless a subclass overrides this.
    /// </summary>
    public virtual bool HasUnsavedChanges => false;

    public virtual object[] GetFilterableObjects()
    {
      return new object[] { Title, Group };
    }

    public virtual void OnNavigatedTo(bool initial)
    {
      IsNavigatedTo = true;
    }

    public virtual async Task<bool> OnNavigatingFromAsync(bool isForced = false)
    {
      // A forced navigation skips the unsaved-changes prompt and always lets the user leave.
      if (isForced)
      {
        return true;
      }

      return await HandleUnsavedChangesWhenLeavingWarningAsync();
    }

    public virtual void OnNavigatedFrom(bool initial)
    {
      IsNavigatedTo = false;
    }

    public virtual async Task<bool> OnTabRemovingAsync(bool isForced = false)
    {
      // A forced close skips the prompt, just as a forced navigation does.
      if (isForced)
      {
        return true;
      }

      return await HandleUnsavedChangesWhenLeavingWarningAsync();
    }

    /// <summary>
    /// Is called when the configuration item is removed either by being closed or by the whole tab being closed.
    /// Resets the data <see cref="OnTabRemovingAsync"/> was called.
    /// </summary>
    public virtual void OnTabRemoved()
    {
    }

    public abstract string HelpTopic { get; }

    public abstract string AutomationId { get; }

    public abstract string TelemetryName { get; }

    public virtual bool IsActive { get; set; }

    public abstract string Title { get; }

    public virtual Guid TabId { get; set; }

    public abstract string ToolTip { get; }

    public virtual int WebPageOrderId => 0;

    public abstract string Group { get; }

    public abstract string IconTemplateKey { get; }

    public abstract ConfigureItemId NavigationId { get; }

    public abstract bool HasAccess(TotalUserPermissionsDto permissions);

    private readonly IViewService viewService;

    /// <summary>
    ///   <para>
    ///     If there are unsaved changes, this method will ask the user if they
    ///     want to save the unsaved changes, or discard them when leaving the
    ///     tab.
    ///   </para>
    ///   <para>
    ///     If cancel is clicked, navigation will stop, the ui will remain the
    ///     same as before the click and <see cref="OnNavigatedFrom"/> will not
    ///     be executed.
    ///   </para>
    ///   <para/>
    /// </summary>
    /// <returns>When cancel is clicked, <c>false</c> is returned. Otherwise, <c>true</c> is returned.</returns>
    private async Task<bool> HandleUnsavedChangesWhenLeavingWarningAsync()
    {
      if (HasUnsavedChanges == false)
      {
        return true;
      }

      // If the changes can be applied, the user may save, discard or stay. If not, the user can
      // only discard or stay.
      if (ApplyCommand?.CanExecute(null) == true)
      {
        var result = viewService.ShowMessageBoxWithTelemetry(this,
          Properties.Resources.Tab_Closing_UnsavedChanges_Question,
          Title,
          MessageBoxButton.YesNoCancel,
          MessageBoxImage.Warning,
          UserInteractionTelemetryResources.SaveChangesBeforeLeaving);

        if (result == MessageBoxResult.Cancel)
        {
          return false;
        }

        if (result == MessageBoxResult.Yes)
        {
          // An async apply is awaited, so leaving the page goes on only after it has finished.
          // Answering No leaves without applying.
          if (ApplyCommand is IAsyncCommand asyncCommand)
          {
            await asyncCommand.ExecuteAsync(null);
          }
          else
          {
            ApplyCommand?.Execute(null);
          }
        }
      }
      else
      {
        var result = viewService.ShowMessageBoxWithTelemetry(this,
          Properties.Resources.Tab_Closing_UnsavedChanges_Warning,
          Title,
          MessageBoxButton.OKCancel,
          MessageBoxImage.Warning,
          UserInteractionTelemetryResources.ClosingThisTabWillDiscardChanges);

        // Any answer other than OK, including closing the box, keeps the user on the page.
        if (result != MessageBoxResult.OK)
        {
          return false;
        }
      }

      return true;
    }
  }
}
