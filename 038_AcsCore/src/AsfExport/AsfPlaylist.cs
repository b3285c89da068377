/*
 * Writes an ASX 3.0 playlist as UTF-8 XML without a declaration, with one entry per ASF file path
 * in list order.
 */
namespace AcsCore.AsfExport
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Text;
    using System.Xml;

    public static class AsfPlaylist
    {
        public static void CreatePlaylist(Stream outputStream, string title, IList<string> asfFiles, bool stripFilePath)
        {
            if (outputStream == null)
            {
                throw new ArgumentNullException(nameof(outputStream));
            }

            if (!outputStream.CanWrite)
            {
                throw new ArgumentException("The output stream cannot be written to.", nameof(outputStream));
            }

            if (title == null)
            {
                throw new ArgumentNullException(nameof(title));
            }

            if (asfFiles == null)
            {
                throw new ArgumentNullException(nameof(asfFiles));
            }

            var settings = new XmlWriterSettings
            {
                OmitXmlDeclaration = true,
                Indent = true,
                Encoding = Encoding.UTF8
            };

            // Disposing the writer flushes it; with default settings the caller's stream is left
            // open.
            using (var xml = XmlWriter.Create(outputStream, settings))
            {
                xml.WriteStartElement("ASX");
                xml.WriteAttributeString("VERSION", "3.0");

                xml.WriteStartElement("TITLE");
                
                // Only the file name without extension is used, so a title of case1.asx gives
                // case1.
                xml.WriteString(Path.GetFileNameWithoutExtension(title));
                xml.WriteEndElement(); // Title

                xml.WriteStartElement("Param");
                xml.WriteAttributeString("Name", "encoding");
                xml.WriteAttributeString("Value", "UTF-8");
                xml.WriteEndElement(); // Param

                // An empty list gives a playlist holding only the title and the encoding
                // parameter.
                foreach (var asfFile in asfFiles)
                {
                    xml.WriteStartElement("ENTRY");

                    xml.WriteStartElement("TITLE");
                    xml.WriteString(Path.GetFileName(asfFile));
                    xml.WriteEndElement(); // Title

                    xml.WriteStartElement("REF");
                    // With stripFilePath the reference is the bare file name, so a player resolves
                    // it next to the playlist; otherwise the path is written exactly as given.
                    if (stripFilePath)
                    {
                        xml.WriteAttributeString("HREF", Path.GetFileName(asfFile));
                    }
                    else
                    {
                        xml.WriteAttributeString("HREF", asfFile);
                    }

                    xml.WriteEndElement(); // REF
                    xml.WriteEndElement(); // Entry
                }

                // Closes the ASX root element.
                xml.WriteEndElement();
            }
        }
    }
}
