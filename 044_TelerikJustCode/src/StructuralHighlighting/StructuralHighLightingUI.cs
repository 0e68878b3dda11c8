/*
 * Receives structural highlighting results from the engine and shows them in the editor as
 * underlinings of kind StructuralHighlighting. MEF exports it as a UI module created after user
 * settings. Initialize must run before HandleData, because it creates the underlining group that
 * every later call fills.
 */
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.Common;
using Telerik.JustCode.Services;
using Telerik.JustCode.StructuralHighlighting;
using Telerik.JustCode.UserInterface;
using System.Collections.Generic;
using System.ComponentModel.Composition;

namespace Telerik.JustCode.StructuralHighlighting
{
	[Export(typeof(IUIModule))]
	[PartMetadata("JustCodeCreationTimeMetadata", JustCodeCreationTime.AfterUserSettings)]
	public class StructuralHighlightingUI : IUIModule, IEngineDataHandler<StructuralHighlightingData>
	{
		private UnderliningGroup structuralHighlightingGroup;

		[Import]
		public IUnderliningsManager UnderliningsManager { get; set; }

		public void HandleData(StructuralHighlightingData data, System.Action<IContinuableEngineData> continueInEngine)
		{
			var underlinigList = new List<EditorUnderlining>();

			foreach (var highlightingSpan in data.ColorSpans)
			{
				underlinigList.Add(new StructuralEditorUnderlining(null, "", highlightingSpan.CodeSpan, EditorUnderliningKind.StructuralHighlighting,
					highlightingSpan.HighlightingKind, highlightingSpan.HighlightingType));
			}
			
			Logger.LogVerbose("StructuralHighlightingData received");	

			// Replaces this file's underlinings in the group with the new set, so spans from an
			// earlier pass do not linger. It then marks the group as the one holding coloured
			// identifiers.
			UnderliningsManager.SetUnderlininigs(data.FilePath, this.structuralHighlightingGroup, underlinigList.ToArray());
			UnderliningsManager.ColorIdentifiersGroup = structuralHighlightingGroup;
		}

		public void Initialize()
		{
			this.structuralHighlightingGroup = UnderliningsManager.AddUnderliningGroup();
		}
	}
}
