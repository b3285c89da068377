namespace Client.LiveView.Ptz.Private
{
    /// <summary>
    /// What callers use of <see cref="MechanicalPtzService"/>.
    /// </summary>
    internal interface IMechanicalPtzService
    {
        void ZoomOut();

        void RestoreZoom();

        void ZoomIn();

        void TiltUp();

        void TiltDown();

        void PanRight();

        void PanLeft();
    }
}
