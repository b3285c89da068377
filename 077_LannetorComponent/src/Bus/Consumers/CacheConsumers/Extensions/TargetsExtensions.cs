/*
 * Splits a target list into new lists by exact, case-sensitive Type string match, keeping input
 * order.
 */
using System.Collections.Generic;
using System.Linq;
using Lannetor.Component.Core.Target.Dto;

namespace Lannetor.Component.Bus.Consumers.CacheConsumers.Extensions
{
    public static class TargetsExtensions
    {
        public static List<TargetDto> ZoneTargets(this List<TargetDto> targets)
        {
            // Returns a fresh list; a null input makes Where throw, and a Type outside these three
            // strings fits no method.
            return targets.Where(target => target.Type == "physicalZone").ToList();
        }

        public static List<TargetDto> DeviceTargets(this List<TargetDto> targets)
        {
            return targets.Where(target => target.Type == "device").ToList();
        }

        public static List<TargetDto> DestinationTargets(this List<TargetDto> targets)
        {
            return targets.Where(target => target.Type == "destination").ToList();
        }
    }
}
