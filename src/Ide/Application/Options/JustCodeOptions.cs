using System.Runtime.InteropServices;
using Microsoft.VisualStudio.Shell;

namespace Telerik.JustCode.Application.Options
{
    /// <summary>
    /// The "General" page the package registers in the IDE's options dialog. It holds no options of
    /// its own; the settings views come with the parts that own the settings.
    /// </summary>
    [Guid("da4d2b94-d2d5-4598-997b-d37d6803970a")]
    public class JustCodeOptions : DialogPage
    {
    }
}
