/*
 * Four kinds of external-data field values (image, link, number and text) share one interface that
 * supplies display text, an optional image and an export string. Image values hold a server, a
 * component and an address. Their Source, Status and ErrorMessage properties raise change
 * notifications and are filled in later by the image batch service. Sorting uses the Windows
 * logical string comparison of each value's ToString, so "img2" sorts before "img10", while two
 * number values compare by their numeric value. Export gives a markup fragment for images and
 * links, the invariant-culture number for numbers, and a quoted string for text.
 */
namespace Client.Recordings.ExternalData.Private.FieldValue
{
    using Client.Common.UI.Controls.NaturalSorting;
    using Telvonex.UI.Mvvm;
    using System;
    using System.Windows.Media;
    using Telvonex.ClientCommunication.Servers;
    using CA.Core;

    internal class ExternalDataImageFieldValue : Notifier, IComparable, IExternalDataFieldValue
    {
        public ExternalDataImageFieldValue(string address, string componentId, ServerId serverId)
        {
            // The address must be absolute: a relative or malformed string makes the Uri
            // constructor throw, and a null one does as well.
            this.Uri = new Uri(address);
            this.ComponentId = componentId;
            this.ServerId = serverId;
            // Every value starts Collapsed; the batch service moves it to Loading and then to
            // Ready or Error.
            this.Status = ImageStatus.Collapsed;
        }

        public ImageSource Source
        {
            get => this.Get<ImageSource>();
            set => this.Set(value);
        }

        public ImageStatus Status
        {
            get => this.Get<ImageStatus>();
            set => this.Set(value);
        }

        public string ErrorMessage
        {
            get => this.Get<string>();
            set => this.Set(value);
        }

        public Uri Uri { get; }

        public string ComponentId { get; }

        public ServerId ServerId { get; }

        /// <summary>
        /// An image value shows no text; it is displayed through ImageSource instead.
        /// </summary>
        public string DisplayText => null;

        /// <summary>
        /// This mirrors Source, so it stays null until the batch service assigns a decoded image.
        /// </summary>
        public ImageSource ImageSource => this.Source;

        public int CompareTo(object obj)
        {
            // Any non-null object is compared by its ToString, so image values can sort against
            // other value kinds; a null always sorts before this value.
            var other = obj?.ToString();
            if (other == null)
            {
                return 1;
            }

            return NativeMethods.StrCmpLogicalW(this.ToString(), other);
        }

        public override string ToString()
        {
            // OriginalString keeps the address exactly as it was given, without Uri normalization,
            // so sorting and export use the raw text.
            return this.Uri.OriginalString;
        }

        public string ExportValue() => @$"<image src=""{this.Uri.OriginalString}""/>";
    }

    internal class ExternalDataLinkFieldValue : IComparable, IExternalDataFieldValue
    {
        public ExternalDataLinkFieldValue(WindowsClientApi.VideoSourceHandling.ExternalData.LinkDataDto linkData)
        {
            this.LinkData = linkData;
            this.OpenLinkCommand = new Telvonex.UI.Mvvm.RelayCommand(this.OpenLink);
        }

        public System.Windows.Input.ICommand OpenLinkCommand { get; }

        public WindowsClientApi.VideoSourceHandling.ExternalData.LinkDataDto LinkData { get; set; }

        public string DisplayText => this.LinkData.Label;

        public string TooltipText => this.LinkData.Url;

        public ImageSource ImageSource => null;

        public int CompareTo(object obj)
        {
            var other = obj?.ToString();
            if (other == null)
            {
                return 1;
            }

            return NativeMethods.StrCmpLogicalW(this.ToString(), other);
        }

        public override string ToString()
        {
            return this.LinkData.Label;
        }

        public string ExportValue() => @$"<a href=""{LinkData.Url}"">{LinkData.Label}</a>";

        private void OpenLink()
        {
            // Absolute http or https URLs go through the shell to the default handler, and
            // anything else, such as a file path or another scheme, is handed to explorer.exe as
            // its argument.
            if (this.ShouldOpenInBrowser(this.LinkData.Url))
            {
                System.Diagnostics.Process.Start(
                    new System.Diagnostics.ProcessStartInfo
                    {
                        UseShellExecute = true,
                        FileName = this.LinkData.Url
                    });
            }
            else
            {
                System.Diagnostics.Process.Start("explorer.exe", this.LinkData.Url);
            }
        }

        /// <summary>
        /// TryCreate fails for relative or malformed strings, so those also take the explorer.exe
        /// branch.
        /// </summary>
        private bool ShouldOpenInBrowser(string url) =>
            Uri.TryCreate(url, UriKind.Absolute, out var uri) &&
            (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);
    }

    internal class ExternalDataNumberFieldValue : IExternalDataFieldValue, IComparable
    {
        public ExternalDataNumberFieldValue(double numberValue)
        {
            this.NumberValue = numberValue;
        }

        public double NumberValue { get; }

        public string DisplayText => this.ToString();

        public ImageSource ImageSource => null;

        public int CompareTo(object obj)
        {
            // Two numbers compare numerically, so 9 comes before 10, whereas a string comparison
            // would put "10" first; against any other kind of object the invariant-culture text is
            // compared instead.
            if (obj is ExternalDataNumberFieldValue number)
            {
                return this.NumberValue.CompareTo(number.NumberValue);
            }

            var other = obj?.ToString();
            if (other == null)
            {
                return 1;
            }

            return NativeMethods.StrCmpLogicalW(this.ToString(), other);
        }

        public string ExportValue() => ToString();

        public override string ToString()
        {
            // The invariant culture keeps 1.5 as "1.5" on every locale, where some cultures would
            // otherwise write "1,5".
            return this.NumberValue.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }
    }

    internal class ExternalDataTextFieldValue : ComparableName, IExternalDataFieldValue
    {
        private const string DoubleQuote = "\"";
        private const string EscapedDoubleQuote = @"""""";

        public ExternalDataTextFieldValue(string text)
            : base(text)
        {
        }

        /// <summary>
        /// Only the displayed text is trimmed; ToString and the export start from the untrimmed
        /// value.
        /// </summary>
        public string DisplayText => this.ToString().Trim();

        public ImageSource ImageSource => null;

        public string ExportValue() => EscapeText(ToString());

        /// <summary>
        /// A value such as He said "hi" is exported as "He said ""hi""": inner quotes are doubled
        /// first, then the text is trimmed and wrapped in quotes. An empty text is returned
        /// unquoted.
        /// </summary>
        private static string EscapeText(string text)
        {
            if (text.IsEmpty())
            {
                return text;
            }

            if (text.Contains(DoubleQuote, StringComparison.Ordinal))
            {
                text = text.Replace(DoubleQuote, EscapedDoubleQuote, StringComparison.Ordinal);
            }

            return $"{DoubleQuote}{text.Trim()}{DoubleQuote}";
        }
    }
}
