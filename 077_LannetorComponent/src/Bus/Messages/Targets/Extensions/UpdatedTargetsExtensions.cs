/*
 * Finds items whose Id occurs in both lists but which no item of the other list EqualsTo, which
 * are the changed ones.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lannetor.Component.Core.Cache.Dto;
using Lannetor.Component.Core.Target.Dto;

namespace Lannetor.Component.Bus.Messages.Targets.Extensions;

public static class UpdatedTargetsExtensions
{
    /// <summary>
    /// Example: dtos hold ids 1, 2 and 3, others hold an equal 1 and a differing 2, so the result
    /// is [2], and 3 is dropped as absent.
    /// </summary>
    public static List<T> AreDifferent<T>(this List<T> dtos, List<T> others) where T:IDtoType => dtos
        .Where(dto => others.Contains(other => other.Id == dto.Id) && !others.Contains( other => other.EqualsTo(dto)))
        .ToList();
}
