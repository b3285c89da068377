/*
 * Value source choice for the configuration wizard, with a change event.
 */
namespace Client.Management.DeviceConfiguration.Private.UI.ConfigurationWizard.ValuesFrom;

using System;
using System.Collections.Generic;

interface IValueFromControlViewModel
{
    event EventHandler<ValueSourceChangedEventArgs> SelectedValueSourceChanged;

    ValueSourceViewModel SelectedValueSource { get; set; }

    bool IsMergedSource { get; set; }

    bool IsSourceAndTargetSame{ get; set; }

    /// <summary>
    /// Takes the merged configuration plus one configuration per device, keyed by that device's
    /// view model.
    /// </summary>
    void UpdateValueSources(Configuration mergedConfiguration, IDictionary<DeviceManagement.List.DeviceList.DeviceViewModel, Configuration> deviceConfigurations);
}
