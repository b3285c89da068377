using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;

namespace Telvonex.Vehicle.Data.Communication.Model;

/// <summary>
/// Provides a container content encoded using the application/x-www-form-urlencoded MIME type with headers initialized by a environment URL encoding.
/// </summary>
internal class CustomFormUrlEncoding : ByteArrayContent
{
    /// <summary>
    /// ISO-8859-1 cannot represent characters outside Latin-1, but escaping below leaves only
    /// ASCII, so the final bytes are plain ASCII.
    /// </summary>
    private static readonly Encoding DefaultHttpEncoding =
        Encoding.GetEncoding("iso-8859-1"); // Default Http encoding 

    /// <summary>
    /// Initializes a new instance of the <see cref="CustomFormUrlEncoding"/> class.
    /// </summary>
    /// <param name="nameValueCollection">The HTTP request params</param>
    public CustomFormUrlEncoding(IEnumerable<KeyValuePair<string, string>> nameValueCollection)
        : base(GetContentByteArray(nameValueCollection))
    {
    }

    /// <summary>
    /// Gets the byte array by name value collection.
    /// </summary>
    /// <param name="nameValueCollection">Name value collection.</param>
    /// <returns>The byte array</returns>
    private static byte[] GetContentByteArray(IEnumerable<KeyValuePair<string, string>> nameValueCollection)
    {
        if (nameValueCollection == null)
        {
            throw new ArgumentNullException("nameValueCollection");
        }

        StringBuilder stringBuilder = new StringBuilder();

        // Pairs are joined with '&' in enumeration order; the separator is added before every pair
        // except the first. Example: (a,1),(b,2) gives "a=1&b=2".
        foreach (KeyValuePair<string, string> pair in nameValueCollection)
        {
            if (stringBuilder.Length > 0)
            {
                stringBuilder.Append('&');
            }

            stringBuilder.Append(Encode(pair.Key));
            stringBuilder.Append('=');
            stringBuilder.Append(Encode(pair.Value));
        }

        return DefaultHttpEncoding.GetBytes(stringBuilder.ToString());
    }

    /// <summary>
    /// Encode string
    /// </summary>
    /// <param name="data">The raw data</param>
    /// <returns></returns>
    private static string Encode(string data)
    {
        // Null and empty both become an empty string, so a null value yields "key=" rather than
        // throwing.
        if (string.IsNullOrEmpty(data))
        {
            return string.Empty;
        }

        // Percent-encodes with UTF-8, e.g. a space becomes "%20" rather than "+".
        return Uri.EscapeDataString(data);
    }
}
