namespace Client.Views.Add.Map.Private.Overview;

using System.ComponentModel;
using System.Windows.Input;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Client.Common.UI.Customization;
using Client.Views.Data;

public class OverviewItemViewModel : ViewModelBase
{
    public OverviewItemViewModel(ICustomizationClientSettings customizationClientSettings, MapLayoutItem layoutItem)
    {
        this.CustomizationClientSettings = customizationClientSettings;
        // Each command just negates its flag and has no can-execute condition.
        this.ShowCoverageColorPickerCommand = new RelayCommand(() => this.IsCoverageColorPickerOpened = !this.IsCoverageColorPickerOpened);
        this.ShowIconColorPickerCommand = new RelayCommand(() => this.IsIconColorPickerOpened = !this.IsIconColorPickerOpened);
        this.ShowLabelColorPickerCommand = new RelayCommand(() => this.IsLabelColorPickerOpened = !this.IsLabelColorPickerOpened);
        this.ToggleOverviewPanelCommand = new RelayCommand(() => this.IsOverviewPanelCollapsed = !this.IsOverviewPanelCollapsed);
        this.Icons = new ConcurrentObservableCollection<string>();

        // Assigning through the property runs RefreshCards, so the card flags match the initial
        // item.
        this.MapLayoutItem = layoutItem;
    }

    public ICommand ShowCoverageColorPickerCommand { get; }

    public ICommand ShowIconColorPickerCommand { get; }

    public ICommand ShowLabelColorPickerCommand { get; }

    public ICommand ToggleOverviewPanelCommand { get; }

    public bool IsCoverageColorPickerOpened
    {
        get => Get<bool>();
        set => Set(value);
    }

    public bool IsIconColorPickerOpened
    {
        get => Get<bool>();
        set => Set(value);
    }

    public bool IsLabelColorPickerOpened
    {
        get => Get<bool>();
        set => Set(value);
    }

    public bool ShowLabelName
    {
        get => Get<bool>();
        set => Set(value);
    }

    public bool ShowIcons
    {
        get => Get<bool>();
        set => Set(value);
    }

    public bool ShowCoverageAndDirectionArrow
    {
        get => Get<bool>();
        set
        {
            Set(value);
            // ShowCoverage reads this flag, so its change is raised as well.
            this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(this.ShowCoverage)));
        }
    }

    public bool ShowCoverageAndDirectionArrowSliders
    {
        get => Get<bool>();
        set
        {
            Set(value);
            // Both direction-arrow variants depend on this flag.
            this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(this.ShowDirectionArrowExpandable)));
            this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(this.ShowDirectionArrowNonExpandable)));
        }
    }

    public bool ShowCoverageMultiOptions
    {
        get => Get<bool>();
        set => Set(value);
    }

    /// <summary>
    /// This is true only for an item without LabelParameters; with no item it is false.
    /// </summary>
    public bool ShowIconSettings => this.MapLayoutItem is not null && this.MapLayoutItem?.LabelParameters == null;

    /// <summary>
    /// This requires an item with icon parameters, no label parameters, and the option turned on.
    /// </summary>
    public bool ShowRecordingIndicatorsVisible => this.MapLayoutItem is not null && !this.IsLabelSelected && this.MapLayoutItem?.IconParameters is not null && this.ShowRecordingIndicatorOptions;

    public bool ShowRecordingIndicatorOptions
    {
        get => Get<bool>();
        set
        {
            Set(value);
            this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(this.ShowRecordingIndicatorsVisible)));
        }
    }

    public bool IsIconCardCollapsed
    {
        get => Get<bool>();
        set => Set(value);
    }

    public bool IsNameCardCollapsed
    {
        get => Get<bool>();
        set => Set(value);
    }

    public bool IsCoverageAreaCardCollapsed
    {
        get => Get<bool>();
        set => Set(value);
    }

    public bool IsDirectionCardCollapsed
    {
        get => Get<bool>();
        set => Set(value);
    }

    public bool IsRecordingIndicatorsCardCollapsed
    {
        get => Get<bool>();
        set => Set(value);
    }

    public bool IsLabelCardCollapsed
    {
        get => Get<bool>();
        set => Set(value);
    }

    public bool IsOverviewPanelCollapsed
    {
        get => Get<bool>();
        set => Set(value);
    }

    public MapLayoutItem? MapLayoutItem
    {
        get => Get<MapLayoutItem>();
        set
        {
            Set(value);
            // RefreshCards runs after Set, so the computed properties it raises already read the
            // new item.
            this.RefreshCards(value);
        }
    }

    public bool IsLabelSelected => this.MapLayoutItem?.LabelParameters is not null;

    /// <summary>
    /// With no item, IsIconSelected is true, so ShowCoverage and ShowLabelCard both default to
    /// true.
    /// </summary>
    public bool IsIconSelected => this.MapLayoutItem?.IconParameters is not null || this.MapLayoutItem is null;

    public bool ShowCoverage => this.IsIconSelected && (this.ShowCoverageAndDirectionArrow || this.MapLayoutItem is null);

    /// <summary>
    /// The expandable and non-expandable flags are exact complements, so exactly one of them is
    /// true at any time.
    /// </summary>
    public bool ShowDirectionArrowExpandable => this.MapLayoutItem is null || this.ShowCoverageAndDirectionArrowSliders;

    public bool ShowDirectionArrowNonExpandable => this.MapLayoutItem is not null && !this.ShowCoverageAndDirectionArrowSliders;

    public bool ShowLabelCard => this.MapLayoutItem is null || this.IsLabelSelected;

    public ICustomizationClientSettings CustomizationClientSettings { get; }

    public IConcurrentObservableCollection<string> Icons
    {
        get => Get<IConcurrentObservableCollection<string>>();
        set => Set(value);
    }

    private void RefreshCards(MapLayoutItem? item)
    {
        // With no item, all six cards collapse, even though several Show* values are true for a
        // null item.
        if (item is null)
        {
            this.IsLabelCardCollapsed = true;
            this.IsIconCardCollapsed = true;
            this.IsNameCardCollapsed = true;
            this.IsCoverageAreaCardCollapsed = true;
            this.IsRecordingIndicatorsCardCollapsed = true;
            this.IsDirectionCardCollapsed = true;
            this.RaiseComputedProperties();
            return;
        }
        // An item can carry both label and icon parameters, and then both sets of cards are
        // expanded.
        if (this.IsLabelSelected)
        {
            this.IsLabelCardCollapsed = false;
        }
        else
        {
            this.IsLabelCardCollapsed = true;
        }
        if (this.IsIconSelected)
        {
            this.IsIconCardCollapsed = false;
            this.IsNameCardCollapsed = false;
            this.IsCoverageAreaCardCollapsed = false;
            this.IsRecordingIndicatorsCardCollapsed = false;
            this.IsDirectionCardCollapsed = false;
        }
        else
        {
            this.IsDirectionCardCollapsed = true;
            this.IsIconCardCollapsed = true;
            this.IsNameCardCollapsed = true;
            this.IsCoverageAreaCardCollapsed = true;
            this.IsRecordingIndicatorsCardCollapsed = true;
        }

        this.RaiseComputedProperties();
    }

    /// <summary>
    /// Any new computed property that depends on MapLayoutItem must be raised here, or the view
    /// will not refresh it when the item changes.
    /// </summary>
    private void RaiseComputedProperties()
    {
        this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(this.IsLabelSelected)));
        this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(this.IsIconSelected)));
        this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(this.ShowCoverage)));
        this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(this.ShowLabelCard)));
        this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(this.ShowIconSettings)));
        this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(this.ShowRecordingIndicatorsVisible)));
        this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(this.ShowDirectionArrowExpandable)));
        this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(this.ShowDirectionArrowNonExpandable)));
    }
}
