/*
 * Exports a C# segment formatter under the MEF contract name "Default" that adds nothing of its
 * own: each formatting step is inherited from CSCodeSegmentFormatter, and NonShared gives every
 * import a fresh instance.
 */
using System.ComponentModel.Composition;
using Telerik.JustCode.CodeStyleSettings.CSharp;
using Telerik.JustCode.CodeStyleSettings.General;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Common;
namespace Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters
{
	[PartCreationPolicy(CreationPolicy.NonShared)]
	[Export("Default", typeof(CSCodeSegmentFormatter))]
	[Version(2014, 3, 1022)]
	internal class CSCodeSegmentDefaultFormatter : CSCodeSegmentFormatter
	{
		public CSCodeSegmentDefaultFormatter(Model model, CSCodeFormatter formatter) : base(model, formatter)
		{
		}
	}
}
