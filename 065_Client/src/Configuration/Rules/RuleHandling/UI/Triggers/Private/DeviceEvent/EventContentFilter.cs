/*
 * Builds the property grid rows a user fills in to filter a device event by its content. It checks
 * whether the filled-in rows form a usable filter and turns them into content filter models. Rows
 * come from the event description's source, key and data items: source, key and state data rows
 * form the common set, and non-state data rows form the advanced set. Both sets are built lazily
 * on first use and then reused, so the grid and the checks work on the same row objects. When a
 * saved trigger is given, each row starts from the value stored under its item name.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Telvonex.Core.Extensions;
using Telvonex.Core.Logging;
using Telvonex.Core.Text;
using Client.Common.UI.Controls.PropertyGridControl;
using Client.Configuration.Rules.RuleHandling.Data.Events;
using Client.Configuration.Rules.RuleHandling.Data.Triggers;
using WindowsClientApi.Services.RuleHandling.Events;

namespace Client.Configuration.Rules.RuleHandling.UI.Triggers.Private.DeviceEvent
{
    public class EventContentFilter
    {
        private readonly EventDescriptionViewModel eventModel;

        /// <summary>
        /// Holds source, key and state data rows, built once on first access so that edits made in
        /// the grid are seen by later checks.
        /// </summary>
        private readonly Lazy<IEnumerable<PropertyGridRow>> commonFilterProperties;

        /// <summary>
        /// Holds non-state data rows; the two sets split the data items by IsState, so no item
        /// lands in both.
        /// </summary>
        private readonly Lazy<IEnumerable<PropertyGridRow>> advancedFilterProperties;

        /// <summary>
        /// Null when no saved trigger is given; rows then start with default values.
        /// </summary>
        private readonly DeviceEventTriggerModel savedDeviceEventTriggerModel;

        public EventContentFilter(EventDescriptionViewModel eventModel, DeviceEventTriggerModel savedDeviceEventTriggerModel)
            : this(eventModel)
        {
            // Although this is assigned after the chained constructor, the row builders still see
            // it, because the lazy values run only on first access.
            this.savedDeviceEventTriggerModel = savedDeviceEventTriggerModel;
        }

        public EventContentFilter(EventDescriptionViewModel eventModel)
        {
            this.eventModel = eventModel;
            commonFilterProperties = new Lazy<IEnumerable<PropertyGridRow>>(CreateCommonPropertyGridRows);
            advancedFilterProperties = new Lazy<IEnumerable<PropertyGridRow>>(CreateAdvancedPropertyGridRows);
        }

        /// <summary>
        /// A filter is valid when every required row and every enabled optional row has a value
        /// without errors. For a stateful event, some state row must also have a value, or any row
        /// must have one when no row is a state row. A null event model is never valid.
        /// </summary>
        public bool IsValidContentFilter()
        {
            if (eventModel == null)
            {
                return false;
            }

            // Concat is deferred, but both lazy sets hold fixed row objects, so the several passes
            // below read the same rows.
            var allProperties = commonFilterProperties.Value.Concat(advancedFilterProperties.Value);

            var allRequiredHasValue = allProperties.Where(property => property.IsOptional == false)
                                                   .All(FilterPropertyValid);
            // Example: for a stateful event, leaving the state row unselected fails this test even
            // when the other rows are set; a non-stateful event always passes it.
            var hasState = eventModel.IsStateful
                               ? allProperties.Where(r => r.IsState).Any(FilterPropertyHasValue)
                                 || (allProperties.All(s => s.IsState == false) && allProperties.Any(FilterPropertyHasValue))
                               : true;
            var optionalPropertiesValid = allProperties.Where(r => r.IsOptional && r.IsEnabled).All(FilterPropertyValid);

            return allRequiredHasValue && optionalPropertiesValid && hasState;
        }

        /// <summary>
        /// Yields one model per row that has a usable value, carrying the item signature, the value
        /// as text and the state flag; disabled optional rows and rows with errors are left out.
        /// The result is deferred, so it reflects the rows at the time it is enumerated.
        /// </summary>
        public IEnumerable<ContentFilterModel> GetContentFilter()
        {
            if (eventModel == null)
            {
                return Enumerable.Empty<ContentFilterModel>();
            }

            return commonFilterProperties.Value.Concat(advancedFilterProperties.Value)
                                         .Where(FilterPropertyHasValue)
                                         .Select(p => new ContentFilterModel(p.Description.Signature, GetFilterPropertyValue(p.Value), p.IsState));
        }

        public IList<PropertyGridRow> GetCommonPropertyGridRows()
        {
            // Returns null rather than an empty list when there is no event model; otherwise
            // returns a new list over the shared row objects.
            return eventModel != null ? commonFilterProperties.Value.ToList() : null;
        }

        public IList<PropertyGridRow> GetAdvancedPropertyGridRows()
        {
            return eventModel != null ? advancedFilterProperties.Value.ToList() : null;
        }

        public override string ToString()
        {
            // Example: a row named Source set to cam1 and a state row State set to 1 give
            // "[Source,cam1,False] [State,1,True] ".
            return GetContentFilter().Aggregate(string.Empty, (current, contentFilterDO) => current + "[" + contentFilterDO.Name + "," + contentFilterDO.Value + "," + contentFilterDO.IsState + "] ");
        }

        private static string GetFilterPropertyValue(object value)
        {
            // Option rows give the selected item's value, not its display name. Only rows that
            // passed FilterPropertyHasValue reach this method, so neither the selection nor the
            // raw value is null here.
            var options = value as Options;
            return options != null ? options.SelectedValue.Value : value.ToString();
        }

        private static bool FilterPropertyHasValue(PropertyGridRow gridRow)
        {
            // A disabled optional row is left out of the filter even when it holds a value.
            if (gridRow.IsOptional && !gridRow.IsEnabled)
            {
                return false;
            }

            if (gridRow.HasErrors)
            {
                return false;
            }

            var options = gridRow.Value as Options;
            return options != null ? options.SelectedValue != null : gridRow.Value != null;
        }

        /// <summary>
        /// Unlike FilterPropertyHasValue, a disabled optional row passes here so that it does not
        /// block validity. Errors are checked first, so a row with errors fails even when disabled.
        /// </summary>
        private static bool FilterPropertyValid(PropertyGridRow gridRow)
        {
            if (gridRow.HasErrors)
            {
                return false;
            }

            if (gridRow.IsOptional && !gridRow.IsEnabled)
            {
                return true;
            }

            var options = gridRow.Value as Options;
            return options != null ? options.SelectedValue != null : gridRow.Value != null;
        }

        private IEnumerable<PropertyGridRow> CreateCommonPropertyGridRows()
        {
            var sourceProperties = CreatePropertyGridRow(eventModel.Source, savedDeviceEventTriggerModel);
            var keyProperties = CreatePropertyGridRow(eventModel.Key, savedDeviceEventTriggerModel);
            var dataProperties = CreatePropertyGridRow(eventModel.Data, savedDeviceEventTriggerModel);

            // Warns when an item name appears in more than one of the three lists, but the lists
            // are still used unchanged. Example: a source item and a key item both named Id
            // trigger the warning.
            if (sourceProperties.Any(s => keyProperties.Contains(k => s.Name == k.Name) || dataProperties.Contains(d => s.Name == d.Name))
                || keyProperties.Any(k => dataProperties.Contains(d => k.Name == d.Name)))
            {
                // The empty seed yields a leading separator, for example ", source: A, key: Id,
                // data: Id".
                var formattedMessage = sourceProperties.Aggregate(string.Empty, (current, source) => $"{current}, source: {source.Name}");
                formattedMessage = keyProperties.Aggregate(formattedMessage, (current, key) => $"{current}, key: {key.Name}");
                formattedMessage = dataProperties.Aggregate(formattedMessage, (current, data) => $"{current}, data: {data.Name}");

                Log.Warn($"More than one filter option has the same name. The trigger might not work as expected. Filter option names: {formattedMessage}");
            }

            // Only the state data items join the common set; the others go to the advanced set.
            return sourceProperties.Concat(keyProperties).Concat(dataProperties.Where(d => d.IsState));
        }

        private IEnumerable<PropertyGridRow> CreateAdvancedPropertyGridRows()
        {
            // Builds a second, separate set of rows from the data items and keeps only the
            // non-state ones.
            return CreatePropertyGridRow(eventModel.Data, savedDeviceEventTriggerModel).Where(d => d.IsState == false);
        }

        private static IList<PropertyGridRow> CreatePropertyGridRow(IEnumerable<EventItemDescriptionDto> allAvailableFilterProperties, DeviceEventTriggerModel triggerModel)
        {
            // Each row takes the stored value for its item name when one exists, and otherwise a
            // default chosen by value type. preferStoredValue records which of the two was used
            // and also tells LegalValuesOrDefault whether to preselect an option.
            var items = new List<PropertyGridRow>();
            foreach (var itemDTO in allAvailableFilterProperties)
            {
                var storedValue = ExtractStoredValue(triggerModel, itemDTO.Signature.Name);
                var preferStoredValue = !string.IsNullOrEmpty(storedValue);

                var itemType = CreateDefaultDataTypeForItemType(itemDTO, storedValue, preferStoredValue);
                items.Add(new PropertyGridRow(itemDTO, itemType, itemType.GetType(), itemDTO.IsOptional, itemDTO.IsState, preferStoredValue));
            }

            return items;
        }

        private static string ExtractStoredValue(DeviceEventTriggerModel triggerModel, string name)
        {
            // Stays empty when there is no saved trigger or no filter entry with exactly this
            // name; the match is ordinal and case-sensitive, and the first matching entry wins.
            var storedValue = string.Empty;
            if (triggerModel != null)
            {
                var contentFilterDO = triggerModel.Filter.FirstOrDefault(contentFilterDO => contentFilterDO.Name.Equals(name, StringComparison.Ordinal));
                if (contentFilterDO != null)
                {
                    storedValue = contentFilterDO.Value;
                }
            }

            return storedValue;
        }

        private static OptionItem ToCustomPropertyItem(LegalValueDto legalValue)
        {
            return new OptionItem(legalValue.NiceName, legalValue.Value);
        }

        private static object CreateDefaultDataTypeForItemType(EventItemDescriptionDto simpleItemDto, string storedValue, bool preferStoredValue)
        {
            switch (simpleItemDto.Signature.ValueType)
            {
                case EventItemTypeDto.Boolean:
                    // Boolean items become a Yes/No choice stored as "1" and "0"; when the stored
                    // value is missing or matches neither, nothing is selected.
                    var options = new Options(new OptionItem("Yes", "1"), new OptionItem("No", "0"));
                    options.SelectedValue = options.ItemSource.FirstOrDefault(optionItem => optionItem.Value == storedValue);
                    return options;

                case EventItemTypeDto.Integer:
                    // A missing stored value gives 0; a stored value that is not an integer in the
                    // current culture makes int.Parse throw.
                    var defaultValueInt = string.IsNullOrEmpty(storedValue) ? default(int) : int.Parse(storedValue, CultureInfo.CurrentCulture);
                    return LegalValuesOrDefault(simpleItemDto, defaultValueInt, preferStoredValue);

                case EventItemTypeDto.String:
                    return LegalValuesOrDefault(simpleItemDto, storedValue, preferStoredValue);

                // Any other value type throws, so building the whole row set fails.
                default:
                    throw new ArgumentException(Txt.I($"Unknown {nameof(EventItemTypeDto)}."));
            }
        }

        private static object LegalValuesOrDefault<T>(EventItemDescriptionDto simpleItemDto, T defaultValue, bool isDefaultvaluePreferred)
        {
            // Items with legal values become an option list; otherwise the raw default, 0 or the
            // stored or empty string, is returned as the row value.
            if (simpleItemDto.LegalValues != null && simpleItemDto.LegalValues.Count > 0)
            {
                var allCustomProperties = simpleItemDto.LegalValues.Select(ToCustomPropertyItem).ToArray();

                // With no stored value and several legal values, nothing is preselected, so a
                // required row stays invalid until the user picks an option.
                if (!isDefaultvaluePreferred && allCustomProperties.Count() > 1)
                {
                    return new Options(allCustomProperties) { SelectedValue = null };
                }

                // Select default value or use first if not found
                var value = allCustomProperties.Where(validOption => validOption.Value.Equals(defaultValue.ToString(), StringComparison.Ordinal)).FirstOrDefault()
                            ?? allCustomProperties.First();

                // Example: with legal values "3" and "5", a stored "5" selects "5" and a stored
                // "7" falls back to "3". A single legal value is selected even when there is no
                // stored value.
                return new Options(allCustomProperties) { SelectedValue = value };
            }

            // An integer row without a stored value therefore starts at 0, and a string row starts
            // at the empty string.
            return defaultValue;
        }
    }
}
