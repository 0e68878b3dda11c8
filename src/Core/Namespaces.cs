// Namespaces that part files import with a using directive while none of the types they use is
// declared in them. Declaring them lets those directives compile.
namespace System.Ext
{
}

namespace NetDataContractSerializerContractBehavior
{
}

namespace Telerik.JustCode.CSharp.Core
{
}

namespace Telerik.JustCode.CodeStyleSettings.CSD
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

namespace Telerik.JustCode.CodeStyleSettings.Common.Interfaces
{
}

namespace Telerik.JustCode.CodeStyleSettings.Common.OptionsLeaves
{
}

namespace Telerik.JustCode.CodeStyleSettings.Csharp
{
}

namespace Telerik.JustCode.CodeStyleSettings.Data
{
}

namespace Telerik.JustCode.CodeStyleSettings.General.ExplicitStyles
{
}

namespace Telerik.JustCode.CodeStyleSettings.Javascript
{
}

namespace Telerik.JustCode.CodeStyleSettings.Ordering
{
}

namespace Telerik.JustCode.CodeStyleSettings.Personal
{
}

namespace Telerik.JustCode.CodeStyleSettings.Personal.Extenders
{
}

namespace Telerik.JustCode.CodeStyleSettings.Personal.Settings
{
}

namespace Telerik.JustCode.CommonLanguageModel.Core.Analysis.Ast.Queries
{
}

namespace Telerik.JustCode.CommonLanguageModel.Core.NodeCategories
{
}

namespace Telerik.JustCode.CommonLanguageModel.Core.SyntaxAnalysis
{
}

namespace Telerik.JustCode.CommonLanguageModel.Core._Fixers
{
}

namespace Telerik.JustCode.CommonLanguageModel.Data.Core.SyntaxTags
{
}

namespace Telerik.JustCode.CommonLanguageModel.Extensions
{
}

namespace Telerik.JustCode.Diagnostics
{
}

namespace Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.Alignment
{
}

namespace Telerik.JustCode.Formatter.CSharp.CSharpFormatterSchema
{
}

namespace Telerik.JustCode.Formatter.CSharp.CSharpSettingsExtensions
{
}

namespace Telerik.JustCode.Formatter.CSharp.CSharpSyntaxInfo
{
}

namespace Telerik.JustCode.Formatter.CSharp.StyleContainer
{
}

namespace Telerik.JustCode.Formatter.CSharp.Template
{
}

namespace Telerik.JustCode.Formatter.Common.Alignment
{
}

namespace Telerik.JustCode.Formatter.Common.AspectFormatters
{
}

namespace Telerik.JustCode.Formatter.Common.CodeSegmentFormatters
{
}

namespace Telerik.JustCode.Formatter.Common.LanguageElements
{
}

namespace Telerik.JustCode.Formatter.Common.Lines
{
}

namespace Telerik.JustCode.Formatter.Common.SegmentProviders
{
}

namespace Telerik.JustCode.Formatter.Css.CssCodeSegmentFormatters.Constructs.NewLines
{
}

namespace Telerik.JustCode.Formatter.General
{
}

namespace Telerik.JustCode.FormatterSettings
{
}

namespace Telerik.JustCode.Logging
{
}

namespace Telerik.JustCode.OperationConstants
{
}

namespace Telerik.JustCode.OperationConstants.Settings.CSharp.CodeStyle
{
}

namespace Telerik.JustCode.Resolution
{
}

namespace Telerik.JustCode.Settings.CSharp
{
}

namespace Telerik.JustCode.Settings.Resources
{
}

namespace Telerik.JustCode.Utility
{
}

namespace Telerik.JustCode.VSExportedTypes.Options
{
}

namespace Telerik.Settings
{
}
