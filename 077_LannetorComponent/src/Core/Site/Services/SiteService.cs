/*
 * Caches the single site of a target list. Initialize or SetSite fills the cache, GetSite and
 * GetRootZoneId read it, and ClearCache empties it so both readers return null.
 */
using Lannetor.Component.Core.Site.Dto;
using Lannetor.Component.Core.Site.Exceptions;
using Lannetor.Component.Core.Target.Dto;

namespace Lannetor.Component.Core.Site.Services
{
	public class SiteService : ISiteService
	{
		private SiteDto Site { get; set; }
		public void Initialize(List<TargetDto> targets)
		{
			// Takes the first target whose Id begins with "sit_"; later matches are ignored.
			var site = targets.Find(target => target.Id.StartsWith("sit_"));

			if (site == null)
				throw new SiteException("No site found in targets");

			if (site.Children.Count != 1)
				throw new SiteException("Site can only have one child");

			Site = new SiteDto
			{
				Id = site.Id,
				Enabled = site.Enabled,
				Child = site.Children.First(),
				NiceName = site.NiceName
			};
		}
		public void SetSite(SiteDto site)
		{
			Site = site;
		}
		public SiteDto GetSite()
		{
			// Returns a copy so callers cannot alter the cached site.
			return (SiteDto)Site?.DeepCopy();
		}

		public string GetRootZoneId()
		{
			return Site?.Child;
		}

		public void ClearCache()
		{
			Site = null;
		}
	}
}
