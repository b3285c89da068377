/*
 * Edits the settings of an HTTP notification rule action and lets the user send a test request.
 * InitializeInternalAsync binds the view model to an existing or new HttpNotificationActionModel,
 * derives the selected method and authentication strings from it, trims the authentication list by
 * a server setting and sets up the password box. Most properties read and write the model
 * directly. The selected method, selected authentication method and typed password stay in the
 * view model until UpdateHttpNotificationActionModelValues copies them onto a model.
 * TryGetAndValidateAsync applies that copy to the edited model, whereas TestAsync applies it to a
 * clone and sends the clone to the rule service.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Telvonex.UI.Mvvm.Validation;
using Telvonex.UI.Telemetry;
using Client.Common.AdvancedServerSettings;
using Client.Common.AdvancedServerSettings.Data;
using Client.Common.Telemetering;
using Client.Common.UI.Controls.SecurePassword;
using Client.Common.UI.ValidationRules;
using Client.Configuration.Rules.RuleHandling.Data.Actions;
using Client.Properties;
using WindowsClientApi.Common.ServerManagement;
using WindowsClientApi.Services.RuleHandling;
using WindowsClientApi.Services.RuleHandling.Actions;

namespace Client.Configuration.Rules.RuleHandling.UI.Actions.Private.HttpNotification
{
    /// <summary>
    /// The ViewModel for a user control for selecting parameters of an http notification rule.
    /// </summary>
    internal class HttpNotificationActionViewModel : StandardSelectableActionViewModelBase
    {
        /// <summary>
        /// Shows the message boxes for failed tests.
        /// </summary>
        private readonly IViewService viewService;
        /// <summary>
        /// Sends the test request in TestAsync.
        /// </summary>
        private readonly IRuleService ruleService;
        /// <summary>
        /// Supplies the server settings that decide whether forced basic authentication is offered.
        /// </summary>
        private readonly IAdvancedServerSettingsService advancedServerSettingsService;

        #region Constructors and Destructor

        public HttpNotificationActionViewModel(
            IViewService viewService,
            IRuleService ruleService,
            IAdvancedServerSettingsService advancedServerSettingsService)
            : base(
                Resources.SelectActionsDialog_SendHttpNotification,
                Resources.SelectActionsDialog_SendHttpNotification,
                Resources.SelectActionsDialog_HttpNotificationActionDescription,
                ActionType.HttpNotification,
                "send_http_notification",
                UserInteractionTelemetryResources.SendHttpNotification,
                "create-http-notification-actions")
        {
            this.viewService = viewService;
            this.ruleService = ruleService;
            this.advancedServerSettingsService = advancedServerSettingsService;

            // Password box model; its IsEnabled follows AuthenticationRequired, and its
            // dummy-password flag decides whether a typed password is copied onto a model.
            SecurePasswordViewModel = new SecurePasswordBoxViewModel(false);

            // The test button is enabled only when validation passes and a URL is entered, so an
            // empty URL never reaches the rule service.
            TestActionCommand = new RelayCommandAsync(TestAsync, () => this.Validate() && !string.IsNullOrEmpty(Url));

            // The URL rule is registered unconditionally, whereas the user-name rule below is
            // registered together with AuthenticationRequired.
            RegisterValidators(() => Url, new StrictUriValidationRule
            {
                ErrorMessage = Resources.ValidationRuleMessage_EnterValidAddress
            });

            // The second expression ties the non-empty user-name check to the
            // AuthenticationRequired flag.
            RegisterValidators(() => UserName, () => AuthenticationRequired,
                new NotEmptyOrNullStringValidationRule
                {
                    ErrorMessage = Resources.ValidationRuleMessage_EnterName
                });
        }

        #endregion

        #region Properties

        /// <summary>
        /// Entries are the helper's method constants; GetMethodType matches the selection back by
        /// string equality, so a new entry needs a matching helper case or saving throws
        /// ArgumentException.
        /// </summary>
        public IConcurrentObservableCollection<string> Methods { get; } = new ConcurrentObservableCollection<string>
        {
            HttpNotificationHelper.GetMethod,
            HttpNotificationHelper.PostMethod,
            HttpNotificationHelper.PutMethod
        };
        
        /// <summary>
        /// Starts with the two digest options; SetAuthenticationMethods adds or removes the forced
        /// basic option according to the server setting.
        /// </summary>
        public IConcurrentObservableCollection<string> AuthenticationMethods { get; } =
            new ConcurrentObservableCollection<string>
            {
                HttpNotificationHelper.DigestAuthWithBasicFallback,
                HttpNotificationHelper.DigestAuthOnly
            };
            
        /// <summary>
        /// Fixed choices; SelectedContentType writes the chosen one straight into the model's
        /// ContentType.
        /// </summary>
        public IConcurrentObservableCollection<string> ContentTypes { get; } = new ConcurrentObservableCollection<string>
        {
            "application/json",
            "application/soap+xml",
            "application/xml",
            "text/plain"
        };

        public ICommand TestActionCommand { get; }

        /// <summary>
        /// Backing model for all edits; it is null until InitializeInternalAsync assigns it, and
        /// the wrapping setters below ignore writes while it is null.
        /// </summary>
        public HttpNotificationActionModel HttpNotificationAction
        {
            get => Get<HttpNotificationActionModel>();
            set => Set(value);
        }

        public string Url
        {
            get => this.HttpNotificationAction.Url;
            set
            {
                if (this.HttpNotificationAction == null) return;
                    
                this.HttpNotificationAction.Url = value;
                OnPropertyChanged();
            }
        }

        public bool AuthenticationRequired
        {
            get => this.HttpNotificationAction?.IsAuthenticationRequired ?? false;
            // Besides the model flag, this also switches the password box on or off so the box
            // follows the flag.
            set
            {
                if (this.HttpNotificationAction == null) return;

                this.HttpNotificationAction.IsAuthenticationRequired = value;
                this.SecurePasswordViewModel.IsEnabled = value;
                OnPropertyChanged();
            }
        }
        
        public string UserName
        {
            get => this.HttpNotificationAction?.UserName;
            set
            {
                if (this.HttpNotificationAction == null)
                {
                    return;
                }

                this.HttpNotificationAction.UserName = value;
                OnPropertyChanged();
            }
        }

        public string Body
        {
            get => this.HttpNotificationAction?.Body;
            set
            {
                if (this.HttpNotificationAction == null)
                {
                    return;
                }

                this.HttpNotificationAction.Body = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Held only in the view model; the model's MethodType is set from it in
        /// UpdateHttpNotificationActionModelValues.
        /// </summary>
        public string SelectedMethod
        {
            get => Get<string>();
            set
            {
                Set(value);
                // Content type and body are editable for every method except GET; for example,
                // choosing POST sets the flag to true and choosing GET sets it to false.
                this.IsContentTypeAndBodyEnabled = value != HttpNotificationHelper.GetMethod;

                // Leaving GET replaces a null body with an empty string, so POST or PUT never
                // carries a null body; an existing body is kept as it is.
                if (value != HttpNotificationHelper.GetMethod && this.Body == null)
                {
                    this.Body = "";
                }
            }
        }

        public string SelectedContentType
        {
            get => this.HttpNotificationAction.ContentType;
            set
            {
                if (this.HttpNotificationAction == null)
                {
                    return;
                }

                this.HttpNotificationAction.ContentType = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Holds the display string; GetAuthenticationMethodType turns it into the DTO value on
        /// save or test.
        /// </summary>
        public string SelectedAuthenticationMethod
        {
            get => Get<string>();
            set => Set(value);
        }

        public bool IsContentTypeAndBodyEnabled
        {
            get => Get<bool>();
            set => Set(value);
        }
        
        public bool IsMultiTriggeringEnabled
        {
            get => this.HttpNotificationAction?.IsMultiTriggeringEnabled ?? false;
            set
            {
                if (this.HttpNotificationAction == null)
                {
                    return;
                }

                this.HttpNotificationAction.IsMultiTriggeringEnabled = value;
                OnPropertyChanged();
            }
        }
        
        public ISecurePasswordBoxViewModel SecurePasswordViewModel { get => Get<ISecurePasswordBoxViewModel>(); set => Set(value); }
        
        #endregion

        #region Validation and Modification

        /// <summary>
        /// Runs synchronously despite the async signature. On failure it returns false with the
        /// model untouched; on success the method, authentication and any typed password are copied
        /// onto the edited model itself before it is returned.
        /// </summary>
        public override async Task<(bool, ActionModel)> TryGetAndValidateAsync(AggregatedRuleModel parentRule, IEnumerable<DeviceActionCapabilitiesDto> capabilities)
        {
            if (!this.Validate())
            {
                return (false, this.HttpNotificationAction);
            }
            
            UpdateHttpNotificationActionModelValues(this.HttpNotificationAction);
            
            return (true, this.HttpNotificationAction);
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Extra check: it passes whenever authentication is off, and otherwise only if the
        /// password box reports a valid password.
        /// </summary>
        protected override bool OnValidate()
        {
            return !this.AuthenticationRequired || this.SecurePasswordViewModel.IsValid;
        }

        #endregion

        #region Initialization

        protected override async Task InitializeInternalAsync(AggregatedRuleModel parentRule, ActionModel modelToEdit, IEnumerable<DeviceActionCapabilitiesDto> capabilities,
            int? defaultSelectedCameraId)
        {
            // Editing reuses the passed model; anything else, including null or another action
            // type, gets a fresh model bound to this server.
            this.HttpNotificationAction = modelToEdit as HttpNotificationActionModel ??
                                          new HttpNotificationActionModel(null, null, ServerId);

            // Setting SelectedMethod also updates the content-type flag and the body. An unset
            // method shows as GET, and an unset authentication method shows as digest only.
            this.SelectedMethod = HttpNotificationHelper.GetMethodString(this.HttpNotificationAction.MethodType);
            this.SelectedAuthenticationMethod = HttpNotificationHelper.GetAuthenticationMethodString(this.HttpNotificationAction.AuthenticationMethod);

            // A setting missing from the returned list counts as off in SetAuthenticationMethods.
            var settings =
                await this.advancedServerSettingsService.GetAllModifiedAdvancedServerSettingsAsync(this.ServerId, CancellationToken.None);

            // A null list ends initialization here, before the authentication list and the
            // password box are set up.
            if (settings == null)
            {
                return;
            }
            
            var forceBasicServerSetting = settings.Find(setting => setting.SettingName == "EnableBasicAuthWithoutChallenge");
            SetAuthenticationMethods(forceBasicServerSetting);

            // A stored password is never loaded into the box; a placeholder is shown in its place.
            if (this.HttpNotificationAction.HasPasswordSet)
            {
                this.SecurePasswordViewModel.IsShowingDummyPassword = true;
            }

            // Checked after HasPasswordSet so that a password already copied onto the model by
            // UpdateHttpNotificationActionModelValues wins over the placeholder and is shown
            // again.
            if (this.HttpNotificationAction.IsDirtyPassword)
            {
                this.SecurePasswordViewModel.IsShowingDummyPassword = false;
                this.SecurePasswordViewModel.Password = this.HttpNotificationAction.Password;
            }

            // Done last so that the box state matches the loaded model's authentication flag.
            this.SecurePasswordViewModel.IsEnabled = this.AuthenticationRequired;
        }

        private void SetAuthenticationMethods(AdvancedServerSetting forceBasicServerSetting)
        {
            // Forced basic is listed only when the setting exists and its value parses as true,
            // ignoring case. For example, "True" adds it, while "false", "1" or a missing setting
            // removes it.
            if (forceBasicServerSetting == null || !bool.TryParse(forceBasicServerSetting.Value, out bool showForceBasic) || !showForceBasic)
            {
                this.AuthenticationMethods.Remove(HttpNotificationHelper.ForceBasicAuth);
                return;
            }

            // The Contains check keeps the option from being added twice when initialization runs
            // again.
            if (!this.AuthenticationMethods.Contains(HttpNotificationHelper.ForceBasicAuth))
            {
                this.AuthenticationMethods.Add(HttpNotificationHelper.ForceBasicAuth);
            }
        }

        #endregion

        #region Command Implementations

        private async Task TestAsync()
        {
            Log.Info("ControlEvent - Button Test clicked");

            // While the placeholder stands for a stored password, a click only clears the box and
            // sends nothing, so the user must type the password before a test can run.
            if (this.SecurePasswordViewModel.IsShowingDummyPassword && this.SecurePasswordViewModel.IsEnabled)
            {
                this.SecurePasswordViewModel.Password = "";
                return;
            }

            if (!this.Validate())
            {
                return;
            }

            // The test works on a clone, so the selections and typed password are not written into
            // the model being edited.
            var clonedAction = (HttpNotificationActionModel)this.HttpNotificationAction.Clone();

            UpdateHttpNotificationActionModelValues(clonedAction);

            var clonedDto = Data.Actions.DtoModelConverter.ConvertToHttpNotificationActionDto(clonedAction);
            // Dialogs are parented to the view's owner window, or to the main window when none is
            // found.
            var owner = this.View.FindOwner() ?? System.Windows.Application.Current.MainWindow;
            var result = await this.ruleService.TestHttpNotificationAsync(clonedDto, owner, ServerId);
            // A null result ends the test with no message.
            if (result == null)
            {
                return;
            }

            switch (result.StatusCode)
            {
                // Success and protocol errors show the server response in the result dialog, while
                // authentication and all other failures only show a message box. Log levels rise
                // from info through warn to error.
                case StatusCodeType.Success:
                    Log.Info("HttpNotification test result {0} - {1}", result.StatusCode, result.Response);
                    ShowTestResultDialog(Resources.TestHttpNotification_TestSuccess, result.Response);
                    break;
                
                case StatusCodeType.ProtocolError:
                    Log.Warn("HttpNotification test result {0} - {1}", result.StatusCode, result.Response);
                    ShowTestResultDialog(Resources.TestHttpNotification_TestProtocolError, result.Response);
                    break;

                case StatusCodeType.AuthenticationError:
                    Log.Warn("HttpNotification test result {0} - {1}", result.StatusCode, result.Response);
                    viewService.ShowMessageBoxWithTelemetry(this, Resources.TestHttpNotification_AuthenticationError, Resources.TestHttpNotification_Title, MessageBoxButton.OK, MessageBoxImage.Error, UserInteractionTelemetryResources.FailedToSendNotification);
                    break;

                default:
                    Log.Error("HttpNotification test result {0} - {1}", result.StatusCode, result.Response);
                    viewService.ShowMessageBoxWithTelemetry(this, Resources.TestHttpNotification_TestFailed, Resources.TestHttpNotification_Title, MessageBoxButton.OK, MessageBoxImage.Error, UserInteractionTelemetryResources.FailedToSendNotification);
                    break;
            }
        }

        private static void ShowTestResultDialog(string statusText, string response)
        {
            // The response must not be null, since Regex.Unescape is called on it.
            Parameter.RequiresNotNull(response);

            string unescapedResponse;
            try
            {
                // Turns escape sequences into characters; for example, a backslash followed by n
                // becomes a line break.
                unescapedResponse = Regex.Unescape(response);
            }
            catch (ArgumentException)
            {
                // An unknown escape, such as a backslash before q, makes Unescape throw
                // ArgumentException; the dialog then gets an empty response and hides its response
                // box on load.
                Log.Info("Response contains an unrecognized escape sequence: Displaying empty result");
                unescapedResponse = string.Empty;
            }

            var statusDialog = new HttpNotificationTestResultDialog {StatusText = statusText, Response = unescapedResponse};
            // Modal: this call blocks until the dialog is closed.
            statusDialog.ShowDialog();
        }

        #endregion

        #region Private methods

        private void UpdateHttpNotificationActionModelValues(HttpNotificationActionModel action)
        {
            // GetMethodType throws ArgumentException if SelectedMethod is null or is not one of
            // GET, POST or PUT.
            action.MethodType = HttpNotificationHelper.GetMethodType(this.SelectedMethod);
            action.AuthenticationMethod = HttpNotificationHelper.GetAuthenticationMethodType(this.SelectedAuthenticationMethod);

            // When the placeholder is shown, the model's password is left alone. Otherwise the
            // typed text replaces it, and IsDirtyPassword marks it as changed, which
            // InitializeInternalAsync later uses to show it again.
            if (this.SecurePasswordViewModel.IsShowingDummyPassword == false)
            {
                action.Password = this.SecurePasswordViewModel.Password;
                action.IsDirtyPassword = true;
            }
        }

        #endregion
    }
}
