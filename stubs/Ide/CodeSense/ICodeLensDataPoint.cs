// Stand-in for the IDE 2013 code-lens API, which the IDE SDK 17.x no longer ships: the data one indicator shows
// for one descriptor.
using System.Threading.Tasks;

namespace Microsoft.VisualStudio.CodeSense
{
    public interface ICodeLensDataPoint
    {
        Task<object> GetDataAsync();
    }
}
