using System.Collections.Generic;

namespace Telerik.JustCode.UserInterface.SolutionActions
{
    /// <summary>
    /// Project items renamed; OldNames are their files under the old names, NewNames under the new ones.
    /// </summary>
    public class ItemRenamedAction : ISolutionAction
    {
        public List<string> OldNames { get; set; }

        public List<string> NewNames { get; set; }
    }
}
