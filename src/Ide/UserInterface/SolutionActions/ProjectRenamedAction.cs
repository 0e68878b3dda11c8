namespace Telerik.JustCode.UserInterface.SolutionActions
{
    /// <summary>
    /// A project renamed; FullName is its project file under the old name, NewFullName under the new one.
    /// </summary>
    public class ProjectRenamedAction : ISolutionAction
    {
        public string FullName { get; set; }

        public string NewFullName { get; set; }
    }
}
