/*
 * A cacheable DTO that also carries a settable Enabled flag.
 */
using Lannetor.Component.Core.Cache.Dto;

namespace Lannetor.Component.Core.Target.Dto;

public interface ITargetDto : IDtoType
{
    bool Enabled { get; set; }
}
