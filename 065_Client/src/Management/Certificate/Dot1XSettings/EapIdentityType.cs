namespace Client.Management.Certificate.Dot1XSettings
{
    //this should be kept in sync with the coresponding enum in remote api
    public enum EapIdentityType
    {
        None = 0,
        FullyQualifiedDomainName = 1,
        MacAddress = 2,
        UserDefined = 3,
        Unknown = 4,
    }
}
