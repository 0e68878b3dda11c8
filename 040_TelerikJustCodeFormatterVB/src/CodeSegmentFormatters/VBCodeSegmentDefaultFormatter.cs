/*
 * Fallback formatter with no overrides, so every formatting step uses VBCodeSegmentFormatter's
 * inherited behaviour.
 */
using Telerik.JustCode.CommonLanguageModel.Core;

namespace Telerik.JustCode.Formatter.VB.CodeSegmentFormatters
{
	internal class VBCodeSegmentDefaultFormatter : VBCodeSegmentFormatter
	{
		public VBCodeSegmentDefaultFormatter(CommonLanguageModel.Core.Model model, VBCodeFormatter formatter)
			: base(model, formatter)
		{
		}
	}
}
