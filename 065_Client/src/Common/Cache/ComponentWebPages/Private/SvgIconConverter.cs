/*
 * Converts a web page icon's SVG text into WPF drawing XAML for use inside an icon template.
 * TryConvertToXaml returns the fixed default icon when requested, otherwise a cached result,
 * otherwise it checks that the text is well-formed XML. It then reads the SVG into a DrawingGroup
 * with SharpVectors and serialises it with XamlWriter. Attributes set to the placeholder colour
 * are swapped for a binding to the templated parent's Foreground, and the result is cached. Every
 * failure returns false with a null output and a logged warning.
 */
using System;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Markup;
using System.Windows.Media;
using System.Xml;
using Telvonex.Core;
using Telvonex.Core.Contracts;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.Core.Text;
using CA.Core.Telemetering;
using Client.Common.Cache.ComponentWebPages.Data;
using SharpVectors.Converters;
using SharpVectors.Renderers.Wpf;
using Color = System.Drawing.Color;

namespace Client.Common.Cache.ComponentWebPages.Private;

/// <summary>
/// Results are cached by SVG text and placeholder colour for the life of the instance, and nothing here removes entries.
/// </summary>
[SingleInstance]
internal class SvgIconConverter : ISvgIconConverter
{
	/// <summary>
	/// Uses the same Foreground binding as ThemeColorString, so the default icon follows the theme
	/// colour too.
	/// </summary>
	public static string DefaultIcon => @"<!-- Default icon --> <DrawingGroup><DrawingGroup.Children><DrawingGroup><DrawingGroup.Children><DrawingGroup Transform=""1,0,0,1,-252,-1356""><DrawingGroup.Children><GeometryDrawing Brush=""{Binding RelativeSource={RelativeSource TemplatedParent}, Path=Foreground, FallbackValue={x:Static Brushes.HotPink}}"" x:Name=""DummyName"" Pen=""{x:Null}""><GeometryDrawing.Geometry><PathGeometry FillRule=""Nonzero"" Figures=""M273,1367L272,1367 272,1362A2,2,0,0,0,270,1360L265,1360 265,1359A3,3,0,0,0,259,1359L259,1360 255,1360A2,2,0,0,0,253,1362L253,1367 254,1367A3,3,0,0,1,254,1373L253,1373 253,1377A2,2,0,0,0,255,1379L259,1379 259,1378A3,3,0,0,1,265,1378L265,1379 270,1379A2,2,0,0,0,272,1377L272,1373 273,1373A3,3,0,0,0,273,1367z"" /></GeometryDrawing.Geometry></GeometryDrawing></DrawingGroup.Children></DrawingGroup></DrawingGroup.Children><DrawingGroup.ClipGeometry><RectangleGeometry Rect=""0,0,24,24"" /></DrawingGroup.ClipGeometry></DrawingGroup></DrawingGroup.Children></DrawingGroup>";

	private static readonly WpfDrawingSettings DefaultWpfDrawingSettings = new()
	{
		IncludeRuntime = false
	};

	private const string ThemeColorString = "{Binding RelativeSource={RelativeSource TemplatedParent}, Path=Foreground, FallbackValue={x:Static Brushes.HotPink}}";

	private readonly ConcurrentDictionary<string, string> cachedSvgConvertedIcons = new();
	/// <summary>
	/// Approximate UTF-16 size of the cached SVG and XAML strings; it is only written to the log.
	/// </summary>
	private int byteCounter;

	#region ISvgIconConverter Members

	public bool TryConvertToXaml(WebPageIcon webPageIcon, out string? xamlIcon)
	{
		Parameter.RequiresNotNull(webPageIcon);
		Parameter.Requires(webPageIcon.UseDefault || !string.IsNullOrEmpty(webPageIcon.SvgData));

		if (webPageIcon.UseDefault)
		{
			xamlIcon = DefaultIcon;
			return true;
		}

		// Only successes are cached, so an SVG that fails is validated and parsed again on every
		// call.
		if (cachedSvgConvertedIcons.TryGetValue(GetCacheKey(webPageIcon), out var cachedIcon))
		{
			xamlIcon = cachedIcon;
			return true;
		}

		xamlIcon = null;
		// Reading the whole text first turns malformed XML into a logged false result before
		// SharpVectors sees it.
		if (!ValidateXml(webPageIcon))
			return false;

		try
		{
			return TransformSvgToXamlAndAddToCache(webPageIcon, ref xamlIcon);
		}
		catch (Exception ex)
		{
			Log.Warn($"Error in implementation of converting SVG to Xaml. {ex}\n Icon: {webPageIcon.SvgData}");
			// Only Win32Exception failures are reported to telemetry; other exceptions are only
			// logged.
			if (ex is Win32Exception)
				Telemetry.Event(TelemetryCategory.CrashRecovery, "WebPageIconConversionError", new TelemetryProperties
				{
					{ TelemetryProperty.Error, ex.ToString() }
				});
		}

		return false;
	}

	private bool TransformSvgToXamlAndAddToCache(WebPageIcon webPageIcon, ref string? xamlIcon)
	{
		using var svgReader = new FileSvgReader(DefaultWpfDrawingSettings, false);
		using var textReader = new StringReader(webPageIcon.SvgData);
		var drawingGroup = svgReader.Read(textReader);
		if (drawingGroup is null)
		{
			Log.Warn($"Failed to parse icon as SVG. Icon: {webPageIcon.SvgData}");
			return false;
		}

		var svgConvertedToXaml = XamlWriter.Save(drawingGroup);
		xamlIcon = ReplaceWithThemeColor(svgConvertedToXaml, webPageIcon.PlaceHolderColor);

		// TryAdd returns false when the same key is already stored; the freshly built XAML is
		// still returned, and bytes are counted only for the stored entry.
		if (cachedSvgConvertedIcons.TryAdd(GetCacheKey(webPageIcon), xamlIcon))
		{
			// For example, a 500-character SVG and a 1200-character result add 1000 + 2400 = 3400
			// bytes.
			byteCounter += webPageIcon.SvgData.Length * sizeof(char);
			byteCounter += xamlIcon.Length * sizeof(char);
			Log.Debug($"{nameof(cachedSvgConvertedIcons)} length is: {cachedSvgConvertedIcons.Count}. Total bytes: {byteCounter}");
		}

		return true;
	}

	private static string GetCacheKey(WebPageIcon webPageIcon)
	{
		var placeHolderColor = webPageIcon.PlaceHolderColor;
		// The length prefix keeps the colour and SVG parts apart: colour "Red" with "d<svg" gives
		// "3:Redd<svg", colour "Re" with "dd<svg" gives "2:Redd<svg", and a null colour gives
		// "-1:" followed by the SVG.
		return $"{placeHolderColor?.Length ?? -1}:{placeHolderColor}{webPageIcon.SvgData}";
	}

	private static bool ValidateXml(WebPageIcon webPageIcon)
	{
		using var textReader = new StringReader(webPageIcon.SvgData);
		using var xmlReader = XmlReader.Create(textReader);

		try
		{
			// Reading to the end is the whole check; with default reader settings a DOCTYPE also
			// raises XmlException and is rejected.
			while (xmlReader.Read())
			{
			}
		}
		catch (XmlException xmlException)
		{
			Log.Warn($"Converting from invalid XML. {xmlException}\n Icon: {webPageIcon.SvgData}");
			return false;
		}

		return true;
	}

	private static string ReplaceWithThemeColor(string xamlIcon, string? replacedColor)
	{
		if (replacedColor is null)
			return xamlIcon;

		// For example, "Red" gives ARGB hex FFFF0000, so the pattern matches an attribute value of
		// exactly "#FFFF0000", allowing whitespace after the equals sign; the match is
		// case-sensitive.
		var color = Color.FromName(replacedColor);
		var colorMatch = Txt.I($"#{color.ToArgb():X}");
		var pattern = "=\\s*\"" + colorMatch + "\"";
		var regex = new Regex(pattern);

		var uniqueNumber = 0UL;
		Log.Debug($"Replacing theme color {colorMatch} with {ThemeColorString}");
		// Each match is replaced by the binding plus an added x:Name attribute; the counter is
		// local to this call, so names are unique only within one icon.
		return regex.Replace(xamlIcon, _ => GetBindingString(ref uniqueNumber));
	}

	/// <summary>
	/// The counter is incremented before use, so the first replacement is named Dummy1.
	/// </summary>
	private static string GetBindingString(ref ulong uniqueNumber)
	{
		uniqueNumber++;
		return $"=\"{ThemeColorString}\" x:Name=\"Dummy{uniqueNumber}\"";
	}

	#endregion
}
