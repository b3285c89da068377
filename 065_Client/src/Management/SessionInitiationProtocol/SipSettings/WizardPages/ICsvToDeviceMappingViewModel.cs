namespace Client.Management.SessionInitiationProtocol.SipSettings.WizardPages
{
    using Telvonex.UI.Mvvm;
    using Client.Common.UI.Wizard;
    using Client.Management.SessionInitiationProtocol.CsvGuiTypes;
    using Client.Management.SessionInitiationProtocol.TableGuiTypes;
    using Client.Properties;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// What callers use of <see cref="CsvToDeviceMappingViewModel"/>.
    /// </summary>
    public interface ICsvToDeviceMappingViewModel : IWizardPage<SipConfigurationWizardState>
    {
        int ColumnReferenceTypeSelectedIndex { get; set; }

        int InstructionTextBlockMaxWidth { get; set; }

        string Instructions { get; }

        string SkipMappingFirstLineText { get; }

        string ColumnReferenceSelectionHeader { get; }

        string ColumnReferenceSelectionComboboxFirstRow { get; }

        string ColumnReferenceSelectionComboboxLetters { get; }

        string ColumnReferenceSelectionComboboxNumbers { get; }

        bool SkipMappingFirstLineChecked { get; set; }

        ViewBase CsvView { get; }

        ObservableCollection<List<CellItemSourceTextGrayOut>> UiTableCellItemSources { get; }

        void OnSizeChanged(SizeChangedEventArgs e);
    }
}
