namespace Client.Management.SessionInitiationProtocol.SipSettings.WizardPages
{
    using Telvonex.Core.Logging;
    using Telvonex.UI.Mvvm;
    using Client.Common.CsvParser;
    using Client.Common.UI.Wizard;
    using Client.Management.DeviceManagement.List.DeviceList;
    using Client.Management.SessionInitiationProtocol.CsvHandling;
    using Client.Properties;
    using System;
    using System.IO;
    using System.Security;
    using System.Text;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Input;

    /// <summary>
    /// What callers use of <see cref="LoadCsvFileViewModel"/>.
    /// </summary>
    public interface ILoadCsvFileViewModel : IWizardPage<SipConfigurationWizardState>
    {
        string UseCsvLabel { get; }

        bool UseCsvChecked { get; set; }

        string FilePathLabel { get; }

        Visibility FilePathLabelVisible { get; }

        string BrowseLabel { get; }

        Visibility BrowseVisible { get; }

        ICommand BrowseFileCommand { get; }

        string FileNameText { get; set; }

        Visibility FileNameTextVisible { get; }
    }
}
