using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using JetBrains.Annotations;

namespace Telvonex.Net.Range.Private
{
  /// <summary>
  /// An IP range between 2 IP s.
  /// </summary>
  internal class ContinuousIPRange : IIPRange
  {
    private readonly long length;

    public ContinuousIPRange(IPAddress first, IPAddress last)
    {
      First = first;
      Last = last;
      length = CalculateRangeLength();
    }


    public IPAddress First { get; }

    public IPAddress Last { get; }

    /// <summary>
    /// Tries to create an IpRange instance and returns a bool value signaling success or failure.
    /// </summary>
    /// <param name="value">A string with following formats: 'AA.BB.CC.DD-AA2.BB2.CC2.DD2', where AA-AA2 etc. are between 0-255</param>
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

    /// <summary>
    /// Allows to enumerate the list of IP Addresses from <see cref="First"/> to <see cref="Last"/>
    /// </summary>
    public IEnumerator<IPAddress> GetEnumerator()
    {
      return new IPAddressEnumerator(this);
    }

    #endregion

    /// <summary>
    /// Get the number of addresses between the First and Last IPAddress including them both
    /// </summary>
    public long GetNumberOfAddresses()
    {
      return length;
    }

    /// <summary>
    /// Evaluates if an IP address is within the range.
    /// </summary>
    /// <param name="ipAddress">IP address</param>
    /// <returns>True if within the range, false otherwise</returns>
    public bool IsIPInRange(IPAddress ipAddress)
    {
      // The four bytes are combined big-endian into a number, so an address with a different byte
      // count gives a different result or throws.
      var startBytes = First.GetAddressBytes();
      var start = startBytes[0] * 256L * 256L * 256L + startBytes[1] * 256L * 256L + startBytes[2] * 256L + startBytes[3];
      var ipBytes = ipAddress.GetAddressBytes();
      var ip = ipBytes[0] * 256L * 256L * 256L + ipBytes[1] * 256L * 256L + ipBytes[2] * 256L + ipBytes[3];
      return start <= ip && start + length > ip;
    }

    public override string ToString()
    {
      return First + "-" + Last;
    }

    #region Private methods

    private long CalculateRangeLength()
    {
      var startBytes = First.GetAddressBytes();
      var stopBytes = Last.GetAddressBytes();

      // Returns number of addresses including First and Last Addresses
      return (stopBytes[0] - startBytes[0]) * 256L * 256L * 256L
             + (stopBytes[1] - startBytes[1]) * 256L * 256L
             + (stopBytes[2] - startBytes[2]) * 256L
             + (stopBytes[3] - startBytes[3]) + 1L;
    }

    private static IIPRange Parse(string ipRange)
    {
      var indexOfDash = ipRange.IndexOf('-');
      if (indexOfDash == -1)
      {
        throw new FormatException("Invalid IP range format :" + ipRange);
      }

      var start = ParseOneIPAddress(ipRange.Substring(0, indexOfDash));
      var end = ParseOneIPAddress(ipRange.Substring(indexOfDash + 1));

      var bytesStart = start.GetAddressBytes();
      var bytesEnd = end.GetAddressBytes();

      // Version compares its components in order, which gives the same ordering as the big-endian
      // address.
      var startVersion = new Version(bytesStart[0], bytesStart[1], bytesStart[2], bytesStart[3]);
      var endVersion = new Version(bytesEnd[0], bytesEnd[1], bytesEnd[2], bytesEnd[3]);

      // Equal endpoints are rejected, so a continuous range always holds at least two addresses.
      if (startVersion >= endVersion)
      {
        throw new FormatException("IP Range error, first address >= last address");
      }

      return new ContinuousIPRange(start, end);
    }

    private static IPAddress ParseOneIPAddress(string ipAddress)
    {
      var ipAddressGroups = ipAddress.Split('.');
      // The dot count is checked because IPAddress.Parse would also accept short forms such as
      // "10.1".
      if (ipAddressGroups.Length != 4)
      {
        throw new FormatException("Invalid format of IP address: " + ipAddress +
                                  " contains incorrect number of groups");
      }

      return IPAddress.Parse(ipAddress.Trim());
    }

    #endregion

    /// <summary>
    /// Implementation of IEnumerable for ContinuousIPRange
    /// </summary>
    private class IPAddressEnumerator : IEnumerator<IPAddress>
    {
      private readonly ContinuousIPRange ipRange;
      /// <summary>
      /// First address as a host-order integer, so moving to the next address is just an increment.
      /// </summary>
      private uint firstReversedUInt;
      private long rangeLength;
      private int currentCount;

      /// <summary>
      /// Creates a Enumerator instance for a ContinuousRange
      /// </summary>
      /// <param name="ipRange">The continuous IP range to enumerate</param>
      public IPAddressEnumerator(ContinuousIPRange ipRange)
      {
        this.ipRange = ipRange;
        Reset();
      }

      #region IEnumerator implementation

      /// <summary>
      /// The <see cref="IPAddress"/> at the current position
      /// </summary>
      public object Current
      {
        get
        {
          // Throws before the first MoveNext and after the end has been reached.
          if (currentCount >= 0 && currentCount < rangeLength)
          {
            return ReversedUIntToIP(firstReversedUInt + (uint)currentCount);
          }

          throw new InvalidOperationException("Current not within range");
        }
      }

      IPAddress IEnumerator<IPAddress>.Current => Current as IPAddress;

      /// <summary>
      /// Reset position to start.
      /// </summary>
      public void Reset()
      {
        firstReversedUInt = IPToReversedUInt(ipRange.First);
        currentCount = -1;
        rangeLength = ipRange.length;
      }

      /// <summary>
      /// Moves to next position if not at end.
      /// </summary>
      /// <returns>Boolean stating if it was able to move to next position.</returns>
      public bool MoveNext()
      {
        // Stops after rangeLength items. The count is an int, which fits any range of IPv4
        // addresses.
        if (currentCount < rangeLength - 1)
        {
          currentCount++;
          return true;
        }
        return false;
      }

      public void Dispose()
      {
      }
      #endregion

      #region Helpers

      private static IPAddress ReversedUIntToIP(uint reversedUInt)
      {
        // Converts back to network byte order, since the IPAddress(long) constructor reads the
        // value as little-endian bytes.
        var bytes = BitConverter.GetBytes(reversedUInt);
        ReverseBytes(bytes);
        return new IPAddress(BitConverter.ToUInt32(bytes, 0));
      }

      private static uint IPToReversedUInt(IPAddress address)
      {
        var bytes = address.GetAddressBytes();
        ReverseBytes(bytes);
        return BitConverter.ToUInt32(bytes, 0);
      }

      private static void ReverseBytes(byte[] bytes)
      {
        if (bytes.Length != 4)
        {
          throw new ArgumentException("Should be of length 4.", nameof(bytes));
        }
        var temp = bytes[3];
        bytes[3] = bytes[0];
        bytes[0] = temp;

        temp = bytes[2];
        bytes[2] = bytes[1];
        bytes[1] = temp;
      }
      #endregion
    }
  }
}
