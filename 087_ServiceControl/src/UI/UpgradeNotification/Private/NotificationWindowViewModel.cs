/*
 * View model behind the upgrade notification window. Title, progress text and operation text are
 * plain notifying properties. Setting Progress also feeds a ProgressFormatter and raises change
 * notifications for every property. Two read-only properties are derived from Progress: the
 * indeterminate flag and the formatted percentage. The command that opens the detailed upgrade
 * progress window is built once, at construction.
 */
namespace ServiceControl.UI.UpgradeNotification.Private
{
    using System;
    using System.Globalization;
    using System.Windows.Input;
    using Telvonex.UI.Mvvm;
    using ServiceControl.UI.Commands;

    public class NotificationWindowViewModel : WindowViewModelBase, INotificationWindowViewModel
    {
        /// <summary>
        /// Keeps the previous progress value between updates, so the formatter can size the number
        /// of decimals shown from the step between them.
        /// </summary>
        private readonly ProgressFormatter progressFormatter = new ProgressFormatter();

        public NotificationWindowViewModel(Func<OpenUpgradeProgressWindowCommand> openUpgradeProgressWindowCommandProvider)
        {
            // The provider is invoked once here; the same command instance serves the whole
            // lifetime of the view model.
            OpenUpgradeProgressWindowCommand = openUpgradeProgressWindowCommandProvider();
        }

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
                // Progress arrives as a fraction and the formatter works in percent: 0.425 becomes
                // 42.5.
                progressFormatter.NewProgress(value * 100);
                // ProgressValueText and IsIndeterminedProgress have no setters of their own, so a
                // notification for every property is how their bound views refresh.
                NotifyAllPropertiesChanged();
            }
        }

        /// <summary>
        /// An indeterminate state shows no number at all, rather than "0 %".
        /// </summary>
        public string ProgressValueText => IsIndeterminedProgress ? string.Empty : GetProgressValueText(CultureInfo.CurrentCulture);

        /// <summary>
        /// Zero, negative values and NaN all count as indeterminate, because the negated comparison
        /// is true for NaN as well.
        /// </summary>
        public bool IsIndeterminedProgress => !(Progress > 0);

        public string OperationText
        {
            get => Get<string>();
            set => Set(value);
        }

        public ICommand OpenUpgradeProgressWindowCommand { get; }

        internal string GetProgressValueText(CultureInfo cultureInfo)
        {
            return progressFormatter.ToString(cultureInfo);
        }
    }
}
