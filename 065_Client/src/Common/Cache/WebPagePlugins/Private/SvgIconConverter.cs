/*
 * Turns a web page icon's SVG markup into a XAML DrawingGroup string, or returns a built-in
 * default icon. Converted results are cached by placeholder colour and SVG text. On a cache miss,
 * the markup is first checked as well-formed XML. SharpVectors then parses it into a DrawingGroup,
 * and XamlWriter serialises that group. Attributes set to the placeholder colour are rewritten
 * into a binding to the templated parent's Foreground, so the icon follows the theme. Failures are
 * logged and reported as false; a Win32Exception is also sent to telemetry.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Media;
using System.Xml;
using Telvonex.Core.Contracts;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.Core.Text;
using Client.Common.Cache.WebPagePlugins.Data;
using CA.Core.Telemetering;
using SharpVectors.Converters;
using SharpVectors.Renderers;
using SharpVectors.Renderers.Wpf;

namespace Client.Common.Cache.WebPagePlugins.Private
{
    [SingleInstance]
    class SvgIconConverter : ISvgIconConverter
    {
        /// <summary>
        /// Markup extension text, not a colour value. The icon takes the Foreground of the control
        /// whose template hosts it, and falls back to HotPink if that binding cannot resolve.
        /// </summary>
        private const string ThemeColorString = "{Binding RelativeSource={RelativeSource TemplatedParent}, Path=Foreground, FallbackValue={x:Static Brushes.HotPink}}";

        /// <summary>
        /// One settings instance is shared by every reader created in
        /// TransformSvgToXamlAndAddToCache.
        /// </summary>
        private static readonly WpfDrawingSettings DefaultWpfDrawingSettings = new WpfDrawingSettings { IncludeRuntime = false };

        private readonly ConcurrentDictionary<string, string> cachedSvgConvertedIcons = new ConcurrentDictionary<string, string>();
        /// <summary>
        /// Running size estimate used only for the debug log. Each cached entry adds two bytes per
        /// character of its SVG text and its XAML.
        /// </summary>
        private int byteCounter;

        public static string DefaultIcon
        {
            get
            {
                // The brush is ThemeColorString, so the default icon is recoloured exactly like
                // converted icons. The drawing is clipped to a 24 by 24 rectangle.
                return @"<!-- Default icon --> <DrawingGroup><DrawingGroup.Children><DrawingGroup><DrawingGroup.Children><DrawingGroup Transform=""1,0,0,1,-252,-1356""><DrawingGroup.Children><GeometryDrawing Brush=""" + ThemeColorString + @""" x:Name=""DummyName"" Pen=""{x:Null}""><GeometryDrawing.Geometry><PathGeometry FillRule=""Nonzero"" Figures=""M273,1367L272,1367 272,1362A2,2,0,0,0,270,1360L265,1360 265,1359A3,3,0,0,0,259,1359L259,1360 255,1360A2,2,0,0,0,253,1362L253,1367 254,1367A3,3,0,0,1,254,1373L253,1373 253,1377A2,2,0,0,0,255,1379L259,1379 259,1378A3,3,0,0,1,265,1378L265,1379 270,1379A2,2,0,0,0,272,1377L272,1373 273,1373A3,3,0,0,0,273,1367z"" /></GeometryDrawing.Geometry></GeometryDrawing></DrawingGroup.Children></DrawingGroup></DrawingGroup.Children><DrawingGroup.ClipGeometry><RectangleGeometry Rect=""0,0,24,24"" /></DrawingGroup.ClipGeometry></DrawingGroup></DrawingGroup.Children></DrawingGroup>";
            }
        }

        public bool TryConvertToXaml(WebPageIcon webPageIcon, out string xamlIcon)
        {
            Parameter.RequiresNotNull(webPageIcon);
            // An icon must either ask for the default or carry non-empty SVG text.
            Parameter.Requires(webPageIcon.UseDefault || !string.IsNullOrEmpty(webPageIcon.SvgData));

            if (webPageIcon.UseDefault)
            {
                xamlIcon = DefaultIcon;
                return true;
            }

            // The raw SVG text and PlaceHolderColor are the cache key, so identical markup with the
            // same colour converts once.
            if (cachedSvgConvertedIcons.TryGetValue(GetCacheKey(webPageIcon), out var cachedXamlIcon))
            {
                xamlIcon = cachedXamlIcon;
                return true;
            }

            xamlIcon = null;

            // Malformed markup is rejected here with a log entry before it reaches the SVG reader,
            // and it is not cached.
            if (!ValidateXml(webPageIcon))
            {
                return false;
            }

            try
            {
                return TransformSvgToXamlAndAddToCache(webPageIcon, out xamlIcon);
            }
            catch (Exception e)
            {
                Log.Warn($"Error in implementation of converting SVG to Xaml. {e}\n Icon: {webPageIcon.SvgData}");
                // Every exception is logged, but only Win32Exception is also raised as a telemetry
                // event.
                if (e is System.ComponentModel.Win32Exception)
                {
                    CA.Core.Telemetering.Telemetry.Event(TelemetryCategory.Unknown, "WebPageIconConversionError",
                        new Dictionary<TelemetryProperty, string>() { { TelemetryProperty.Text, e.ToString() } });
                }

                return false;
            }
        }

        private bool TransformSvgToXamlAndAddToCache(WebPageIcon webPageIcon, out string xamlIcon)
        {
            xamlIcon = null;
            using var wpfSvgReader = new FileSvgReader(DefaultWpfDrawingSettings, false);
            using var textReader = new StringReader(webPageIcon.SvgData);

            // A null drawing means the reader produced nothing. It is treated as a failed
            // conversion rather than an exception.
            DrawingGroup transformedIcon = wpfSvgReader.Read(textReader);
            if (transformedIcon == null)
            {
                Log.Warn($"Failed to parse icon as SVG. Icon: {webPageIcon.SvgData}");
                return false;
            }
            // The serialised drawing holds colours as literal attribute values.
            // ReplaceWithThemeColor depends on that to find the placeholder.
            string iconWithDynamicColors = XamlWriter.Save(transformedIcon);
            xamlIcon = ReplaceWithThemeColor(iconWithDynamicColors, webPageIcon.PlaceHolderColor);
            // If another thread cached the same key first, TryAdd fails and the byte count is left
            // alone. The freshly built XAML is still returned.
            if (cachedSvgConvertedIcons.TryAdd(GetCacheKey(webPageIcon), xamlIcon))
            {
                byteCounter += webPageIcon.SvgData.Length * 2;
                byteCounter += xamlIcon.Length * 2;
                Log.Debug($"{nameof(cachedSvgConvertedIcons)} length is: {cachedSvgConvertedIcons.Count}. Total bytes: {byteCounter}");
            }
            return true;
        }

        private static string GetCacheKey(WebPageIcon webPageIcon)
        {
            var placeHolderColor = webPageIcon.PlaceHolderColor;
            // The length prefix keeps colour and SVG apart. Colour "Red" with SVG "<svg/>" gives
            // "3:Red<svg/>". With no colour the key is "-1:<svg/>", which cannot match any named
            // colour.
            return $"{placeHolderColor?.Length ?? -1}:{placeHolderColor}{webPageIcon.SvgData}";
        }

        private static bool ValidateXml(WebPageIcon webPageIcon)
        {
            using var textReader = new StringReader(webPageIcon.SvgData);
            using var xmlReader = XmlReader.Create(textReader);

            try
            {
                // Validate that the icon is a well-formed XML document.
                while (xmlReader.Read()) { }
            }
            catch (XmlException xmlException)
            {
                Log.Warn($"Converting from invalid XML. {xmlException}\n Icon: {webPageIcon.SvgData}");
                return false;
            }
            return true;
        }

        private static string ReplaceWithThemeColor(string xamlIcon, string replacedColor)
        {
            // With no placeholder colour, the XAML keeps its original colours.
            if (replacedColor == null)
            {
                return xamlIcon;
            }

            System.Drawing.Color placeholderColor = System.Drawing.Color.FromName(replacedColor);
            // "Red" gives ARGB 0xFFFF0000, formatted as "#FFFF0000". That is the form the pattern
            // below looks for in attribute values.
            string placeholderHex = Txt.I($"#{placeholderColor.ToArgb():X}");

            string xamlPattern = "=\\s*\"" + placeholderHex + "\"";
            Regex colorRegex = new Regex(xamlPattern);

            // UniqueNumber as name is used to avoid unintended grouping of tags with defined Name properties
            ulong uniqueNumber = 0;
            Log.Debug($"Replacing theme color {placeholderHex} with {ThemeColorString}");
            // Each match becomes the binding plus x:Name "Dummy1", "Dummy2" and so on. The counter
            // restarts at zero for every icon.
            return colorRegex.Replace(xamlIcon, match => GetBindingString(ref uniqueNumber));
        }

        private static string GetBindingString(ref ulong uniqueNumber)
        {
            uniqueNumber++;
            // Returns the replacement text for one match, including the leading equals sign that
            // the pattern consumed.
            return $"=\"{ThemeColorString}\" x:Name=\"Dummy{uniqueNumber}\"";
        }
    }
}
