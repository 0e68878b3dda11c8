namespace Telerik.JustCode.UserInterface.SolutionActions
{
    /// <summary>
    /// A project removed from the solution; FullName is its project file.
    /// </summary>
    public class ProjectRemovedAction : ISolutionAction
    {
        public string FullName { get; set; }
    }
}
