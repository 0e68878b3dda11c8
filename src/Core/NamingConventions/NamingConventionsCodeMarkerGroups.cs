using System.Collections.Generic;
using System.ComponentModel.Composition;
using Telerik.JustCode.CommonLanguageModel;

namespace Telerik.JustCode.NamingConventions
{
    /// <summary>
    /// The marker group of the naming check, so the IDE can show, configure and ignore its markers.
    /// </summary>
    [Export(typeof(ICodeMarkerGroupDefinition))]
    public class NamingConventionsCodeMarkerGroups : ICodeMarkerGroupDefinition
    {
        public const string MarkerID = "NamingConventions";

        public static readonly CodeMarkerGroup NamingConventions = CodeMarkerGroup.Define(
            LanguageNames.CSharp, MarkerID, CodeMarkerAppearance.Warning, "A name that does not follow the naming conventions", true,
            "The name does not follow the naming conventions", "Rename");

        public IEnumerable<CodeMarkerGroup> CodeMarkerGroups
        {
            get { return new[] { NamingConventions }; }
        }
    }
}
