/*
 * WPF validation rule that rejects a name already used by another enabled port on the same device.
 * The comparison is exact and case-sensitive, so "Door" and "door" do not clash. Disabled ports
 * and the port being edited are ignored, and a null Ports list always validates. A non-string
 * value throws instead of returning an invalid result.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Controls;
using Client.Configuration.Devices.IO.Data;

namespace Client.Configuration.Devices.IO.UI
{
    internal class PortNameUniqueValidationRule : ValidationRule
    {
        public string Message { get; set; }
        public int CurrentDeviceId { get; set; }
        public int CurrentPortId { get; set; }
        public IList<IOPortDO> Ports { get; set; }

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            var str = value as string;
            if (str == null)
            {
                throw new ArgumentException("value must be of string type", "value");
            }

            if (Ports != null)
            {
                foreach (var port in Ports)
                {
                    if (port.Id.Value != CurrentPortId && port.Device.Id == CurrentDeviceId && port.Name != null && port.Name == str && port.IsEnabled)
                    {
                        return new ValidationResult(false, Message);
                    }
                }
            }

            return ValidationResult.ValidResult;
        }
    }
}
