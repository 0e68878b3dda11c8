using System;
using System.ComponentModel.Composition;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Data.Modifications;
using Telerik.JustCode.Services;

namespace Telerik.JustCode.UserInterface
{
    /// <summary>
    /// Applies the changes that an engine command sends to the IDE's editors, in the order the command made them
    /// (each in the text that the ones before it left): each replacement replaces its span's text in the file's
    /// editor. The last selection, moved by the replacements after it (text inserted at it comes after it), is
    /// then selected in its file.
    /// </summary>
    [Export(typeof(IUIModule))]
    [PartMetadata("JustCodeCreationTimeMetadata", JustCodeCreationTime.AfterUserSettings)]
    public class EditorModificationsUI : IUIModule, IEngineDataHandler<ModificationsData>
    {
        [Import]
        public IEditorService EditorService { get; set; }

        public void Initialize()
        {
        }

        public void HandleData(ModificationsData data, Action<IContinuableEngineData> continueInEngine)
        {
            SelectModification selection = null;
            foreach (IModification modification in data.Modifications)
            {
                var replace = modification as ReplaceTextRegionModification;
                if (replace == null)
                {
                    selection = modification as SelectModification ?? selection;
                    continue;
                }

                this.EditorService.ReplaceTextRegion(replace.FilePath, replace.CodeSpan, replace.Text);
                if (selection != null && selection.FilePath.Equals(replace.FilePath))
                {
                    selection = new SelectModification(selection.FilePath, new CodeSpan(Move(selection.CodeSpan.StartLocation, replace), Move(selection.CodeSpan.EndLocation, replace)));
                }
            }

            if (selection != null)
            {
                this.EditorService.HighlightRegion(selection.FilePath, selection.CodeSpan);
            }
        }

        private static Location Move(Location location, ReplaceTextRegionModification replace)
        {
            return location.RemoveCodeSpan(replace.CodeSpan).InsertText(replace.CodeSpan.StartLocation, replace.Text.GetInsertedLines(), replace.Text.GetInsertedColumns(), false);
        }
    }
}
