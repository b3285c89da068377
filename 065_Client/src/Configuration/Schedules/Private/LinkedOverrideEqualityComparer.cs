/*
 * Two linked overrides count as equal when both are null or when their Id and Name both match, and
 * the hash uses the same two fields so equal items hash alike.
 */
using System;
using System.Collections.Generic;
using Client.Configuration.Schedules.Models;

namespace Client.Configuration.Schedules.Private;

internal class LinkedOverrideEqualityComparer : IEqualityComparer<LinkedOverrideModel>
{
    public bool Equals(LinkedOverrideModel? x, LinkedOverrideModel? y)
    {
        if (x is null && y is null)
            return true;
        if (x is null || y is null)
            return false;
        return x.Id == y.Id && x.Name == y.Name;
    }

    public int GetHashCode(LinkedOverrideModel obj)
    {
        return HashCode.Combine(obj.Id, obj.Name);
    }
}
