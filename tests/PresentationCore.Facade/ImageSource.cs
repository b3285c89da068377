namespace System.Windows.Media
{
    // The image type of the client's device icons (IDeviceIconPath), named by the view models that hold one (see PresentationCore.csproj).
    public abstract class ImageSource
    {
    }
}
