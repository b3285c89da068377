using System;
using Telvonex.UI.Mvvm.Validation;
using Client.Properties;

namespace Client.Common.UI.ValidationRules
{
    /// <summary>
    /// A proxy bypass list: no text, or addresses separated by ';' (a '*' stands for any part, as in "*.local").
    /// </summary>
    public class UrlsValidationRule : IValidationRule
    {
        public string ErrorMessage => Resources.ValidationRuleMessage_EnterValidAddress;

        public bool Validate(object value)
        {
            var text = value as string;
            if (string.IsNullOrWhiteSpace(text))
            {
                return true;
            }

            foreach (var entry in text.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var address = entry.Trim().Replace("*", "x");
                if (address.Length == 0)
                {
                    continue;
                }

                if (!Uri.TryCreate(address.Contains("://") ? address : "http://" + address, UriKind.Absolute, out var uri) || uri.Host.Length == 0)
                {
                    return false;
                }
            }

            return true;
        }
    }
}
