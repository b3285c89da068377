namespace Client.Management.DeviceConfiguration.Private.UI.SummaryTable
{
    using System.Collections.Generic;
    using Telvonex.UI.Mvvm;

    /// <summary>
    /// The summary a wizard's last page fills: the parameters with the values they get and the names of the other
    /// parts chosen.
    /// </summary>
    internal class SummaryTableControlViewModel : ViewModelBase, ISummaryTableControlViewModel
    {
        /// <summary>
        /// The create-file wizard's summary (true) or the device configuration wizard's (false).
        /// </summary>
        public SummaryTableControlViewModel(bool isCreatingFile)
        {
            IsCreatingFile = isCreatingFile;
        }

        public bool IsCreatingFile { get; }

        public IEnumerable<string> ActionRuleNames { get => Get<IEnumerable<string>>(); set => Set(value); }

        public IEnumerable<ParameterViewModel> Parameters { get => Get<IEnumerable<ParameterViewModel>>(); set => Set(value); }

        public IEnumerable<string> StreamProfileNames { get => Get<IEnumerable<string>>(); set => Set(value); }

        public IEnumerable<string> VmdWindowNames { get => Get<IEnumerable<string>>(); set => Set(value); }

        public bool? RemoveExistingActionRules { get => Get<bool?>(); set => Set(value); }

        public bool IsStreamProfilesChecked { get => Get<bool>(); set => Set(value); }

        public bool IsVmdWindowsChecked { get => Get<bool>(); set => Set(value); }
    }
}
