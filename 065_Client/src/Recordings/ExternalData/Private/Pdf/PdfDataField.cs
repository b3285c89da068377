/*
 * Holds one PDF table cell: either text, or image bytes together with the (server id, URI) key
 * used to match fetched images.
 */
using Telvonex.ClientCommunication.Servers;
using System;

namespace Client.Recordings.ExternalData.Private.Pdf;

internal class PdfDataField
{
    public PdfDataField(string text) : this(text, default, null)
    {
    }

    public PdfDataField((ServerId, Uri) imageKey, byte[] imageData) : this(string.Empty, imageKey, imageData)
    {
    }

    public PdfDataField(string text, (ServerId, Uri) imageKey, byte[]? imageData)
    {
        Text = text;
        ImageKey = imageKey;
        // HasImage depends only on whether bytes were given, so the text constructor leaves it
        // false.
        HasImage = imageData != null;
        ImageData = imageData;
    }

    public string Text { get; }
    public (ServerId, Uri) ImageKey { get; }
    public bool HasImage { get; }
    public byte[]? ImageData { get; }
}
