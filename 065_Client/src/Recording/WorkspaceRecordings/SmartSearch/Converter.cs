/*
 * Translates a smart search configuration and a search interval into the metadata API's transfer
 * objects. The detection area points become PointDto values and the three interval times become a
 * SearchIntervalDto, and both are combined with the camera id into one SmartSearchCriteriaDto.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WindowsClientApi.Video.Metadata;

namespace Client.Recording.WorkspaceRecordings.SmartSearch
{
    public static class Converter
    {
        public static SmartSearchCriteriaDto ToSmartSearchCriteriaDto(SmartSearchConfiguration configuration,
                                                                      SearchInterval searchInterval)
        {
            // ToList projects each point once, at call time.
            IEnumerable<PointDto> points =
                configuration.DetectionArea.Select(point => new PointDto(point.X, point.Y)).ToList().Evaluate();
            var searchIntervalDto = new SearchIntervalDto(searchInterval.StartTime, searchInterval.EndTime,
                                                          searchInterval.CurrentTime);
            return new SmartSearchCriteriaDto(new CameraDetectionAreaDto(configuration.CameraId, points), searchIntervalDto);
        }
    }
}
