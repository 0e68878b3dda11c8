namespace Telerik.JustCode.Services
{
    /// <summary>
    /// The product's list of the problems found in the solution.
    /// </summary>
    public interface ITaskListService
    {
        /// <summary>
        /// Shows the list, filtered to the entries whose property of that name has the value.
        /// </summary>
        void ShowFilteredList(string filterName, string filterValue);
    }
}
