/*
 * Wraps PdfSharpCore errors raised while rendering or saving, and also reports a table with no
 * columns.
 */
using System;

namespace Client.Recordings.ExternalData.Private.Pdf;

/// <summary>
/// Pdf exception class.
/// </summary>
[Serializable]
internal class PdfException : Exception
{
    public PdfException(string message = null, Exception? innerException = null) : base(message, innerException)
    { }
}
