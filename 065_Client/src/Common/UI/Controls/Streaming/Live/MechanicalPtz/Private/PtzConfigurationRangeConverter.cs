/*
 * Rescales a PTZ configuration's pan/tilt and zoom limits onto the coordinate ranges of the
 * available spaces. If any needed data is null, empty or non-finite, the input array is returned
 * unchanged. For pan/tilt, the limits are read in a source space found by URI and linearly mapped
 * into every 2D space, giving a new array. For zoom, only the first 1D space is replaced, and the
 * limits are copied without rescaling.
 */
using System;
using System.Collections.Generic;

using WindowsClientApi.VideoSourceHandling.Onvif;

namespace Client.Common.UI.Controls.Streaming.Live.MechanicalPtz.Private
{
   /// <summary>
   /// Converts an ONVIF PTZ configuration's per-telvonex travel limits into the device's coordinate
   /// spaces.
   /// </summary>
   internal static class PtzConfigurationRangeConverter
   {
      internal static Space2DDescriptionDto[] ApplyCurrentPanTiltLimits(Space2DDescriptionDto[] availableSpaces, PtzConfigurationDto configuration)
      {
         Space2DDescriptionDto currentRange = configuration?.PanTiltLimits;
         if (availableSpaces == null || availableSpaces.Length == 0 || currentRange?.XRange == null || currentRange.YRange == null)
         {
            return availableSpaces;
         }

         // The space named by the limits' own URI is preferred; the configuration's default
         // absolute pan/tilt space is the fallback. The limits are read as coordinates of whichever
         // space is found.
         Space2DDescriptionDto sourceSpace = FindSpace(availableSpaces, currentRange.URI) ?? FindSpace(availableSpaces, configuration.DefaultAbsolutePantTiltPositionSpace);
         // Non-finite limits are rejected here because they would turn into NaN or infinite bounds
         // in every mapped space.
         if (sourceSpace?.XRange == null || sourceSpace.YRange == null || !IsFinite(currentRange.XRange.Min) || !IsFinite(currentRange.XRange.Max) || !IsFinite(currentRange.YRange.Min) || !IsFinite(currentRange.YRange.Max))
         {
            return availableSpaces;
         }

         // A fresh array is built so the caller's array and its elements are left as they were.
         Space2DDescriptionDto[] converted = new Space2DDescriptionDto[availableSpaces.Length];
         for (int index = 0; index < availableSpaces.Length; index++)
         {
            Space2DDescriptionDto targetSpace = availableSpaces[index];
            // Spaces lacking either range are passed through as the same instance rather than
            // mapped.
            converted[index] = targetSpace?.XRange == null || targetSpace.YRange == null
               ? targetSpace
               : new Space2DDescriptionDto(MapRange(currentRange.XRange, sourceSpace.XRange, targetSpace.XRange), MapRange(currentRange.YRange, sourceSpace.YRange, targetSpace.YRange), targetSpace.URI);
         }

         return converted;
      }

      internal static Space1DDescriptionDto[] ApplyCurrentZoomLimits(Space1DDescriptionDto[] availableSpaces, PtzConfigurationDto configuration)
      {
         FloatRangeDto currentRange = configuration?.ZoomLimits?.XRange;
         if (availableSpaces == null || availableSpaces.Length == 0 || currentRange == null)
         {
            return availableSpaces;
         }

         // The first space is treated as the zoom space, and its URI is kept on the replacement.
         Space1DDescriptionDto sourceSpace = availableSpaces[0];
         if (sourceSpace?.XRange == null || !IsFinite(currentRange.Min) || !IsFinite(currentRange.Max))
         {
            return availableSpaces;
         }

         // The clone is shallow, so entries after index 0 are the caller's own instances.
         Space1DDescriptionDto[] converted = (Space1DDescriptionDto[]) availableSpaces.Clone();
         converted[0] = new Space1DDescriptionDto(new FloatRangeDto(currentRange.Min, currentRange.Max), sourceSpace.URI);
         return converted;
      }

      private static Space2DDescriptionDto FindSpace(IReadOnlyList<Space2DDescriptionDto> spaces, string uri)
      {
         if (string.IsNullOrEmpty(uri))
         {
            return null;
         }

         // Null entries are skipped through the null-conditional. The match is ordinal and
         // case-sensitive, and the first match wins when URIs repeat.
         for (int index = 0; index < spaces.Count; index++)
         {
            if (string.Equals(spaces[index]?.URI, uri, StringComparison.Ordinal))
            {
               return spaces[index];
            }
         }

         return null;
      }

      private static FloatRangeDto MapRange(FloatRangeDto currentRange, FloatRangeDto sourceRange, FloatRangeDto targetRange)
      {
         // Min and Max are mapped independently, so a target range whose Max is below its Min
         // yields a reversed result.
         return new FloatRangeDto(MapValues(currentRange.Min, sourceRange, targetRange), MapValues(currentRange.Max, sourceRange, targetRange));
      }

      private static float MapValues(float value, FloatRangeDto sourceRange, FloatRangeDto targetRange)
      {
         float sourceDistance = sourceRange.Max - sourceRange.Min;
         // A zero-width source range would divide by zero, so every value collapses to the
         // target's Min instead.
         if (sourceDistance.Equals(0.0f))
         {
            return targetRange.Min;
         }

         // With a source of -1..1 and a target of 0..360, a value of 0.5 normalizes to 0.75 and
         // maps to 270. Values outside the source range extrapolate and are not clamped.
         float normalizedValue = (value - sourceRange.Min) / sourceDistance;
         return targetRange.Min + normalizedValue * (targetRange.Max - targetRange.Min);
      }

      // float.IsFinite is not in .NET Framework 4.8.
      private static bool IsFinite(float value) => !float.IsNaN(value) && !float.IsInfinity(value);
   }
}
