using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using Telvonex.Core.Contracts;
using Telvonex.Core.Text;
using JetBrains.Annotations;

namespace Telvonex.Net.Range.Private
{
  /// <summary>
  /// An IP range using wildcards e.g. 192.168.*.*
  /// </summary>
  internal class WildcardIPRange : IIPRange
  {
    private const string ValidCharacters = "0123456789-*.";

    /// <summary>
    /// Index 0 is the first (most significant) octet and index 3 is the last.
    /// </summary>
    private readonly SubRange[] subRanges = new SubRange[4];

    private WildcardIPRange(SubRange subnet1, SubRange subnet2, SubRange subnet3, SubRange subnet4)
    {
      // Set up the sub ranges to be able to iterate from first to last
      subnet1.SetUp(null);
      subnet2.SetUp(subnet1);
      subnet3.SetUp(subnet2);
      subnet4.SetUp(subnet3);

      subRanges[0] = subnet1;
      subRanges[1] = subnet2;
      subRanges[2] = subnet3;
      subRanges[3] = subnet4;
    }


    public IPAddress First => ConvertToIPAddress(subRanges.Select(s => s.MinValue));

    public IPAddress Last => ConvertToIPAddress(subRanges.Select(s => s.MaxValue));

    /// <summary>
    /// Get the number of addresses depending on the wildcards.
    /// </summary>
    public long GetNumberOfAddresses()
    {
      // The product of the octet lengths, for example 192.168.*.1-4 gives 1*1*256*4 = 1024.
      return subRanges.Select(s => s.Length).Aggregate((s1, s2) => s1 * s2);
    }

    /// <summary>
    /// Evaluates if an IP address is within the range.
    /// </summary>
    /// <param name="ipAddress">IP address</param>
    /// <returns>True if within the range, false otherwise</returns>
    public bool IsIPInRange([NotNull] IPAddress ipAddress)
    {
      Parameter.RequiresNotNull(ipAddress);

      var addressBytes = ipAddress.GetAddressBytes();
      // Assumes four address bytes; an IPv6 address would index past subRanges and throw.
      for (var i = 0; i < addressBytes.Length; i++)
      {
        if (!subRanges[i].Contains(addressBytes[i]))
        {
          return false;
        }
      }

      return true;
    }

    public override string ToString()
    {
      return subRanges.Select(s => s.ToString()).Aggregate((s1, s2) => s1 + "." + s2);
    }

    /// <summary>
    /// Tries to create an IPRange instance and returns a bool value signaling success or failure.
    /// </summary>
    /// <param name="value">A string with following format part: 'AA.BB.CC.DD', where AA-DD were * means any value or XX-YY x describes any value between xx and yy.</param>
    /// <param name="ipRange">Result</param>
    /// <returns>True if successful; otherwise, false</returns>
    public static bool TryParse([CanBeNull] string value, out IIPRange ipRange)
    {
      if (value == null)
      {
        ipRange = null;
        return false;
      }
      try
      {
        ipRange = Parse(value);
        return true;
      }
      catch (FormatException)
      {
        ipRange = null;
        return false;
      }
    }

    #region IEnumerable implementation

    IEnumerator IEnumerable.GetEnumerator()
    {
      return GetEnumerator();
    }

    public IEnumerator<IPAddress> GetEnumerator()
    {
      return new IPAddressEnumerator(Parse(ToString()).subRanges);
    }

    #endregion

    #region Helpers

    private static WildcardIPRange Parse([NotNull] string ipRange)
    {
      if (ContainsInvalidCharacters(ipRange))
      {
        throw new FormatException(Txt.I($"Invalid IP range format: {ipRange} contains invalid characters"));
      }

      var subRangesAsString = ipRange.Split('.');
      if (subRangesAsString.Length != 4)
      {
        throw new FormatException(Txt.I($"Invalid IP range format: {ipRange} contains invalid number of subnets"));
      }

      var subRanges = GetSubRanges(subRangesAsString);
      return new WildcardIPRange(subRanges[0], subRanges[1], subRanges[2], subRanges[3]);
    }

    private static SubRange[] GetSubRanges(IEnumerable<string> stringFormattedSubRanges)
    {
      return stringFormattedSubRanges.Select(ParseSubRange).ToArray();
    }

    private static SubRange ParseSubRange(string subRange)
    {
      // Only a lone "*" means any value; forms such as "1*" fall through and fail.
      if (subRange.Contains('*') && subRange.Length == 1) // Any value
      {
        return new SubRange(0, 255);
      }

      if (subRange.Contains('-')) // Specified range
      {
        var minMax = subRange.Split('-');
        if (minMax.Length != 2)
        {
          throw new FormatException(Txt.I($"Invalid SubRange format: {subRange} contains invalid ranges"));
        }
        if (byte.TryParse(minMax[0], out var min) && byte.TryParse(minMax[1], out var max))
        {
          // Equal bounds in a dash form are rejected; a single number is written without the dash.
          if (min >= max)
          {
            throw new FormatException(Txt.I($"Invalid SubRange format: {subRange} mininum or maximum values are mismatched."));
          }
          return new SubRange(min, max);
        }
      }

      // A dash form whose bounds are not bytes falls through to here and is reported as a generic
      // format error.
      if (byte.TryParse(subRange, out var value))
      {
        return new SubRange(value, value);
      }

      throw new FormatException(Txt.I($"Invalid SubRange format: {subRange}"));
    }

    private static bool ContainsInvalidCharacters(string iprange)
    {
      return !iprange.All(s => ValidCharacters.Contains(s));
    }

    private static IPAddress ConvertToIPAddress(IEnumerable<uint> values)
    {
      // The shifted octets never overlap, so adding them is the same as combining their bits.
      return new IPAddress(values.Aggregate((i1, i2) => i1 + i2));
    }

    #endregion

    /// <summary>
    /// Class to handle wildcard IP interval
    /// </summary>
    private class SubRange
    {
      private readonly byte min;
      private readonly byte max;
      private SubRange next;
      private int magnitude;
      private uint current;

      public SubRange(byte min, byte max)
      {
        this.min = min;
        this.max = max;
        current = min;
      }

      public uint CurrentValue => current << (magnitude * 8);

      public uint MaxValue => (uint)max << (magnitude * 8);

      public uint MinValue => (uint)min << (magnitude * 8);

      public long Length => 1 + max - min;

      public void SetUp(SubRange next)
      {
        magnitude = next?.magnitude + 1 ?? 0;
        this.next = next;
      }

      public void Reset()
      {
        current = min;
      }

      /// <summary>
      /// The method is a linked list like iterator that moves
      /// "last" and its predecessors ("next")
      /// </summary>
      /// <returns>false if this sub range and all its predecessors have wrapped around; otherwise, true</returns>
      public bool MoveNext()
      {
        // Works like an odometer digit: when it wraps past max back to min, it carries into the
        // previous octet.
        current++;
        if (current > max)
        {
          current = min;
          // Returns false only when the first octet wraps, which ends the enumeration.
          return next?.MoveNext() ?? false;
        }
        return true;
      }

      public bool Contains(byte value)
      {
        return min <= value && value <= max;
      }

      public override string ToString()
      {
        return max == min ? max.ToString(CultureInfo.InvariantCulture) : min + "-" + max;
      }
    }

    /// <summary>
    /// Enumerates the IP Address support by <see cref="WildcardIPRange"/>
    /// </summary>
    private class IPAddressEnumerator : IEnumerator<IPAddress>
    {
      /// <summary>
      /// Each enumerator gets its own copy of the SubRange objects, so enumerators running at once
      /// do not change each other's position.
      /// </summary>
      private readonly SubRange[] subRanges;

      /// <summary>
      /// Advancing starts at the last octet so that addresses come out in ascending order.
      /// </summary>
      private readonly SubRange firstSubrange;
      private int counter = -1;

      public IPAddressEnumerator(SubRange[] subRanges)
      {
        this.subRanges = subRanges;

        Reset();

        // The first sub-range is set to be the first sub range
        firstSubrange = subRanges[3];
      }

      public IPAddress Current => ConvertToIPAddress(subRanges.Select(s => s.CurrentValue));

      object IEnumerator.Current => Current;

      public void Dispose()
      {
      }

      public bool MoveNext()
      {
        counter++;

        // The first MoveNext only positions at the minimum address; every later call advances.
        return counter <= 0 || firstSubrange.MoveNext();
      }

      public void Reset()
      {
        counter = -1;
        foreach (var subRange in subRanges)
        {
          subRange.Reset();
        }
      }
    }
  }
}
