/*
 * A dialog view model with a settable device path, request method and content, and a content type
 * that has a getter only.
 */
using Telvonex.UI.Mvvm;

namespace Client.Management.SetConfiguration.Private.UI
{
    public interface ISetConfigurationDialogViewModel : IDialogViewModelBase
    {
        string DevicePath { get; set; }

        HttpRequestMethod HttpRequestMethod { get; set; }

        string Content { get; set; }

        string ContentType { get; }
    }
}
