/*
 * Wraps one FirmwareInfo for display and ordering. The display name is fixed at construction and
 * depends on where the firmware comes from. Ordering and equality go only through a
 * SoftwareVersion parsed from the version string, so two entries with the same version compare
 * equal whatever their location.
 */
using System;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using CA.Core;
using Client.Properties;
using Client.Common.Firmware;
using ResourcesExtension = Client.Properties.ResourcesExtension;

namespace Client.Management.Firmware.Private.UI
{
  public class FirmwareViewModel : ViewModelBase, IComparable
  {
    public FirmwareViewModel(FirmwareInfo firmware)
    {
      // Checked first because every later step in the constructor dereferences firmware.
      Parameter.RequiresNotNull(firmware);

      this.firmware = firmware;
      this.FirmwareVersion = firmware.Version;
      // Parsed once here; every operator, CompareTo and Equals compares only this value.
      this.softwareVersion = new SoftwareVersion(FirmwareVersion);
      // Runs after the firmware field is assigned, because CreateName reads it.
      this.Name = CreateName();
    }

    public string Name { get; }

    public string FirmwareVersion { get; }

    internal FirmwareLocation FirmwareLocation
    {
      get { return firmware.FirmwareLocation; }
    }

    internal string LocalPath
    {
      get { return firmware.LocalPath; }
    }

    internal FirmwareInfo Firmware
    {
      get { return firmware; }
    }

    #region Compare

    public static bool operator ==(FirmwareViewModel x, FirmwareViewModel y)
    {
      return Compare(x, y) == 0;
    }

    public static bool operator !=(FirmwareViewModel x, FirmwareViewModel y)
    {
      return !(x == y);
    }

    public static bool operator <(FirmwareViewModel x, FirmwareViewModel y)
    {
      return Compare(x, y) < 0;
    }

    public static bool operator >(FirmwareViewModel x, FirmwareViewModel y)
    {
      return Compare(x, y) > 0;
    }

    public static bool operator <=(FirmwareViewModel x, FirmwareViewModel y)
    {
      return Compare(x, y) <= 0;
    }

    public static bool operator >=(FirmwareViewModel x, FirmwareViewModel y)
    {
      return Compare(x, y) >= 0;
    }

    public int CompareTo(object obj)
    {
      // A non-FirmwareViewModel argument becomes null through the as-cast, so a live instance
      // compares greater (1) and Equals returns false.
      return Compare(this, obj as FirmwareViewModel);
    }

    public override bool Equals(object obj)
    {
      return CompareTo(obj) == 0;
    }

    public override int GetHashCode()
    {
      return Name.GetHashCode();
    }

    private static int Compare(FirmwareViewModel x, FirmwareViewModel y)
    {
      // Null sorts before any instance and two nulls are equal, so Compare(null, vm) is -1 and
      // null == null is true.
      if (ReferenceEquals(x, null) && ReferenceEquals(y, null))
        return 0;

      if (ReferenceEquals(x, null))
        return -1;

      if (ReferenceEquals(y, null))
        return 1;

      return x.softwareVersion.CompareTo(y.softwareVersion);
    }

    #endregion

    private string CreateName()
    {
      // Server firmware shows the bare version, and the other locations wrap the version in a
      // resource format string. Importable firmware uses a separate text when the user added it.
      switch (firmware.FirmwareLocation)
      {
        case FirmwareLocation.AvailableOnServer:
          return firmware.Version;
        case FirmwareLocation.DownloadableFromInternet:
          return ResourcesExtension.FormatUI(Resources.FirmwareViewModel_DownloadableName, firmware.Version);
        case FirmwareLocation.ImportableFromClient:
          return Firmware.AddedByUser
            ? ResourcesExtension.FormatUI(Resources.FirmwareViewModel_AddedByUser, firmware.Version)
            : ResourcesExtension.FormatUI(Resources.FirmwareViewModel_ImportableName, firmware.Version);
        // Any other location is logged and then thrown as a failure, so the constructor does not
        // complete.
        default:
          string message = "Unsupported firmware location: " + firmware.FirmwareLocation;
          Log.Error(message);
          throw Asserter.FailException();
      }
    }

    private readonly FirmwareInfo firmware;
    private readonly SoftwareVersion softwareVersion;
  }
}
