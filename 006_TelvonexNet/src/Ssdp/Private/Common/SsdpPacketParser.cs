/*
 * Turns raw SSDP text into SsdpPacket objects for the three incoming kinds and returns null for
 * anything that fails. Each kind is checked against its exact start line and its required header
 * list. The class also decides whether a search request's target applies to a given service.
 */
namespace Telvonex.Net.Ssdp.Private.Common
{
	using System.Collections.Generic;
	using System.Text.RegularExpressions;
	using Telvonex.Core.Contracts;

	static class SsdpPacketParser
	{
		const string SearchTargetAll = "ssdp:all";
		const string SearchTargetRootDevice = "upnp:rootdevice";
		static readonly Regex HeaderValueRegex = new Regex(@"(.*?):(.*)", RegexOptions.Compiled);
		static readonly char[] LineEndings = new[] { '\r', '\n' };

		public static SsdpPacket ParseSearchResponsePacket(string rawPacket)
		{
			return ParsePacket(rawPacket, "HTTP/1.1 200 OK", SsdpHeaders.RequiredResponsePacketHeader);
		}

		public static SsdpPacket ParseNotifyPacket(string rawPacket)
		{
			return ParsePacket(rawPacket, "NOTIFY * HTTP/1.1", SsdpHeaders.RequiredNotificationPacketHeaders);
		}

		public static SsdpPacket ParseSearchPacket(string rawPacket)
		{
			return ParsePacket(rawPacket, "M-SEARCH * HTTP/1.1", SsdpHeaders.RequiredSearchPacketHeaders);
		}

		public static bool SearchTargetMatches(SsdpPacket searchPacket, string searchTarget)
		{
			// Uses the indexer, so the packet must hold ST; packets from ParseSearchPacket always
			// do because ST is required there.
			return searchPacket[SsdpHeaders.SearchTarget] == SearchTargetAll ||
			       searchPacket[SsdpHeaders.SearchTarget] == SearchTargetRootDevice ||
			       searchPacket[SsdpHeaders.SearchTarget] == searchTarget;
		}

		static SsdpPacket ParsePacket(string rawPacket, string requiredPacketStartLine,
			IEnumerable<string> requiredHeaders)
		{
			Parameter.Requires(!string.IsNullOrEmpty(rawPacket));

			var packet = ParsePacket(rawPacket, requiredPacketStartLine);

			// Both checks must pass: the exact start line with well-formed header lines, and every
			// required header present.
			return packet != null && packet.HasAllHeaders(requiredHeaders) ? packet : null;
		}

		static SsdpPacket ParsePacket(string rawPacket, string requiredStartLine)
		{
			Parameter.Requires(!string.IsNullOrEmpty(rawPacket));

			// Splitting on CR and LF with empty entries removed drops the blank lines that CRLF
			// pairs and the final terminator produce. A packet needs a start line and at least one
			// header line.
			var lines = rawPacket.Split(LineEndings, System.StringSplitOptions.RemoveEmptyEntries);
			if (lines.Length < 2 || lines[0] != requiredStartLine)
				return null;

			var result = new SsdpPacket(lines[0]);

      for (int index = 1; index < lines.Length; index++)
      {
        var match = HeaderValueRegex.Match(lines[index]);
        // One line without a colon rejects the whole packet.
        if (!match.Success)
          return null;

        var header = match.Groups[1].Value.Trim();
        var value = match.Groups[2].Value.Trim();
        result[header] = value;
      }

			return result;
		}
	}
}
