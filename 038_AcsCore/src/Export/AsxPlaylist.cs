/*
 * Builds an ASX 3.0 playlist as indented UTF-8 XML with no declaration, holding one ENTRY per
 * media file in list order, each with a TITLE and a REF to the file.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Telvonex.Core.Contracts;

namespace AcsCore.Export
{
  public static class AsxPlaylist
  {
    public static void CreatePlaylist(
      Stream outputStream, string title, IReadOnlyList<string> mediaFiles, bool stripFilePath)
    {
      Parameter.RequiresNotNull(outputStream);
      Parameter.RequiresNotNull(title);
      Parameter.RequiresNotNull(mediaFiles);
      Parameter.Requires(outputStream.CanWrite);

      var settings = new XmlWriterSettings
      {
        OmitXmlDeclaration = true,
        Indent = true,
        Encoding = System.Text.Encoding.UTF8
      };

      // XmlWriterSettings leaves CloseOutput false, so disposing the writer flushes the XML but
      // leaves the caller's stream open.
      using (XmlWriter writer = XmlWriter.Create(outputStream, settings))
      {
        writer.WriteStartElement("ASX");
        writer.WriteAttributeString("VERSION", "3.0");

        writer.WriteStartElement("TITLE");
        // Only the file name without its extension is kept, so a title of "clips/front.wmv"
        // becomes "front".
        writer.WriteString(Path.GetFileNameWithoutExtension(title));
        writer.WriteEndElement();

        writer.WriteStartElement("Param");
        writer.WriteAttributeString("Name", "encoding");
        writer.WriteAttributeString("Value", "UTF-8");
        writer.WriteEndElement();

        foreach (var mediaFile in mediaFiles)
        {
          writer.WriteStartElement("ENTRY");

          writer.WriteStartElement("TITLE");
          writer.WriteString(Path.GetFileName(mediaFile));
          writer.WriteEndElement();

          writer.WriteStartElement("REF");
          // With stripFilePath set, the reference holds only the file name, so the playlist
          // resolves media next to itself; otherwise the path is written exactly as given.
          if (stripFilePath)
          {
            writer.WriteAttributeString("HREF", Path.GetFileName(mediaFile));
          }
          else
          {
            writer.WriteAttributeString("HREF", mediaFile);
          }

          writer.WriteEndElement();

          writer.WriteEndElement();
        }

        writer.WriteEndElement();
      }
    }
  }
}
