/*
 * Turns colorization spans from the engine into editor underlinings, but only for .less files.
 * Initialize creates an underlining group and caches the colorization setting. HandleData filters
 * incoming data by file extension. ApplyMarkers maps each span's type name to an underlining kind
 * and passes the resulting array, with that group, to the underlinings manager.
 * AreOwnSettingsChanged compares the live setting with the cached value. Initialize must run
 * before HandleData, because ApplyMarkers needs the group it creates.
 */
using System;
using System.Collections.Generic;
using Telerik.BlackDragon.Client.CodeAnalysis.CodeColorization;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonSettings;
using Telerik.JustCode.Engine;
using Telerik.JustCode.Services;
using Telerik.JustCode.Settings;
using Telerik.JustCode.Settings.Options;
using Telerik.JustCode.UserInterface;
using SD = System.ComponentModel.Composition;

namespace Telerik.JustCode.CodeColorization
{
    [SD::Export(typeof(IUIModule))]
    [SD::Export(typeof(IOwnSettingsWatcher))]
    [SD::PartMetadata("JustCodeCreationTimeMetadata", (object) 2)]
    public class CodeColorizationUI : IUIModule, IEngineDataHandler<CodeColorizationData>, IOwnSettingsWatcher
    {
        /// <summary>
        /// Created once in Initialize and passed, together with the file path, on every call that
        /// sets markers.
        /// </summary>
        private UnderliningGroup codeColorizationGroup;
        /// <summary>
        /// Last seen value of the colorization setting; AreOwnSettingsChanged reads it and
        /// refreshes it.
        /// </summary>
        private bool currentSettingsValue;
        
        [SD::Import]
        public IEditorService EditorService { get; set; }

        [SD::Import]
        public IUnderliningsManager UnderliningsManager { get; set; }

        [SD::Import]
        public ISettingsService SettingsService { get; set; }

        [SD::Import]
        public IToolEngine Engine { get; set; }

        public bool AreOwnSettingsChanged()
        {
            bool isEnabled = SettingsService.Get<VisualAnalyzerSettings>().CodeColorization.Value;

            // The cache is updated before returning true, so each change is reported once. A
            // second call with no new change returns false.
            if (isEnabled != currentSettingsValue)
            {
                currentSettingsValue = isEnabled;
                return true;
            }

            return false;
        }

        public void Initialize()
        {
            this.codeColorizationGroup = UnderliningsManager.AddUnderliningGroup();

            this.currentSettingsValue = SettingsService.Get<VisualAnalyzerSettings>().CodeColorization.Value;
        }

        public void HandleData(
            CodeColorizationData data,
            Action<IContinuableEngineData> continueInEngine)
        {
            // GetExtension returns an empty string for paths without an extension, which the check
            // below rejects. For example, "site.LESS" yields ".LESS" and passes the
            // case-insensitive comparison, while "site.css" is ignored.
            string extension = System.IO.Path.GetExtension(data.FilePath.Path);

            if (!string.IsNullOrEmpty(extension) && extension.Equals(".less", StringComparison.OrdinalIgnoreCase))
            {
                this.ApplyMarkers(data.FilePath, data.ColorSpans);
            }
        }

        private void ApplyMarkers(FilePath filepath, IEnumerable<CodeColorizationCodeSpan> colorSpans)
        {
            // convert the items
            List<EditorUnderlining> list = new List<EditorUnderlining>();

            // Builds the full list before setting anything, so the manager receives every marker
            // for the file in one call.
            foreach (CodeColorizationCodeSpan item in colorSpans)
            {
                EditorUnderliningKind kind = this.GetUnderliningKind(item.ColorizationTypeName);

                // Spans whose type name has no mapping get the kind None and are dropped here
                // rather than sent on.
                if (kind != EditorUnderliningKind.None)
                {
                    list.Add(new EditorUnderlining(item.CodeSpan, kind));
                }
            }

            // set the markers
            this.UnderliningsManager.SetUnderlininigs(
                filepath,
                this.codeColorizationGroup,
                list.ToArray());
        }

        /// <summary>
        /// The match is exact and case-sensitive, so "cssKeyword" falls through to None. Adding a
        /// colorization type means adding a case here; otherwise its spans are silently skipped.
        /// </summary>
        private EditorUnderliningKind GetUnderliningKind(string colorizationTypeName)
        {
            switch (colorizationTypeName)
            {
                case "CssKeyword":
                    return EditorUnderliningKind.CssKeywordColor;
                case "CssPropertyValue":
                    return EditorUnderliningKind.CssPropertyValueColor;
                case "CssPropertyName":
                    return EditorUnderliningKind.CssPropertyNameColor;
                case "CssSelector":
                    return EditorUnderliningKind.CssSelectorColor;
                case "CssString":
                    return EditorUnderliningKind.CssStringColor;
                case "CssComment":
                    return EditorUnderliningKind.CssCommentColor;
                case "CssImportant":
                    return EditorUnderliningKind.CssImportantColor;
                case "CssPseudoSelector":
                    return EditorUnderliningKind.CssPseudoSelectorColor;
                case "CssColorHash":
                    return EditorUnderliningKind.CssColorHashColor;
                case "CssNumber":
                    return EditorUnderliningKind.CssNumberColor;
                case "CssDimension":
                    return EditorUnderliningKind.CssDimensionColor;
                case "LessVariable":
                    return EditorUnderliningKind.LessVariableColor;
                default:
                    return EditorUnderliningKind.None;
            }
        }
    }
}
