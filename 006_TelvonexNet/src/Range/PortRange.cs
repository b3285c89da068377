using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Telvonex.Core.Contracts;
using Telvonex.Core.Exceptions;
using JetBrains.Annotations;

namespace Telvonex.Net.Range
{
  /// <summary>
  /// An inclusive range of ports from 1 to 65535. Enumerating it yields each port from First to
  /// Last.
  /// </summary>
  public class PortRange : IEnumerable<uint>
  {
    /// <param name="portRange">A string with following formats: 'portnumber', 'firstport-last port' or 'firstport:length' (single number -> 1 length)</param>
    /// <exception cref="ArgumentNullException"><paramref name="portRange" /> is null</exception>
    /// <exception cref="FormatException"><paramref name="portRange" /> has a invalid format</exception>
    private PortRange([NotNull] string portRange)
    {
      Parameter.RequiresNotNull(portRange);
      ParseRange(portRange);
      // Length depends on First and Last, so it must be computed after parsing.
      Length = RangeLength();
    }

    /// <summary>
    /// The lower number within the range
    /// </summary>
    public uint First { get; private set; }

    /// <summary>
    /// The upper number within the range
    /// </summary>
    public uint Last { get; private set; }

    /// <summary>
    /// The number of ports within the range (First to Last included)
    /// </summary>
    public uint Length { get; }

    /// <summary>
    /// Tries to create a PortRange instance and returns a bool value signaling success or failure.
    /// </summary>
    /// <param name="value">A string with following formats: 'portnumber', 'firstport-lastport' or 'firstport:length' (single number -> 1 length)</param>
    /// <param name="portRange">Out value - If successful instance of <see cref="PortRange" />, otherwise <code>null</code></param>
    /// <returns>True if successful; otherwise, false</returns>
    public static bool TryParse(string value, out PortRange portRange)
    {
      if (value == null)
      {
        portRange = null;
        return false;
      }
      // Only FormatException is turned into false; any other exception propagates.
      try
      {
        portRange = new PortRange(value);
        return true;
      }
      catch (FormatException)
      {
        portRange = null;
        return false;
      }
    }


    /// <summary>
    /// Tries to create a list of PortRange instances and returns a bool value signaling success or failure.
    /// </summary>
    /// <param name="value">Multiple PortRange string delimited with commas</param>
    /// <param name="portRanges">Out-value - Returns a list PortRange instances; otherwise, it returns <code>null</code></param>
    /// <returns>True if successful; otherwise, false</returns>
    public static bool TryParseMultiple(string value, out IReadOnlyList<PortRange> portRanges)
    {
      if (value == null)
      {
        portRanges = null;
        return false;
      }
      try
      {
        // Any invalid entry, including an empty one such as in "80,,443", fails the whole list.
        portRanges = value.Split(',').Select(rangeString => new PortRange(rangeString)).ToList();
        return true;
      }
      catch (FormatException)
      {
        portRanges = null;
        return false;
      }
    }

    /// <summary>
    /// Gets the total number of ports within a enumerable of PortRanges
    /// </summary>
    /// <param name="portRanges">A enumerable of PortRanges</param>
    public static long GetNumberOfPorts(IEnumerable<PortRange> portRanges)
    {
      return portRanges.Sum(portRange => portRange.Length);
    }

    /// <summary>
    /// Evaluates if a given port number is within the range.
    /// </summary>
    /// <param name="port">Port number</param>
    /// <returns>True if within the range, false otherwise</returns>
    public bool IsPortInRange(uint port)
    {
      // Equivalent to First <= port <= Last. For example, 80-82 has Length 3 and accepts 80 to 82.
      return First <= port && First + Length > port;
    }

    #region IEnumerable implementation

    IEnumerator IEnumerable.GetEnumerator()
    {
      return GetEnumerator();
    }

    /// <summary>
    /// Allows to enumerate through all PortRange's ports
    /// </summary>
    public IEnumerator<uint> GetEnumerator()
    {
      // The casts to int are safe because ports never exceed 65535.
      return Enumerable.Range((int)First, (int)Length).Select(i => (uint)i).GetEnumerator();
    }

    #endregion

    public override string ToString()
    {
      return First + "-" + Last;
    }

    private static uint ParsePort(string port)
    {
      if (!uint.TryParse(port, out var p))
      {
        throw new FormatException("Invalid format of port: " + port);
      }
      // Zero is rejected, so the length is always at least 1.
      if (p < 1 || p > 65535)
      {
        throw new FormatException("Port out of range: " + port);
      }
      return p;
    }

    private uint RangeLength()
    {
      return Last - First + 1;
    }

    private void ParseRange(string portRange)
    {
      // Only the first dash splits the string; any further dash makes the second part fail to
      // parse.
      var indexOfDash = portRange.IndexOf('-');
      if (indexOfDash > -1)
      {
        ParseTwoRange(portRange.Substring(0, indexOfDash), portRange.Substring(indexOfDash + 1));
        return;
      }
      // The "first:length" form in the documentation has no parser; a colon fails uint parsing and
      // is reported as a FormatException.
      ParseOneRange(portRange);
    }

    private void ParseTwoRange(string firstInRange, string lastInRange)
    {
      var first = ParsePort(firstInRange);
      var last = ParsePort(lastInRange);

      if (first > last)
      {
        throw new FormatException("Port range error, first port > last port");
      }

      First = first;
      Last = last;
    }

    private void ParseOneRange(string address)
    {
      First = ParsePort(address);
      // A single port gives a range of length 1.
      Last = ParsePort(address);
    }
  }
}
