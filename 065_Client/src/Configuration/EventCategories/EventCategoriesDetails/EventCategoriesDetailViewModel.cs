/*
 * Edits one or more selected event categories at once. UpdateSelectedCategories loads their shared
 * name, colour and keep time into bindable properties, and uses null tri-state flags where the
 * selection disagrees. The paired setters (IsKeepTimeLimited with KeepTime, IsUsingColor with
 * Color) keep each other in step. UpdateCommand is enabled while HasChanges finds a selected
 * category that differs from the form. It asks before lowering retention, sends the edit through
 * the event category service and then copies it into the local category objects. The name is
 * checked against other categories of the same server held in the cache.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Telemetry;
using Client.Common.Cache.EventCategory;
using Client.Common.Telemetering;
using Client.Common.UI.ValidationRules;
using Client.Properties;

namespace Client.Configuration.EventCategories.EventCategoriesDetails;

public partial class EventCategoriesDetailViewModel : ViewModelBase
{
    private readonly IViewService viewService;
    private readonly IEventCategoryService eventCategoryService;
    private readonly IEventCategoryCacheService eventCategoryCacheService;

    /// <summary>
    /// Filled in when keep-time limiting is switched on while no keep time is set.
    /// </summary>
    private static readonly TimeSpan DefaultKeepTime = TimeSpan.FromDays(90);
    private static readonly Color DefaultColor = (Color)ColorConverter.ConvertFromString("#FF8C00");

    /// <summary>
    /// Starts empty so the command predicate and validation never see null.
    /// </summary>
    private IReadOnlyList<EventCategoryViewModel> selectedCategories = new List<EventCategoryViewModel>();

    public EventCategoriesDetailViewModel(IViewService viewService, IEventCategoryService eventCategoryService,
        IEventCategoryCacheService eventCategoryCacheService)
    {
        this.viewService = viewService;
        this.eventCategoryService = eventCategoryService;
        this.eventCategoryCacheService = eventCategoryCacheService;

        // CanExecute is re-queried after CommandManager.InvalidateRequerySuggested, which is
        // raised after a new selection is loaded and after a save.
        UpdateCommand = new RelayCommandAsync(UpdateCategoryAsync, () => selectedCategories.Any(HasChanges));
        ShowColorPickerCommand = new RelayCommand(() => IsColorPickerOpened = !IsColorPickerOpened);

        // Only the first selected category is checked; IsNameValidAndUnique treats a null Name, as
        // with several selected, as valid.
        RegisterValidators(() => Name,
            new TrueOnBoolFuncValidationRule(Resources.EventCategoriesView_NameAlreadyExists)
                { BoolFunc = () => IsNameValidAndUnique(selectedCategories.FirstOrDefault()) });
    }

    public bool IsEditEnabled
    {
        get => Get<bool>();
        set => Set(value);
    }

    public string Name
    {
        get => Get<string>();
        // Only leading whitespace is dropped while typing, so a space typed between words
        // survives; the full trim happens on save.
        set => Set(value?.TrimStart());
    }

    public bool IsNameEditable
    {
        get => Get<bool>();
        set => Set(value);
    }

    public bool? IsKeepTimeLimited
    {
        get => Get<bool?>();
        set
        {
            // True fills in the default keep time when none is set, false clears it, and null
            // (mixed selection) leaves KeepTime as it is.
            Set(value);
            if (value == true && KeepTime == null)
            {
                KeepTime = DefaultKeepTime;
            }
            else if (value == false && KeepTime != null)
            {
                KeepTime = null;
            }
        }
    }

    public TimeSpan? KeepTime
    {
        get => Get<TimeSpan?>();
        set
        {
            // Storing null leaves IsKeepTimeLimited untouched, so a mixed selection can keep a
            // null flag.
            if (value == null)
            {
                Set<TimeSpan?>(null);
            }

            if (value is { } days)
            {
                // Clamps whole days into MinRetentionTime..MaxRetentionTime: 0 days becomes 1,
                // 12000 becomes 9999, and 36 hours becomes 1.
                var travelValue = Math.Min(MaxRetentionTime, Math.Max(days.Days, MinRetentionTime));
                Set(TimeSpan.FromDays(travelValue));
                // Any real keep time switches limiting on; the flag setter then sees a keep time
                // and changes nothing.
                IsKeepTimeLimited = true;
            }
        }
    }

    public bool? IsUsingColor
    {
        get => Get<bool?>();
        set
        {
            Set(value);
            if (value == true && Color == null)
            {
                // Reuses the first non-null colour in the selection; if it does not parse,
                // DefaultColor is used.
                var firstColor = selectedCategories.Where(cat => cat.Color != null).FirstOrDefault()?.Color;
                Color = ConvertColorOrNull(firstColor) ?? DefaultColor;
                return;
            }
            if (value == false && Color != null)
            {
                Color = null;
            }
        }
    }

    public Color? Color
    {
        get => Get<Color?>();
        set
        {
            Set(value);
            // Assigning a colour switches IsUsingColor on; null leaves the flag as it is.
            if (value is Color)
            {
                IsUsingColor = true;
            }
        }
    }

    public bool IsColorPickerOpened
    {
        get => Get<bool>();
        set => Set(value);
    }

    public int MaxRetentionTime { get; } = 9999;
    public int MinRetentionTime { get; } = 1;

    public ICommand UpdateCommand { get; }
    public ICommand ShowColorPickerCommand { get; }

    public override void OnLoaded()
    {
        base.OnLoaded();
        IsEditEnabled = false;
        IsKeepTimeLimited = false;
        KeepTime = null;
    }

    public bool IsNameValid()
    {
        // The indexer returns the validation message for Name; null or empty means it passed.
        return string.IsNullOrEmpty(this[nameof(Name)]);
    }

    public void UpdateSelectedCategories(IReadOnlyList<EventCategoryViewModel> newSelectedCategories)
    {
        // A null list is treated as no selection.
        selectedCategories = newSelectedCategories ?? new List<EventCategoryViewModel>();
        IsEditEnabled = selectedCategories.Any();

        // With nothing selected every field is cleared and editing is off.
        if (!IsEditEnabled)
        {
            KeepTime = null;
            IsKeepTimeLimited = false;
            Color = null;
            IsUsingColor = false;
            Name = null;
            return;
        }

        // The name is editable only for a single category; with several, Name stays null and each
        // category keeps its own name on save.
        if (selectedCategories.Count == 1)
        {
            Name = selectedCategories.First().Name;
            IsNameEditable = true;
        }
        else
        {
            Name = null;
            IsNameEditable = false;
        }

        // Every category has the same colour string. A missing or unparseable colour turns the
        // flag off.
        if (selectedCategories.All(cat => cat.Color == selectedCategories.First().Color))
        {
            var color = ConvertColorOrNull(selectedCategories.First().Color);
            IsUsingColor = color != null;
            Color = color;
        }
        else
        {
            // The colours differ. The flag is true when every category has some colour and null
            // otherwise, and Color is null, so a save leaves the colours alone until one is
            // picked.
            IsUsingColor = selectedCategories.All(cat => !string.IsNullOrEmpty(cat.Color)) ? true : null;
            Color = null;
        }

        // Same rule for keep time; the KeepTime setter clamps the shared value.
        if (selectedCategories.All(cat => cat.KeepTime == selectedCategories.First().KeepTime))
        {
            var firstCategory = selectedCategories.First();
            IsKeepTimeLimited = firstCategory.KeepTime != null;
            KeepTime = firstCategory.KeepTime;
        }
        else
        {
            IsKeepTimeLimited = selectedCategories.All(cat => cat.KeepTime != null) ? true : null;
            KeepTime = null;
        }

        CommandManager.InvalidateRequerySuggested();
    }

    private async Task UpdateCategoryAsync()
    {
        // A value is written only when it is decided: flag true with a value, or flag false, which
        // writes null. A null flag, or true without a value, keeps each category's own value.
        var isColorChanged = (IsUsingColor == true && Color != null) || IsUsingColor == false;
        var isKeepTimeChanged = (IsKeepTimeLimited == true && KeepTime != null) || IsKeepTimeLimited == false;
        // When limiting is off this is null, which the service then writes as no keep time.
        var newKeepTime = isKeepTimeChanged ? KeepTime : null;

        // Warns when any category's retention would change to a shorter or null value, or when a
        // category with no keep time gets one; the dialog appears only when the keep time is
        // actually being written, and anything but OK cancels.
        if (selectedCategories.Any(category => IsRetentionTimeLower(newKeepTime, category.KeepTime)) &&
            isKeepTimeChanged && viewService.ShowMessageBoxWithTelemetry(
                this, Resources.EventCategoriesView_Dialog_LowerRetentionTimeDescription,
                Resources.EventCategoriesView_Dialog_LowerRetentionTimeCaption, MessageBoxButton.OKCancel,
                MessageBoxImage.Warning, MessageBoxResult.Yes,
                UserInteractionTelemetryResources.RetentionTimeMayBeLowered) != MessageBoxResult.OK)
        {
            return;
        }

        // Editing is off while the save runs.
        IsEditEnabled = false;
        try
        {
            // Name is null for multi-selection, so the update keeps each category's name.
            Name = Name?.Trim();
            await eventCategoryService.UpdateAsync(selectedCategories, Name, isKeepTimeChanged, newKeepTime,
                isColorChanged, ColorString(), CancellationToken.None);
            // Mirrors the applied update locally so lists show the new values without reloading;
            // it runs only after UpdateAsync succeeds.
            foreach (var category in selectedCategories)
            {
                category.KeepTime = isKeepTimeChanged ? newKeepTime : category.KeepTime;
                category.Name = Name ?? category.Name;
                category.Color = isColorChanged ? ColorString() : category.Color;
            }
        }
        catch (OperationCanceledException)
        {
            // silent handle
        }
        catch (Exception ex) when (ex.IsNotFatal())
        {
            Log.Warn(ex);
            viewService.ShowMessageBox(this, Resources.EventCategoriesView_Failed_UpdateCategory_General,
                Resources.EventCategories, MessageBoxButton.OK, MessageBoxImage.Warning);
        }

        // Reached after success or a handled failure; on failure the local categories still hold
        // their old values.
        IsEditEnabled = true;
        CommandManager.InvalidateRequerySuggested();
    }

    /// <summary>
    /// With the colour switched off this is null, so a decided colour removes the category's
    /// colour.
    /// </summary>
    private string? ColorString() => IsUsingColor == true ? Color?.ToString(System.Globalization.CultureInfo.InvariantCulture) : null;

    /// <summary>
    /// True when saving would change the category, by the same rules UpdateCategoryAsync applies: a
    /// (single-selection) name, a decided keep time, a decided colour.
    /// </summary>
    private bool HasChanges(EventCategoryViewModel category)
    {
        var isColorChanged = (IsUsingColor == true && Color != null) || IsUsingColor == false;
        var isKeepTimeChanged = (IsKeepTimeLimited == true && KeepTime != null) || IsKeepTimeLimited == false;
        // Names are compared trimmed: "Alarm " against "Alarm" is no change.
        return (Name != null && Name.Trim() != category.Name)
            || (isKeepTimeChanged && KeepTime != category.KeepTime)
            || (isColorChanged && ColorString() != category.Color);
    }

    private Color? ConvertColorOrNull(string? colorHex)
    {
        if (string.IsNullOrEmpty(colorHex))
        {
            return null;
        }

        try
        {
            // A malformed colour string raises FormatException and is treated as no colour.
            return (Color?)ColorConverter.ConvertFromString(colorHex);
        }
        catch (FormatException)
        {
            return null;
        }
    }

    private static bool IsRetentionTimeLower(TimeSpan? newKeepTime, TimeSpan? currentKeepTime)
    {
        // Examples: 30 to 30 days is false, 30 to 10 is true, 30 to null is true, and null to 30
        // is true.
        if (newKeepTime == currentKeepTime)
        {
            return false;
        }

        return newKeepTime == null || (currentKeepTime == null || newKeepTime < currentKeepTime);
    }

    private bool IsNameValidAndUnique(EventCategoryViewModel? selectedCategory)
    {
        // With nothing selected, or a null name, the name is not checked.
        if (selectedCategory == null || Name == null)
        {
            return true;
        }

        // An empty or whitespace-only name is invalid.
        if (string.IsNullOrWhiteSpace(Name.Trim()))
        {
            return false;
        }

        // Looks for another category, by id, on the same server with the same name, ignoring case
        // in the current culture and trailing spaces.
        return !eventCategoryCacheService.EventCategories.Where(e => e.ServerId == (Guid)selectedCategory.ServerId)
            .Where(e => e.EventCategoryId != selectedCategory.EventCategoryId)
            .Contains(cat => string.Equals(cat.Name, Name.TrimEnd(), StringComparison.CurrentCultureIgnoreCase));
    }
}
