/*
 * Command argument for a web map menu item, pairing a web page feature id with the input view
 * models to ask for before triggering it.
 */
using System.Collections.Generic;

namespace Client.Views.OnScreenControl;

public class OnScreenControlWebMapItemCommandParameter(
    string webPageFeatureId,
    IList<OnScreenControlParameterViewModelBase> parameters)
{
    public string WebPageFeatureId { get; } = webPageFeatureId;

    public IList<OnScreenControlParameterViewModelBase> Parameters { get; } = parameters;
}
