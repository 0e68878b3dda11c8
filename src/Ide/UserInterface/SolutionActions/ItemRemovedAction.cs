using System.Collections.Generic;

namespace Telerik.JustCode.UserInterface.SolutionActions
{
    /// <summary>
    /// Project items removed from their project; Items are their files.
    /// </summary>
    public class ItemRemovedAction : ISolutionAction
    {
        public List<string> Items { get; set; }
    }
}
