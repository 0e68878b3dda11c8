// Stand-in for the MemberIdentifier type of the maker's external decompiler library, which is not
// to be had here. The IDE package names the type only in a property that exists to make the
// runtime load that library early; nothing else uses it, so the stand-in declares the type and
// nothing more.
namespace Telerik.JustDecompiler.External
{
    public class MemberIdentifier
    {
    }
}
