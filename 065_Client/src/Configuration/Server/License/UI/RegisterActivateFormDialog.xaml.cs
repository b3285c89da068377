/*
 * Collects the data needed to register or activate a license key on one server and submits it
 * through ILicenseManagement. On load the dialog fills its combo-box collections, fetches any
 * personal info the server already holds into LicenseForm, and creates an empty License for the
 * key input. The Activate button validates the bindings and asks for confirmation when the key
 * would push the camera total over 100. It then follows the path chosen by radio button: an online
 * registration that sends the form and an optional HTTP proxy, or an offline grace activation.
 * After a web server error the online path retries through a proxy dialog, and a successful grace
 * activation opens a GraceDialog. DialogResult is set to true only when a license was added.
 */
namespace Client.Configuration.Server.License.UI
{
    #region Using Directives

    using Telvonex.ClientCommunication.Prism;
    using Telvonex.ClientCommunication.Servers;
    using Telvonex.Core.Logging;
    using Telvonex.UI.Mvvm;

    using CA.Core;
    using CA.Core.OS;

    using Client.Common.Cache;
    using Client.Common.UI.UIHelpers;
    using Client.Configuration.Server.License.Data;
    using Client.Configuration.Server.UserPermission;
    using Client.Properties;

    using WindowsClientApi.Video.Licensing;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Globalization;
    using System.Windows;
    using System.Threading.Tasks;
    using System.Windows.Controls;
    using System.Text.RegularExpressions;
    #endregion

    /// <summary>
    /// Interaction logic for RegisterActivateFormDialog.xaml
    /// </summary>
    public partial class RegisterActivateFormDialog : Window
    {
        #region DependencyProperties
        /// <summary>
        /// Each property is registered without metadata, so each one starts as null until code or a
        /// binding sets it. PopulateComboBoxes relies on that null to know which collections still
        /// need building.
        /// </summary>
        public static readonly DependencyProperty ServerNameProperty = DependencyProperty.Register("ServerName", typeof(string), typeof(RegisterActivateFormDialog));
        public static readonly DependencyProperty CountriesProperty = DependencyProperty.Register("Countries", typeof(ObservableCollection<string>), typeof(RegisterActivateFormDialog));
        public static readonly DependencyProperty UsStatesProperty = DependencyProperty.Register("UsStates", typeof(ObservableCollection<string>), typeof(RegisterActivateFormDialog));
        public static readonly DependencyProperty IndustriesProperty = DependencyProperty.Register("Industries", typeof(ObservableCollection<string>), typeof(RegisterActivateFormDialog));
        public static readonly DependencyProperty SizesProperty = DependencyProperty.Register("Sizes", typeof(ObservableCollection<string>), typeof(RegisterActivateFormDialog));
        public static readonly DependencyProperty LicenseFormProperty = DependencyProperty.Register("LicenseForm", typeof(LicenseFormInfoDO), typeof(RegisterActivateFormDialog));
        public static readonly DependencyProperty LicenseProperty = DependencyProperty.Register("License", typeof(KeyLicenseDO), typeof(RegisterActivateFormDialog));
        #endregion

        #region Private Members
        /// <summary>
        /// Static, so the proxy chosen in one dialog is kept for every later instance in the
        /// process, whatever serverId it uses. It is replaced only when the proxy dialog closes
        /// with a true result.
        /// </summary>
        private static ProxyInformationDO currentServerProxy;
        private readonly ServerId serverId;
        private readonly ILicenseManagement licenseManagement;
        private readonly ICacheService cacheService;
        private readonly IServerInformationService serverInformationService;
        private readonly IViewService viewService;
        /// <summary>
        /// Reset to false at the start of each activation and again by each submit method before it
        /// inspects the outcome. Only a Success outcome sets it, and ActivateAsync closes the
        /// dialog when it is true.
        /// </summary>
        private bool licenseAdded = false;
        /// <summary>
        /// Set only by a WebServerError outcome in CallRadioButtonInternetCheckedAsync and cleared
        /// only in Window_Loaded. Once it is true, later online attempts in the same window skip
        /// the direct call and go straight to the proxy dialog.
        /// </summary>
        private bool webServerError = false;
        #endregion

        #region Construction / Destruction
        /// <summary>
        /// Resolves its four services from ServiceLocator before InitializeComponent, so the fields
        /// are in place before any XAML-wired handler runs. serverId ties every later license call
        /// and cache lookup to one server.
        /// </summary>
        public RegisterActivateFormDialog(ServerId serverId)
        {
            this.serverId = serverId;
            this.licenseManagement = ServiceLocator.Get<ILicenseManagement>();
            this.cacheService = ServiceLocator.Get<ICacheService>();
            this.serverInformationService = ServiceLocator.Get<IServerInformationService>();
            this.viewService = ServiceLocator.Get<IViewService>();

            this.InitializeComponent();
        }
        #endregion

        #region Properties

        /// <summary>
        /// Name of server to activate.
        /// </summary>
        public string ServerName
        {
            get { return (string)this.GetValue(ServerNameProperty); }
            set { this.SetValue(ServerNameProperty, value); }
        }

        /// <summary>
        /// LicenseForm to add
        /// </summary>
        public LicenseFormInfoDO LicenseForm
        {
            get { return (LicenseFormInfoDO)this.GetValue(LicenseFormProperty); }
            set { this.SetValue(LicenseFormProperty, value); }
        }

        /// <summary>
        /// License to add
        /// </summary>
        public KeyLicenseDO License
        {
            get { return (KeyLicenseDO)this.GetValue(LicenseProperty); }
            set { this.SetValue(LicenseProperty, value); }
        }

        /// <summary>
        /// Check if license got added
        /// </summary>
        public bool LicenseAdded
        {
            get { return this.licenseAdded; }
            set { this.licenseAdded = value; }
        }

        /// <summary>
        /// Check if web server error occured
        /// </summary>
        public bool WebServerError
        {
            get { return this.webServerError; }
            set { this.webServerError = value; }
        }

        /// <summary>
        /// Map LicenseStatus from Dto-object to DO.
        /// </summary>
        public LicenseStatusDO LicenseStatus
        {
            get
            {
                // Not stored: each read fetches the permission cache for serverId and converts its
                // current LicenseStatus, so callers always see the latest cached value.
                IAcsUserPermissionCache acsUserPermissionCache = this.cacheService.GetCache<IAcsUserPermissionCache>(this.serverId);
                return DtoDOConverter.ConvertToDO(acsUserPermissionCache.LicenseStatus);
            }
        }

        /// <summary>
        /// A collection bound to a combobox
        /// </summary>
        private ObservableCollection<string> Countries
        {
            get { return (ObservableCollection<string>)this.GetValue(CountriesProperty); }
            set { this.SetValue(CountriesProperty, value); }
        }

        /// <summary>
        /// A collection bound to a combobox
        /// </summary>
        private ObservableCollection<string> UsStates
        {
            get { return (ObservableCollection<string>)this.GetValue(UsStatesProperty); }
            set { this.SetValue(UsStatesProperty, value); }
        }

        /// <summary>
        /// A collection bound to a combobox
        /// </summary>
        private ObservableCollection<string> Industries
        {
            get { return (ObservableCollection<string>)this.GetValue(IndustriesProperty); }
            set { this.SetValue(IndustriesProperty, value); }
        }

        /// <summary>
        /// A collection bound to a combobox
        /// </summary>
        private ObservableCollection<string> Sizes
        {
            get { return (ObservableCollection<string>)this.GetValue(SizesProperty); }
            set { this.SetValue(SizesProperty, value); }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Get the number of cameras added from the license key
        /// </summary>
        /// <param name="licenseKey"> The license key </param>
        /// <returns> Number of cameras or 0 </returns>
        private static int NumberOfCamerasAdded(string licenseKey)
        {
            // cameras stays 0 when the key does not match the pattern. When the key matches but
            // the digits fail to parse, TryParse also writes 0, so a malformed key yields 0
            // cameras.
            int cameras = 0;
            // Upper-casing first lets lowercase hex digits satisfy the [0-9A-F] groups of the
            // pattern.
            var parsedLicense = ParseLicenseKey(licenseKey.ToUpperInvariant());

            // The first field is "ACS" plus four digits, and Substring(4, 2) takes the characters
            // at positions 4 and 5, the second and third of those digits. For example, a first
            // field of ACS0123 yields "12", so 12 cameras.
            if (parsedLicense != null && !int.TryParse(parsedLicense.Substring(4, 2), NumberStyles.Integer, CultureInfo.InvariantCulture, out cameras))
            {
                Log.Error("Parsing license to get number of cameras didn't return a number (an invalid key was probably entered)");
            }
            return cameras;
        }

        /// <summary>
        /// Parses a license key into its corresponding license fields
        /// </summary>
        /// <param name="key"> The indata license key </param>
        /// <returns> The first license field, or null if the key does not match </returns>
        private static string ParseLicenseKey(string key)
        {
            string[] licenseKeyFields = new string[5];

            // The pattern is not anchored, so it matches the first ACS group found anywhere in the
            // key and ignores surrounding text. Hyphens separate five groups: the ACS prefix with
            // four digits, a run of digits, two four-character hex blocks and a six-character hex
            // block.
            var parsedLicenseKey = Regex.Match(key, @"(ACS[0-9]{4})-([0-9]+)-([0-9A-F]{4})-([0-9A-F]{4})-([0-9A-F]{6})", RegexOptions.Compiled);

            if (parsedLicenseKey.Success)
            {
                licenseKeyFields[0] = parsedLicenseKey.Groups[1].Value;
                licenseKeyFields[1] = parsedLicenseKey.Groups[2].Value;
                licenseKeyFields[2] = parsedLicenseKey.Groups[3].Value;
                licenseKeyFields[3] = parsedLicenseKey.Groups[4].Value;
                licenseKeyFields[4] = parsedLicenseKey.Groups[5].Value;

                return licenseKeyFields[0];
            }

            // NumberOfCamerasAdded treats null as a non-matching key and falls back to zero
            // cameras.
            return null;
        }

        /// <summary>
        /// Populate all the dropdown boxes with data
        /// </summary>
        private void PopulateComboBoxes()
        {
            // Each collection is built only while still null, so a repeated Loaded event does not
            // add duplicate entries to the bound combo boxes.
            if (this.Countries == null)
            {
                this.Countries = new ObservableCollection<string>();
                // Countries and UsStates keep only the Name of each item, so the bound combo boxes
                // hold plain strings rather than Country or USState objects.
                foreach (Country country in CountryList.Countries)
                {
                    this.Countries.Add(country.Name);
                }
            }

            if (this.Industries == null)
            {
                this.Industries = new ObservableCollection<string>();
                foreach (string industry in FormConstants.GetIndustries())
                {
                    this.Industries.Add(industry);
                }
            }

            if (this.Sizes == null)
            {
                this.Sizes = new ObservableCollection<string>();
                foreach (string size in FormConstants.GetCompanySizes())
                {
                    this.Sizes.Add(size);
                }
            }

            if (this.UsStates == null)
            {
                this.UsStates = new ObservableCollection<string>();
                foreach (USState state in USStateList.GetList())
                {
                    this.UsStates.Add(state.Name);
                }
            }
        }

        /// <summary>
        /// Populate the form fields with the personal information provided by the server.
        /// </summary>
        private async Task PopulateFieldsAsync()
        {
            // When the conversion yields null, an empty LicenseForm is used instead, so the form
            // bindings always have an object to write into.
            this.LicenseForm = await this.CallPersonalInfoFormAsync() ?? new LicenseFormInfoDO();
        }
        #endregion

        #region WindowEvents
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The combo boxes are filled synchronously. The personal info request is started
            // without awaiting and its task is handed to FailOnFaulted, so the window stays
            // responsive while the server answers.
            this.PopulateComboBoxes();
            this.PopulateFieldsAsync().FailOnFaulted();

            // Initialize License object where the user input will be binded
            this.License = new KeyLicenseDO();
            // Clearing the flag on each load means the first online attempt goes directly to the
            // server before any proxy dialog is offered.
            this.WebServerError = false;
        }
        #endregion
        #region CallMethods

        /// <summary>
        /// Returns the outcome value directly, unlike the grace call, whose result also carries a
        /// ServerId.
        /// </summary>
        private Task<KeyLicenseOperationOutcomeDto> CallAddLicenseAsync(string licenseKey, LicenseFormInfoDto formDto, ProxyConfigurationDto proxyUri)
        {
            return this.licenseManagement.AddLicenseAsync(this, this.serverId, licenseKey, formDto, proxyUri);
        }

        private Task<AddGraceLicenseResultDto> CallAddGraceLicenseAsync(string licenseKey)
        {
            return this.licenseManagement.AddGraceLicenseAsync(this, this.serverId, licenseKey);
        }

        /// <summary>
        /// Converts the server's personal-info data into the form object. PopulateFieldsAsync
        /// replaces a null result with an empty form.
        /// </summary>
        private async Task<LicenseFormInfoDO> CallPersonalInfoFormAsync()
        {
            var personalInfo = await this.licenseManagement.PersonalInfoFormAsync(this, this.serverId);
            return DtoDOConverter.ConvertToDO(personalInfo);
        }
        #endregion
        #region ButtonEvents

        /// <summary>
        /// Event handlers cannot return a task, so the activation is started and its task is given
        /// to FailOnFaulted rather than awaited.
        /// </summary>
        private void ButtonActivate_Click(object sender, RoutedEventArgs e)
        {
            this.ActivateAsync().FailOnFaulted();
        }

        private async Task ActivateAsync()
        {
            // Cleared first, so a result from an earlier click cannot close the dialog at the end
            // of this one.
            this.LicenseAdded = false;

            // When DataBindingHelper.ValidateAndUpdate returns false, nothing is sent:
            // LicenseAdded stays false and the dialog stays open.
            if (DataBindingHelper.ValidateAndUpdate(this))
            {
                if (this.WillExceedMaximumNumberOfCameras())
                {
                    var messageBoxResult = MessageBoxResult.Yes;
                    // Regex.Unescape turns escape sequences stored in the resource text into real
                    // characters before the limit of 100 is formatted into the message.
                    var dialogMsg = string.Format(CultureInfo.CurrentUICulture, Regex.Unescape(Client.Properties.Resources.License_ExceededMaximumNumberOfCameras), 100);
                    messageBoxResult = this.viewService.ShowMessageBox(this, dialogMsg, Client.Properties.Resources.License_RegistrationTitle, MessageBoxButton.YesNo, MessageBoxImage.Question);

                    // Answering No abandons this click without contacting the server; Yes
                    // continues with the chosen activation path.
                    if (messageBoxResult == MessageBoxResult.No)
                    {
                        return;
                    }
                }

                if (this.radioButtonInternet.IsChecked == true)
                {
                    Log.Info("ControlEvent - Register button clicked");
                    // Any proxy from an earlier dialog is reused. Its ProxyType is forced to Http
                    // on the shared static object itself before it is sent.
                    var proxyUri = currentServerProxy != null ? currentServerProxy : null;

                    if (proxyUri != null)
                    {
                        proxyUri.ProxyType = ProxyTypeDto.Http;
                    }

                    // The direct attempt is skipped once a web server error has been seen in this
                    // window.
                    if (!WebServerError)
                    {
                        await this.CallRadioButtonInternetCheckedAsync(proxyUri);
                    }

                    // Reached in the same click right after a failing direct attempt, or straight
                    // away on later clicks. If the user cancels the proxy dialog, nothing further
                    // is sent.
                    if (!LicenseAdded && WebServerError)
                    {
                        proxyUri = this.CallProxyDialog();

                        if (proxyUri != null)
                        {
                            await this.CallRadioButtonInternetCheckedAsync(proxyUri);
                        }
                    }
                }
                else if (this.radioButtonNoInternet.IsChecked == true)
                {
                    Log.Info("ControlEvent - Activate button clicked");
                    await this.CallRadioButtonNoInternetCheckedAsync();
                    if (this.LicenseAdded)
                    {
                        // GraceDialog opens only after a successful grace activation. It is shown
                        // modally and owned by this window, and this dialog closes after it
                        // returns.
                        var graceDialog = new GraceDialog(this.serverId);

                        graceDialog.Owner = this;
                        graceDialog.ServerName = this.serverInformationService.TryGetServerInformation(this.serverId).Name;
                        // Spaces are stripped from the stored key only here, after the server
                        // call. The key shown in GraceDialog therefore has no spaces, while the
                        // one submitted to AddGraceLicenseAsync was sent as typed.
                        this.License.LicenseKey = this.License.LicenseKey.Replace(" ", string.Empty); // Remove all white spaces
                        graceDialog.License = this.License;
                        graceDialog.UseAsStartDialog();
                        graceDialog.ShowDialog();
                    }
                }
            }
            

            if (this.LicenseAdded)
            {
                // Setting DialogResult on a window shown with ShowDialog closes it and returns
                // true to the caller. After a failure the dialog stays open for another attempt.
                this.DialogResult = true;
            }
        }

        private bool WillExceedMaximumNumberOfCameras()
        {
            // The camera count comes from the key text itself and is 0 when the key cannot be
            // parsed, so an unparsable key adds nothing toward the limit.
            var licenseCameras = NumberOfCamerasAdded(License.LicenseKey);
            
            // In either trial mode the existing camera count is ignored and only the new key is
            // compared with 100. A key worth 120 cameras warns; one worth exactly 100 does not.
            if (this.LicenseStatus.LicenseMode == LicenseModeDto.TrialRemote || this.LicenseStatus.LicenseMode == LicenseModeDto.TrialLocal)
            {
                if(licenseCameras > 100)
                {
                    return true;
                }

                return false;
            }

            // Outside trial mode the cameras already licensed are added in. For example, 90
            // licensed plus a key worth 12 gives 102, which exceeds 100 and asks for confirmation,
            // while 88 plus 12 gives exactly 100 and passes.
            if (this.LicenseStatus.LicensedCameraCount + licenseCameras > 100)
            {
                return true;
            }

            return false;
        }

        private void OnNavigate(object sender, RoutedEventArgs e)
        {
            Log.Info("Start the default web browser");
            // Opens the privacy policy link's NavigateUri through Shell.Start, passing this window
            // and resource texts for a page-open error message and title.
            Shell.Start(this.telvonexPrivacyPolicy.NavigateUri.ToString(), this, Client.Properties.Resources.RegisterActivateFormDialog_WebPage_Error_Message, Client.Properties.Resources.RegisterActivateFormDialog_WebPage_Error_Title);
        }

        private async Task CallRadioButtonNoInternetCheckedAsync()
        {
            var addingResult = await this.CallAddGraceLicenseAsync(this.License.LicenseKey);

            // The ServerId from the result is copied into License before the outcome is checked,
            // so it is set even when activation failed. GraceDialog later receives this License.
            this.License.ServerId = addingResult.ServerId;
            this.LicenseAdded = false; // Initially set to false, only set to true if license is added

            // Each listed failure outcome shows a failure header and a specific error on a new
            // line, then logs a warning. Only Success sets LicenseAdded.
            switch (addingResult.Outcome)
            {
                case KeyLicenseOperationOutcomeDto.Success:
                    LicenseHandler.MessageBoxLicenseRegistration(this, Client.Properties.Resources.License_AddGraceSuccess);
                    Log.Info("Activate license - License added successfully");
                    this.LicenseAdded = true;
                    break;
                 
                case KeyLicenseOperationOutcomeDto.LicenseRegisteredMaxTimes:
                    string grace_exceeded = Client.Properties.Resources.License_AddGraceFailed + Environment.NewLine + Client.Properties.Resources.License_AddGraceAlreadyRegisteredMaxTimesError;
                    LicenseHandler.MessageBoxLicenseRegistration(this, grace_exceeded);
                    Log.Warn("Activate license - License registered too many times");
                    break;

                case KeyLicenseOperationOutcomeDto.InvalidLicense:
                    string invalid_grace = Client.Properties.Resources.License_AddGraceFailed + Environment.NewLine + Client.Properties.Resources.License_AddGraceInvalidLicenseCodeError;
                    LicenseHandler.MessageBoxLicenseRegistration(this, invalid_grace);
                    Log.Warn("Activate license - Invalid license");
                    break;

                case KeyLicenseOperationOutcomeDto.UnknownError:
                    string unknown_grace = Client.Properties.Resources.License_AddGraceFailed + Environment.NewLine + Client.Properties.Resources.License_AddGraceUnknownError;
                    LicenseHandler.MessageBoxLicenseRegistration(this, unknown_grace);
                    Log.Warn("Activate license - Unknown error");
                    break;

                case KeyLicenseOperationOutcomeDto.DuplicateLicense:
                    string dLicense_grace = Client.Properties.Resources.License_AddGraceFailed + Environment.NewLine + Client.Properties.Resources.License_AddGraceDuplicateLicenseError;
                    LicenseHandler.MessageBoxLicenseRegistration(this, dLicense_grace);
                    Log.Warn("Activate license - Duplicate license");
                    break;
                // This case uses the License_AddFailed header and suggestion texts, the same ones
                // the online path shows for this outcome.
                case KeyLicenseOperationOutcomeDto.InvalidLicenseMode:
                    string invalidLicenseMode_grace = Client.Properties.Resources.License_AddFailed + Environment.NewLine + Client.Properties.Resources.License_AddInvalidLicenseModeError + Environment.NewLine + Client.Properties.Resources.License_AddInvalidLicenseModeErrorSuggestion;
                    LicenseHandler.MessageBoxLicenseRegistration(this, invalidLicenseMode_grace);
                    Log.Warn("Activate license - Invalid license mode");
                    break;

                case KeyLicenseOperationOutcomeDto.InvalidUserPrivileges:
                    string add_user_grace_privileges = Client.Properties.Resources.License_AddGraceFailed + Environment.NewLine + Client.Properties.Resources.License_AddUserPrivilegesError;
                    LicenseHandler.MessageBoxLicenseRegistration(this, add_user_grace_privileges);
                    Log.Warn("Activate license - User privileges error");
                    break;

                // No message and no log for this outcome; the dialog simply stays open.
                case KeyLicenseOperationOutcomeDto.SerialNumberNotAccepted:
                    break;

                // Any outcome without a case, WebServerError included, is only logged as an error,
                // and the user sees no message.
                default:
                    Log.Error("Activate License - Case default reached in Switch(addingResult)");
                    break;
            }
        }

        private async Task CallRadioButtonInternetCheckedAsync(ProxyInformationDO proxyUri)
        {
            // Both the form and the proxy are converted to DTOs at call time, so any edits made to
            // LicenseForm since loading are sent. proxyUri is null on a first attempt when no
            // proxy has been stored.
            var addingResult = await this.CallAddLicenseAsync(this.License.LicenseKey, DtoDOConverter.ConvertToDto(this.LicenseForm), DtoDOConverter.ConvertToDto(proxyUri));
            this.LicenseAdded = false; // Initially set to false, only set to true if license is added

            switch (addingResult)
            {
                case KeyLicenseOperationOutcomeDto.Success:
                    LicenseHandler.MessageBoxLicenseRegistration(this, Client.Properties.Resources.License_AddSuccess);
                    Log.Info("Register license - License added successfully");
                    this.LicenseAdded = true;
                    break;

                case KeyLicenseOperationOutcomeDto.LicenseRegisteredMaxTimes:
                    string reg_error_exceed = Client.Properties.Resources.License_AddFailed + Environment.NewLine + Client.Properties.Resources.License_AddAlreadyRegisteredMaxTimesError;
                    LicenseHandler.MessageBoxLicenseRegistration(this, reg_error_exceed);
                    Log.Warn("Register license - License registered too many times");
                    break;

                case KeyLicenseOperationOutcomeDto.InvalidLicense:
                    string reg_error_invalid = Client.Properties.Resources.License_AddFailed + Environment.NewLine + Client.Properties.Resources.License_AddInvalidLicenseCodeError;
                    LicenseHandler.MessageBoxLicenseRegistration(this, reg_error_invalid);
                    Log.Warn("Register license - Invalid license");
                    break;

                case KeyLicenseOperationOutcomeDto.UnknownError:
                    // Only this message is passed through Regex.Unescape, so escape sequences in
                    // that resource become real characters.
                    string reg_error_unknownError = Client.Properties.Resources.License_AddFailed + Environment.NewLine + Regex.Unescape(Client.Properties.Resources.License_AddUnknownError);
                    LicenseHandler.MessageBoxLicenseRegistration(this, reg_error_unknownError);
                    Log.Warn("Register license - Unknown error");
                    break;

                case KeyLicenseOperationOutcomeDto.DuplicateLicense:
                    string reg_error_dLicenseError = Client.Properties.Resources.License_AddFailed + Environment.NewLine + Client.Properties.Resources.License_AddDuplicateLicenseError;
                    LicenseHandler.MessageBoxLicenseRegistration(this, reg_error_dLicenseError);
                    Log.Warn("Register license - Duplicate license");
                    break;

                case KeyLicenseOperationOutcomeDto.InvalidLicenseMode:
                    string licenseMode_error = Client.Properties.Resources.License_AddFailed + Environment.NewLine + Client.Properties.Resources.License_AddInvalidLicenseModeError + Environment.NewLine + Client.Properties.Resources.License_AddInvalidLicenseModeErrorSuggestion;
                    LicenseHandler.MessageBoxLicenseRegistration(this, licenseMode_error);
                    Log.Warn("Register license - Invalid license mode");
                    break;

                // Besides showing the message, this outcome sets WebServerError. ActivateAsync
                // then offers the proxy dialog in the same click and skips the direct attempt on
                // later clicks.
                case KeyLicenseOperationOutcomeDto.WebServerError:
                    string reg_error_websError = Client.Properties.Resources.License_AddFailed + Environment.NewLine + Client.Properties.Resources.License_AddWebServerError;
                    LicenseHandler.MessageBoxLicenseRegistration(this, reg_error_websError);
                    Log.Warn("Register license - Web server error");
                    this.WebServerError = true;
                    break;

                case KeyLicenseOperationOutcomeDto.InvalidUserPrivileges:
                    string reg_error_userPrivilegesError = Client.Properties.Resources.License_AddFailed + Environment.NewLine + Client.Properties.Resources.License_AddUserPrivilegesError;
                    LicenseHandler.MessageBoxLicenseRegistration(this, reg_error_userPrivilegesError);
                    Log.Warn("Register license - User privileges error");
                    break;

                // No message and no log for this outcome.
                case KeyLicenseOperationOutcomeDto.SerialNumberNotAccepted:
                    break;

                // Outcomes without a case are only logged; the user sees no message.
                default:
                    Log.Error("Register license - Case default reached in Switch(addingResult)");
                    break;
            }
        }
        #endregion

        #region CallFormDialogs
        private ProxyInformationDO CallProxyDialog()
        {
            // The current shared proxy is handed to the dialog together with serverId and the
            // license service.
            var proxyDialog = new ProxyDialog(this.serverId, currentServerProxy, this.licenseManagement);

            proxyDialog.Owner = this;

            Log.Info("Open dialog for proxy settings on server");

            var dialogResult = proxyDialog.ShowDialog();

            // ShowDialog returns a nullable bool, and only a true result stores the dialog's
            // ServerProxy in the shared static field and returns it. Any other result returns null
            // and keeps the previously stored proxy unchanged.
            if (dialogResult != null && dialogResult.GetValueOrDefault())
            {
                currentServerProxy = proxyDialog.ServerProxy;
                return proxyDialog.ServerProxy;
            }
            return null;
        }
        #endregion
    }
}
