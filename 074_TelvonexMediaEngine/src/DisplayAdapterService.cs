/*
 * Wraps the native adapter-information provider, which it creates on construction, and returns its
 * adapter list and basic-render-driver check as this library's own types. Both members throw
 * ObjectDisposedException once Dispose has cleared the provider. Dispose may be called any number
 * of times.
 */
using TelvonexDXAdapterInfo = TelvonexDXAdapterInfoLib.DisplayAdapterInformation;
using TelvonexDXAdapterProvider = TelvonexDXAdapterInfoLib.DisplayAdapterInformationProvider;

using System;
using System.Linq;

namespace Telvonex.MediaEngine
{
    public class DisplayAdapterService : IDisplayAdapterService
    {
        public bool IsUsingBasicRenderDriver
        {
            get
            {
                // A null provider marks the service as disposed; in this class only Dispose(bool)
                // sets it to null.
                if (null == displayAdapterProvider)
                {
                    throw new ObjectDisposedException(GetType().FullName);
                }

                return displayAdapterProvider.IsUsingBasicRenderDriver();
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }

        public System.Collections.Generic.IEnumerable<DisplayAdapterInformation> GetDisplayAdapterInformation()
        {
            if (null == displayAdapterProvider)
            {
                throw new ObjectDisposedException(GetType().FullName);
            }

            // ToList runs the projection immediately, so the caller gets a finished list of new
            // objects that does not depend on the provider once the service is disposed.
            return displayAdapterProvider.GetDisplayAdapterInformation().Select(element => new DisplayAdapterInformation(element.DeviceId, element.DeviceIndex, element.DeviceDescription)).ToList();
        }

        protected virtual void Dispose(bool disposing)
        {
            // Second and later calls return here, so the provider is disposed at most once; the
            // disposing flag is not consulted.
            if (null == displayAdapterProvider)
            {
                return;
            }

            displayAdapterProvider.Dispose();
            displayAdapterProvider = null;
        }

        TelvonexDXAdapterProvider displayAdapterProvider = new TelvonexDXAdapterProvider();
    }
}
