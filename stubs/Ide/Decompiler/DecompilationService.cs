/*
 * Stand-in for the decompilation service, which needs a decompiler library that is not available
 * here. The navigation receives it and calls nothing on it.
 */
using System.ComponentModel.Composition;

namespace Telerik.JustCode.Services.Decompilation
{
    [Export(typeof(IDecompilationService))]
    public class DecompilationService : IDecompilationService
    {
    }
}
