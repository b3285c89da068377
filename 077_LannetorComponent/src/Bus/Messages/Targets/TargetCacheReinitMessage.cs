/*
 * Defines the shared before-and-after base for DTO change messages, plus an empty marker message
 * with no fields.
 */
using System.Collections.Generic;
using Lannetor.Component.Core.Cache.Dto;

namespace Lannetor.Component.Bus.Messages.Targets;

public class DtoTypeChangeMessage<T> where T : IDtoType
{
    public required List<T> BeforeUpdate { get; init; }
    public required List<T> AfterUpdate { get; init; }
}

public class TargetCacheReinitMessage
{
}
