/*
 * Converts a mail recipient type into its localized label for one-way bindings. Converting back is
 * not supported.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using WindowsClientApi.Common.Mail;

namespace Client.Configuration.Rules.RuleHandling.UI.Actions
{
    public class RecipientTypeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null and any value that is not a RecipientTypeDto leave the binding target unchanged
            // through Binding.DoNothing.
            if (!(value is RecipientTypeDto))
            {
                return Binding.DoNothing;
            }

            switch ((RecipientTypeDto)value)
            {
                case RecipientTypeDto.To:
                    return Properties.Resources.RuleHandling_EMail_To;
                case RecipientTypeDto.Cc:
                    return Properties.Resources.RuleHandling_EMail_Cc;
                case RecipientTypeDto.Bcc:
                    return Properties.Resources.RuleHandling_EMail_Bcc;
            }

            // Reached only for a RecipientTypeDto value other than To, Cc and Bcc.
            throw new ArgumentOutOfRangeException(nameof(value), "RecipientType");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Always throws, so any binding using this converter must not write back to its
            // source.
            throw new NotSupportedException();
        }
    }
}
