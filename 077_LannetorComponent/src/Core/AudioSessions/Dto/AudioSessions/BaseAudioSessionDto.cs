/*
 * Base shape for audio session data: target list, priority, Id and a Type each subclass fixes;
 * subclasses also implement copying, deep copy and equality for the cache's IDtoType contract.
 */
using System.ComponentModel.DataAnnotations;
using Lannetor.Component.Core.Cache.Dto;

namespace Lannetor.Component.Core.AudioSessions.Dto.AudioSessions;

public abstract class BaseAudioSessionDto:IDtoType
{
    public required List<string> Targets { get; set; }
    
    [AllowedValues("LOW","MEDIUM","HIGH")]
    public required string Prio { get; set; }
    
    public abstract AudioSessionType Type { get; }
    
    [MinLength(1)]
    public required string Id { get; set; }
    
    /// <summary>
    /// Targets are comma-joined without spaces, e.g. ["a","b"] gives "Targets: a,b, Prio: ...".
    /// </summary>
    public override string ToString() => $"{nameof(Targets)}: {string.Join(",",Targets)}, {nameof(Prio)}: {Prio}, {nameof(Type)}: {Type}, {nameof(Id)}: {Id}";
    public abstract bool CopyFrom(IDtoType other);
    public abstract IDtoType DeepCopy();
    public abstract bool EqualsTo(IDtoType other);
}
