namespace Telerik.JustCode.Services
{
    /// <summary>
    /// The underlinings that one sender keeps in the files; each sender replaces only its own group's.
    /// </summary>
    public class UnderliningGroup
    {
    }
}
