namespace Telerik.JustCode.CommonSettings
{
    /// <summary>
    /// Major version numbers of the IDE.
    /// </summary>
    public enum VSMajorVersion
    {
        VS2005 = 8,
        VS2008 = 9,
        VS2010 = 10,
        VS2012 = 11
    }
}
