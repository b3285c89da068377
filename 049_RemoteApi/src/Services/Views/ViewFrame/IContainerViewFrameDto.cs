using System.Collections.Generic;
using WindowsClientApi.Services.Views.Layout;

namespace WindowsClientApi.Services.Views.ViewFrame
{
    /// <summary>
    /// A view frame that holds other views through its layout items.
    /// </summary>
    public interface IContainerViewFrameDto
    {
        IReadOnlyList<LayoutItemDto> LayoutItems { get; }
    }
}
