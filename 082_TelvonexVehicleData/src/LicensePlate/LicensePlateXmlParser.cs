/*
 * Turns an XML string into license plate items. Parse walks the nodes with an XmlReader and splits
 * each text node's value on commas into up to three fields. Malformed XML is logged and ends the
 * sequence early, after any items already yielded. Work runs lazily, only as the result is
 * enumerated.
 */
namespace Telvonex.Vehicle.Data.LicensePlate;

using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Telvonex.Vehicle.Data.Common;
using Telvonex.Vehicle.Data.LicensePlate.Model;

public class LicensePlateXmlParser : IParser<LicensePlateItemModel>
{
    private const char ContentDelimiter = ',';

    public string Format => "LicensePlateXml";

    public IEnumerable<LicensePlateItemModel> Parse(string message, Action<string> logHandler)
    {
        // Null or empty input yields nothing, and no reader is created.
        if (string.IsNullOrEmpty(message))
        {
            yield break;
        }

        using StringReader stringReader = new StringReader(message);
        using XmlReader reader = XmlReader.Create(stringReader);

        // A read error returns false, so the loop stops as if the document had ended.
        while (TryReadXml(reader, logHandler))
        {
            // Every text node counts, whatever element encloses it.
            if (reader.NodeType == XmlNodeType.Text && reader.HasValue)
            {
                var licensePlateItem = LicensePlateXmlParser.ParseLicensePlateItem(reader.Value);
                if (licensePlateItem != null)
                {
                    yield return licensePlateItem;
                }
            }
        }
    }

    private bool TryReadXml(XmlReader xmlReader, Action<string> logHandler)
    {
        try
        {
            return xmlReader.Read();
        }
        catch (XmlException ex)
        {
            logHandler($"{nameof(TryReadXml)} Failed to serialize content with error: {ex}");
        }

        return false;
    }

    private static LicensePlateItemModel? ParseLicensePlateItem(string licensePlateData)
    {
        var items = licensePlateData.Split(ContentDelimiter);
        LicensePlateItemModel? licensePlateItem = null;

        // For example, "ab12,x,y" gives "AB12", "x", "y", while four or more fields leave null, so
        // Parse skips the item.
        switch (items.Length)
        {
            case 1:
                licensePlateItem = new LicensePlateItemModel(items[0].ToUpperInvariant(), null, null);
                break;

            case 2:
                licensePlateItem = new LicensePlateItemModel(items[0].ToUpperInvariant(), items[1], null);
                break;

            case 3:
                licensePlateItem = new LicensePlateItemModel(items[0].ToUpperInvariant(), items[1], items[2]);
                break;
        }

        return licensePlateItem;
    }
}
