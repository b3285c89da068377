/*
 * Disposable service contract that lists display adapter details and reports whether a basic
 * render driver is in use.
 */
namespace Telvonex.MediaEngine.Services.DisplayAdapter
{
    using System;
    using System.Collections.Generic;

    public interface IDisplayAdapterService : IDisposable
    {
        bool IsUsingBasicRenderDriver { get; }

        IEnumerable<DisplayAdapterInformation> GetDisplayAdapterInformation();
    }
}
