/*
 * Represents a contiguous IPv4 address range that can be indexed, enumerated, tested for
 * membership and compared. A range comes from two addresses or from text in three forms: CIDR
 * "a.b.c.d/n", a dash range "a.b.c.d-e" or "a.b.c.d-w.x.y.z", or a single address. A '*' octet,
 * and any octets omitted after it, become 0 in the first address and 255 in the last. The first
 * address is also kept as an integer with its first octet most significant, which indexing and the
 * enumerator offset by position. ParseMultiple splits comma-separated text into several ranges.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Net;
using Telvonex.Core.Contracts;

namespace Telvonex.Net
{
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix", Justification = "Naming it IPRangeCollection or similar does not add any value.")]
    public class IPRange : IEnumerable<IPAddress>
    {
        /// <summary>
        /// Number of addresses from First to Last inclusive, computed once at construction.
        /// </summary>
        private readonly long length;
        /// <summary>
        /// On little-endian machines, the first address as an integer with its first octet most
        /// significant, so adding an index steps through consecutive addresses.
        /// </summary>
        private readonly uint firstReversedUInt;

        /// <summary>
        /// The length is computed straight from the two addresses, so first is expected not to
        /// exceed last.
        /// </summary>
        public IPRange(IPAddress first, IPAddress last)
        {
            Parameter.RequiresNotNull(first);
            Parameter.RequiresNotNull(last);

            First = first;
            Last = last;

            firstReversedUInt = IPToReversedUInt(first);

            length = RangeLength();
        }

        public IPRange(string ipRange)
        {
            Parameter.RequiresNotNull(ipRange);

            // ParseRange sets First and Last, and the next two lines derive the integer form and
            // the length from them, so it must run first.
            ParseRange(ipRange);

            firstReversedUInt = IPToReversedUInt(First);
            length = RangeLength();
        }

        public IPAddress First { get; private set; }

        public IPAddress Last { get; private set; }

        private static void ReverseBytes(byte[] bytes)
        {
            // Only four-byte (IPv4) arrays are accepted, so an IPv6 address throws here.
            if (bytes.Length != 4)
            {
                throw new ArgumentException("Should be of length 4.", "bytes");
            }

            // Swaps bytes 0 and 3 and bytes 1 and 2 in place, reversing the four-byte array.
            var temp = bytes[3];
            bytes[3] = bytes[0];
            bytes[0] = temp;

            temp = bytes[2];
            bytes[2] = bytes[1];
            bytes[1] = temp;
        }

        private static uint IPToReversedUInt(IPAddress address)
        {
            var bytes = address.GetAddressBytes();
            ReverseBytes(bytes);
            return BitConverter.ToUInt32(bytes, 0);
        }

        private static IPAddress ReversedUIntToIP(uint reversedUInt)
        {
            var bytes = BitConverter.GetBytes(reversedUInt);
            ReverseBytes(bytes);
            // Inverse of IPToReversedUInt: 0x0A000001 becomes bytes 10,0,0,1 again, which the
            // IPAddress(long) constructor reads in that order as 10.0.0.1.
            return new IPAddress(BitConverter.ToUInt32(bytes, 0));
        }

        /// <summary>
        /// Kept as a long because a /0 range holds 2^32 addresses, one more than uint can hold.
        /// </summary>
        public long Length => length;

        public IPAddress this[long index]
        {
            get
            {
                if (index < 0 || index >= length)
                {
                    throw new ArgumentOutOfRangeException("index", "Index out of range");
                }

                return ReversedUIntToIP(firstReversedUInt + (uint)index);
            }
        }

        public static IPRange Parse(string ipRange)
        {
            Parameter.RequiresNotNull(ipRange, "ipRange");

            // A comma means several ranges, and those go through ParseMultiple instead.
            if (-1 != ipRange.IndexOf(','))
            {
                throw new FormatException("Invalid IP range format: " + ipRange);
            }

            return new IPRange(ipRange);
        }

        public static IPRange[] ParseMultiple(string ipRanges)
        {
            Parameter.RequiresNotNull(ipRanges, "ipRanges");

            // Each comma-separated part is parsed on its own, and any malformed part throws before
            // an array is returned.
            var parts = ipRanges.Split(',');
            var ipAddresses = new IPRange[parts.Length];
            for (var i = 0; i < parts.Length; i++)
            {
                ipAddresses[i] = new IPRange(parts[i]);
            }

            return ipAddresses;
        }

        public static long GetNumberOfAddresses(IEnumerable<IPRange> ipRanges)
        {
            // Adds up the Length of each range; an empty sequence gives 0.
            return ipRanges.Sum(ipRange => ipRange.Length);
        }

        public static bool IsValidIPRanges(string ipRanges)
        {
            // Null input and a FormatException both leave the array null and give false; other
            // exception types propagate to the caller.
            IPRange[] ipRangeArray = null;
            if (ipRanges != null)
            {
                try
                {
                    ipRangeArray = ParseMultiple(ipRanges);
                }
                catch (FormatException)
                {
                }
            }

            return !object.Equals(ipRangeArray, null);
        }

        public bool IsIPInRange(IPAddress ipAddress)
        {
            var addressCount = RangeLength();
            var baseAddress = First.GetAddressBytes();
            var baseNumber = (baseAddress[0] * 256L * 256L * 256L) + (baseAddress[1] * 256L * 256L) + (baseAddress[2] * 256L) + baseAddress[3];
            var ipAddressToCheck = ipAddress.GetAddressBytes();
            var ipNumberToCheck = (ipAddressToCheck[0] * 256L * 256L * 256L) + (ipAddressToCheck[1] * 256L * 256L) + (ipAddressToCheck[2] * 256L) + ipAddressToCheck[3];
            return (baseNumber <= ipNumberToCheck) && ((baseNumber + addressCount) > ipNumberToCheck);
        }

        private static IPAddress ParseFirstAddress(string address)
        {
            return ParseAddress(address, "0"); // make all missed ip parts equals to 0 (for the first address in range)
        }

        private static IPAddress ParseLastAddress(string address)
        {
            return ParseAddress(address, "255"); // make all missed ip parts equals to 255 (for the last address in range)
        }

        private static IPAddress ParseAddress(string address, string wildcardReplaceChar)
        {
            var parts = address.Split('.');
            // More than four groups is rejected; fewer are allowed only after a '*' group.
            if (parts.Length > 4)
            {
                throw new FormatException("Invalid format of address: " + address + " to many groups");
            }

            var ipParts = new string[4];
            // Unused slots stay null, which marks octets missing from the text.
            parts.CopyTo(ipParts, 0);
            var useWildcardReplacer = false;
            for (var i = 0; i < ipParts.Length; i++)
            {
                // Once a '*' has been seen, missing octets take the replacement value, and
                // explicit octets after it are still kept as written. Example: "10.*" parsed as a
                // last address becomes 10.255.255.255.
                if (useWildcardReplacer && (ipParts[i] == null))
                {
                    // replaces missed parts of ip with wildcardReplaceChar
                    ipParts[i] = wildcardReplaceChar;
                }
                else
                {
                    if (ipParts[i] == null)
                    {
                        // A missing octet with no earlier '*', as in "10.1", is an error.
                        throw new FormatException("Invalid format of address: " + address + " - to few groups");
                    }

                    if (ipParts[i].Trim() == "*")
                    {
                        useWildcardReplacer = true;
                        ipParts[i] = wildcardReplaceChar;
                    }
                    else
                    {
                        ipParts[i] = ipParts[i].Trim();
                    }
                }
            }

            // IPAddress.Parse does the final validation, for example rejecting octets above 255.
            return IPAddress.Parse(string.Join(".", ipParts));
        }

        private long RangeLength()
        {
            var firstAddressBytes = First.GetAddressBytes();
            var lastAddressBytes = Last.GetAddressBytes();
            return ((lastAddressBytes[0] - firstAddressBytes[0]) * 256L * 256L * 256L)
                    + ((lastAddressBytes[1] - firstAddressBytes[1]) * 256L * 256L)
                    + ((lastAddressBytes[2] - firstAddressBytes[2]) * 256L)
                    + ((lastAddressBytes[3] - firstAddressBytes[3]))
                    + 1L;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            // Each enumeration gets a fresh enumerator positioned before the first address.
            return new IPAddressEnumerator(this);
        }

        public IEnumerator<IPAddress> GetEnumerator()
        {
            return new IPAddressEnumerator(this);
        }

        public override string ToString()
        {
            // Formats as "first-last", which parses back as a dash range with the same bounds.
            return First + "-" + Last;
        }

        public override bool Equals(object obj)
        {
            // The check requires the exact same type, so a subclass instance never equals a base
            // IPRange with the same bounds.
            if (obj == null || GetType() != obj.GetType())
            {
                return false;
            }

            var iprange = (IPRange)obj;

            // Addresses are compared by value through IPAddress.Equals.
            return Equals(First, iprange.First) && Equals(Last, iprange.Last);
        }

        public override int GetHashCode()
        {
            return First.GetHashCode() ^ Last.GetHashCode();
        }

        private void ParseRange(string ipRange)
        {
            var indexOfMaskBits = ipRange.IndexOf('/');
            var indexOfRangeDelimiter = ipRange.IndexOf('-');
            // Text containing both '/' and '-' is ambiguous and is rejected.
            if ((indexOfMaskBits > -1 && indexOfRangeDelimiter > -1))
            {
                throw new FormatException("Invalid IP range format :" + ipRange);
            }

            if (indexOfMaskBits > -1)
            {
                // Everything after '/' is taken as the mask length.
                ParseSubnetRange(ipRange.Substring(0, indexOfMaskBits), ipRange.Substring(indexOfMaskBits + 1));
            }
            else if (-1 != indexOfRangeDelimiter)
            {
                ParseTwoRange(ipRange.Substring(0, indexOfRangeDelimiter), ipRange.Substring(indexOfRangeDelimiter + 1));
            }
            else
            {
                ParseOneRange(ipRange);
            }
        }

        private void ParseSubnetRange(string address, string subnetMask)
        {
            var baseAddress = ParseFirstAddress(address);

            // Convert.ToInt32 throws FormatException for non-numeric text.
            var bits = Convert.ToInt32(subnetMask, CultureInfo.InvariantCulture);
            if (bits < 0 || bits > 32)
            {
                throw new FormatException("Invalid mask number (0-32): " + address + "/" + subnetMask);
            }

            // The masks apply to the address as a number in host order (first octet highest).
            var a = (uint)IPAddress.NetworkToHostOrder(BitConverter.ToInt32(baseAddress.GetAddressBytes(), 0));
            var m = uint.MaxValue << (32 - bits);
            var invm = uint.MaxValue >> bits;

            // A 32-bit shift by 32 leaves the value unchanged in C#, because the shift count is
            // masked to five bits. That is why the /0 network mask and the /32 host mask are set
            // explicitly.
            if (bits == 0)
            {
                m = 0;
            }

            if (bits == 32)
            {
                invm = 0;
            }

            First = new IPAddress((uint)IPAddress.HostToNetworkOrder((int)(a & m)));
            Last = new IPAddress((uint)IPAddress.HostToNetworkOrder((int)(a | invm)));
        }

        private void ParseTwoRange(string firstInRange, string lastInRange)
        {
            var firstAddress = ParseFirstAddress(firstInRange);
            var lastAddress = ParseLastAddress(GetLastPartOfRange(firstInRange, lastInRange));

            var firstAddressBytes = firstAddress.GetAddressBytes();
            var lastAddressBytes = lastAddress.GetAddressBytes();

            // Version compares the octets in order, which amounts to a numeric comparison of the
            // two addresses. CompareTo returns 1 only when the first address is greater, so equal
            // addresses are allowed.
            var firstAddressVersion = new Version(firstAddressBytes[0], firstAddressBytes[1], firstAddressBytes[2], firstAddressBytes[3]);
            var lastAddressVersion = new Version(lastAddressBytes[0], lastAddressBytes[1], lastAddressBytes[2], lastAddressBytes[3]);

            if (1 == firstAddressVersion.CompareTo(lastAddressVersion))
            {
                throw new FormatException("IP Range error, first address > last address");
            }

            First = firstAddress;
            Last = lastAddress;
        }

        private static string GetLastPartOfRange(string firstInRange, string lastInRange)
        {
            if (lastInRange.Contains(".") || firstInRange.Contains("*"))
            {
                return lastInRange;
            }

            var indexOfLastPartSeparator = firstInRange.LastIndexOf(".", StringComparison.Ordinal) + 1;
            // Keeps the first part up to and including its last dot, then appends the shorthand
            // octet.
            return firstInRange.Substring(0, indexOfLastPartSeparator) + lastInRange;
        }

        private void ParseOneRange(string address)
        {
            First = ParseFirstAddress(address);
            Last = ParseLastAddress(address);
        }

        /// <summary>
        /// Walks the range by position. currentCount starts at −1, MoveNext advances it up to
        /// Length−1, and Current adds the position to the integer form of First.
        /// </summary>
        private class IPAddressEnumerator : IEnumerator<IPAddress>
        {
            private readonly IPRange ipRange;
            private uint firstReversedUInt;
            private long rangeLength;
            private int currentCount;

            public IPAddressEnumerator(IPRange ipRange)
            {
                this.ipRange = ipRange;
                Reset();
            }

            public void Reset()
            {
                firstReversedUInt = IPToReversedUInt(ipRange.First);
                currentCount = -1;
                rangeLength = ipRange.Length;
            }

            public object Current
            {
                get
                {
                    // Before the first MoveNext call, or after Reset, reading Current throws.
                    if (currentCount >= 0 && currentCount < rangeLength)
                    {
                        return ReversedUIntToIP(firstReversedUInt + (uint)currentCount);
                    }

                    throw new InvalidOperationException("Current not within range");
                }
            }

            IPAddress IEnumerator<IPAddress>.Current
            {
                get
                {
                    return Current as IPAddress;
                }
            }

            public bool MoveNext()
            {
                // Once at the last address, further calls return false and leave the position
                // where it is.
                if (currentCount < rangeLength - 1)
                {
                    currentCount++;
                    return true;
                }

                return false;
            }

            ~IPAddressEnumerator()
            {
                Dispose(false);
            }

            protected virtual void Dispose(bool disposing)
            {
            }

            public void Dispose()
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }
        }
    }
}
