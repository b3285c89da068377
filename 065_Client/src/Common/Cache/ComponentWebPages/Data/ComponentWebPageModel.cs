/*
 * Holds one web page that a component offers on a server: its key, address, display texts,
 * grouping, order, status, icon and presentation place. Apart from ComponentId, the properties are
 * stored through the base class's Get and Set. UpdateObject copies all of them from a newer
 * instance of the same type, so an existing cached object can be refreshed in place. WebPageIcon
 * is an immutable holder of SVG data, a placeholder color and a flag.
 */
using Telvonex.ClientCommunication.Servers;
using Client.Common.WebProxy;
using WindowsClientApi.Common;
using WindowsClientApi.Services.WebPages.Dtos;
using Client.Common.Cache.WebPagePlugins.Data;
using PresentationPlace = WindowsClientApi.Services.WebPages.Dtos.PresentationPlace;

namespace Client.Common.Cache.ComponentWebPages.Data;

public class ComponentWebPageModel : DatabaseModel
{
    public ComponentWebPageModel(
        string componentId,
        int id,
        ServerId serverId,
        Guid webPageKey,
        Uri webPageUri,
        string helpTopic,
        string automationId,
        string title,
        string toolTip,
        string group,
        int displayOrder,
        ProductionStatus productionStatus,
        WebPageIcon icon,
        PresentationPlace presentationPlace)
        : base(id: id, version: null, serverId: serverId)
    {
        ComponentId = componentId;
        WebPageKey = webPageKey;
        WebPageUri = webPageUri;
        HelpTopic = helpTopic;
        AutomationId = automationId;
        Title = title;
        ToolTip = toolTip;
        Group = group;
        DisplayOrder = displayOrder;
        ProductionStatus = productionStatus;
        Icon = icon;
        PresentationPlace = presentationPlace;
    }

    /// <summary>
    /// Unlike the other properties, this one is a plain auto-property and is not stored through Get
    /// and Set.
    /// </summary>
    public string ComponentId { get; private set; }

    public Guid WebPageKey
    {
        get => Get<Guid>();
        private set => Set(value);
    }

    public Uri WebPageUri
    {
        get => Get<Uri>();
        private set => Set(value);
    }

    public PresentationPlace PresentationPlace
    {
        get => Get<PresentationPlace>();
        private set => Set(value);
    }

    public string HelpTopic
    {
        get => Get<string>();
        private set => Set(value);
    }

    public string AutomationId
    {
        get => Get<string>();
        private set => Set(value);
    }

    public string Title
    {
        get => Get<string>();
        private set => Set(value);
    }

    public string ToolTip
    {
        get => Get<string>();
        private set => Set(value);
    }

    public string Group
    {
        get => Get<string>();
        private set => Set(value);
    }

    public int DisplayOrder
    {
        get => Get<int>();
        private set => Set(value);
    }

    public ProductionStatus ProductionStatus
    {
        get => Get<ProductionStatus>();
        private set => Set(value);
    }

    public WebPageIcon Icon
    {
        get => Get<WebPageIcon>();
        private set => Set(value);
    }

    protected override bool UpdateObject(DatabaseModel model, object parameter)
    {
        // The base update runs before the type check, so if the model is of another type, the base
        // fields may already have changed even though false is returned.
        var baseChanged = base.UpdateObject(model, parameter);

        if (model is not ComponentWebPageModel updatedModel)
        {
            return false;
        }

        this.ComponentId = updatedModel.ComponentId;
        this.AutomationId = updatedModel.AutomationId;
        this.DisplayOrder = updatedModel.DisplayOrder;
        this.Group = updatedModel.Group;
        this.HelpTopic = updatedModel.HelpTopic;
        this.ProductionStatus = updatedModel.ProductionStatus;
        this.Icon = updatedModel.Icon;
        this.PresentationPlace = updatedModel.PresentationPlace;
        this.Title = updatedModel.Title;
        this.ToolTip = updatedModel.ToolTip;
        this.WebPageKey = updatedModel.WebPageKey;
        this.WebPageUri = updatedModel.WebPageUri;

        // The result reflects only the base class comparison; changes to the fields copied above
        // do not change it.
        return baseChanged;
    }
}

/// <summary>
/// Immutable icon data for a web page, with all values set once in the constructor.
/// </summary>
public class WebPageIcon
{
    public WebPageIcon(
        string svgData,
        string placeHolderColor,
        bool useDefault)
    {
        SvgData = svgData;
        PlaceHolderColor = placeHolderColor;
        UseDefault = useDefault;
    }

    public string SvgData { get; }

    public string PlaceHolderColor { get; }

    public bool UseDefault { get; }
}
