/*
 * Base view model for component install dialogs. It lets the user pick a component file, validates
 * its signature against the server given by the derived class's ServerId, and turns the result
 * into AllowInstall and a warning text. The offered servers are limited to those where the user's
 * permissions include CanManageSystem.
 */
using System.Windows.Input;
using System.IO;
using Telvonex.Core.Logging;
using Client.Properties;
using Telvonex.ClientCommunication.Servers;
using System.Globalization;

using Telvonex.UI.Mvvm;

using Client.Application.Settings;
using Client.Common.UI;
using Client.Common.UI.Controls.ServerSelection;

using WindowsClientApi.Common.UserHandling.PrincipalIdentity;
using WindowsClientApi.Services.Components;

namespace Client.Configuration.Server.Components;

public abstract class ComponentInstallDialogViewModelBase : DialogViewModelBase
{
    private readonly IGeneralUserSettings generalUserSettings;
    private readonly IViewService viewService;
    private readonly IComponentFileSignature componentFileSignature;

    /// <summary>
    /// Read when validation starts and cast to Guid, so the derived class must supply it before a
    /// file is chosen.
    /// </summary>
    protected abstract ServerId ServerId { get; }

    protected ComponentInstallDialogViewModelBase(IGeneralUserSettings generalUserSettings, IViewService viewService,
        IComponentFileSignature componentFileSignature, DialogServerSelectionViewModelProvider dialogServerSelectionViewModelProvider)
    {
        this.generalUserSettings = generalUserSettings;
        this.viewService = viewService;
        this.componentFileSignature = componentFileSignature;
        SelectComponentFileCommand = new RelayCommandAsync(SelectComponentFileAsync);
        // The predicate hides servers where the user lacks CanManageSystem.
        ServerSelectionControlParameters parameters = new(false, (TotalUserPermissionsDto permission) => { return permission.CanManageSystem; });
        ServerSelectionViewModel = dialogServerSelectionViewModelProvider(parameters);
    }

    public string ComponentPath
    {
        get => Get<string>();
        set => Set(value);
    }

    public string ComponentPathFileName
    {
        get => Get<string>();
        set => Set(value);
    }

    public string WarningText
    {
        get => Get<string>();
        set => Set(value);
    }

    public bool IsLoading
    {
        get => Get<bool>();
        set => Set(value);
    }

    public bool AllowInstall
    {
        get => Get<bool>();
        set
        {
            Set(value);
            // Makes WPF re-evaluate CanExecute on commands, so buttons that depend on AllowInstall
            // refresh right away.
            CommandManager.InvalidateRequerySuggested();
        }
    }

    public ICommand SelectComponentFileCommand { get; }
    public IDialogServerSelectionControlViewModel ServerSelectionViewModel { get; }

    private async Task SelectComponentFileAsync()
    {
        Log.Info("Selecting component file");
        OpenComponentFileDialog openComponentFileDialog = new(generalUserSettings, viewService);
        if (openComponentFileDialog.ShowOpenComponentFileDialog(this, out string selectedPath))
        {
            // Clears the previous file's state first, so an earlier allowed result cannot stay
            // active while the new file is checked.
            IsLoading = true;
            WarningText = string.Empty;
            AllowInstall = false;
            ComponentPath = selectedPath;
            ComponentPathFileName = Path.GetFileName(ComponentPath);
            // Task.Run keeps reading and hashing the file off the UI thread.
            // CancellationToken.None means the check cannot be cancelled from the dialog.
            var verificationResult = await Task.Run(() => componentFileSignature.ValidateComponentSignatureAsync((Guid)ServerId, ComponentPath, CancellationToken.None));
            HandleSignatureValidationResult(verificationResult);
            // The validator catches non-fatal exceptions itself, so the await normally returns and
            // this reset is reached.
            IsLoading = false;
        }

        Log.Info("Done selecting component file");
    }

    /// <summary>
    /// Only None and ServerIgnoredValidation enable installing. NoRsaPublicKey has no case, so it
    /// reaches default with AllowInstall false and the warning left empty from the earlier reset.
    /// </summary>
    private void HandleSignatureValidationResult(ComponentSignatureValidationResult signatureValidationResult)
    {
        switch (signatureValidationResult.SignatureProblem)
        {
            case SignatureProblem.None:
                AllowInstall = true;
                WarningText = string.Empty;
                break;
            case SignatureProblem.ServerIgnoredValidation:
                AllowInstall = true;
                WarningText = Resources.ComponentInstallDialogViewModel_WarningCertificateNotValidated;
                Log.Debug(WarningText);
                break;
            case SignatureProblem.NotTrusted:
                AllowInstall = false;
                WarningText = Resources.ComponentInstallDialogViewModel_WarningNotTrusted;
                Log.Debug(WarningText);
                break;
            case SignatureProblem.NotSignedByTelvonex:
                AllowInstall = false;
                // The publisher name read from the certificate is inserted into the resource text
                // using the invariant culture.
                WarningText = string.Format(CultureInfo.InvariantCulture,
                    Resources.ComponentInstallDialogViewModel_WarningNotSignedByTelvonex,
                    signatureValidationResult.Publisher);
                Log.Debug(WarningText);
                break;
            default:
                Log.Warn("Unhandled switch case.");
                AllowInstall = false;
                break;
        }
    }
}
