using System.Collections.Generic;

namespace Telerik.JustCode.UserInterface.SolutionActions
{
    /// <summary>
    /// Project items renamed; OldNames are their files under the old names.
    /// </summary>
    public class ItemRenamedAction : ISolutionAction
    {
        public List<string> OldNames { get; set; }
    }
}
