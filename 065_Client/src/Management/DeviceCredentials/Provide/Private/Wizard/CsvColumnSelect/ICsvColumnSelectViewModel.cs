namespace Client.Management.DeviceCredentials.Provide.Private.Wizard.CsvColumnSelect
{
    using System;
    using System.Windows.Controls;
    using Telvonex.Core.Diagnostics;
    using Telvonex.Core.Logging;
    using Telvonex.UI.Mvvm;
    using Client.Common.UI.Wizard;
    using Client.Management.DeviceCredentials.Shared.Wizard;
    using Client.Properties;

    /// <summary>
    /// What callers use of <see cref="CsvColumnSelectViewModel"/>.
    /// </summary>
    internal interface ICsvColumnSelectViewModel : IWizardPage<WizardState>
    {
        string ExcludeFirstLineText { get; }

        string Instructions { get; }

        ViewBase CsvView { get; }

        System.Collections.ObjectModel.ObservableCollection<System.Collections.Generic.List<CellViewWithGrayOutOption>> CsvListViewItemSource { get; }

        bool ExcludeFirstLineChecked { get; set; }

        bool ExcludeFirstLineEnabled { get; set; }

        int InstructionTextBlockMaxWidth { get; set; }

        void OnSizeChanged(System.Windows.SizeChangedEventArgs e, bool isCurrentWizardPage);
    }
}
