namespace Telerik.JustCode.UserInterface.SolutionActions
{
    /// <summary>
    /// A change made to the solution.
    /// </summary>
    public interface ISolutionAction
    {
    }
}
