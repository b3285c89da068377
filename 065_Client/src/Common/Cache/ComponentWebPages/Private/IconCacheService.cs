/*
 * Keeps a resource dictionary of icon control templates in step with the web page cache. Start
 * subscribes to the cache's add, update and remove events, and Stop unsubscribes from them. Added
 * or updated pages have their icon converted to drawing XAML, falling back to the default icon,
 * and a ControlTemplate factory is stored under a key built from server ID and page ID. Removed
 * pages have that key deleted, and pages without an ID are skipped on both paths. IconsUpdated is
 * raised after each add or update batch but not after removals.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Media;
using Telvonex.Core;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.UI.Components.Controls;
using Client.Common.Cache.ComponentWebPages.Data;
using Client.Common.UI;
using Client.Common.Web;

namespace Client.Common.Cache.ComponentWebPages.Private;

[SingleInstance]
internal class IconCacheService : IIconCacheService
{
	private readonly IWebPageCacheService webPageCacheService;
	private readonly IResourceDictionaryProxy resourceDictionaryProxy;
	private readonly ISvgIconConverter svgIconConverter;

	public event EventHandler? IconsUpdated;

	public IconCacheService(
		IWebPageCacheService webPageCacheService,
		IResourceDictionaryProxy resourceDictionaryProxy,
		ISvgIconConverter svgIconConverter)
	{
		this.webPageCacheService = webPageCacheService;
		this.resourceDictionaryProxy = resourceDictionaryProxy;
		this.svgIconConverter = svgIconConverter;
	}

	/// <summary>
	/// Each call adds another handler to each event, so every Start should be balanced by one Stop
	/// to avoid handling events more than once.
	/// </summary>
	public void Start()
	{
		webPageCacheService.WebPagesAdded += OnWebPagesAdded;
		webPageCacheService.WebPagesUpdated += OnWebPagesUpdated;
		webPageCacheService.WebPagesRemoved += OnWebPagesRemoved;
	}

	public void Stop()
	{
		webPageCacheService.WebPagesAdded -= OnWebPagesAdded;
		webPageCacheService.WebPagesUpdated -= OnWebPagesUpdated;
		webPageCacheService.WebPagesRemoved -= OnWebPagesRemoved;
	}

	/// <summary>
	/// Subscriptions are left in place, so later cache events fill the dictionary again.
	/// </summary>
	public void Clear()
		=> resourceDictionaryProxy.Clear();

	private void OnWebPagesAdded(object? sender, WebPagesEventArgs e)
		=> CreateOrUpdateIcons(e.WebPages);

	private void OnWebPagesUpdated(object? sender, WebPagesEventArgs e)
		=> CreateOrUpdateIcons(e.WebPages);

	private void OnWebPagesRemoved(object? sender, WebPagesEventArgs e)
		=> RemoveIcons(e.WebPages);

	/// <summary>
	/// Skipped pages are not logged here, and no IconsUpdated event is raised after removal.
	/// </summary>
	private void RemoveIcons(IReadOnlyList<ComponentWebPageModel> componentWebPages)
	{
		foreach (var componentWebPage in componentWebPages)
		{
			if (!componentWebPage.Id.HasValue)
				continue;

			var iconTemplateKey = WebPageHelper.GetIconTemplateKey(componentWebPage.ServerId, componentWebPage.Id);
			resourceDictionaryProxy.Remove(iconTemplateKey);
			Log.Trace($"Removed component icon for {componentWebPage.Group} : {componentWebPage.Title}, iconTemplateKey: {iconTemplateKey}");
		}
	}

	private void CreateOrUpdateIcons(IReadOnlyList<ComponentWebPageModel> componentWebPages)
	{
		foreach (var componentWebPage in componentWebPages)
		{
			if (!componentWebPage.Id.HasValue)
			{
				Log.Debug($"Component: {componentWebPage.Group} : {componentWebPage.Title} does not have an ID," +
						  $"no icon created for it on serverID: {componentWebPage.ServerId}");
				continue;
			}

			string xamlIconData;
			// Any failed conversion (malformed XML, unreadable SVG or an exception inside the
			// converter) falls back to the default icon, so every page with an ID still gets a
			// template.
			if (!svgIconConverter.TryConvertToXaml(componentWebPage.Icon, out xamlIconData))
				xamlIconData = SvgIconConverter.DefaultIcon;

			var iconTemplateKey = WebPageHelper.GetIconTemplateKey(componentWebPage.ServerId, componentWebPage.Id.Value);
			// A factory is passed rather than a template, so XAML parsing happens only when the
			// proxy invokes it; each iteration captures its own xamlIconData local.
			resourceDictionaryProxy.AddOrReplace(iconTemplateKey, () => CreateControlTemplateWithIcon(xamlIconData));
			Log.Trace($"Added or replaced component icon for {componentWebPage.Group} : {componentWebPage.Title}, iconTemplateKey: {iconTemplateKey}, xamlIcon: {xamlIconData}");
		}

		// Raised once per batch, even when the list is empty or every page was skipped for lacking
		// an ID.
		IconsUpdated?.Invoke(this, EventArgs.Empty);
	}

	/// <summary>
	/// The icon XAML is embedded in a standalone XAML string, so the default, x and controls
	/// namespaces must be declared here for the icon's x:Name, x:Static and TemplatedParent binding
	/// to resolve; the binding then reads Foreground from the SvgImage using the template. Returns
	/// null if the parsed root is not a ControlTemplate.
	/// </summary>
	private static ControlTemplate? CreateControlTemplateWithIcon(string iconXaml)
	{
		var controlTemplateXaml = $@"
				<ControlTemplate TargetType=""controls:SvgImage"" xmlns=""http://schemas.microsoft.com/winfx/2006/xaml/presentation"" xmlns:x=""http://schemas.microsoft.com/winfx/2006/xaml"" xmlns:controls=""clr-namespace:Telvonex.UI.Components.Controls;assembly=Telvonex.UI.Components"">
					<Image>
						<Image.Source>
							<DrawingImage>
								<DrawingImage.Drawing>
									{iconXaml}
								</DrawingImage.Drawing>
							</DrawingImage>
						</Image.Source>
					</Image>
				</ControlTemplate>";

		return System.Windows.Markup.XamlReader.Parse(controlTemplateXaml) as ControlTemplate;
	}
}
