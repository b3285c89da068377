/*
 * Declares a field value that is shown as text and an image and exported as a string.
 */
using System.Windows.Media;

namespace Client.Recordings.ExternalData
{
    public interface IExternalDataFieldValue
    {
        string DisplayText { get; }

        ImageSource ImageSource { get; }

        string ExportValue();
    }
}
