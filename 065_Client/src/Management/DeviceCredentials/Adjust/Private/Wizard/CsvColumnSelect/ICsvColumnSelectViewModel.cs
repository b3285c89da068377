namespace Client.Management.DeviceCredentials.Adjust.Private.Wizard.CsvColumnSelect
{
    using Client.Common.UI.Wizard;
    using Client.Management.DeviceCredentials.Shared.Wizard;
    using Client.Management.DevicePassword;
    using Client.Properties;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// What callers use of <see cref="CsvColumnSelectViewModel"/>.
    /// </summary>
    internal interface ICsvColumnSelectViewModel : IWizardPage<WizardState>
    {
        string ExcludeFirstLineText { get; }

        string Instructions { get; }

        ViewBase? CsvView { get; }

        ObservableCollection<List<CellViewWithGrayOutOption>>? CsvListViewItemSource { get; }

        bool ExcludeFirstLineChecked { get; set; }

        bool ExcludeFirstLineEnabled { get; set; }

        int InstructionTextBlockMaxWidth { get; set; }

        void OnSizeChanged(SizeChangedEventArgs e, bool isCurrentWizardPage);
    }
}
