/*
 * View model for the upgrade popup. Setting Progress feeds the percent formatter and then raises
 * change notifications for every property. ProgressValueText and IsIndeterminedProgress are
 * computed and have no setters of their own to raise them.
 */
using Telvonex.UI.Mvvm;
using System.Globalization;

namespace Admin.UI.UpgradeNotification.Private
{
    public class NotificationWindowViewModel : WindowViewModelBase, INotificationWindowViewModel
    {
        public string Title
        {
            get => Get<string>();
            set => Set(value);
        }

        public string ProgressText
        {
            get => Get<string>();
            set => Set(value);
        }

        public double Progress
        {
            get => Get<double>();
            set
            {
                Set(value);
                // Scaled by 100 into a percent, so 0.425 reaches the formatter as 42.5.
                this.progressFormatter.NewProgress(value * 100);
                this.NotifyAllPropertiesChanged();
            }
        }
        private readonly ProgressFormatter progressFormatter = new ProgressFormatter();

		public string ProgressValueText
		{
			get
			{
				if (IsIndeterminedProgress)
				{
					return string.Empty;
				}

				return GetProgressValueText(CultureInfo.CurrentCulture);
			}
		}

        public bool IsIndeterminedProgress
        {
            // True for 0, negative values and NaN, because NaN > 0 is false; ProgressValueText is
            // then empty.
            get { return !(Progress > 0); }
        }

        internal string GetProgressValueText(CultureInfo cultureInfo)
        {
			return this.progressFormatter.ToString(cultureInfo);
        }
    }
}
