using System.Collections.Generic;
using System.Linq;
using Telvonex.Net.Range.Private;
using JetBrains.Annotations;

namespace Telvonex.Net.Range
{
  /// <summary>
  /// Static methods to handle IpRange.
  /// </summary>
  public static class IPRanges
  {
    /// <summary>
    /// Creates an IpRange from a string.
    /// </summary>
    /// <param name="value">Ip Ranges separated with ','s. E.g. 192.168.1.0-192.168.1.*,192.168.0.5-192.168.1.10</param>
    /// <param name="ipRanges">IpRange object</param>
    /// <returns>True if the string could be converted. False if the string does not have an IpRange format.</returns>
    public static bool TryParse(string value, out IReadOnlyList<IIPRange> ipRanges)
    {
      if (value == null)
      {
        ipRanges = null;
        return false;
      }

      // An empty or whitespace-only entry between commas matches neither format, so the whole
      // parse fails.
      var values = value.Split(',');
      var parsedIpRanges = new List<IIPRange>(values.Length);
      foreach (var range in values)
      {
        // The continuous form is tried first because a dash between two full addresses would not
        // parse as a wildcard.
        if (ContinuousIPRange.TryParse(range.Trim(), out var parsedIpRange))
        {
          parsedIpRanges.Add(parsedIpRange);
          continue;
        }
        if (WildcardIPRange.TryParse(range.Trim(), out parsedIpRange))
        {
          parsedIpRanges.Add(parsedIpRange);
          continue;
        }
        // Parsing is all or nothing: one bad entry discards every range already parsed.
        ipRanges = null;
        return false;
      }

      ipRanges = parsedIpRanges;
      return true;
    }

    /// <summary>
    /// Get the number of IP address in total
    /// </summary>
    /// <param name="ranges">The list of IP <see cref="IIPRange"/></param>
    /// <returns>The number of IP address in total</returns>
    public static long GetNumberOfAddresses([NotNull] IReadOnlyList<IIPRange> ranges)
    {
      // Summed as long because one wildcard range can hold 2^32 addresses.
      return ranges.Sum(r => r.GetNumberOfAddresses());
    }
  }
}
