/*
 * Holds updated sites as a TargetDto list that starts empty; IsEmpty checks only that list.
 */
using System.Collections.Generic;
using Lannetor.Component.Core.Target.Dto;

namespace Lannetor.Component.Bus.Messages.Targets.Sites;

public class SitesChangedMessage
{
    public bool IsEmpty() => UpdatedSites.IsEmpty();
    public List<TargetDto> UpdatedSites { get; init; } = new();
}
