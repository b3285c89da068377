using PdfSharp.Fonts;
using PdfSharp.Snippets.Font;

namespace Client.Recordings.ExternalData.Private.Pdf.FontResolver;

/// <summary>
/// Registers a custom font resolver. This must be done before the application accesses a font.
/// This resolver will make the application always use the same font, no matter if it is
/// installed on the system and typically the fallback font. Only works with Windows
/// </summary>
/// <remarks>
/// The resolver has always to use the FailsafeFontResolver when the preferred 
/// font can not be resolved. to get the advatage of the universal font
/// subsystem.
/// Because a particular application scenario may not require to store all fonts, 
/// PDFsharp requires the implementation of a special marker interface named 
/// IFontResolverMarker.The marker interface does not declare any members the resolver 
/// must implement.
/// </remarks>
internal class FontService : IFontService
{
    /// <summary>
    /// Font resolver to able to change the default font of the document.
    /// </summary>
    public void RegisterFontResolver()
    {
        // Changing the fallback font from the universal access default font Open Sans to whatever is firstly reachable such as arial for windows.
        // Changes can be made to the AddFontSources funtions in the FailSafeFontResolver class to add paths to any os.
        GlobalFontSettings.FontResolver = new Client.Recordings.ExternalData.Private.Pdf.FontResolver.FontResolver();
        // Both resolvers are set process-wide. This must happen before PdfSharp first resolves any
        // font, including the text measuring in PdfTable.
        GlobalFontSettings.FallbackFontResolver = new FailsafeFontResolver();
    }
}
