using System.Collections.Generic;
using System.Linq;
using MediaEngine_Intermediate_DisplayAdapterInformation;

namespace Telvonex.MediaEngine.Services.DisplayAdapter.Private
{
    /// <summary>
    /// This is the implementation of the IDisplayAdapterService interface.
    /// </summary>
    [Telvonex.Core.DependencyInjection.SingleInstance]
    internal class DisplayAdapterService : IDisplayAdapterService
    {
        /// <summary>
        /// The display adapter provider provides all the information about the display
        /// adapters.
        /// </summary>
        private DisplayAdapterInformationProvider displayAdapterProvider = new DisplayAdapterInformationProvider();

        /// <summary>
        /// Property for checking if the videomixer is using the BasicRenderDriver.
        /// </summary>
        public bool IsUsingBasicRenderDriver
        {
            get
            {
                // The provider field doubles as the disposed flag, so a null field means Dispose
                // has already run.
                if(displayAdapterProvider == null)
                {
                    throw new System.ObjectDisposedException(GetType().FullName);
                }
                return displayAdapterProvider.IsUsingBasicRenderDriver();
            }
        }

        /// <summary>
        /// Dispose the class.
        /// </summary>
        public void Dispose()
        {
            // Always passes true; the flag is not read, so there is no separate finalizer path.
            Dispose(true);
        }

        /// <summary>
        /// Get the information about the display adapters.
        /// </summary>
        /// <returns>A list with descriptions about the display adapters.</returns>
        public IEnumerable<DisplayAdapterInformation> GetDisplayAdapterInformation()
        {
            if(displayAdapterProvider == null)
            {
                throw new System.ObjectDisposedException(GetType().FullName);
            }
            var displayAdapterInformation = displayAdapterProvider.GetDisplayAdapterInformation();
            // The list is materialized here so callers get a snapshot that stays valid after this
            // service is disposed.
            var returnList = (from element in displayAdapterInformation
                              select new DisplayAdapterInformation(element.DeviceId, element.DeviceIndex, element.DeviceDescription)).ToList();

            return returnList;
        }

        /// <summary>
        /// Protected virtual dispose method.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // Guards against a second Dispose call, which would otherwise dispose the provider
            // twice and throw on null.
            if (displayAdapterProvider == null)
            {
                return;
            }

            displayAdapterProvider.Dispose();
            // Clearing the field is what makes later calls throw ObjectDisposedException.
            displayAdapterProvider = null;
        }
    }
}
