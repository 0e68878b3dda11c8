// Namespaces that the server's Main imports with a using directive while none of the types it uses is
// declared in them. Declaring them lets those directives compile.
namespace Telerik.JustCode.Logging
{
}
