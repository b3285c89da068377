using PdfSharpCore.Fonts;

namespace Client.Recordings.ExternalData.Private.Pdf.FontResolver;

/// <summary>
/// Registers a custom font resolver. This must be done before the application accesses a font.
/// This resolver will make the application always use the same font, no matter if it is
/// installed on the system and typically the fallback font. Only works with Windows
/// </summary>
/// <remarks>
/// Names the resolver cannot give go to PdfSharpCore's resolver of the installed fonts.
/// </remarks>
internal class FontService : IFontService
{
    /// <summary>
    /// Font resolver to able to change the default font of the document.
    /// </summary>
    public void RegisterFontResolver()
    {
        // The resolver is set process-wide, with PdfSharpCore's resolver of the installed fonts as its fallback. This
        // must happen before PdfSharp first resolves any font, including the text measuring in PdfTable.
        GlobalFontSettings.FontResolver = new Client.Recordings.ExternalData.Private.Pdf.FontResolver.FontResolver(new PdfSharpCore.Utils.FontResolver());
    }
}
