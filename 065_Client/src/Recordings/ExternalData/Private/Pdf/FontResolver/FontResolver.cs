using Telvonex.Core.Logging;
using Telvonex.Core.Text;
using PdfSharpCore.Fonts;
using System;
using System.IO;

namespace Client.Recordings.ExternalData.Private.Pdf.FontResolver
{
    /// <summary>
    /// This class is loaded (registered) by the PdfSharp global <see cref="GlobalFontSettings.FontResolver"/>.
    /// This means that whenever we build a pdf, we use the font that is supplied here.
    /// We have hardcoded that we use the font "Lucida Sans Unicode" here, where we map <see cref="LucidaSansUnicodeFamilyName"/> (the font face)
    /// to <see cref="LucidaSansUnicodeFilePath"/> (the actual physical font .ttf file). The <see cref="ResolveTypeface"/> method returns an instance (FontResolverInfo) when
    /// the font file exists, and logs a warning whenever the font does not exist, in order to make it easier to debug in the future.
    /// </summary>
    internal class FontResolver : IFontResolver
    {
        public const string LucidaSansUnicodeFamilyName = "Lucida Sans Unicode";
        public const string LucidaSansUnicodeFilePath =@"C:\Windows\Fonts\l_10646.ttf";

        private readonly IFontResolver fallbackFontResolver;

        /// <summary>
        /// PdfSharpCore holds one resolver, so the fallback that PDFsharp 6 kept beside it is called from here.
        /// </summary>
        public FontResolver(IFontResolver fallbackFontResolver)
        {
            this.fallbackFontResolver = fallbackFontResolver;
        }

        public string DefaultFontName => fallbackFontResolver.DefaultFontName;

        /// <summary>
        /// Only Lucida Sans Unicode is resolved here. Other names, or a missing file, go to the
        /// fallback resolver.
        /// </summary>
        public FontResolverInfo? ResolveTypeface(string familyName, bool bold, bool italic)
        {
            if (familyName.Equals(LucidaSansUnicodeFamilyName, StringComparison.OrdinalIgnoreCase))
            {
                if (!File.Exists(LucidaSansUnicodeFilePath))
                {
                    Log.Warn(Txt.I($"Preferred font 'Lucida Sans Unicode' .ttf file does not exist. Using fallback font."));
                    return fallbackFontResolver.ResolveTypeface(familyName, bold, italic);
                }
                // The family name is used as the face name, so GetFont below is asked for that
                // same name.
                return new FontResolverInfo(familyName, bold, italic);
            }
            return fallbackFontResolver.ResolveTypeface(familyName, bold, italic);
        }

        public byte[]? GetFont(string faceName)
        {
            if (faceName.Equals(LucidaSansUnicodeFamilyName, StringComparison.OrdinalIgnoreCase))
                return File.ReadAllBytes(LucidaSansUnicodeFilePath);
            return fallbackFontResolver.GetFont(faceName);
        }
    }
}
