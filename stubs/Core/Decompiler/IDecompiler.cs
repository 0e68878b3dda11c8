// Stand-in for the IDecompiler type of the maker's external decompiler library, which is not to be
// had here. The analysis service's common files name the type only in a field of an unused class that
// makes the build reference that library; nothing else uses it, so the stand-in declares the type and
// nothing more.
namespace Telerik.JustDecompiler.External.Interfaces
{
    public interface IDecompiler
    {
    }
}
