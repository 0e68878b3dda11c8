// Namespaces that part files of the IDE side import with a using directive while none of the types
// they use is declared in them. Declaring them lets those directives compile.
namespace Telerik.JustCode.Logging
{
}
