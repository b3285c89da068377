/*
 * Keeps the menu of web page features for one web page and exposes it as menu item view models.
 * Start subscribes to the feature cache and builds the list once; cache events for this page
 * rebuild it and raise MenuItemsUpdated, and Stop detaches the handlers. Each action feature
 * becomes a command: when it runs, it shows the input window for the action's parameters, waits
 * for the user's choices and sends them with the trigger request through the feature facade. Group
 * features become disabled parent items whose children are built by the same recursion.
 */
using Telvonex.UI.Mvvm;
using Telvonex.Core.Logging;
using Client.Common;
using Client.Common.Cache.WebPageFeatures;
using Client.Common.Cache.WebPageFeatures.Data;
using Client.Common.Telemetering;
using Client.Common.UI;
using Client.Views.Map;
using Client.Views.OnScreenControl.UI;
using Client.Views.OnScreenControl.UI.Parameters;
// UI and UI.Parameters hold two copies of the parameter view models; the behaviors use UI.Parameters
using RangeParameterViewModel = Client.Views.OnScreenControl.UI.Parameters.RangeParameterViewModel;
using MultiOptionParameterViewModel = Client.Views.OnScreenControl.UI.Parameters.MultiOptionParameterViewModel;
using System.Collections.Generic;
using System.Globalization;

namespace Client.Views.OnScreenControl;

public class OnScreenControlWebMapItemService : IOnScreenControlWebMapItemService
{
    private readonly IViewService viewService;
    private readonly IWebPageFeatureCacheService webPageFeatureCacheService;
    private readonly MapViewModel mapViewModel;
    private readonly WindowsClientApi.Services.WebPageFeatures.IWebPageFeatureFacade webPageFeatureFacade;
    private readonly WebPageId webPageId;
    /// <summary>
    /// Shared menu list; reads and writes go only through the Guard's Read and Write lambdas,
    /// because cache events can rebuild it while callers read it.
    /// </summary>
    private readonly Guard<List<MenuItemViewModel>> menuItems;

    public OnScreenControlWebMapItemService(
        IViewService viewService,
        IWebPageFeatureCacheService webPageFeatureCacheService,
        MapViewModel mapViewModel,
        WindowsClientApi.Services.WebPageFeatures.IWebPageFeatureFacade webPageFeatureFacade,
        WebPageId webPageId)
    {
        this.viewService = viewService;
        this.webPageFeatureCacheService = webPageFeatureCacheService;
        this.mapViewModel = mapViewModel;
        this.webPageFeatureFacade = webPageFeatureFacade;
        this.webPageId = webPageId;
        this.menuItems = new ();
    }

    public event EventHandler<OnScreenControlResponseEventArgs> ResponseRetrieved;

    public event EventHandler<EventArgs> MenuItemsUpdated;

    /// <summary>
    /// Handlers are attached before the first build so a cache change during the build still leads
    /// to a rebuild; Stop must detach all three to release this service.
    /// </summary>
    public void Start()
    {
        webPageFeatureCacheService.WebPageFeaturesAdded += OnWebPageFeaturesChanged;
        webPageFeatureCacheService.WebPageFeaturesUpdated += OnWebPageFeaturesChanged;
        webPageFeatureCacheService.WebPageFeaturesRemoved += OnWebPageFeaturesChanged;

        PopulateMenuItems();        
    }

    public void Stop()
    {
        webPageFeatureCacheService.WebPageFeaturesAdded -= OnWebPageFeaturesChanged;
        webPageFeatureCacheService.WebPageFeaturesUpdated -= OnWebPageFeaturesChanged;
        webPageFeatureCacheService.WebPageFeaturesRemoved -= OnWebPageFeaturesChanged;
    }

    public IList<MenuItemViewModel> GetMenuItems()
    {
        // ToList makes a new list, so callers get a snapshot that later rebuilds do not change.
        return this.menuItems.Read(items => items.ToList());
    }

    private void OnWebPageFeaturesChanged(object sender, WebPageFeaturesEventArgs e)
    {
        // Events can name several pages; the menu is rebuilt only when one of them, cast to DbId,
        // equals this service's page.
        if (e.WebPageIds.Any(id => (DbId)id == this.webPageId))
        {
            PopulateMenuItems();
        }
    }

    private void PopulateMenuItems()
    {
        var webPageFeatures = this.webPageFeatureCacheService.GetWebPageFeatures(id => (DbId)id == this.webPageId);

        var viewModels = ToMenuItemViewModels(webPageFeatures);

        // View models are built before entering Write, so only the clear-and-fill swap runs inside
        // the guard.
        this.menuItems.Write(items=>
        {
            items.Clear();
            items.AddRange(viewModels);
        });

        // Raised with null arguments; listeners should call GetMenuItems rather than read the
        // event data.
        this.MenuItemsUpdated?.Invoke(this, null);
    }

    private IEnumerable<MenuItemViewModel> ToMenuItemViewModels(IReadOnlyList<WebPageFeature> webPageFeatures)
    {
        IList<MenuItemViewModel> menuItems = new List<MenuItemViewModel>();
        // A null feature list gives an empty menu instead of an exception.
        if (webPageFeatures is null)
        {
            return menuItems;
        }

        foreach (var webPageFeature in webPageFeatures)
        {
            if (webPageFeature is WebPageFeatureAction action)
            {
                // The can-execute lambda reads action.IsEnabled each time it is asked, so it
                // follows the captured action object rather than a copy of the flag.
                var command = new RelayCommandAsync(this.TriggerOnScreenControlAsync, a=> action.IsEnabled);
                var onScreenControlParameters = ToOnScreenControlParameters(action.Parameters);
                // Input view models are built once per rebuild and passed back to
                // TriggerOnScreenControlAsync as the command parameter.
                var commandParameter = new OnScreenControlWebMapItemCommandParameter(action.Id, onScreenControlParameters);

                menuItems.Add(new MenuItemViewModel
                    (EscapeUnderscore(webPageFeature.Name), UserInteractionTelemetryResources.WebPageFeatureSelected,
                        command, commandParameter, toolTipText: webPageFeature.Tooltip, imageFeatureId: webPageFeature.Id));
            }
            else if (webPageFeature is WebPageFeatureGroup group)
            {
                // Groups recurse into their child features and are created with isEnabled false,
                // so they act only as submenu headers.
                menuItems.Add(new MenuItemViewModel(EscapeUnderscore(webPageFeature.Name), ToMenuItemViewModels(group.Features),
                    toolTipText: webPageFeature.Tooltip, imageFeatureId: webPageFeature.Id, isEnabled: false));
            }
        }

        return menuItems;
    }

    private async Task TriggerOnScreenControlAsync(object parameter)
    {
        var webMapItemCommandParameter = (OnScreenControlWebMapItemCommandParameter)parameter;
        var onScreenControlWindowViewModel = this.mapViewModel.OnScreenControlWindowViewModel;
        // A second trigger while the input window is already open is ignored.
        if (onScreenControlWindowViewModel is {IsOpen: true})
        {
            return;
        }

        IList<ParameterBase> selectedParameters = new List<ParameterBase>();

        // The window is shown only when there is a window view model and at least one parameter;
        // otherwise the feature is triggered at once with an empty parameter list.
        if (onScreenControlWindowViewModel != null && webMapItemCommandParameter.Parameters.Any())
        {
            ShowOnScreenControlInputWindow(onScreenControlWindowViewModel, webMapItemCommandParameter.Parameters);
            try
            {
                // OpenAsync finishes once the user has passed every input step; if the steps are
                // cancelled, it throws OperationCanceledException.
                selectedParameters = await onScreenControlWindowViewModel.OpenAsync();
            }
            catch (OperationCanceledException e)
            {
                // A cancelled input sequence is logged and the trigger request is not sent.
                Log.Info("Triggering of on screen control canceled {0}", e);
                return;
            }
        }

        await this.TriggerAsync(webMapItemCommandParameter.WebPageFeatureId, selectedParameters);
    }

    private void ShowOnScreenControlInputWindow(OnScreenControlWindowViewModel onScreenControlWindowViewModel,
        IList<OnScreenControlParameterViewModelBase> parameters)
    {
        // Inputs and host are set before Show so OpenAsync and the host-dependent logic see them.
        onScreenControlWindowViewModel.InputViewModels = parameters;
        onScreenControlWindowViewModel.HostViewModel = this.mapViewModel;
        this.viewService.Show<OnScreenControlInputWindow>(this.mapViewModel, onScreenControlWindowViewModel);
    }

    private async Task TriggerAsync(string webPageFeatureId, IList<ParameterBase> parameters)
    {
        // The page id is rebuilt as the API's DTO from the server id, cast to Guid, and the
        // database id.
        var webPageIdDto = new WindowsClientApi.Services.WebPages.Dtos.WebPageIdDto(
            (Guid) this.webPageId.ServerId, this.webPageId.DatabaseId);
        await this.webPageFeatureFacade.TriggerWebPageFeatureEventAsync(webPageIdDto, webPageFeatureId, ToSelectedParameters(parameters));
    }

    private static IReadOnlyDictionary<string, string> ToSelectedParameters(IEnumerable<ParameterBase> parameters)
    {
        var selectedParameters = new Dictionary<string, string>();
        foreach (var param in parameters)
        {
            // Multi-option values are sent as their selected option value.
            if (param is MultiOptionParameter multiOption)
            {
                selectedParameters.Add(multiOption.ParameterName, multiOption.SelectedValue);
            }
            else if (param is RangeParameter range)
            {
                // Invariant culture keeps the decimal point fixed, so 2.5 is sent as "2.5"
                // whatever the user's locale.
                selectedParameters.Add(range.ParameterName, range.SelectedValue.ToString(CultureInfo.InvariantCulture));            
            }
            else
            {
                // Other parameter types are logged and left out of the dictionary; a repeated
                // ParameterName makes Dictionary.Add throw ArgumentException.
                Log.Warn($"Not supported parameter of type '{param?.GetType().Name}' in OnScreenControls");
            }
        }

        return selectedParameters;
    }

    private static IList<OnScreenControlParameterViewModelBase> ToOnScreenControlParameters(IEnumerable<WebPageFeatureParameter> webPageFeatureParameters)
    {
        IList<OnScreenControlParameterViewModelBase> onScreenControlFeatureParameters = new List<OnScreenControlParameterViewModelBase>();
        if (webPageFeatureParameters is null)
        {
            return onScreenControlFeatureParameters;
        }

        foreach (var featureParameter in webPageFeatureParameters)
        {
            // Only range and enum parameters become input steps; any other parameter type is
            // silently dropped.
            if (featureParameter is WebPageFeatureRangeParameter rangeParameter)
            {
                onScreenControlFeatureParameters.Add(ToRangeParameter(rangeParameter));
            }
            else if (featureParameter is WebPageFeatureEnumParameter enumParameter)
            {
                onScreenControlFeatureParameters.Add(ToMultiOptionParameter(enumParameter));
            }            
        }

        return onScreenControlFeatureParameters;        
    }

    private static RangeParameterViewModel ToRangeParameter(WebPageFeatureRangeParameter webPageFeatureRangeParameter)
    {
        // A missing Min or Max falls back to the int extreme, so Min null and Max 10 gives a range
        // from int.MinValue to 10, with a step of 1.
        var rangeParameter = new RangeParameter
        {
            ParameterName = webPageFeatureRangeParameter.Id,
            NiceName = webPageFeatureRangeParameter.Name,
            Minimum = webPageFeatureRangeParameter.Min ?? int.MinValue,
            Maximum = webPageFeatureRangeParameter.Max ?? int.MaxValue,
            Step = 1
        };

        return new RangeParameterViewModel(rangeParameter);
    }

    private static MultiOptionParameterViewModel ToMultiOptionParameter(WebPageFeatureEnumParameter webPageFeatureEnumParameter)
    {
        var multiOptionParameter = new MultiOptionParameter
        {
            ParameterName = webPageFeatureEnumParameter.Id,
            NiceName = webPageFeatureEnumParameter.Name,
            Values = webPageFeatureEnumParameter.Options.Convert(ToMultiOptionValue)
        };

        return new MultiOptionParameterViewModel(multiOptionParameter);
    }

    private static MultiOptionValue ToMultiOptionValue(WebPageFeatureEnumOption webPageFeatureEnumOption)
    {
        return new MultiOptionValue(webPageFeatureEnumOption.Id, EscapeUnderscore(webPageFeatureEnumOption.Name));
    }

    /// <summary>
    /// WPF reads a single underscore in a label as an access-key marker, so doubling it shows a
    /// literal underscore; "A_B" becomes "A__B".
    /// </summary>
    private static string EscapeUnderscore(string text)
    {
        return text.Replace("_", "__", StringComparison.Ordinal);
    }
}
