// Namespaces that part files (049 and the formatters and option pages that read its settings) import with a using
// directive while none of the types they use is declared in them.
namespace Telerik.JustCode.CodeStyleSettings.Personal
{
}

namespace Telerik.JustCode.CodeStyleSettings.Personal.Extenders
{
}

namespace Telerik.JustCode.CodeStyleSettings.Personal.Settings
{
}

namespace Telerik.JustCode.Settings.Resources
{
}

namespace Telerik.JustCode.CodeStyleSettings.General.ExplicitStyles
{
}

namespace Telerik.JustCode.CodeStyleSettings.Common.Interfaces
{
}

namespace Telerik.JustCode.CodeStyleSettings.Common.OptionsLeaves
{
}

namespace Telerik.JustCode.CodeStyleSettings.Data
{
}

namespace Telerik.JustCode.CodeStyleSettings.Csharp
{
}

namespace Telerik.JustCode.CodeStyleSettings.Javascript
{
}

namespace Telerik.JustCode.CodeStyleSettings.CSD
{
}

namespace Telerik.JustCode.CodeStyleSettings.Ordering
{
}

namespace Telerik.JustCode.CodeStyleSettings.CSharp.BracePositions
{
}

namespace Telerik.JustCode.CodeStyleSettings.CSharp.CodeStyleSettingsSchema
{
}

namespace Telerik.JustCode.CodeStyleSettings.CSharp.IndentSpaces
{
}

namespace Telerik.JustCode.CodeStyleSettings.CSharp.NewLines
{
}

namespace Telerik.JustCode.CodeStyleSettings.CSharp.Nodes.ExpressionSyntax
{
}

namespace Telerik.JustCode.CodeStyleSettings.CSharp.Wrapping
{
}
