/*
 * Edits one HTTP notification rule action in a WPF dialog whose XAML binds to the dependency
 * properties declared here. OnLoaded copies the model into those properties, and ExecuteOk
 * validates them and writes them back through SetAction. The Test command does the same writes
 * into a clone, sends that clone through the rule service and shows the reply. Method and
 * authentication choices are shown as strings and translated to and from enum values by four
 * switch helpers. HttpNotificationAction must be set before Loaded fires, because OnLoaded reads
 * it without a null check.
 */
using System;
using System.Collections.ObjectModel;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.DependencyInjection;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Telemetry;
using Telvonex.UI.UIDispatcher;
using CA.Core.Text;
using Client.Common.AdvancedServerSettings;
using Client.Common.AdvancedServerSettings.Data;
using Client.Common.RenderWindow;
using Client.Common.Telemetering;
using Client.Common.UI.Controls.SecurePassword;
using Client.Common.UI.UIHelpers;
using Client.Configuration.Rules.RuleHandling.Data.Actions;
using Client.Properties;
using HttpAuthenticationMethodDto = WindowsClientApi.Services.RuleHandling.Actions.HttpAuthenticationMethodDto;
using HttpMethodType = WindowsClientApi.Services.RuleHandling.Actions.HttpMethodType;
using StatusCodeType = WindowsClientApi.Services.RuleHandling.StatusCodeType;

namespace Client.Configuration.Rules.RuleHandling.UI.Actions
{
    /// <summary>
    /// Interaction logic for HttpNotificationActionDialog.xaml
    /// </summary>
    public partial class HttpNotificationActionDialog : ActionDialog
    {
        /// <summary>
        /// These are the exact strings listed in Methods, and GetMethodType matches on them, so any
        /// text offered in Methods must equal one of these three.
        /// </summary>
        private const string GetMethod = "GET";
        private const string PostMethod = "POST";
        private const string PutMethod = "PUT";

        /// <summary>
        /// These labels come from localized resources, so they cannot be switch case constants;
        /// GetAuthenticationMethodType compares them in when guards instead. ForceBasicAuth is left
        /// out of the initial list and is only appended by SetAuthenticationMethods.
        /// </summary>
        private static readonly string DigestAuthWithBasicFallback = Properties.Resources.HttpNotificationActionDialog_DigestWithBasicFallback;
        private static readonly string DigestAuthOnly = Properties.Resources.HttpNotificationActionDialog_Digest;
        private static readonly string ForceBasicAuth = Properties.Resources.HttpNotificationActionDialog_ForceBasic;
        /// <summary>
        /// Each dialog instance copies these defaults into its own ContentTypes collection.
        /// </summary>
        private static readonly ReadOnlyCollection<string> DefaultContentTypes = new ReadOnlyCollection<string>(new[]
        {
            "application/json",
            "application/soap+xml",
            "application/xml",
            "text/plain"
        });

        private static readonly DependencyProperty UrlProperty =
            DependencyProperty.Register(nameof(Url), typeof(string), typeof(HttpNotificationActionDialog));

        /// <summary>
        /// The change callback keeps the password box's enabled state equal to this flag whenever
        /// the value changes.
        /// </summary>
        private static readonly DependencyProperty AuthenticationRequiredProperty =
            DependencyProperty.Register(nameof(AuthenticationRequired), typeof(bool), typeof(HttpNotificationActionDialog),
                new PropertyMetadata(OnAuthenticationRequiredChanged));

        private static readonly DependencyProperty UserNameProperty =
            DependencyProperty.Register(nameof(UserName), typeof(string), typeof(HttpNotificationActionDialog));

        private static readonly DependencyProperty BodyProperty =
            DependencyProperty.Register(nameof(Body), typeof(string), typeof(HttpNotificationActionDialog));

        private static readonly DependencyProperty SelectedMethodProperty =
            DependencyProperty.Register(nameof(SelectedMethod), typeof(string), typeof(HttpNotificationActionDialog));
        
        private static readonly DependencyProperty SelectedAuthenticationMethodProperty =
            DependencyProperty.Register(nameof(SelectedAuthenticationMethod), typeof(string), typeof(HttpNotificationActionDialog));

        private static readonly DependencyProperty SelectedContentTypeProperty =
            DependencyProperty.Register(nameof(SelectedContentType), typeof(string),typeof(HttpNotificationActionDialog));

        private static readonly DependencyProperty SelectedTriggerDataParameterProperty =
            DependencyProperty.Register(nameof(SelectedTriggerDataParameter), typeof(TriggerDataParameter),typeof(HttpNotificationActionDialog));

        /// <summary>
        /// OnAdvancedButtonClicked toggles this property together with AdvancedButtonText, so the
        /// two always describe the same state.
        /// </summary>
        private static readonly DependencyProperty AdvancedOptionsVisibilityProperty =
            DependencyProperty.Register(nameof(AdvancedOptionsVisibility), typeof(Visibility), typeof(HttpNotificationActionDialog));

        private static readonly DependencyProperty AdvancedButtonTextProperty =
            DependencyProperty.Register(nameof(AdvancedButtonText), typeof(string), typeof(HttpNotificationActionDialog));

        /// <summary>
        /// Both Action and HttpNotificationAction read and write this single store.
        /// </summary>
        private static readonly DependencyProperty HttpNotificationActionProperty =
            DependencyProperty.Register(nameof(HttpNotificationAction), typeof(HttpNotificationActionModel), typeof(HttpNotificationActionDialog));
        
        private static readonly DependencyProperty IsContentTypeAndBodyEnabledProperty =
            DependencyProperty.Register(nameof(IsContentTypeAndBodyEnabled), typeof(bool), typeof(HttpNotificationActionDialog));
        
        private static readonly DependencyProperty SecurePasswordViewModelProperty =
            DependencyProperty.Register(nameof(SecurePasswordViewModel), typeof(ISecurePasswordBoxViewModel), typeof(HttpNotificationActionDialog));

        /// <summary>
        /// These services are resolved once in the constructor and kept for the dialog's lifetime.
        /// </summary>
        private readonly IDispatcherService dispatcherService;
        private readonly IAdvancedServerSettingsService advancedServerSettingsService;
        private readonly IViewService viewService;

        /// <summary>
        /// Initializes a new instance of the <see cref="HttpNotificationActionDialog"/> class.
        /// </summary>
        public HttpNotificationActionDialog()
        {
            InitializeComponent();

            Methods = new ObservableCollection<string> { GetMethod, PostMethod, PutMethod };
            ContentTypes = new ObservableCollection<string>(DefaultContentTypes);
            // Only the two digest options are offered at first; the force-basic option is added
            // after load if the server setting allows it.
            AuthenticationMethods = new ObservableCollection<string> { DigestAuthOnly, DigestAuthWithBasicFallback };
            TriggerDataParameters = new ObservableCollection<TriggerDataParameter>
            {
                TriggerDataParameter.TriggerType,
                TriggerDataParameter.SourceId,
                TriggerDataParameter.SourceName,
                TriggerDataParameter.TimeUtc,
                TriggerDataParameter.TimeLocal
            };
            SecurePasswordViewModel = new SecurePasswordBoxViewModel(false);
            viewService = ServiceResolver.Resolve<IViewService>();
            advancedServerSettingsService = ServiceResolver.Resolve<IAdvancedServerSettingsService>();
            dispatcherService = ServiceResolver.Resolve<IDispatcherService>();
            // The advanced section starts collapsed with the matching button text; OnLoaded
            // toggles it open for non-GET methods.
            AdvancedOptionsVisibility = Visibility.Collapsed;
            AdvancedButtonText = Properties.Resources.HttpNotificationDialog_AdvancedButtonHiddenText;
        }
        
        /// <summary>
        /// Gets or sets the action this UI should display and configure
        /// </summary>
        public override ActionModel Action
        {
            get { return HttpNotificationAction; }
            // The as cast turns a model of any other type into null, and OnLoaded would then throw
            // when it reads HttpNotificationAction.
            set { HttpNotificationAction = value as HttpNotificationActionModel; }
        }

        /// <summary>
        /// Gets or sets the action this UI should display and configure
        /// </summary>
        public HttpNotificationActionModel HttpNotificationAction
        {
            get { return (HttpNotificationActionModel)GetValue(HttpNotificationActionProperty); }
            set { SetValue(HttpNotificationActionProperty, value); }
        }
        
        /// <summary>
        /// Gets or sets the HTTP notification target address
        /// </summary>
        public string Url
        {
            get { return (string)GetValue(UrlProperty); }
            set { SetValue(UrlProperty, value); }
        }

        /// <summary>
        /// Gets or sets whether authentication is required
        /// </summary>
        public bool AuthenticationRequired
        {
            get { return (bool)GetValue(AuthenticationRequiredProperty); }
            set { SetValue(AuthenticationRequiredProperty, value); }
        }

        /// <summary>
        /// Gets or sets the user name to use for authentication
        /// </summary>
        public string UserName
        {
            get { return (string)GetValue(UserNameProperty); }
            set { SetValue(UserNameProperty, value); }
        }

        /// <summary>
        /// Gets or sets the body to be sent with the HTTP notification
        /// </summary>
        public string Body
        {
            get { return (string)GetValue(BodyProperty); }
            set { SetValue(BodyProperty, value); }
        }

        /// <summary>
        /// Gets or sets the selected HTTP method
        /// </summary>
        public string SelectedMethod
        {
            get { return (string)GetValue(SelectedMethodProperty); }
            set { SetValue(SelectedMethodProperty, value); }
        }
        
        /// <summary>
        /// Gets or sets the selected HTTP content type
        /// </summary>
        public string SelectedContentType
        {
            get { return (string)GetValue(SelectedContentTypeProperty); }
            set { SetValue(SelectedContentTypeProperty, value); }
        }

        /// <summary>
        /// Gets or sets the selected trigger data parameter
        /// </summary>
        public TriggerDataParameter SelectedTriggerDataParameter
        {
            get { return (TriggerDataParameter)GetValue(SelectedTriggerDataParameterProperty); }
            set { SetValue(SelectedTriggerDataParameterProperty, value); }
        }
        
        /// <summary>
        /// Gets or sets the selected authentication method
        /// </summary>
        public string SelectedAuthenticationMethod
        {
            get { return (string)GetValue(SelectedAuthenticationMethodProperty); }
            set { SetValue(SelectedAuthenticationMethodProperty, value); }
        }

        /// <summary>
        /// Gets or sets if Content Type and Body is enabled
        /// </summary>
        public bool IsContentTypeAndBodyEnabled
        {
            get { return (bool)GetValue(IsContentTypeAndBodyEnabledProperty); }
            set { SetValue(IsContentTypeAndBodyEnabledProperty, value); }
        }

        /// <summary>
        /// Gets or sets the PasswordViewModel
        /// </summary>
        public ISecurePasswordBoxViewModel SecurePasswordViewModel
        {
            get { return (ISecurePasswordBoxViewModel)GetValue(SecurePasswordViewModelProperty); }
            set { SetValue(SecurePasswordViewModelProperty, value); }
        }

        /// <summary>
        /// Gets the HTTP methods available to configure
        /// </summary>
        public ObservableCollection<string> Methods { get; private set; }

        /// <summary>
        /// Gets the authentication methods available to configure
        /// </summary>
        public ObservableCollection<string> AuthenticationMethods { get; private set; }
        
        /// <summary>
        /// Gets the HTTP content types available to configure
        /// </summary>
        public ObservableCollection<string> ContentTypes { get; private set; }

        /// <summary>
        /// Gets the trigger data parameters  available to configure
        /// </summary>
        public ObservableCollection<TriggerDataParameter> TriggerDataParameters { get; private set; }
              

        /// <summary>
        /// Gets or sets the visibility value of the advanced options grid
        /// </summary>
        public Visibility AdvancedOptionsVisibility
        {
            get { return (Visibility)GetValue(AdvancedOptionsVisibilityProperty); }
            set { SetValue(AdvancedOptionsVisibilityProperty, value); }
        }

        /// <summary>
        /// Gets or sets the text value of the advanced options button
        /// </summary>
        public string AdvancedButtonText
        {
            get { return (string)GetValue(AdvancedButtonTextProperty); }
            set { SetValue(AdvancedButtonTextProperty, value); }
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Loaded copies the model into the bound properties; the trigger parameter picker is
            // reset to TriggerType on every load.
            Url = HttpNotificationAction.Url;
            AuthenticationRequired = HttpNotificationAction.IsAuthenticationRequired;
            UserName = HttpNotificationAction.UserName;
            // A stored method of Unknown is shown as GET, and an authentication value outside the
            // three known ones throws ArgumentException here.
            SelectedMethod = GetMethodString(HttpNotificationAction.MethodType);
            SelectedAuthenticationMethod = GetAuthenticationMethodString(HttpNotificationAction.AuthenticationMethod);
            SelectedContentType = HttpNotificationAction.ContentType;
            SelectedTriggerDataParameter = TriggerDataParameter.TriggerType;

            Body = HttpNotificationAction.Body;

            // This is set directly because the AuthenticationRequired callback fires only on a
            // change; a model value of false leaves the default false unchanged, so the callback
            // would never run.
            SecurePasswordViewModel.IsEnabled = AuthenticationRequired;
            // The server settings are read on a thread-pool task so loading does not wait. The
            // result is applied through the dispatcher because AuthenticationMethods is bound to
            // UI controls. A null result leaves the two digest options as they are.
            Task.Run(async () =>
            {
                var advancedSettings = await advancedServerSettingsService.GetAllModifiedAdvancedServerSettingsAsync(ServerId, CancellationToken.None);

                if (advancedSettings == null)
                {
                    return;
                }

                // Find returns the first matching setting or null, and SetAuthenticationMethods
                // accepts null.
                var forcedBasicAuthRule = advancedSettings.Find(setting => setting.SettingName == "EnableBasicAuthWithoutChallenge");

                await dispatcherService.DispatchOnUIThreadAsync(() => SetAuthenticationMethods(forcedBasicAuthRule));
            }).CrashOnFaulted();

            // A stored password is shown only as a dummy placeholder. A password that was edited
            // but not yet saved (IsDirtyPassword) is put back as real text, and because this
            // second check runs later, it overrides the dummy.
            if (HttpNotificationAction.HasPasswordSet)
            {
                SecurePasswordViewModel.IsShowingDummyPassword = true;
            }

            if (HttpNotificationAction.IsDirtyPassword)
            {
                SecurePasswordViewModel.IsShowingDummyPassword = false;
                SecurePasswordViewModel.Password = HttpNotificationAction.Password;
            }

            // The section starts collapsed, so one toggle opens the advanced options for POST and
            // PUT.
            if (SelectedMethod != GetMethod)
            {
                OnAdvancedButtonClicked(null, null);
            }
        }

        /// <summary>
        /// Unknown falls through to GET, so a model with no method chosen opens as GET; an
        /// undefined enum value throws.
        /// </summary>
        private static string GetMethodString(HttpMethodType methodType)
        {
            switch (methodType)
            {
                case HttpMethodType.Get:
                case HttpMethodType.Unknown:
                    return GetMethod;

                case HttpMethodType.Post:
                    return PostMethod;

                case HttpMethodType.Put:
                    return PutMethod;

                default:
                    throw new ArgumentException("Unhandled HTTP method", nameof(methodType));
            }
        }

        /// <summary>
        /// Unlike GetMethodString, there is no fallback here: only the three listed values map to a
        /// label.
        /// </summary>
        private static string GetAuthenticationMethodString(HttpAuthenticationMethodDto authenticationMethodType)
        {
            switch (authenticationMethodType)
            {
                case HttpAuthenticationMethodDto.DigestOnly:
                    return DigestAuthOnly;

                case HttpAuthenticationMethodDto.DigestWithBasicFallback:
                    return DigestAuthWithBasicFallback;

                case HttpAuthenticationMethodDto.ForceBasic:
                    return ForceBasicAuth;

                default:
                    throw new ArgumentException("Unhandled Authentication method", nameof(authenticationMethodType));
            }
        }

        /// <summary>
        /// This is the reverse of GetMethodString. Null or any other string throws, so SetAction
        /// needs SelectedMethod to hold one of the three constants.
        /// </summary>
        private static HttpMethodType GetMethodType(string method)
        {
            switch (method)
            {
                case GetMethod:
                    return HttpMethodType.Get;

                case PostMethod:
                    return HttpMethodType.Post;

                case PutMethod:
                    return HttpMethodType.Put;

                default:
                    throw new ArgumentException("Unhandled HTTP method", nameof(method));
            }
        }

        /// <summary>
        /// Each label is matched by value equality in a when guard; a string equal to none of the
        /// three throws ArgumentException.
        /// </summary>
        private static HttpAuthenticationMethodDto GetAuthenticationMethodType(string authenticationMethod)
        {
            switch (authenticationMethod)
            {
                case var _ when authenticationMethod == DigestAuthOnly:
                    return HttpAuthenticationMethodDto.DigestOnly;

                case var _ when authenticationMethod == DigestAuthWithBasicFallback:
                    return HttpAuthenticationMethodDto.DigestWithBasicFallback;

                case var _ when authenticationMethod == ForceBasicAuth:
                    return HttpAuthenticationMethodDto.ForceBasic;
               
                default:
                    throw new ArgumentException("Unhandled Authentication method", nameof(authenticationMethod));
            }
        }
        
        /// <summary>
        /// If binding validation or the password check fails, the dialog stays open and the model
        /// is left untouched. Otherwise SetAction writes into the edited model itself before the
        /// dialog closes with a true result.
        /// </summary>
        private void ExecuteOk(object sender, ExecutedRoutedEventArgs e)
        {
            Log.Info("ControlEvent - Button OK clicked");

            if (!DataBindingHelper.ValidateAndUpdate(this) || !SecurePasswordViewModel.IsValid)
            {
                return;
            }

            SetAction(HttpNotificationAction);
            
            DialogResult = true;
        }

        private void CanExecuteTest(object sender, CanExecuteRoutedEventArgs e)
        {
            // Marking the event handled stops it from routing further, so only the Url decides
            // whether Test is enabled.
            e.CanExecute = !string.IsNullOrEmpty(Url);
            e.Handled = true;
        }

        private void ExecuteTest(object sender, ExecutedRoutedEventArgs e)
        {
            // The command handler cannot await, so the task is started and handed to
            // CrashOnFaulted.
            ExecuteTestAsync().CrashOnFaulted();
        }

        /// <summary>
        /// Inserts the placeholder text for the chosen trigger parameter at the caret in the body
        /// box. Nothing is inserted while the box is disabled, which is the case for GET, or when
        /// the selection is outside the five known parameters.
        /// </summary>
        private void ExecuteInsert(object sender, ExecutedRoutedEventArgs e)
        {
            if (BodyTextBox == null || !BodyTextBox.IsEnabled)
            {
                Log.Warn("Failed to insert trigger data parameter, 'body' TextBox was null or disabled.");
                return;
            }

            string dataParameterText;
            switch (SelectedTriggerDataParameter)
            {
                case TriggerDataParameter.TriggerType:
                    dataParameterText = CA.Core.Text.TriggerDataParameters.TriggerType;
                    break;

                case TriggerDataParameter.SourceId:
                    dataParameterText = CA.Core.Text.TriggerDataParameters.SourceId;
                    break;

                case TriggerDataParameter.SourceName:
                    dataParameterText = CA.Core.Text.TriggerDataParameters.SourceName;
                    break;

                case TriggerDataParameter.TimeUtc:
                    dataParameterText = CA.Core.Text.TriggerDataParameters.TimeUtc;
                    break;

                case TriggerDataParameter.TimeLocal:
                    dataParameterText = CA.Core.Text.TriggerDataParameters.TimeLocal;
                    break;

                default:
                    return;
            }

            // Example: with the body "ab", the caret at 1 and placeholder P, the text becomes
            // "aPb". An empty body is replaced by the placeholder alone.
            var insertIndex = BodyTextBox?.CaretIndex ?? 0;
            BodyTextBox.Text = string.IsNullOrEmpty(BodyTextBox.Text) ? dataParameterText : BodyTextBox.Text.Insert(insertIndex, dataParameterText);
            Log.Debug($"Inserted trigger data parameter '{dataParameterText}' at index {insertIndex}.");

            // The caret moves past the inserted text, so repeated inserts come out in the order
            // they were chosen, for example 1 plus the length of P in the example above.
            var newCaretIndex = insertIndex + dataParameterText.Length;
            BodyTextBox.CaretIndex = newCaretIndex;
            Log.Debug($"Moved caret to new index {newCaretIndex}.");
        }

        private async Task ExecuteTestAsync()
        {
            Log.Info("ControlEvent - Button Test clicked");

            // While the dummy placeholder is shown in an enabled password box, no request is sent
            // on this click; the placeholder is only cleared so that a real password can be typed.
            if (SecurePasswordViewModel.IsShowingDummyPassword && SecurePasswordViewModel.IsEnabled)
            {
                SecurePasswordViewModel.Password = "";
                return;
            }

            if (!DataBindingHelper.ValidateAndUpdate(this))
            {
                return;
            }            

            // SetAction writes into the copy returned by Clone rather than into
            // HttpNotificationAction, so testing does not change what OK would save.
            var action = (HttpNotificationActionModel)HttpNotificationAction.Clone();
            SetAction(action);
            var actionDto = DtoModelConverter.ConvertToHttpNotificationActionDto(action);
            var ruleService = ServiceResolver.Resolve<IRuleService>();
            var response = await ruleService.TestHttpNotificationAsync(actionDto, this, ServerId);

            // A null response ends the test without showing anything.
            if (response == null)
            {
                return;
            }

            // OK and protocol-error results open the result window with the response body. Every
            // other status shows a generic error message box without the response.
            switch (response.StatusCode)
            {
                case StatusCodeType.Ok:
                    Log.Info("HttpNotification test result {0} - {1}", response.StatusCode, response.Response);
                    ShowTestResultDialog(Properties.Resources.TestHttpNotification_TestSuccess, response.Response);
                    break;

                case StatusCodeType.ProtocolError:
                    Log.Warn("HttpNotification test result {0} - {1}", response.StatusCode, response.Response);
                    ShowTestResultDialog(Properties.Resources.TestHttpNotification_TestProtocolError, response.Response);
                    break;

                default:
                    Log.Error("HttpNotification test result {0} - {1}", response.StatusCode, response.Response);
                    viewService.ShowMessageBoxWithTelemetry(
                        this,
                        Properties.Resources.TestHttpNotification_TestFailed,
                        Properties.Resources.TestHttpNotification_Title,
                        MessageBoxButton.OK,
                        MessageBoxImage.Error,
                        UserInteractionTelemetryResources.FailedToSendNotification);
                    break;
            }
        }

        /// <summary>
        /// Each call flips between the collapsed and visible states and swaps the button text to
        /// match, so OnLoaded can reuse it by passing null arguments.
        /// </summary>
        private void OnAdvancedButtonClicked(object sender, RoutedEventArgs e)
        {
            if (AdvancedOptionsVisibility == Visibility.Collapsed)
            {
                AdvancedOptionsVisibility = Visibility.Visible;
                AdvancedButtonText = Properties.Resources.HttpNotificationDialog_AdvancedButtonDisplayedText;
            }
            else
            {
                AdvancedOptionsVisibility = Visibility.Collapsed;
                AdvancedButtonText = Properties.Resources.HttpNotificationDialog_AdvancedButtonHiddenText;
            }
        }

        private static void ShowTestResultDialog(string statusText, string response)
        {
            // A null response throws here before any window is created.
            Parameter.RequiresNotNull(response, nameof(response));
            // Regex.Unescape turns escape sequences, such as a backslash followed by n, into the
            // real characters. A backslash that starts no valid escape makes it throw an
            // ArgumentException.
            // In that case the reply is shown as received.
            string decodedResponse;
            try
            {
                decodedResponse = Regex.Unescape(response);
            }
            catch (ArgumentException)
            {
                decodedResponse = response;
            }

            var testResultDialog = new HttpNotificationTestResultDialog
            {
                StatusText = statusText,
                Response = decodedResponse
            };

            // The window is modal, so this call returns only after the user closes the result
            // window.
            testResultDialog.ShowDialog();
        }

        /// <summary>
        /// Copies the bound values into the given model. Both lookup helpers throw if a selection
        /// is outside the known sets. The password and its dirty flag are written only when the box
        /// holds a real password; while the dummy is shown, the model keeps its stored password.
        /// </summary>
        private void SetAction(HttpNotificationActionModel action)
        {
            action.Url = Url;
            action.IsAuthenticationRequired = AuthenticationRequired;
            action.UserName = UserName;
            action.MethodType = GetMethodType(SelectedMethod);
            action.AuthenticationMethod = GetAuthenticationMethodType(SelectedAuthenticationMethod);
            action.ContentType = SelectedContentType;
            action.Body = Body;

            if (!SecurePasswordViewModel.IsShowingDummyPassword)
            {
                action.Password = SecurePasswordViewModel.Password;
                action.IsDirtyPassword = true;
            }
        }

        private void OnMethodSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Content type and body are editable only for POST and PUT. A null body becomes an
            // empty string for those methods, and switching back to GET keeps whatever body was
            // typed.
            IsContentTypeAndBodyEnabled = SelectedMethod != GetMethod;

            if (SelectedMethod != GetMethod && Body == null)
            {
                Body = "";
            }
        }

        private void SetAuthenticationMethods(AdvancedServerSetting forceBasicServerSetting)
        {
            // Only a setting whose value parses as true adds the force-basic option; a missing
            // setting, false, or text that does not parse leaves the list unchanged.
            if (forceBasicServerSetting != null && bool.TryParse(forceBasicServerSetting.Value, out var result) && result)
            {
                AuthenticationMethods.Add(ForceBasicAuth);
            }
        }

        private static void OnAuthenticationRequiredChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            // This static callback casts the sender back to the dialog and mirrors the new flag
            // into the password box's enabled state.
            var dialog = (HttpNotificationActionDialog)dependencyObject;
            dialog.SecurePasswordViewModel.IsEnabled = (bool)e.NewValue;
        }
    }
}
