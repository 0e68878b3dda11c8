namespace Telerik.JustCode.UserInterface.SolutionActions
{
    /// <summary>
    /// The solution renamed; FullName is its file under the old name, NewFullName under the new one.
    /// </summary>
    public class SolutionRenamedAction : ISolutionAction
    {
        public string FullName { get; set; }

        public string NewFullName { get; set; }
    }
}
