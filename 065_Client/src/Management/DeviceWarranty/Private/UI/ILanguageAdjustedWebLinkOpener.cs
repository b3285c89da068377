/*
 * Opens a web link whose text contains a language placeholder tag.
 */
using System.Threading.Tasks;

namespace Client.Management.DeviceWarranty.Private.UI
{
    internal interface ILanguageAdjustedWebLinkOpener
    {
        Task TryOpenInWebAsync(string webLinkWithLanguagePlaceHolderTag);
    }
}
