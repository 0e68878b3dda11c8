// Namespaces that part files import with a using directive while none of the types they call is
// declared in them yet. Declaring them lets those directives compile.
namespace Telerik.JustCode.Logging
{
}

namespace Telerik.JustCode.CommonLanguageModel.Extensions
{
}

namespace Telerik.JustCode.Utility
{
}
