using System;
using System.Collections.Generic;
using WindowsClientApi.Services.Views.ViewFrame;

namespace Client.Common.Cache.Views.Private
{
    /// <summary>
    /// Turns view frame data from the server into client view frames.
    /// </summary>
    internal interface IViewFrameService
    {
        /// <summary>
        /// Converts a single view frame.
        /// </summary>
        Client.Views.Data.ViewFrame Convert(ViewFrameDto dto);

        /// <summary>
        /// Builds a root view frame from the full flat list of frames.
        /// </summary>
        Client.Views.Data.RootViewFrame CreateRootViewFrame(IReadOnlyList<ViewFrameDto> dtos);
    }
}
