namespace WellKnownObjects.IpcRemoteFacades.License
{
    /// <summary>
    /// Takes the licensed camera count used to build the implicit NVR licence.
    /// </summary>
    public interface ILicenseIpcFacade
    {
        /// <summary>
        /// Tells the ILicense to reset and then update itself with an implicit license for an NVR.
        /// </summary>
        void SetImplicitNvrLicense(int acsNumberOfLicensedCamera);
    }
}
