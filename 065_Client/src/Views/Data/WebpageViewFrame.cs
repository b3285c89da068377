/*
 * A view frame that shows a web page, given either by its address or as a component page whose web
 * page id also picks the icon. It replaces the base rules for the tooltip and for matching frames,
 * and it copies or updates the page fields when cloning and in UpdateObject.
 */
using Telvonex.ClientCommunication.Servers;
using Client.Common;
using Client.Common.Web;
using WindowsClientApi.Common;

namespace Client.Views.Data;

public class WebpageViewFrame : ViewFrame
{
    public WebpageViewFrame() { }

    public WebpageViewFrame(int? id, int? version, ServerId serverId)
        : base(id, version, serverId) { }

    /// <summary>
    /// Unlike the base Tooltip, this one returns the stored value as is and doesn't fall back to
    /// Name.
    /// </summary>
    public override string Tooltip
    {
        get => Get<string>();
        set => Set(value);
    }

    public override string IconTemplateKey => WebPageHelper.GetIconTemplateKey(ServerId, WebPageId);

    public string Uri
    {
        get => Get<string>();
        set => Set(value);
    }

    public bool IsMultiSelected
    {
        get => Get<bool>();
        set => Set(value);
    }

    public bool IsSelected
    {
        get => Get<bool>();
        set => Set(value);
    }

    public int? WebPageId
    {
        get => Get<int?>();
        set => Set(value);
    }

    public ProductionStatus ProductionStatus
    {
        get => Get<ProductionStatus>();
        set => Set(value);
    }

    public bool IsDashboard
    {
        get => Get<bool>();
        set => Set(value);
    }

    /// <summary>
    /// A web page a component provides (it has a web page id); a page given by its address has none.
    /// </summary>
    public bool IsComponentWebView => WebPageId.HasValue;

    public override string TelemetryName => "Web page";

    public override ViewFrame CreateInstanceForClone() => new WebpageViewFrame(Id, Version, ServerId);

    public override void DeepCopy(ViewFrame clone)
    {
        var clonedViewFrame = (WebpageViewFrame)clone;
        clonedViewFrame.Uri = Uri;
        clonedViewFrame.WebPageId = WebPageId;
        clonedViewFrame.Tooltip = Tooltip;
        clonedViewFrame.ProductionStatus = ProductionStatus;
        clonedViewFrame.IsDashboard = IsDashboard;
    }

    /// <summary>
    /// Requires the same server and, when the other frame has a version, the same version. After
    /// that, equal ids decide, or equal web page ids when either side has one. For example, a frame
    /// with no id and page id 5 matches another with id 7 and page id 5.
    /// </summary>
    public override bool IsSameViewFrame(ViewFrame viewFrame)
    {
        if (this == viewFrame)
        {
            return true;
        }
        if (viewFrame is not WebpageViewFrame webpageViewFrame)
            return false;
        if (ServerId != viewFrame.ServerId)
            return false;
        if (viewFrame.Version.HasValue && Version != viewFrame.Version)
            return false;

        if (viewFrame.Id.HasValue && Id == viewFrame.Id)
            return true;
        if (WebPageId.HasValue || webpageViewFrame.WebPageId.HasValue)
            if (WebPageId == webpageViewFrame.WebPageId)
                return true;

        return false;
    }

    protected override bool UpdateObject(DatabaseModel model, object parameter = null)
    {
        ArgumentNullException.ThrowIfNull(model);

        var viewFrame = (WebpageViewFrame) model;
        var result = base.UpdateObject(viewFrame, parameter);

        // The result also becomes true when the address changes; a change to the page id or the
        // production status alone doesn't set it.
        result |= Uri != viewFrame.Uri;
        Uri = viewFrame.Uri;
        WebPageId = viewFrame.WebPageId;
        ProductionStatus = viewFrame.ProductionStatus;
        return result;
    }
}
