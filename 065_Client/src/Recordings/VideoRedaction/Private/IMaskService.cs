/*
 * Contract for creating masks, setting or clearing a mask's end point and deleting masks, all
 * reflected in the shared Masks collection.
 */
namespace Client.Recordings.VideoRedaction.Private
{
    using System;
    using Telvonex.UI.Mvvm.ConcurrentObservableCollection;
    using Client.Recordings.VideoRedaction.Private.Data;
    using Common;

    public interface IMaskService
    {
        IConcurrentObservableCollection<MaskModel> Masks { get; }

        void AddMask(MaskBackground background, DateTime time);

        void SetEndPoint(MaskModel mask, DateTime time);

        void RemoveEndPoint(MaskModel mask, DateTime time);

        void RemoveMask(MaskModel mask);
    }
}
