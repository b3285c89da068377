/*
 * Backs a dialog for sending a custom HTTP request to devices. It loads the stored request list
 * and preselects the last entry. Its method, path, content and content type are copied into
 * editable properties, and choosing another entry overwrites any edits. The path is checked by a
 * URI validation rule with a 1024-character limit. On OK, the current values are saved to the list
 * as "Previous request" before the base OK handling runs.
 */
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.Validation;
using Client.Common.UI.ValidationRules;
using Client.Properties;
using System.Collections.Generic;
using System.Linq;

namespace Client.Management.SetConfiguration.Private.UI
{
    internal class SetConfigurationDialogViewModel : DialogViewModelBase, ISetConfigurationDialogViewModel
    {
        private readonly IDeviceRequestList _deviceRequestList;

        public SetConfigurationDialogViewModel(IDeviceRequestList deviceRequestList)
        {
            _deviceRequestList = deviceRequestList;
            DeviceRequests = deviceRequestList.Get();
            // An empty list makes Last() throw, so construction needs at least one stored request;
            // assigning through the setter fills the editable fields.
            ChosenDeviceRequest = DeviceRequests.Last();
            ContentType = ChosenDeviceRequest.ContentType;
            RegisterValidators(() => DevicePath, 
                new UriValidationRule { MaximumLength = 1024, ErrorMessage = Resources.ValidationRuleMessage_UrlIsNotValid, TooLongUriMessage = Resources.ValidationRuleMessage_UrlIsTooLong, UnsupportedSchemeMessage = Resources.ValidationRuleMessage_OnlyAllowHttpAndHttps });
        }

        public string WindowTitle => Resources.SetConfigurationDialog_Title;

        public IList<DeviceRequest> DeviceRequests { get; }
        public DeviceRequest ChosenDeviceRequest
        {
            get { return Get<DeviceRequest>(); }
            set
            {
                Set(value);
                // A null selection throws here, because its members are read without a guard.
                HttpRequestMethod = value.HttpRequestMethod;
                DevicePath = value.VapixPath;
                Content = value.Content;
                ContentType = value.ContentType;
                // Raises change notification for every property, so bindings pick up all copied
                // values at once.
                NotifyAllPropertiesChanged();
            }
        }

        public HttpRequestMethod HttpRequestMethod
        {
            get { return Get<HttpRequestMethod>(); }
            set
            {
                Set(value);
                // Derived flag that is true only for POST; for example, choosing GET sets it to
                // false.
                HttpPostSelected = value == HttpRequestMethod.Post;
                NotifyAllPropertiesChanged();
            }
        }

        public string DevicePath
        {
            get { return Get<string>(); }
            set { Set(value); }
        }

        public string Content
        {
            get { return Get<string>(); }
            set { Set(value); }
        }

        public string ContentType
        {
            get { return Get<string>(); }
            set { Set(value); }
        }

        public bool HttpPostSelected
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        protected override bool OnOk()
        {
            Log.Info("User pressed Send on SetConfigurationDialog");
            // The edited field values are saved, not the chosen entry, and this happens before
            // base.OnOk is called.
            _deviceRequestList.AddItem(new DeviceRequest("Previous request", DevicePath, HttpRequestMethod, Content, ContentType));

            return base.OnOk();
        }
    }
}
