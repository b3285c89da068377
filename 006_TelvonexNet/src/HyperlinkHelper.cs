/*
 * Picks the link format for a device address by its API mode; only the Vapix modes use isHttps,
 * and the generic modes also ignore the port.
 */
using Telvonex.Core.Contracts;
using CA.Core.Text.FormattingTools;

namespace Telvonex.Net
{
	public static class HyperlinkHelper
	{
		public static string ToHyperlink(ApiMode apiMode, string address, int port, bool isHttps)
		{
			switch (apiMode)
			{
				case ApiMode.Vapix:
				case ApiMode.VapixWop:
					return HyperlinkFormat.VapixLinkAddress(address, port, isHttps);
				case ApiMode.Onvif:
					return HyperlinkFormat.OnvifLinkAddress(address, port);
				case ApiMode.MediaUriDevice:
					return HyperlinkFormat.MediaUriDeviceLinkAddress(address, port);
				case ApiMode.Unknown:
				case ApiMode.VirtualDevice:
				case ApiMode.DemoDevice:
					return HyperlinkFormat.GenericDeviceLinkAddress(address);
				default:
					// An ApiMode value not listed above, such as an integer cast to the enum,
					// fails here instead of producing a link.
					throw Asserter.FailException($"Unknown {nameof(ApiMode)} {apiMode}");
			}
		}
	}
}
