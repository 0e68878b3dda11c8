using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using CodeAnalysers.CodeColorization.SyntaxColorization;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.Services;
using Telerik.JustCode.UserInterface;

namespace Telerik.JustCode.CodeColorization
{
    /// <summary>
    /// Receives the identifier colours of an open file (029's SyntaxColorizationData) and keeps them as the file's
    /// underlinings of one group, each data replacing the file's last ones. A colour becomes the identifier kind
    /// that the editor's identifier classification tag providers read; the colours the editor has no tag for
    /// (namespaces, types, generic parameters, accessors) are left out.
    /// </summary>
    [Export(typeof(IUIModule))]
    [PartMetadata("JustCodeCreationTimeMetadata", JustCodeCreationTime.AfterUserSettings)]
    public class SyntaxColorizationUI : IUIModule, IEngineDataHandler<SyntaxColorizationData>
    {
        private UnderliningGroup syntaxColorizationGroup;

        [Import]
        public IUnderliningsManager UnderliningsManager { get; set; }

        public void Initialize()
        {
            this.syntaxColorizationGroup = this.UnderliningsManager.AddUnderliningGroup();
        }

        public void HandleData(SyntaxColorizationData data, Action<IContinuableEngineData> continueInEngine)
        {
            var underlinings = new List<EditorUnderlining>();
            foreach (SyntaxColorSpan span in data.ColorSpans)
            {
                EditorUnderliningKind kind = GetUnderliningKind(span.Kind);
                if (kind != EditorUnderliningKind.None)
                {
                    underlinings.Add(new EditorUnderlining(span.CodeSpan, kind));
                }
            }

            this.UnderliningsManager.SetUnderlininigs(data.FilePath, this.syntaxColorizationGroup, underlinings.ToArray());
        }

        private static EditorUnderliningKind GetUnderliningKind(SyntaxColorKind kind)
        {
            switch (kind)
            {
                case SyntaxColorKind.MethodReferenceColor:
                    return EditorUnderliningKind.MethodIdentifier;
                case SyntaxColorKind.ExtensionMethodReferenceColor:
                    return EditorUnderliningKind.ExtensionMethodIdentifier;
                case SyntaxColorKind.ConstReferenceColor:
                    return EditorUnderliningKind.ConstantIdentifier;
                case SyntaxColorKind.EventReferenceColor:
                    return EditorUnderliningKind.EventIdentifier;
                case SyntaxColorKind.PropertyOrField:
                    return EditorUnderliningKind.FieldIdentifier;
                case SyntaxColorKind.LocalVariableReferenceColor:
                    return EditorUnderliningKind.LocalVariableIdentifier;
                case SyntaxColorKind.ParameterReferenceColor:
                    return EditorUnderliningKind.ParameterIdentifier;
                default:
                    return EditorUnderliningKind.None;
            }
        }
    }
}
