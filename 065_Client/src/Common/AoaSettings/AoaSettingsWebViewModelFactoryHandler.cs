using System.Collections.Generic;
using Client.Common.AoaSettings.Private;

namespace Client.Common.AoaSettings;

/// <summary>
/// Creates the view model of the AOA settings web dialog for the cameras (one page per camera).
/// </summary>
public delegate IAoaSettingsWebViewModel AoaSettingsWebViewModelFactoryHandler(List<AoaSettingsWebParameters> parameters);
