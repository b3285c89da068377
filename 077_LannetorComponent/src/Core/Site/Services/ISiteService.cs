/*
 * Holds one site, set directly or initialized from targets, and exposes it and its root zone id.
 */
using Lannetor.Component.Core.Site.Dto;
using Lannetor.Component.Core.Target.Dto;

namespace Lannetor.Component.Core.Site.Services;

public interface ISiteService
{
    void Initialize(List<TargetDto> targets);

    void SetSite(SiteDto site);

    SiteDto GetSite();

    string GetRootZoneId();

    void ClearCache();
}
