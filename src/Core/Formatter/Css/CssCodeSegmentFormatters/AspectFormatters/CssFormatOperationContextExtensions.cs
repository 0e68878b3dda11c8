using Telerik.JustCode.CodeStyleSettings.Common;
using Telerik.JustCode.Formatter.Common;

namespace Telerik.JustCode.Formatter.Css.CssCodeSegmentFormatters.AspectFormatters
{
    /// <summary>
    /// The settings test of the formatters in the form of a call on the operation context.
    /// </summary>
    internal static class CssFormatOperationContextExtensions
    {
        public static bool IsLessCodeStyleSettings(this FormatOperationContext<CssBasedLanguagesCodeStyleSettings> operationContext)
        {
            return AspectFormatterInteropHelper.IsLessCodeStyleSettings(operationContext);
        }
    }
}
