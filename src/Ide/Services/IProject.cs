namespace Telerik.JustCode.Services
{
    /// <summary>
    /// A project of the open solution.
    /// </summary>
    public interface IProject
    {
        /// <summary>
        /// The IDE's own object for the project (its hierarchy).
        /// </summary>
        object InteropObject { get; }
    }
}
