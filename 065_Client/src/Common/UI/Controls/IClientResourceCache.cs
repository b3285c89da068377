namespace Client.Common.UI.Controls
{
    using System.Runtime.CompilerServices;
    using System.Windows.Media;

    /// <summary>
    /// What the static images of <see cref="ResourceCache"/> are read through.
    /// </summary>
    public interface IClientResourceCache
    {
        ImageSource GetResourceImage([CallerMemberName] string propertyName = null);
    }
}
