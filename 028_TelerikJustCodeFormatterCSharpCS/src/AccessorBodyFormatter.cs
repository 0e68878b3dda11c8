/*
 * Accessor bodies are formatted as a plain block, since the class derives from BlockFormatter and
 * overrides nothing beyond passing the model and formatter to it.
 */
using Telerik.JustCode.CodeStyleSettings.CSharp;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.BracePositions;
using Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.BracePositions;

namespace Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters
{
    internal class AccessorBodyFormatter : BlockFormatter
    {
        public AccessorBodyFormatter(Model model, CSCodeFormatter formatter)
            : base(model, formatter)
        {
        }
    }
}
