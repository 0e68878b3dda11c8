// Namespaces that the files of the JavaScript formatter import with a using directive while none of the
// types they use is declared in them. Declaring them lets those directives compile.
namespace Telerik.JustCode.Formatter.Common.WhiteSpace
{
}

namespace Telerik.JustCode.Formatter.JavaScript.JavaScriptCodeSegmentFormatters.JavaScriptKeywordFormatters
{
}

namespace Telerik.JustCode.Formatter.JavaScript.JavaScriptFormattingPasses
{
}

namespace Telerik.JustCode.Formatter.JavaScript.JavaScriptSegmentPartFormatters
{
}

namespace Telerik.JustCode.Formatter.JavaScript.Tags
{
}

namespace Telerik.JustCode.Helpers.CommonLanguageModel
{
}

namespace Telerik.JustCode.SyntaxTreeTypesAsNodeTags
{
}
